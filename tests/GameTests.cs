/*
 * Drives the menu scene the way the console player does, through Program.LoadScene and one
 * Program.Frame per line, then checks what is on screen, in PlayerPrefs and in the captured
 * console log. The constructor gives each test instance a new temporary persistentDataPath with
 * its own prefs.txt, so the stubbed PlayerPrefs and Bmob tables read fresh files. Do loads the
 * scene on first use and reuses it after that; setting _scene to null makes the next Do load it
 * again, as a fresh start of the menu. Shown and Board look objects up only through Program.Find,
 * so anything hidden, or in a hidden group, counts as absent.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Assets.Scripts.Game.Core;
using Assets.Scripts.Game.Rank;
using Assets.Scripts.Game.UI;
using engine;
using FairyGUI;
using UnityEngine;
using Xunit;

// One class: the engine's singletons are static, so the tests run one after another.
public class GameTests
{
	/// <summary>
	/// Receives everything written to the console, including the lines the stub services log, so
	/// tests can check which services ran and in what order.
	/// </summary>
	StringWriter _log = new StringWriter();
	/// <summary>
	/// Null until the first Do, and reset to null by tests that need the scene loaded again over
	/// changed prefs or platform.
	/// </summary>
	GameObject _scene;

	public GameTests()
	{
		// xUnit builds a new instance for each test, so every test gets an empty directory and no
		// prefs or tables carry over from another test.
		Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
		// Reset because Application.platform is static and some tests switch it to Android or
		// iPhone.
		Application.platform = RuntimePlatform.WindowsEditor;
		Console.SetOut(_log);
		// Baseline prefs: best score 42, owner name Ann and objectId a1b2, which is the id of
		// Anna's row in the table that Table writes.
		Prefs("bestScore=42\nusername=Ann\nobjectId=a1b2");
	}

	static void Prefs(string lines)
	{
		// Overwrites the whole file, so any key not listed reads back as an empty string; after
		// Prefs("bestScore=0") the username is gone too.
		File.WriteAllText(Path.Combine(Application.persistentDataPath, "prefs.txt"), lines);
	}

	static void Table()
	{
		Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "bmob"));
		// The rows are not in score order, Bob and Cat tie at 50 and Zed has 0; the row with the
		// owner's objectId carries the name Anna, which differs from the Ann in prefs.
		File.WriteAllText(Path.Combine(Application.persistentDataPath, "bmob", "GameScore_tiao_line.json"), "{\"results\":["
			+ "{\"objectId\":\"z9\",\"username\":\"Zed\",\"score\":0},{\"objectId\":\"c3\",\"username\":\"Cat\",\"score\":50},"
			+ "{\"objectId\":\"a1b2\",\"username\":\"Anna\",\"score\":45},{\"objectId\":\"b7\",\"username\":\"Bob\",\"score\":50},"
			+ "{\"objectId\":\"d4\",\"username\":\"Dan\",\"score\":10}]}");
	}

	void Do(params string[] lines)
	{
		// Every listed line becomes one frame, as Program.Main does for each typed line; Do() with
		// no lines only loads the scene.
		_scene ??= Program.LoadScene();
		foreach (var line in lines) Program.Frame(_scene, line);
	}

	static GObject Shown(string name)
	{
		// Find searches from the topmost object down, so when two shown objects share a name, the
		// one on top is returned.
		return Program.Find(GRoot.inst, name);
	}

	// Each row as rankPM page, rankTxt, username and score.
	static string Board()
	{
		// The controller index is printed straight before rankTxt with no separator: Dan's row, on
		// page 0 with rank text 4, reads 04:Dan:10, while Bob's, on page 1 with no rank text,
		// reads 1:Bob:50.
		return string.Join(" ", Shown("rankList").asCom.children.Select(r => r.asCom.GetController("rankPM").selectedIndex
			+ r.asCom.GetChild("rankTxt").text + ":" + r.asCom.GetChild("username").text + ":" + r.asCom.GetChild("score").text));
	}

	[Fact]
	public void MenuStartShowsTheBestScoreOnlyAboveZero()
	{
		// Zeroed first, so the next assertion shows that starting the menu sets the volume to 0.3.
		Sounds.inst.BgVolume = 0;
		Do();
		Assert.Equal("42", Shown("bestScore").text);
		Assert.Equal(("UI/bg", 0.3f), (Sounds.inst.bgMusic, Sounds.inst.BgVolume));
		// Starting the menu must call these three services in this order: the rate dialog, then
		// the bottom banner, then the owner ad.
		Assert.Contains("rate dialog\nad: banner Bottom isShowBanner\nad: owner ad_rand_index_owner", _log.ToString());
		// With a best score of 0, loading the scene again must leave no bestScore object shown.
		Prefs("bestScore=0");
		Program.LoadScene();
		Assert.Null(Shown("bestScore"));
	}

	[Fact]
	public void TapStartsOneGameUntilTheMenuShowsAgain()
	{
		// dingBtn only logs a store line and leaves the menu up; a name that is not on screen is
		// reported on the console rather than thrown.
		Do("click dingBtn", "click nosuch");
		Assert.True(GameManager.inst.IsMenuUI());
		Assert.Contains("store: ding\nnothing named nosuch is on screen", _log.ToString());
		Do("tap");
		Assert.Equal((ScreenState.Main, GameState.Run), (GameManager.inst.screenState, GameManager.inst.gameState));
		Assert.Null(Shown("MenuUI"));
		// With the state set back to Menu but the menu UI still hidden, a tap must not start a
		// game.
		GameManager.inst.SetMenuUI();
		Do("tap");
		Assert.True(GameManager.inst.IsMenuUI());
		MenuUI.inst.ShowUI();
		Do("tap");
		Assert.False(GameManager.inst.IsMenuUI());
		// Splitting on the text yields one more piece than it has matches, so 2 means the owner ad
		// was cancelled once for each of the two games started.
		Assert.Equal(2, _log.ToString().Split("ad: owner cancelled").Length - 1);
	}

	[Fact]
	public void LeaderboardListsScoresInOrderWithTheOwnerFromTheTable()
	{
		Table();
		Do("click rankBtn");
		// Page 1 once the rows have arrived, which happens within the click because the stub's
		// StartCoroutine runs the query to the end at once; compare page 0 when the table is
		// missing.
		Assert.Equal(1, Shown("RankDialog").asCom.GetController("LoadingStatus").selectedIndex);
		// Zed's zero score is absent from the board, and Bob comes before Cat on the tie at 50.
		Assert.Equal("1:Bob:50 2:Cat:50 3:Anna:45 04:Dan:10", Board());
		// The owner line takes its name and score from the table row matching the prefs objectId,
		// not from the prefs values Ann and 42.
		Assert.Equal(("Anna", "45"), (Shown("ownerUserName").text, Shown("ownerBestScoreTxt").text));
	}

	[Fact]
	public void MissingTableLeavesTheBoardLoading()
	{
		Do("click rankBtn");
		// Without a table file the stub query answers with an error, so the dialog stays on page
		// 0, lists no rows and falls back to the name and best score in prefs.
		Assert.Equal(0, Shown("RankDialog").asCom.GetController("LoadingStatus").selectedIndex);
		Assert.Equal("", Board());
		Assert.Equal(("Ann", "42"), (Shown("ownerUserName").text, Shown("ownerBestScoreTxt").text));
	}

	[Fact]
	public void IPhoneOpensTheBoardOnlyWithIsIosRank()
	{
		// The baseline prefs lack isIosRank, so on iPhone the first click must not open the board.
		Application.platform = RuntimePlatform.IPhonePlayer;
		Do("click rankBtn");
		Assert.Null(Shown("RankDialog"));
		Assert.Equal(2, _log.ToString().Split("Game Center: login").Length - 1);
		// Replaces the whole prefs file, leaving isIosRank=true as its only key.
		Prefs("isIosRank=true");
		Do("click rankBtn");
		Assert.True(MenuUI.inst.IsRankDialogShowing());
	}

	[Fact]
	public void ClosingTellsListenersAndReopeningShowsEachRowOnce()
	{
		Table();
		object closed = null;
		// The lambda records the payload that the close event carries, which is 1 here.
		G.AddListener(RankDialog.E_CloseRankDialog, data => closed = data);
		Do("click rankBtn", "click closeBtn");
		Assert.Equal(1, closed);
		Assert.False(MenuUI.inst.IsRankDialogShowing());
		// Closing by the modal background and then opening again must rebuild the list to four
		// rows rather than add a second set.
		Do("click rankBtn", "click modalBg", "click rankBtn");
		Assert.Equal(4, Shown("rankList").asCom.children.Count);
		MenuUI.inst.HideAndroidRank();
		Assert.Null(Shown("RankDialog"));
	}

	[Fact]
	public void NewNameIsStoredAndShownAndAnEmptyOneKeepsTheOld()
	{
		Table();
		Do("click rankBtn", "click updateNameBtn");
		// The name dialog opens with the name from prefs, not the table's Anna.
		Assert.Equal("Ann", Shown("inputTxt").text);
		// The new name must reach prefs, the owner line and the owner's own row in the board.
		Do("type inputTxt Annie", "click okBtn");
		Assert.Equal("Annie", PlayerPrefs.GetString("username"));
		Assert.Equal("Annie", Shown("ownerUserName").text);
		Assert.Equal("1:Bob:50 2:Cat:50 3:Annie:45 04:Dan:10", Board());
		// A type line with no text sets the input to empty; OK then closes the dialog and keeps
		// the stored name.
		Do("click updateNameBtn", "type inputTxt", "click okBtn");
		Assert.Null(Shown("SetUserNameDialog"));
		Assert.Equal("Annie", PlayerPrefs.GetString("username"));
		// Find takes the topmost match, so this closes the name dialog rather than the rank
		// dialog's own closeBtn beneath it.
		Do("click updateNameBtn", "click closeBtn");
		Assert.Null(Shown("SetUserNameDialog"));
		Assert.True(MenuUI.inst.IsRankDialogShowing());
	}

	[Fact]
	public void SoundSwitchTogglesAndStays()
	{
		// Selected means the sound is off, and the stub stores that in prefs as sound=off.
		Do("click soundBtn");
		Assert.True(Shown("soundBtn").asButton.selected);
		// A fresh scene builds a new switch that reads the stored setting, so the button is still
		// selected.
		_scene = null;
		Do();
		Assert.True(Shown("soundBtn").asButton.selected);
		Do("click soundBtn");
		Assert.False(Shown("soundBtn").asButton.selected);
	}

	[Fact]
	public void MoreGamesFollowsIsMoreGameOnAndroid()
	{
		Do();
		Assert.Equal(120, Shown("moreBtn").width);
		// On Android the button is shown only when isMoreGame reads true, and the baseline prefs
		// do not set it.
		Application.platform = RuntimePlatform.Android;
		_scene = null;
		Do();
		Assert.Null(Shown("moreBtn"));
		Prefs("isMoreGame=true");
		_scene = null;
		Do("click moreBtn");
		Assert.Equal(120, Shown("moreBtn").width);
		Assert.Contains("store: more games", _log.ToString());
	}

	[Fact]
	public void BackQuitsOnlyWhileTheMenuShows()
	{
		bool quit = false;
		Action onQuit = () => quit = true;
		// The handler is removed before the assertions run, so the static event does not keep it
		// for later tests even if an assertion fails.
		Application.quitting += onQuit;
		Do("tap", "back");
		Assert.False(quit);
		MenuUI.inst.ShowUI();
		Do("back");
		Application.quitting -= onQuit;
		Assert.True(quit);
	}

	[Fact]
	public void ShareCapturesTheBestScoreAndSharesItByLanguage()
	{
		// The screenshot line is expected to hold the share component's name, then its children's
		// texts (here the best score 42), then the target path.
		string photo = "screenshot: 分享照片 [42] " + Application.persistentDataPath + "/share.png";
		// The stub's systemLanguage follows CurrentUICulture, so switching the culture selects
		// which of the two messages is shared.
		CultureInfo.CurrentUICulture = new CultureInfo("zh-CN");
		Do("click shareBtn");
		Assert.Contains(photo + "\nshare: 我刚在 #物理跳球 里得了42分！你敢挑战我吗? " + Application.persistentDataPath + "/share.png", _log.ToString());
		CultureInfo.CurrentUICulture = new CultureInfo("en-US");
		Do("click shareBtn");
		Assert.Contains("share: I just scored 42 points in #Physical jump ball! Can you beat my score?", _log.ToString());
		// The component built for the screenshot must not stay on screen afterwards.
		Assert.Null(Shown("分享照片"));
	}
}
