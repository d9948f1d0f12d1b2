// Stand-in for the Unity engine host: only the members this project calls, run by example/Program.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum RuntimePlatform { WindowsEditor, Android, IPhonePlayer }
	public enum SystemLanguage { Chinese, English }
	public enum KeyCode { None, Escape }

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public class AudioClip { public string name; }

	public class Component { public GameObject gameObject; }

	public class MonoBehaviour : Component
	{
		/// <summary>
		/// Runs the coroutine to the end at once and ignores what it yields, while Unity steps it
		/// over frames.
		/// </summary>
		public void StartCoroutine(IEnumerator routine)
		{
			while (routine.MoveNext()) { }
		}
	}

	public class GameObject
	{
		public string name;
		List<Component> _components = new List<Component>();
		public GameObject(string name) { this.name = name; }

		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T { gameObject = this };
			_components.Add(component);
			Call(component, "Awake");
			return component;
		}

		/// <summary>
		/// A method that no component has is skipped silently, while Unity's SendMessage logs an
		/// error by default.
		/// </summary>
		public void SendMessage(string method)
		{
			foreach (var component in _components.ToList()) Call(component, method);
		}

		static void Call(Component component, string method)
		{
			component.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
		}
	}

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.WindowsEditor;
		public static string persistentDataPath = Directory.GetCurrentDirectory();
		public static SystemLanguage systemLanguage => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "zh" ? SystemLanguage.Chinese : SystemLanguage.English;
		public static event Action quitting;
		/// <summary>
		/// Only raises quitting; Unity also ends the player.
		/// </summary>
		public static void Quit() { quitting?.Invoke(); }
	}

	public static class Input
	{
		public static bool mouseButtonDown;
		public static KeyCode keyDown;
		/// <summary>
		/// Ignores the button number, unlike Unity.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return mouseButtonDown; }
		public static bool GetKeyDown(KeyCode key) { return key == keyDown; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class PlayerPrefs
	{
		static string FilePath => Path.Combine(Application.persistentDataPath, "prefs.txt");

		static Dictionary<string, string> Read()
		{
			return File.Exists(FilePath) ? File.ReadAllLines(FilePath).Select(l => l.Split('=', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
		}

		public static string GetString(string key) { return Read().GetValueOrDefault(key, ""); }
		public static int GetInt(string key) { return int.TryParse(GetString(key), out int value) ? value : 0; }

		public static void SetString(string key, string value)
		{
			var prefs = Read();
			prefs[key] = value;
			File.WriteAllLines(FilePath, prefs.Select(p => p.Key + "=" + p.Value));
		}
	}
}
