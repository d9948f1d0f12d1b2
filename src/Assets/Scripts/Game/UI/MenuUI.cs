/*
 * Drives the main menu screen as a MonoBehaviour singleton reached through inst. Start wires the
 * menu buttons, starts background music, registers menu state with GameManager, and shows ads and
 * the best score. ShowUI restores that state when play returns to the menu. While GameManager
 * reports the menu state, a click outside any UI element starts the game once, until ShowUI clears
 * the flag. The class also opens a platform-specific leaderboard and builds a share screenshot.
 */
using engine;
using FairyGUI;
using UnityEngine;
using Assets.Scripts.Game.Core;
using engine.utils;
using engine.utils.bmob;
using engine.utils.bmob.utils;
using Assets.Scripts.Framework.UI;
using Assets.Scripts.Game.Rank;

namespace Assets.Scripts.Game.UI
{
	public class MenuUI : MonoBehaviour
	{
		public static MenuUI inst;
		public UIPanel _uiPanel;
		GComponent _uiView;
		FGUISoundSwitch _soundSwitch;
		GGroup _bestScoreTipGroup;
		GTextField _bestScoreTxt;
		GButton _moreGameBtn;

		private bool _isStartGame;

		RankDialog _rankDialog;

		/// <summary>
		/// Assigned in Awake, which Unity runs before Start, so inst is available early. The tap
		/// sound becomes the default FairyGUI button sound.
		/// </summary>
		void Awake()
		{
			inst = this;
			UIConfig.buttonSound = Sounds.inst.GetFGUISound("UI", "tap");
		}

		void Start()
		{
			_uiView = _uiPanel.ui;
			Sounds.inst.PlayBgMusic("UI", "bg");
			Sounds.inst.BgVolume = 0.3f;
			GameManager.inst.SetMenuUI();
			_bestScoreTipGroup = _uiView.GetChild("bestScoreTip").asGroup;
			_bestScoreTxt = _uiView.GetChild("bestScore").asTextField;

			GButton soundBtn = _uiView.GetChild("soundBtn").asButton;
			_soundSwitch = new FGUISoundSwitch(soundBtn);
			GButton dingBtn = _uiView.GetChild("dingBtn").asButton;
			dingBtn.onClick.Add(ClickDingBtn);
			_uiView.GetChild("rankBtn").onClick.Add(ClickRankBtn);
			_uiView.GetChild("shareBtn").onClick.Add(ClickShareBtn);
			_moreGameBtn = _uiView.GetChild("moreBtn").asButton;
			_moreGameBtn.onClick.Add(ClickMoreBtn);
			AppConfig.LoginGameCenter();
			AppConfig.ShowRateDialog();
			// Passes a check that returns whether the menu view is currently visible.
			AppConfig.AddAndroidOneKeyDownExitApp(gameObject, () =>
			{
				return _uiView.visible;
			});
			engine.Ad.AdManager.ShowBanner(engine.Ad.AdAlign.Bottom, "isShowBanner");
			engine.Ad.AdManager.ShowOwnerAdDialog("ad_rand_index_owner", null);
			UpdateBestScoreTip();
			UpdateMoreGameStatus();
		}

