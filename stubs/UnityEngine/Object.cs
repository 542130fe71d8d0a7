// Stand-in for Unity's Object (the engine is not available here): name, Destroy at the end of the frame, FindObjectsOfType,
// Instantiate as a deep copy of the GameObject tree with references inside the tree remapped, Unity's `== null`.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string objName;
		public virtual string name { get { return objName; } set { objName = value; } }

		public static void Destroy(Object obj, float t = 0f) { if ((object)obj != null) Runtime.Destroy(obj, t); }

		public static Object Instantiate(Object original)
		{
			var go = Runtime.GameObjectOf(original);
			// Anything that is neither a GameObject nor a component on one comes back as the same
			// object, uncopied, while Unity's Instantiate returns a new copy of any Object.
			if (go == null) return original;
			var map = Copy(new[] { go });
			Runtime.Activate(((GameObject)map[go]).transform);
			return (Object)map[original];
		}

		// Copies whole trees into the scene (roots stay roots), without lifecycle; returns the map original -> copy.
		internal static Dictionary<object, object> Copy(GameObject[] roots)
		{
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<KeyValuePair<Component, Component>>();
			foreach (var r in roots) CopyTree(r.transform, null, map, pairs);
			foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
			return map;
		}

		static void CopyTree(Transform src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			// The copy keeps the source object's name, while Unity's Instantiate adds "(Clone)" to
			// the name of the copied root.
			var go = new GameObject(src.gameObject.name, parent, true);
			var s = src.gameObject;
			go.layer = s.layer; go.tag = s.tag; go.activeSelfRaw = s.activeSelf;
			go.transform.localPosition = src.localPosition; go.transform.localRotation = src.localRotation; go.transform.localScale = src.localScale;
			map[s] = go; map[src] = go.transform;
			foreach (var c in s.components)
			{
				if (c is Transform) continue;
				var n = go.AddRaw(c.GetType());
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (var child in src.children) CopyTree(child, go.transform, map, pairs);
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			for (var t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					object v = f.GetValue(src);
					if (!CopyValue(v, map, out object nv)) continue;
					f.SetValue(dst, nv);
				}
		}

		// Unity-serializable values are copied; references into the copied tree point at the copies; other system objects keep the copy's own.
		static bool CopyValue(object v, Dictionary<object, object> map, out object nv)
		{
			nv = v;
			if (v == null || v is string || v.GetType().IsValueType) return true;
			if (map.TryGetValue(v, out nv)) return true;
			nv = v;
			if (v is Object) return true;
			var type = v.GetType();
			if (v is Array a)
			{
				var na = Array.CreateInstance(type.GetElementType(), a.Length);
				map[v] = na;
				for (int i = 0; i < a.Length; i++) if (CopyValue(a.GetValue(i), map, out object e)) na.SetValue(e, i);
				nv = na; return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(type);
				map[v] = nl;
				foreach (var x in (IList)v) { CopyValue(x, map, out object e); nl.Add(e); }
				nv = nl; return true;
			}
			if ((type.Namespace ?? "").StartsWith("System")) return false;
			nv = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
				? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			map[v] = nv;
			CopyFields(v, nv, map);
			return true;
		}

		public static T[] FindObjectsOfType<T>() where T : Object { return Runtime.SceneComponents(typeof(T)).Cast<T>().ToArray(); }

		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return o is Object ob ? this == ob : o == null && destroyed; }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }
	}
}
