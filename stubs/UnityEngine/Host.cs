// Stand-in for the Unity player's host side (the engine is not available here): what the Player and the tests
// drive: level builders, frames, mouse/keys, NGUI-style clicks by path, typing, sliders, and a text dump of the screen.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;

namespace UnityEngine
{
	public static class Host
	{
		internal static readonly Dictionary<int, Action> levels = new Dictionary<int, Action>();
		public static readonly List<Exception> Exceptions = new List<Exception>();

		static Host()
		{
			// As in the Unity player, an exception a script's own thread leaves unhandled is logged, not fatal.
			System.Runtime.ExceptionServices.ExceptionHandling.SetUnhandledExceptionHandler(e => { Fail(e, null, "a thread"); return true; });
		}

		public static void Init(string persistentDataPath)
		{
			Runtime.Reset();
			levels.Clear(); Exceptions.Clear();
			Application.persistentDataPath = persistentDataPath;
			Application.Reset();
			PlayerPrefs.Reset();
			Time.Reset();
			Input.Reset();
			UnityEngine.Screen.Reset();
		}

		public static void RegisterLevel(int index, Action build) { levels[index] = build; }
		public static void LoadLevel(int index) { Runtime.LoadLevel(index, false); }

		// Puts every root of a view file into the scene (Main.json is an array of roots) and wakes them.
		public static GameObject[] LoadView(string path) { return Resources.Instantiate(path); }

		public static void Frame(float dt = 1f / 60f) { Runtime.Frame(dt); }

		public static bool RunUntil(Func<bool> cond, float maxSeconds)
		{
			var clock = Stopwatch.StartNew();
			float t = 0;
			while (!cond())
			{
				if (t >= maxSeconds) return false;
				Frame();
				t += 1f / 60f;
				// Game time is kept from running ahead of real time, so network replies and timers agree.
				int ms = (int)(t * 1000 - clock.ElapsedMilliseconds);
				if (ms > 0) Thread.Sleep(ms);
			}
			return true;
		}
		public static void Run(float seconds) { RunUntil(() => false, seconds); }

		public static void SetMouse(float x, float y, bool down) { Input.Queue(new Vector3(x, y, 0), down, null, false); }
		public static void KeyDown(KeyCode key) { Input.Queue(null, null, key, true); }
		public static void KeyUp(KeyCode key) { Input.Queue(null, null, key, false); }
		public static void KeyDown(string name) { KeyDown(Key(name)); }
		public static void KeyUp(string name) { KeyUp(Key(name)); }
		static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name, true); }

		static GameObject Target(string path)
		{
			var parts = path.Trim('/').Split('/');
			var go = Runtime.AllScene(false).Where(t => t.name == parts[0]).Select(t => Walk(t, parts, 1)).FirstOrDefault(t => t != null)?.gameObject;
			if (go == null) throw new InvalidOperationException("no active object at " + path);
			return go;
		}
		// Like GameObject.Find, but tries each active child of a repeated name (rows of a grid) until the path matches.
		static Transform Walk(Transform t, string[] parts, int i)
		{
			if (i == parts.Length) return t;
			foreach (var c in t.children.Where(c => c.name == parts[i] && c.gameObject.activeSelfRaw).ToList())
				if (Walk(c, parts, i + 1) is Transform found) return found;
			return null;
		}
		// As NGUI, a disabled button (its collider off) takes no press or click.
		static GameObject Clickable(string path)
		{
			var go = Target(path);
			return go.components.Any(c => Is(c, "UIButton") && Equals(Get(c, "isEnabled"), false)) ? null : go;
		}
		public static void Press(string path) { Clickable(path)?.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver); }
		public static void Release(string path) { Clickable(path)?.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver); }
		public static void Click(string path)
		{
			var go = Clickable(path);
			if (go == null) return;
			go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
		public static void Type(string path, string text) { SetValue(path, "UIInput", text); }
		public static void Slide(string path, float value) { SetValue(path, "UISlider", value); }
		static void SetValue(string path, string type, object value)
		{
			var c = Target(path).components.FirstOrDefault(x => Is(x, type) || type == "UISlider" && Is(x, "UIProgressBar"));
			if (c == null) throw new InvalidOperationException("no " + type + " at " + path);
			var p = c.GetType().GetProperty("value");
			if (p != null) p.SetValue(c, value); else c.GetType().GetField("value").SetValue(c, value);
		}
		static bool Is(Component c, string type) { for (var t = c.GetType(); t != null; t = t.BaseType) if (t.Name == type) return true; return false; }
		static object Get(Component c, string member)
		{
			var p = c.GetType().GetProperty(member);
			return p != null ? p.GetValue(c) : c.GetType().GetField(member)?.GetValue(c);
		}

		public static string PathOf(GameObject go)
		{
			var s = go.name;
			for (var t = go.transform.parent; t != null; t = t.parent) s = t.name + "/" + s;
			return s;
		}

		// Each active label with its text, each active button with its state, each slider's value, each active rigidbody with its position, the last frame's GUI buttons, the clipboard's size.
		public static string Screen()
		{
			var sb = new StringBuilder();
			foreach (var t in Runtime.AllScene(false).ToList())
				foreach (var c in t.gameObject.components)
				{
					if (c.destroyed || c is Behaviour b && !b.enabled) continue;
					if (Is(c, "UILabel")) sb.AppendLine("label  " + PathOf(t.gameObject) + " = " + Get(c, "text"));
					else if (Is(c, "UIButton")) sb.AppendLine("button " + PathOf(t.gameObject) + (Equals(Get(c, "isEnabled"), false) ? " (disabled)" : ""));
					else if (Is(c, "UIProgressBar")) sb.AppendLine("slider " + PathOf(t.gameObject) + " = " + Get(c, "value"));
					else if (c is Rigidbody r) sb.AppendLine("ball   " + PathOf(t.gameObject) + " at " + t.position);
				}
			foreach (var b in GUI.shown) sb.AppendLine("gui    " + b);
			if (GUIUtility.systemCopyBuffer != "") sb.AppendLine("copied " + GUIUtility.systemCopyBuffer.Length + " characters to the clipboard");
			return sb.ToString();
		}

		public static void Quit()
		{
			foreach (var mb in Runtime.live.ToArray()) if (!mb.destroyed) Runtime.Call(mb, "OnApplicationQuit");
			PlayerPrefs.Save();
		}

		internal static void Fail(Exception e, Component c, string message)
		{
			lock (Exceptions) Exceptions.Add(e);
			Console.WriteLine("Exception in " + (c == null ? "" : c.GetType().Name + ".") + message + ": " + e);
		}
	}
}
