// Stand-in for Unity's Transform (the engine is not available here): parent and children, local and world
// position/rotation/scale, Find, Rotate, RotateAround, worldToLocalMatrix.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Transform : Component
	{
		[NonSerialized] Transform parentT;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();
		[NonSerialized] Vector3 lp;
		[NonSerialized] Quaternion lr = Quaternion.identity;
		[NonSerialized] Vector3 ls = Vector3.one;

		internal Transform() { }

		internal void Link(Transform p)
		{
			if (parentT != null) parentT.children.Remove(this); else Runtime.roots.Remove(this);
			parentT = p;
			if (p != null) { p.children.Add(this); SetInScene(p.gameObject.inScene); }
			else if (go.inScene) Runtime.roots.Add(this);
		}
		void SetInScene(bool v) { go.inScene = v; foreach (var c in children) c.SetInScene(v); }

		// Keeps the world position, rotation and scale; activation follows the new parent.
		public Transform parent
		{
			get { return parentT; }
			set
			{
				var p = value;
				if (p == parentT) return;
				Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
				bool was = go.activeInHierarchy;
				bool will = go.activeSelf && !go.destroyed && (p == null ? go.inScene : p.gameObject.activeInHierarchy);
				if (was && !will) Runtime.Deactivate(this);
				Link(p);
				position = wp; rotation = wr;
				var s = p == null ? Vector3.one : p.lossyScale;
				ls = new Vector3(Div(ws.x, s.x), Div(ws.y, s.y), Div(ws.z, s.z));
				if (!was && will) Runtime.Activate(this);
			}
		}
		static float Div(float a, float b) { return b == 0 ? a : a / b; }

		public int childCount { get { return children.Count; } }
		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException in this stub, where
		/// Unity throws a UnityException saying the child is out of bounds.
		/// </summary>
		public Transform GetChild(int index) { return children[index]; }
		public Transform Find(string path)
		{
			var t = this;
			foreach (var n in path.Split('/')) { t = t.children.FirstOrDefault(c => c.name == n); if (t == null) return null; }
			return t;
		}
		public Transform FindChild(string path) { return Find(path); }

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 position
		{
			get { return parentT == null ? lp : parentT.TransformPoint(lp); }
			set { lp = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentT == null ? lr : parentT.rotation * lr; }
			set { lr = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale
		{
			get { return parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls); }
		}
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		Vector3 TransformPoint(Vector3 p)
		{
			var v = lp + lr * Vector3.Scale(ls, p);
			return parentT == null ? v : parentT.TransformPoint(v);
		}
		Vector3 InverseTransformPoint(Vector3 p)
		{
			var v = parentT == null ? p : parentT.InverseTransformPoint(p);
			v = Quaternion.Inverse(lr) * (v - lp);
			return new Vector3(Div(v.x, ls.x), Div(v.y, ls.y), Div(v.z, ls.z));
		}

		public Matrix4x4 worldToLocalMatrix { get { return Affine(InverseTransformPoint); } }
		static Matrix4x4 Affine(Func<Vector3, Vector3> f)
		{
			Vector3 o = f(Vector3.zero), x = f(Vector3.right), y = f(Vector3.up), z = f(Vector3.forward);
			var m = new Matrix4x4();
			m.m00 = x.x - o.x; m.m10 = x.y - o.y; m.m20 = x.z - o.z;
			m.m01 = y.x - o.x; m.m11 = y.y - o.y; m.m21 = y.z - o.z;
			m.m02 = z.x - o.x; m.m12 = z.y - o.y; m.m22 = z.z - o.z;
			m.m03 = o.x; m.m13 = o.y; m.m23 = o.z; m.m33 = 1;
			return m;
		}

		public void Rotate(Vector3 axis, float angle) { lr = lr * Quaternion.AngleAxis(angle, axis); }
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			var q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
	}
}
