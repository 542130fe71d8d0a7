// Stand-in for Unity's player loop (the engine is not available here): messages by name, Awake/OnEnable/Start/
// Update/FixedUpdate/LateUpdate/OnGUI/OnDisable/OnDestroy, Invoke, coroutines, end-of-frame destroys and level loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Runtime
	{
		internal class Pending { public MonoBehaviour target; public string method; public float time, repeat; }

		internal static readonly List<Transform> roots = new List<Transform>();
		internal static readonly List<MonoBehaviour> live = new List<MonoBehaviour>();
		internal static readonly List<Pending> invokes = new List<Pending>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal static int levelToLoad = -1, frame;
		static float fixedAccumulator;
		static GameObject mouseOver, mouseDownOn;

		internal static void Reset()
		{
			foreach (var r in roots.ToArray()) DestroyNow(r.gameObject);
			roots.Clear(); live.Clear(); invokes.Clear(); coroutines.Clear(); doomed.Clear();
			levelToLoad = -1; fixedAccumulator = 0; mouseOver = mouseDownOn = null;
		}

		// The most-derived method of that name, private ones included.
		static MethodInfo Find(Type type, string name, bool hasArg)
		{
			if (methods.TryGetValue((type, name), out var m)) return m;
			for (var t = type; t != null && m == null; t = t.BaseType)
			{
				var all = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(x => x.Name == name && x.GetParameters().Length <= 1).ToList();
				m = all.FirstOrDefault(x => x.GetParameters().Length == (hasArg ? 1 : 0)) ?? all.FirstOrDefault();
			}
			return methods[(type, name)] = m;
		}

		internal static bool Has(Component c, string name) { return Find(c.GetType(), name, false) != null; }

		// Calls the message if the component has it; an exception is logged and kept, and the loop goes on.
		internal static bool Send(Component c, string name, object arg, bool hasArg)
		{
			var m = Find(c.GetType(), name, hasArg);
			if (m == null) return false;
			try
			{
				var ps = m.GetParameters();
				var result = m.Invoke(c, ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) });
				if (result is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e);
			}
			catch (TargetInvocationException e) { Host.Fail(e.InnerException, c, name); }
			catch (ArgumentException e) { Host.Fail(e, c, name); }
			return true;
		}
		internal static void Call(Component c, string name) { Send(c, name, null, false); }

		internal static GameObject GameObjectOf(Object o) { return o is GameObject g ? g : o is Component c ? c.gameObject : null; }

		internal static IEnumerable<Transform> AllScene(bool includeInactive)
		{
			var stack = new Stack<Transform>(roots.AsEnumerable().Reverse());
			while (stack.Count > 0)
			{
				var t = stack.Pop();
				if (t.gameObject.destroyed || !includeInactive && !t.gameObject.activeSelfRaw) continue;
				yield return t;
				for (int i = t.children.Count - 1; i >= 0; i--) stack.Push(t.children[i]);
			}
		}
		internal static IEnumerable<Component> SceneComponents(Type type)
		{
			return AllScene(false).ToList().SelectMany(t => t.gameObject.components).Where(c => !c.destroyed && type.IsInstanceOfType(c));
		}

		// Awake (once) and OnEnable to the active components of a tree, parent first.
		internal static void Activate(Transform t)
		{
			if (!t.gameObject.activeInHierarchy) return;
			foreach (var c in t.gameObject.components.ToArray()) if (t.gameObject.activeInHierarchy) Wake(c);
			foreach (var ch in t.children.ToArray()) Activate(ch);
		}
		internal static void Wake(Component c)
		{
			var mb = c as MonoBehaviour;
			if (mb == null || mb.destroyed) return;
			if (!mb.awoken) { mb.awoken = true; live.Add(mb); Call(mb, "Awake"); }
			if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
		}
		internal static void Enable(MonoBehaviour mb) { Call(mb, "OnEnable"); }
		internal static void Deactivate(Transform t)
		{
			if (!t.gameObject.activeSelfRaw) return;
			foreach (var c in t.gameObject.components.ToArray())
				if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
				{
					coroutines.RemoveAll(k => k.owner == mb);
					if (mb.enabled) Call(mb, "OnDisable");
				}
			foreach (var ch in t.children.ToArray()) Deactivate(ch);
		}

		internal static void Destroy(Object o, float t) { doomed.Add(new KeyValuePair<Object, float>(o, Time.time + t)); }
		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject go)
			{
				if (go.activeInHierarchy) Deactivate(go.transform);
				DestroyTree(go.transform);
				go.transform.Link(null);
				roots.Remove(go.transform);
			}
			else if (o is Component c && !(c is Transform))
			{
				if (c is MonoBehaviour mb && mb.awoken && mb.enabled && c.gameObject.activeInHierarchy) Call(mb, "OnDisable");
				End(c);
				c.gameObject.components.Remove(c);
			}
			else if (!(o is Component)) o.destroyed = true;
		}
		static void DestroyTree(Transform t)
		{
			foreach (var c in t.gameObject.components.ToArray()) End(c);
			foreach (var ch in t.children.ToArray()) DestroyTree(ch);
			t.gameObject.destroyed = true;
		}
		static void End(Component c)
		{
			if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
			c.destroyed = true;
			invokes.RemoveAll(i => i.target == c);
			coroutines.RemoveAll(k => k.owner == c);
		}

		internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
		{
			invokes.Add(new Pending { target = mb, method = method, time = Time.time + time, repeat = repeat });
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(co);
			Step(co);
			return co;
		}
		// Runs a coroutine to its next yield and keeps what it waits for (`yield null` waits for the next frame).
		static void Step(Coroutine co)
		{
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { Host.Fail(e, co.owner, "coroutine"); more = false; }
			if (!more) { co.done = true; coroutines.Remove(co); return; }
			co.wait = co.routine.Current;
			co.frame = frame;
			if (co.wait is IEnumerator inner) co.wait = StartCoroutine(co.owner, inner);
		}
		static void StepAll(bool endOfFrame)
		{
			foreach (var co in coroutines.ToArray())
			{
				if (co.done || !coroutines.Contains(co) || co.wait is WaitForEndOfFrame != endOfFrame || !endOfFrame && co.frame == frame) continue;
				if (co.wait is WWW www && !www.isDone || co.wait is Coroutine c && !c.done) continue;
				Step(co);
			}
		}

		static IEnumerable<MonoBehaviour> Running()
		{
			foreach (var mb in live.ToArray()) if (!mb.destroyed && mb.started && mb.enabled && mb.gameObject.activeInHierarchy) yield return mb;
		}
		static void SendAll(string name) { foreach (var mb in Running()) if (Has(mb, name)) Call(mb, name); }

		internal static void Frame(float dt)
		{
			frame++;
			Input.BeginFrame();
			float scaled = dt * Time.timeScale;
			Time.deltaTime = scaled;
			Time.time += scaled;
			foreach (var mb in live.ToArray())
				if (!mb.started && !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy) { mb.started = true; Call(mb, "Start"); }
			fixedAccumulator += Math.Min(scaled, 1f / 3f);
			while (Time.fixedDeltaTime > 0 && fixedAccumulator >= Time.fixedDeltaTime)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				SendAll("FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
				Time.deltaTime = scaled;
			}
			MouseEvents();
			SendAll("Update");
			foreach (var i in invokes.Where(i => i.time <= Time.time).OrderBy(i => i.time).ToList())
			{
				if (!invokes.Contains(i)) continue;
				if (i.repeat > 0) i.time += i.repeat; else invokes.Remove(i);
				if (!i.target.destroyed) Send(i.target, i.method, null, false);
			}
			StepAll(false);
			SendAll("LateUpdate");
			GUI.BeginFrame();
			SendAll("OnGUI");
			StepAll(true);
			foreach (var d in doomed.Where(d => d.Value <= Time.time).ToList()) { doomed.Remove(d); DestroyNow(d.Key); }
			live.RemoveAll(mb => mb.destroyed);
			if (levelToLoad >= 0) { int l = levelToLoad; levelToLoad = -1; LoadLevel(l, true); }
		}

		// Unity tells the scripts of a level loaded by Application.LoadLevel, not those of the first one.
		internal static void LoadLevel(int index, bool message)
		{
			foreach (var r in roots.ToArray()) DestroyNow(r.gameObject);
			live.RemoveAll(mb => mb.destroyed);
			Host.levels[index]();
			if (message) foreach (var mb in live.ToArray()) if (!mb.destroyed && Has(mb, "OnLevelWasLoaded")) Send(mb, "OnLevelWasLoaded", index, true);
		}

		// Unity's OnMouseEnter/Exit/Down/Drag/Up to the collider under the mouse, seen from the main camera.
		static void MouseEvents()
		{
			var cam = Camera.main;
			GameObject hitGo = null;
			if (cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out RaycastHit hit)) hitGo = hit.collider.gameObject;
			if (hitGo != mouseOver)
			{
				if (mouseOver != null) mouseOver.SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
				mouseOver = hitGo;
				if (hitGo != null) hitGo.SendMessage("OnMouseEnter", SendMessageOptions.DontRequireReceiver);
			}
			if (Input.GetMouseButtonDown(0) && hitGo != null) { mouseDownOn = hitGo; hitGo.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver); }
			else if (mouseDownOn != null && Input.GetMouseButtonUp(0)) { var g = mouseDownOn; mouseDownOn = null; if (g != null) g.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver); }
			else if (mouseDownOn != null && Input.GetMouseButton(0)) mouseDownOn.SendMessage("OnMouseDrag", SendMessageOptions.DontRequireReceiver);
		}
	}
}
