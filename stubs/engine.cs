// Stand-in for the maker's engine library. Ads, rating, store pages, Game Center, the share sheet and
// the screenshot (no renderer: it logs the component's texts) are services this machine lacks: each logs one line.
using System;
using System.Collections.Generic;
using System.Linq;
using FairyGUI;
using UnityEngine;

namespace engine
{
	public class GameEngine : MonoBehaviour
	{
		public static GameEngine inst = new GameObject("GameEngine").AddComponent<GameEngine>();
	}

	public static class LG
	{
		public static bool Debug = false;
		public static void i(string message) { UnityEngine.Debug.Log(message); }
	}

	public static class G
	{
		static Dictionary<string, Action<object>> _listeners = new Dictionary<string, Action<object>>();

		public static void AddListener(string name, Action<object> listener)
		{
			_listeners[name] = _listeners.GetValueOrDefault(name) + listener;
		}

		public static void SendEvent(string name, object data)
		{
			_listeners.GetValueOrDefault(name)?.Invoke(data);
		}
	}

	public class Param
	{
		public static Param inst = new Param();
		public bool isTrueOrFalse(string key) { return PlayerPrefs.GetString(key) == "true"; }
	}

	public class Sounds
	{
		public static Sounds inst = new Sounds();
		public float BgVolume;
		public string bgMusic;
		public bool isOn { get { return PlayerPrefs.GetString("sound") != "off"; } set { PlayerPrefs.SetString("sound", value ? "on" : "off"); } }

		public void PlayBgMusic(string package, string name)
		{
			bgMusic = package + "/" + name;
			Debug.Log("music: " + bgMusic);
		}

		public AudioClip GetFGUISound(string package, string name) { return new AudioClip { name = package + "/" + name }; }
	}

	public class GameCenterManager
	{
		static GameCenterManager _inst = new GameCenterManager();
		public bool isLoginSuccess;
		public static GameCenterManager GetInstance() { return _inst; }
		public void Start() { Debug.Log("Game Center: login not available"); }
		public void ShowLeaderboard() { Debug.Log("Game Center: leaderboard"); }
	}

	public class AppConfig
	{
		class BackKeyExit : MonoBehaviour
		{
			public Func<bool> condition;

			void Update()
			{
				if (Input.GetKeyDown(KeyCode.Escape) && condition()) Application.Quit();
			}
		}

		public static void LoginGameCenter()
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer) GameCenterManager.GetInstance().Start();
		}

		public static void AddAndroidOneKeyDownExitApp(GameObject go, Func<bool> condition)
		{
			go.AddComponent<BackKeyExit>().condition = condition;
		}

		public static void ShareAppByLang(string zh, string en, string imagePath)
		{
			Debug.Log("share: " + (Application.systemLanguage == SystemLanguage.Chinese ? zh : en) + " " + imagePath);
		}

		public static void ShowRateDialog() { Debug.Log("rate dialog"); }
		public static void ShowAllApp() { Debug.Log("store: more games"); }
		public static void Ding() { Debug.Log("store: ding"); }
	}
}

namespace engine.Ad
{
	public enum AdAlign { Bottom }

	public static class AdManager
	{
		public static void ShowBanner(AdAlign align, string param) { Debug.Log("ad: banner " + align + " " + param); }
		public static void ShowOwnerAdDialog(string param, Action callback) { Debug.Log("ad: owner " + param); }
		public static void CancelShowOwnerAdDialog() { Debug.Log("ad: owner cancelled"); }
	}
}

namespace engine.utils
{
	public static class FGUIUtils
	{
		public static void StartFGUISaveScreenshot(GComponent com, string path, Action callback)
		{
			Debug.Log("screenshot: " + com.name + " [" + string.Join(" ", com.children.Select(c => c.text)) + "] " + path);
			callback();
		}
	}
}
