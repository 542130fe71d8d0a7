/*
 * Collects timestamped log lines from any thread, moves them on the main thread into Unity's
 * console and a rolling in-memory list, and adds debug drawing helpers. p and its wrappers w and c
 * format their arguments with ObjToString and append them to tempLogQueue under a lock. Update
 * drains that queue into logList and keeps the newest 200 lines. LogString renders logList newest
 * first under a header of game and player ids. OnGUI copies that text to the clipboard once a
 * hidden key combination is held. The other static helpers spawn short-lived primitives or Debug
 * lines to show positions and vectors.
 */
using System;
using System.Net.Sockets;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Log : MonoBehaviour
{
	public GUIText loggerText;
	/// <summary>
	/// Static copy of loggerText, set in Start, so that the static instantLog can reach the scene's
	/// text.
	/// </summary>
	public static GUIText LoggerText;

	/// <summary>
	/// Main-thread list read by LogString and trimmed to the newest 200 entries in Update.
	/// </summary>
	static List<string> logList = new List<string>();
	/// <summary>
	/// Staging list that p fills from any thread and Update drains; every access locks on it.
	/// </summary>
	static List<string> tempLogQueue = new List<string>();

	public static bool showSocketMessages = true;
	/// <summary>
	/// Commands that c drops; each entry is compared with the four characters after command": in a
	/// message.
	/// </summary>
	public static List<string> ignoreCommands = new List<string>() {
		ConnectionConsts.CueMoveCmd.ToString(),
		ConnectionConsts.TableSimulationCmdIn.ToString(),
		ConnectionConsts.PingCmd.ToString(),
		ConnectionConsts.WhiteBallMoveCmd.ToString()
	};

	GameObject Logger;

	/// <summary>
	/// Counts the keys held, plus one unless running in the OSX web player. OnGUI needs a count
	/// above 3, so holding right Shift, right Ctrl and L gives 4 normally. On that player the same
	/// keys give only 3, and the button never appears.
	/// </summary>
	int logButtonEnabled = 0;
	LoginCmdOut loginCommand = null;

	void Start()
	{
		LoggerText = loggerText;
		Logger = GameObject.Find("Logger");

		if (Application.platform != RuntimePlatform.OSXWebPlayer) {
			logButtonEnabled ++;
		}
	}

	public static string LogString
	{
		get
		{
			string str = string.Empty;
			foreach (string s in logList)
			{
				// Prepending reverses the order, so the newest entry comes first.
				str = s + "\n" + str;
			}

			string gameInfo = string.Empty;
			if (Game.game != null) {
				gameInfo += "gameId:" + Game.game.gameId + "\n";
				foreach (PlayerProfile p in DisplayManager.instance.tableUI.players) {
					gameInfo += p.userId + " " + p.userData.userName + "\n";
				}
			}
			return gameInfo + "\n" + str;
		}
		set
		{
			// Replaces the whole history with this single entry.
			logList = new List<string>(new string[] { value });
		}
	}

	public static void w(params object[] args)
	{
		p("Warning:", args);
	}
	
	public static void c(string command)
	{
		if (!Log.showSocketMessages)
		{
			return;
		}

		// The marker is 9 characters long, so for {"command":1234,...} the code is "1234". A
		// message without the marker gets an empty code.
		int indexCommand = command.IndexOf("command\":");
		string cmd = string.Empty;
		if (indexCommand > -1)
		{
			cmd = command.Substring(indexCommand + 9, 4);
		}
		if (ignoreCommands.Contains(cmd))
		{
			return;
		}
		
		p(command);
	}

	public static void p(params object[] args)
	{
		// Returns before any formatting when logging is disabled in the config.
		if (!DataManager.CONFIG.isLogEnable)
			return;

		string final = string.Empty;
		foreach (object o in args)
		{
			final += ObjToString(o) + " ";
		}

		DateTime currentTime = DateTime.Now;
		string timer = currentTime.ToString("HH:mm:ss:fff");

		final = timer + " - " + final;

		// Socket's async read callbacks call this through c, so the add can run off the main
		// thread while Update drains the list.
		lock (tempLogQueue)
		{
			tempLogQueue.Add(final);
		}
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.RightShift))
			logButtonEnabled++;
		else if (Input.GetKeyUp(KeyCode.RightShift))
			logButtonEnabled--;

		if (Input.GetKeyDown(KeyCode.RightControl))
			logButtonEnabled++;
		else if (Input.GetKeyUp(KeyCode.RightControl))
			logButtonEnabled--;

		if (Input.GetKeyDown(KeyCode.L))
			logButtonEnabled++;
		else if (Input.GetKeyUp(KeyCode.L))
			logButtonEnabled--;

		// Drains in arrival order and echoes each line to Unity's console, then trims: with 230
		// entries the oldest 30 are removed.
		lock (tempLogQueue)
		{
			foreach (string s in tempLogQueue)
			{
				Debug.Log(s);
				logList.Add(s);
			}

			if (logList.Count > 200)
			{
				logList.RemoveRange(0, logList.Count - 200);
			}

			tempLogQueue.Clear();
		}
	}

	public static string ObjToString(object obj)
	{
		// Collections are expanded recursively, each element followed by a comma, so an int array
		// {1,2} becomes "[1,2,]". A string is not an ICollection and prints as is.
		if (obj is ICollection) {
			return "[" + ListToString(obj as ICollection) + "]";
		}
		return obj != null ? obj.ToString() : "null";
	}
	public static string ListToString(ICollection collection)
	{
		string data = string.Empty;
		foreach (object a in collection)
		{
			data += ObjToString(a) + ",";
		}
		return data;
	}

	public static void instantLog(object data)
	{
		// Does nothing until Start has copied loggerText.
		if (LoggerText != null)
		{
			LoggerText.text = Log.ObjToString(data);
		}
	}

	/// <summary>
	/// Small marker cube with its collider removed, put on layer 10 and destroyed after duration
	/// seconds.
	/// </summary>
	public static GameObject createCubeOn(Vector3 pos, float duration = 1f) {
		GameObject go = GameObject.CreatePrimitive(PrimitiveType.Cube);
		Game.Destroy(go.rigidbody);
		go.collider.enabled = false;
		GameObject.Destroy(go.collider);
		go.layer = 10;
		go.transform.position = pos;
		go.transform.localScale = new Vector3(0.05F, 0.05F, 0.05F);
		GameObject.Destroy(go, duration);

		return go;
	}
	
	public static GameObject createCubeOn(Vector3 pos, Color color, float duration = 1f) {
		GameObject go = createCubeOn(pos, duration);

		go.renderer.material.color = color;

		return go;
	}
	public static void drawVector(Ray ray, float distance = 1f, Color color = new Color(), float duration = 0.01f)
	{
		drawVector(ray.direction * distance, ray.origin, color, duration);
	}
	public static void drawVector(Vector3 vector, Vector3 referance = new Vector3(), Color color = new Color(), float duration = 0.01f)
	{
		// A color left at default(Color) means red.
		if (color == new Color())
			color = Color.red;
		// From here on, vector holds the arrow's end point, not its offset.
		vector = vector + referance;

		float arrowHeadRate = 0.2f;

		// Head strokes are 20% of the shaft's length and lie in the XZ plane, with signs taken
		// from the shaft's x and z direction. A shaft from (0,0,0) to (1,0,0) gets heads ending at
		// (0.8,0,0.2) and (1.2,0,0.2), since Mathf.Sign(0) is 1.
		float arrowHeadDifr = (vector - referance).magnitude * arrowHeadRate;

		float refToVecDifferanceX = Mathf.Sign(referance.x - vector.x);
		float refToVecDifferanceZ = Mathf.Sign(referance.z - vector.z);

		Vector3 arrowHeadPoint1 = vector + new Vector3(refToVecDifferanceX, 0 , refToVecDifferanceZ ) * arrowHeadDifr;
		Vector3 arrowHeadPoint2 = vector + new Vector3(-refToVecDifferanceX, 0 , refToVecDifferanceZ ) * arrowHeadDifr;

		Debug.DrawLine(referance, vector, color, duration);
		// Head strokes always last 0.1 s, whatever duration is.
		Debug.DrawLine(vector, arrowHeadPoint2, color, 0.1f);
		Debug.DrawLine(vector, arrowHeadPoint1, color, 0.1f);
	}
	public static void drawSphereRay(Vector3 from, Vector3 direction, float radius, float distance, Color color = new Color(), float duration = 5f)
	{
		if (color == new Color())
			color = Color.red;

		// Transparent cylinder of diameter 2*radius, scaled by distance along its axis and turned
		// about from by the angle VectorUtil.getAngle gives. It is then centred at from +
		// direction*distance and destroyed after duration seconds.
		GameObject go = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
		GameObject.Destroy(go.rigidbody);
		go.collider.enabled = false;
		GameObject.Destroy(go.collider);
		go.layer = 10;
		go.transform.Rotate(Vector3.left, 90f);
		go.transform.localScale = new Vector3(radius * 2, distance, radius * 2);
		color.a = 0.1f;

		go.renderer.material = new Material (Shader.Find ("Transparent/Diffuse"));
		go.renderer.material.color = color;
		
		float angle = VectorUtil.getAngle(go.transform.position, direction);
		go.transform.RotateAround(from, Vector3.up, angle);

		go.transform.position = from + direction.normalized * distance;

		GameObject.Destroy(go, duration);
	}

	void OnGUI()
	{
		// Because && short-circuits, the button is only drawn while the key count exceeds 3.
		if (logButtonEnabled > 3 && GUI.Button(new Rect(10, 50, 160, 80), "Copy Log"))
		{
			GUIStyle st = new GUIStyle();
			st.fontSize = 5;
			st.fixedWidth = 500;
			GUI.SetNextControlName("myTextArea");
			GUI.TextArea(new Rect(10, 50, 160, 80), LogString, 1000000, st);
			//Focus the text area, select all of it and copy it
			GUI.FocusControl("myTextArea");
			// The TextEditor registered for the focused control holds the text area's editing
			// state, so selecting and copying through it puts LogString on the system clipboard.
			TextEditor editor = (TextEditor)GUIUtility.GetStateObject(typeof(TextEditor), GUIUtility.keyboardControl);
			editor.SelectAll ();
			editor.Copy();
		}
	}
}
