// Stand-in for Unity's GameObject (the engine is not available here): name, layer, tag, active state, components,
// Find among the active scene objects, CreatePrimitive, SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// PrimitiveType here has only Sphere, Cube and Cylinder, while Unity also has Capsule, Plane
	/// and Quad.
	/// </summary>
	public enum PrimitiveType { Sphere, Cube, Cylinder }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] internal bool activeSelfRaw = true, inScene;
		[NonSerialized] Transform tr;
		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, null, true) { }
		internal GameObject(string name, Transform parent, bool inScene)
		{
			this.name = name;
			this.inScene = inScene;
			tr = new Transform();
			Attach(tr);
			if (parent != null) tr.Link(parent);
			else if (inScene) Runtime.roots.Add(tr);
		}

		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfRaw; } }
		public bool activeInHierarchy { get { return inScene && !destroyed && activeSelfRaw && (tr.parent == null || tr.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (value == activeSelfRaw) return;
			bool was = activeInHierarchy;
			if (!value && was) Runtime.Deactivate(tr);
			activeSelfRaw = value;
			if (value && !was) Runtime.Activate(tr);
		}

		void Attach(Component c) { c.go = this; components.Add(c); }
		internal Component AddRaw(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			return c;
		}

		public Component AddComponent(Type type)
		{
			var c = AddRaw(type);
			if (activeInHierarchy) Runtime.Wake(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		internal Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }

		IEnumerable<Component> InChildren(Type type)
		{
			if (!activeInHierarchy && inScene) yield break;
			foreach (var c in components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray()) yield return c;
			foreach (var ch in tr.children.ToArray())
				foreach (var c in ch.gameObject.InChildren(type)) yield return c;
		}
		public T GetComponentInChildren<T>() { return (T)(object)InChildren(typeof(T)).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return InChildren(typeof(T)).Cast<T>().ToArray(); }

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool any = false;
			foreach (var c in components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) any |= Runtime.Send(c, methodName, value, true);
			// With no receiver this stub writes an ordinary log line, while Unity logs the missing
			// receiver as an error.
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.Log("Error: SendMessage " + methodName + " has no receiver on " + name);
		}
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		// "a" finds any active object named a; "a/b" walks active children from any active object named a.
		public static GameObject Find(string path)
		{
			var parts = path.Trim('/').Split('/');
			foreach (var t in Runtime.AllScene(false))
			{
				if (t.name != parts[0]) continue;
				var x = t;
				for (int i = 1; i < parts.Length && x != null; i++) x = x.children.FirstOrDefault(c => c.name == parts[i] && c.gameObject.activeSelfRaw);
				if (x != null) return x.gameObject;
			}
			return null;
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			var go = new GameObject(type.ToString());
			go.AddComponent<Renderer>();
			// The cylinder gets a BoxCollider here, while Unity gives a created cylinder a
			// CapsuleCollider.
			if (type == PrimitiveType.Sphere) go.AddComponent<SphereCollider>(); else go.AddComponent<BoxCollider>();
			return go;
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
}
