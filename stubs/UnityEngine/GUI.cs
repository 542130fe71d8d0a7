// Stand-in for Unity's immediate-mode GUI used in OnGUI (the engine is not available here): a button is pressed by a
// host click (mouse released) inside its rect, and each frame's buttons are listed for the screen dump; text areas keep their text for TextEditor, whose Copy fills the clipboard.
namespace UnityEngine
{
	public class GUIStyle
	{
		public int fontSize;
		public float fixedWidth;
	}

	public static class GUI
	{
		static string nextName;
		static int nextId;
		internal static readonly System.Collections.Generic.List<string> shown = new System.Collections.Generic.List<string>();
		internal static void BeginFrame() { nextId = 0; shown.Clear(); }

		// GUI rects count from the top left, the mouse from the bottom left.
		public static bool Button(Rect position, string text)
		{
			nextId++;
			shown.Add(text + " at " + position.x + "," + position.y + " size " + position.width + "x" + position.height + " from the top left");
			var m = Input.mousePosition;
			return Input.GetMouseButtonUp(0) && position.Contains(new Vector2(m.x, Screen.height - m.y));
		}
		public static string TextArea(Rect position, string text) { return TextArea(position, text, -1, null); }
		public static string TextArea(Rect position, string text, int maxLength, GUIStyle style)
		{
			int id = ++nextId;
			if (nextName != null) { GUIUtility.names[nextName] = id; nextName = null; }
			if (maxLength >= 0 && text != null && text.Length > maxLength) text = text.Substring(0, maxLength);
			GUIUtility.texts[id] = text;
			return text;
		}
		public static void SetNextControlName(string name) { nextName = name; }
		public static void FocusControl(string name) { GUIUtility.keyboardControl = GUIUtility.names.TryGetValue(name, out var id) ? id : 0; }
	}

	public static class GUIUtility
	{
		internal static readonly System.Collections.Generic.Dictionary<string, int> names = new System.Collections.Generic.Dictionary<string, int>();
		internal static readonly System.Collections.Generic.Dictionary<int, string> texts = new System.Collections.Generic.Dictionary<int, string>();
		public static int keyboardControl;
		public static string systemCopyBuffer = "";

		public static object GetStateObject(System.Type type, int controlID)
		{
			var o = System.Activator.CreateInstance(type);
			if (o is TextEditor e) e.text = texts.TryGetValue(controlID, out var t) ? t : "";
			return o;
		}
	}

	public class TextEditor
	{
		public string text = "";
		int selectStart, selectEnd;
		public void SelectAll() { selectStart = 0; selectEnd = text.Length; }
		public void Copy() { if (selectEnd > selectStart) GUIUtility.systemCopyBuffer = text.Substring(selectStart, selectEnd - selectStart); }
	}
}
