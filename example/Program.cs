// The Unity player's part: loads the menu scene, then runs one frame for each line typed on standard input.
using System;
using System.Linq;
using Assets.Scripts.Game.UI;
using FairyGUI;
using UnityEngine;

public static class Program
{
	public static GameObject LoadScene()
	{
		// A new scene starts on an empty stage.
		GRoot.inst.children.Clear();
		var scene = new GameObject("Menu");
		var panel = scene.AddComponent<UIPanel>();
		panel.packageName = "UI";
		panel.componentName = "MenuUI";
		scene.AddComponent<MenuUI>()._uiPanel = panel;
		scene.SendMessage("Start");
		return scene;
	}

	public static void Main(string[] args)
	{
		if (args.Length > 0) Application.platform = Enum.Parse<RuntimePlatform>(args[0]);
		bool quit = false;
		Application.quitting += () => quit = true;
		var scene = LoadScene();
		Print(GRoot.inst, "");
		string line;
		while (!quit && (line = Console.ReadLine()) != null)
		{
			Frame(scene, line);
			if (!quit) Print(GRoot.inst, "");
		}
	}

	// click NAME, type NAME TEXT, tap (mouse down off the UI) or back (Escape down).
	public static void Frame(GameObject scene, string line)
	{
		string[] words = line.Split(' ', 3);
		string command = words[0], name = words.Length > 1 ? words[1] : "";
		GObject target = Find(GRoot.inst, name);
		Input.mouseButtonDown = command == "tap" || command == "click" && target != null;
		Input.keyDown = command == "back" ? KeyCode.Escape : KeyCode.None;
		Stage.isTouchOnUI = command == "click";
		if ((command == "click" || command == "type") && target == null) Console.WriteLine("nothing named " + name + " is on screen");
		else if (command == "click") target.onClick.Call();
		else if (command == "type") target.text = words.Length > 2 ? words[2] : "";
		scene.SendMessage("Update");
	}

	// The topmost shown object of that name: later children lie above earlier ones and their parent.
	public static GObject Find(GComponent com, string name)
	{
		foreach (var child in com.children.Where(Shown).Reverse())
		{
			var found = child is GComponent c ? Find(c, name) : null;
			if (found != null) return found;
			if (child.name == name) return child;
		}
		return null;
	}

	static bool Shown(GObject o)
	{
		return o.visible && (o.group == null || o.group.visible);
	}

	static void Print(GComponent com, string indent)
	{
		foreach (var o in com.children.Where(Shown))
		{
			var c = o as GComponent;
			Console.WriteLine(indent + o.name + (o is GTextField ? " \"" + o.text + "\"" : "") + (o is GButton b && b.selected ? " (selected)" : "")
				+ (c == null ? "" : string.Concat(c.controllers.Select(k => " " + k.name + "=" + k.selectedIndex))));
			if (c != null) Print(c, indent + "  ");
		}
	}
}
