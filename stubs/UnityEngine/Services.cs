// Stand-in for Unity's Time, Input, Screen, Camera, LayerMask, Application, PlayerPrefs, Debug and SystemInfo
// (the engine is not available here): values set by the host per frame, prefs in a JSON file, facts of this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float time, deltaTime, timeScale = 1f;
		static float fixedStep = 0.02f;
		// Unity keeps the fixed step at 0.0001 s or more.
		public static float fixedDeltaTime { get { return fixedStep; } set { fixedStep = Math.Max(value, 0.0001f); } }
		internal static void Reset() { time = deltaTime = 0; fixedDeltaTime = 0.02f; timeScale = 1f; }
	}

	public enum KeyCode { None = 0, Escape = 27, L = 108, RightShift = 303, RightControl = 305 }

	public static class Input
	{
		public static Vector3 mousePosition;
		public static bool simulateMouseWithTouches;
		static bool mouse, mouseBefore;
		static HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysBefore = new HashSet<KeyCode>();
		static readonly Queue<Action> queued = new Queue<Action>();

		internal static void Reset() { mousePosition = new Vector3(0, 0, 0); mouse = mouseBefore = false; keys.Clear(); keysBefore.Clear(); queued.Clear(); }
		// Host input waits in a queue; each frame takes it up to the first button or key change, so every edge gets its own frame.
		internal static void Queue(Vector3? position, bool? down, KeyCode? key, bool keyDown)
		{
			queued.Enqueue(() => {
				if (position != null) mousePosition = position.Value;
				if (down != null) mouse = down.Value;
				if (key != null) { if (keyDown) keys.Add(key.Value); else keys.Remove(key.Value); }
			});
		}
		internal static void BeginFrame()
		{
			mouseBefore = mouse;
			keysBefore = new HashSet<KeyCode>(keys);
			while (queued.Count > 0 && mouse == mouseBefore && keys.SetEquals(keysBefore)) queued.Dequeue()();
		}
		public static bool GetMouseButton(int button) { return button == 0 && mouse; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouse && !mouseBefore; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !mouse && mouseBefore; }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !keysBefore.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !keys.Contains(key) && keysBefore.Contains(key); }
		public static bool GetButton(string name) { return name == "Fire1" && mouse; }
	}

	public struct Resolution { public int width, height, refreshRate; }
	public static class SleepTimeout { public const int NeverSleep = -1; }

	public static class Screen
	{
		public static int width = 1280, height = 720, sleepTimeout;
		static bool mFullScreen;
		// Leaving full screen brings back the windowed size, as a windowed player does.
		public static bool fullScreen
		{
			get { return mFullScreen; }
			set { if (!value) SetResolution(1280, 720, false); else mFullScreen = true; }
		}
		public static Resolution currentResolution { get { return new Resolution { width = 1920, height = 1080, refreshRate = 60 }; } }
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; mFullScreen = full; }
		internal static void Reset() { SetResolution(1280, 720, false); }
	}

	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f;
		public int cullingMask = -1;

		public static Camera[] allCameras { get { return Runtime.SceneComponents(typeof(Camera)).Cast<Camera>().Where(c => c.enabled).ToArray(); } }
		public static Camera main { get { return allCameras.FirstOrDefault(c => c.gameObject.tag == "MainCamera"); } }

		// Orthographic: screen pixels (origin bottom left) to world, z = distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float x = (p.x / Screen.width * 2 - 1) * orthographicSize * Screen.width / Screen.height, y = (p.y / Screen.height * 2 - 1) * orthographicSize;
			var t = transform;
			return t.position + t.right * x + t.up * y + t.forward * p.z;
		}
		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), transform.forward); }
	}

	public struct LayerMask
	{
		static readonly Dictionary<int, string> names = new Dictionary<int, string> { { 0, "Default" }, { 1, "TransparentFX" }, { 2, "Ignore Raycast" }, { 4, "Water" }, { 5, "UI" } };
		static bool loaded;
		public int value;
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }

		static Dictionary<int, string> Names()
		{
			if (loaded) return names;
			loaded = true;
			var file = Path.Combine(AppContext.BaseDirectory, "Resources", "ProjectSettings.json");
			if (File.Exists(file))
				foreach (var p in JsonDocument.Parse(File.ReadAllText(file)).RootElement.GetProperty("layers").EnumerateObject()) names[int.Parse(p.Name)] = p.Value.GetString();
			return names;
		}
		public static int NameToLayer(string name) { foreach (var p in Names()) if (p.Value == name) return p.Key; return -1; }
	}

	public enum RuntimePlatform { OSXWebPlayer = 3, LinuxPlayer = 13 }

	public static class Application
	{
		public static string persistentDataPath = Path.GetTempPath();
		public static bool isEditor { get { return false; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static string lastURL;
		public static bool quitRequested;
		internal static void Reset() { lastURL = null; quitRequested = false; }

		public static void LoadLevel(int index) { Debug.Log("Application.LoadLevel " + index); Runtime.levelToLoad = index; }
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); lastURL = url; }
		public static void ExternalEval(string script) { Debug.Log("Application.ExternalEval " + script); }
		public static void Quit() { Debug.Log("Application.Quit"); quitRequested = true; }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, JsonElement> prefs;
		static string File_ { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
		internal static void Reset() { prefs = null; }
		static Dictionary<string, JsonElement> All()
		{
			if (prefs == null)
				prefs = File.Exists(File_) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(File_)) : new Dictionary<string, JsonElement>();
			return prefs;
		}
		static void Set(string key, object value) { All()[key] = JsonSerializer.SerializeToElement(value); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static string GetString(string key, string defaultValue = "") { return All().TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue; }
		public static bool HasKey(string key) { return All().ContainsKey(key); }
		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(File_, JsonSerializer.Serialize(All()));
		}
	}

	public static class Debug
	{
		public static bool isDebugBuild { get { return false; } }
		public static void Log(object message) { Console.WriteLine(message); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0) { }
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get { var f = "/etc/machine-id"; return File.Exists(f) ? File.ReadAllText(f).Trim() : Environment.MachineName; }
		}
		public static string deviceModel { get { return Environment.MachineName; } }
		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
		public static string processorType { get { return RuntimeInformation.ProcessArchitecture.ToString(); } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20); } }
		// No graphics device here.
		public static string graphicsDeviceName { get { return "none"; } }
		public static string graphicsDeviceVendor { get { return "none"; } }
		public static string graphicsDeviceVersion { get { return "none"; } }
		public static int graphicsMemorySize { get { return 0; } }
		public static int graphicsShaderLevel { get { return 0; } }
		public static int supportedRenderTargetCount { get { return 0; } }
		public static int supportsStencil { get { return 0; } }
		public static bool supports3DTextures { get { return false; } }
		public static bool supportsShadows { get { return false; } }
		public static bool supportsRenderToCubemap { get { return false; } }
		public static bool supportsRenderTextures { get { return false; } }
		public static bool supportsInstancing { get { return false; } }
		public static bool supportsImageEffects { get { return false; } }
		public static bool supportsGyroscope { get { return false; } }
		public static bool supportsComputeShaders { get { return false; } }
		public static bool supportsAccelerometer { get { return false; } }
	}
}
