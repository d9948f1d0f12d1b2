// Stand-in for the FairyGUI UI library: builds a package's objects from Resources/<package>.xml; nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using FairyGUI.Utils;
using UnityEngine;

namespace FairyGUI.Utils
{
	public class XML
	{
		public XElement element;
		public XML(XElement element) { this.element = element; }
	}
}

namespace FairyGUI
{
	public delegate void EventCallback0();
	public delegate void ListItemRenderer(int index, GObject item);

	public class EventListener
	{
		EventCallback0 _callback;
		public void Add(EventCallback0 callback) { _callback += callback; }
		public void Call() { _callback?.Invoke(); }
	}

	public class GObject
	{
		public string name;
		public float x, y, width, height, initWidth;
		public bool visible = true;
		public GGroup group;
		public GComponent parent;
		public virtual string text { get; set; }
		public EventListener onClick = new EventListener();
		public Vector2 size { get { return new Vector2(width, height); } set { width = value.x; height = value.y; } }
		public void SetXY(float x, float y) { this.x = x; this.y = y; }
		public void RemoveFromParent() { parent?.RemoveChild(this); }
		public GComponent asCom => this as GComponent;
		public GButton asButton => this as GButton;
		public GTextField asTextField => this as GTextField;
		public GTextInput asTextInput => this as GTextInput;
		public GList asList => this as GList;
		public GGraph asGraph => this as GGraph;
		public GGroup asGroup => this as GGroup;

		internal void Setup(XElement e)
		{
			name = (string)e.Attribute("name");
			initWidth = width = (float?)e.Attribute("width") ?? 0;
			height = (float?)e.Attribute("height") ?? 0;
			text = (string)e.Attribute("text");
		}
	}

	public class GTextField : GObject { }
	public class GTextInput : GTextField { }
	public class GGraph : GObject { }
	public class GGroup : GObject { }
	public class GButton : GObject { public bool selected; }
	public class Controller { public string name; public int selectedIndex; }

	public class GComponent : GObject
	{
		public List<GObject> children = new List<GObject>();
		public List<Controller> controllers = new List<Controller>();
		public GObject GetChild(string name) { return children.Find(c => c.name == name); }
		public Controller GetController(string name) { return controllers.Find(c => c.name == name); }
		public void AddChild(GObject child) { child.parent = this; children.Add(child); }
		public void RemoveChild(GObject child) { child.parent = null; children.Remove(child); }

		public virtual void ConstructFromXML(XML xml)
		{
			foreach (var e in xml.element.Elements())
			{
				if (e.Name == "controller")
				{
					controllers.Add(new Controller { name = (string)e.Attribute("name") });
					continue;
				}
				GObject child = e.Name.LocalName switch
				{
					"text" => new GTextField(),
					"input" => new GTextInput(),
					"graph" => new GGraph(),
					"group" => new GGroup(),
					"button" => new GButton(),
					"list" => new GList { package = (string)e.Document.Root.Attribute("name"), item = (string)e.Attribute("item") },
					_ => new GComponent()
				};
				child.Setup(e);
				child.group = GetChild((string)e.Attribute("group") ?? "") as GGroup;
				AddChild(child);
				(child as GComponent)?.ConstructFromXML(new XML(e));
			}
		}
	}

	public class GList : GComponent
	{
		public string package, item;
		public ListItemRenderer itemRenderer;
		/// <summary>
		/// Setter only in this stub; FairyGUI's numItems can also be read.
		/// </summary>
		public int numItems
		{
			set
			{
				while (children.Count < value) AddChild(UIPackage.CreateObject(package, item));
				while (children.Count > value) RemoveChild(children[children.Count - 1]);
				for (int i = 0; i < value; i++) itemRenderer(i, children[i]);
			}
		}
	}

	public class GRoot : GComponent
	{
		/// <summary>
		/// Fixed at 1136 by 640 in this stub, while FairyGUI's GRoot takes its size from the
		/// screen.
		/// </summary>
		public static GRoot inst = new GRoot { width = 1136, height = 640 };
	}

	public static class Stage { public static bool isTouchOnUI; }
	public static class UIConfig { public static AudioClip buttonSound; }

	public class Window : GComponent
	{
		GComponent _contentPane;
		bool _inited;
		/// <summary>
		/// Only stored in this stub; FairyGUI puts a modal layer behind a modal window when it
		/// shows.
		/// </summary>
		public bool modal;
		public bool isShowing => parent != null;
		public GComponent contentPane { get { return _contentPane; } set { _contentPane = value; name = value.name; size = value.size; AddChild(value); } }

		public void Show()
		{
			if (!_inited)
			{
				_inited = true;
				OnInit();
			}
			if (!isShowing)
			{
				GRoot.inst.AddChild(this);
				OnShown();
			}
		}

		public void Hide() { RemoveFromParent(); }
		public void Center() { SetXY((GRoot.inst.width - width) / 2, (GRoot.inst.height - height) / 2); }
		protected virtual void OnInit() { }
		protected virtual void OnShown() { }
	}

	public static class UIObjectFactory
	{
		internal static Dictionary<string, Type> extensions = new Dictionary<string, Type>();
		public static void SetPackageItemExtension(string url, Type type) { extensions[url] = type; }
	}

	public static class UIPackage
	{
		static Dictionary<string, XDocument> _packages = new Dictionary<string, XDocument>();

		public static string GetItemURL(string package, string name) { return "ui://" + package + "/" + name; }

		/// <summary>
		/// An unknown component name throws here, where FairyGUI returns null; packages also load
		/// on first use with no UIPackage.AddPackage call.
		/// </summary>
		public static GObject CreateObject(string package, string name)
		{
			if (!_packages.TryGetValue(package, out XDocument doc))
			{
				_packages[package] = doc = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Resources", package + ".xml"));
			}
			var e = doc.Root.Elements("component").First(c => (string)c.Attribute("name") == name);
			var obj = (GComponent)Activator.CreateInstance(UIObjectFactory.extensions.GetValueOrDefault(GetItemURL(package, name), typeof(GComponent)));
			obj.Setup(e);
			obj.ConstructFromXML(new XML(e));
			return obj;
		}
	}

	public class UIPanel : MonoBehaviour
	{
		public string packageName, componentName;
		GComponent _ui;

		public GComponent ui
		{
			get
			{
				if (_ui == null)
				{
					// In this stub the component joins GRoot, while FairyGUI keeps a panel's UI in
					// the panel's own container.
					_ui = UIPackage.CreateObject(packageName, componentName).asCom;
					GRoot.inst.AddChild(_ui);
				}
				return _ui;
			}
		}
	}
}