		/// <summary>
		/// Runs only on Android. According to the isMoreGame parameter, the more-games button is
		/// either restored to its initial width or collapsed to zero width and hidden. Other
		/// platforms leave it as built.
		/// </summary>
		void UpdateMoreGameStatus()
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				if (Param.inst.isTrueOrFalse("isMoreGame"))
				{
					_moreGameBtn.width = _moreGameBtn.initWidth;
					_moreGameBtn.visible = true;
				}
				else
				{
					_moreGameBtn.width = 0;
					_moreGameBtn.visible = false;
				}
			}
		}

		/// <summary>
		/// The tip group appears only when a best score above 0 exists.
		/// </summary>
		void UpdateBestScoreTip()
        {
			int score = PlayerData.inst.GetBestScore();
			if (score > 0)
			{
				_bestScoreTipGroup.visible = true;
				_bestScoreTxt.text = score + "";
			}
            else
            {
				_bestScoreTipGroup.visible = false;
			}
		}

		void ClickMoreBtn()
		{
			this.ShowMoreApp();
		}

		public void ShowMoreApp()
        {
			AppConfig.ShowAllApp();
		}

		void ClickShareBtn()
		{
			this.ShowShare();
		}

		void ClickRankBtn()
		{
			this.ShowRank();
		}

		void ClickDingBtn()
		{
			AppConfig.Ding();
		}

		/// <summary>
		/// _isStartGame stops repeated clicks from starting the game again until ShowUI clears it.
		/// Stage.isTouchOnUI excludes clicks on buttons and other UI.
		/// </summary>
		void Update()
		{
			if (GameManager.inst.IsMenuUI())
			{
				//按下鼠标　并没有在UI上
				if (Input.GetMouseButtonDown(0))
				{
					if (!Stage.isTouchOnUI)
					{
						if (!_isStartGame)
						{
							StartGame();
						}
					}
				}
			}
		}

		/// <summary>
		/// Clears the start flag and re-applies menu state, sound button status, best score and the
		/// owner ad dialog when returning to the menu.
		/// </summary>
		public void ShowUI()
		{
			_isStartGame = false;
			_uiView.visible = true;
			GameManager.inst.SetMenuUI();
			_soundSwitch.UpdateStatus();
			UpdateBestScoreTip();
			engine.Ad.AdManager.ShowOwnerAdDialog("ad_rand_index_owner", null);
		}

		public void HideUI()
		{
			_uiView.visible = false;
		}

		/// <summary>
		/// The owner ad dialog is cancelled before the game starts.
		/// </summary>
		void StartGame()
		{
			engine.Ad.AdManager.CancelShowOwnerAdDialog();

			_isStartGame = true;
			GameManager.inst.StartGame();
		}

		/// <summary>
		/// Android and the Windows editor always use the Bmob-backed RankDialog. Elsewhere, the
		/// Game Center leaderboard is used when logged in. Otherwise, on iPhone a Game Center start
		/// is retried, and RankDialog is shown only if the isIosRank parameter is true.
		/// </summary>
		public void ShowRank()
        {
			if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor)
			{
				ShowAndroidRank();
			}
			//ios
			else if (GameCenterManager.GetInstance().isLoginSuccess)
			{
				GameCenterManager.GetInstance().ShowLeaderboard();
			}
            else
            {
				//没有登陆成功
				if (Application.platform == RuntimePlatform.IPhonePlayer) {
					GameCenterManager.GetInstance().Start();
				}
				if (Param.inst.isTrueOrFalse("isIosRank"))
				{
					ShowAndroidRank();
				}
			}
		}

		public bool IsRankDialogShowing()
		{
			if (_rankDialog == null)
			{
				return false;
			}
			return _rankDialog.isShowing;
		}

		public void HideAndroidRank()
		{
			if (_rankDialog != null)
			{
				_rankDialog.Hide();
			}
		}

		/// <summary>
		/// The dialog is created once for the table GameScore_tiao_line and then reused, so later
		/// openings only call Show.
		/// </summary>
		void ShowAndroidRank()
		{
			if (_rankDialog == null)
			{
				_rankDialog = new RankDialog("GameScore_tiao_line");
			}
			_rankDialog.Show();
		}

		/// <summary>
		/// The share card is created off screen at -10000 so it can be captured without appearing.
		/// It is filled with the best score and saved as share.png under the persistent data path.
		/// It is removed only in the completion callback, after which the localized texts and the
		/// image are shared.
		/// </summary>
		public void ShowShare()
		{
			GComponent sharePhotoCom = UIPackage.CreateObject("UI", "分享照片").asCom;
			sharePhotoCom.SetXY(-10000, -10000);
			GRoot.inst.AddChild(sharePhotoCom);
			int score = PlayerData.inst.GetBestScore();
			string zh = "我刚在 #物理跳球 里得了" + score + "分！你敢挑战我吗?";
			string en = "I just scored " + score + " points in #Physical jump ball! Can you beat my score?";
			string screenPath = Application.persistentDataPath + "/share.png";

			if (LG.Debug)
			{
				Debug.Log("sreenPath:" + screenPath);
			}
			GObject txt = sharePhotoCom.GetChild("txt");
			txt.text = score + "";
			FGUIUtils.StartFGUISaveScreenshot(sharePhotoCom, screenPath,
			() =>
			{
				sharePhotoCom.RemoveFromParent();
				AppConfig.ShareAppByLang(zh, en, screenPath);
			});
		}
	}
}
