// Stand-in for Unity's physics (the engine is not available here): rigidbodies, axis-aligned sphere and box colliders,
// contacts with OnCollisionEnter/Exit and OnTriggerEnter, the layer collision matrix, raycasts and sphere casts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
	public enum CollisionDetectionMode { Discrete = 0, Continuous = 1, ContinuousDynamic = 2 }
	[Flags]
	public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16,
		FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }

	public class Rigidbody : Component
	{
		public float mass = 1f, drag, angularDrag = 0.05f;
		public bool useGravity = true, isKinematic, detectCollisions = true;
		public RigidbodyConstraints constraints;
		public CollisionDetectionMode collisionDetectionMode;
		Vector3 v, w, dv, dw, acc, accW, lastPos;
		bool asleep;
		float stillTime;

		public Vector3 velocity { get { return v; } set { v = value; if (value != Vector3.zero) WakeUp(); } }
		public Vector3 angularVelocity { get { return w; } set { w = value; if (value != Vector3.zero) WakeUp(); } }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }

		public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force)
		{
			if (mode == ForceMode.Force) acc += f / mass; else if (mode == ForceMode.Acceleration) acc += f;
			else if (mode == ForceMode.Impulse) dv += f / mass; else dv += f;
			WakeUp();
		}
		// The inertia tensor is taken as the mass.
		public void AddTorque(Vector3 t, ForceMode mode = ForceMode.Force)
		{
			if (mode == ForceMode.Force) accW += t / mass; else if (mode == ForceMode.Acceleration) accW += t;
			else if (mode == ForceMode.Impulse) dw += t / mass; else dw += t;
			WakeUp();
		}
		public bool IsSleeping() { return asleep; }
		public void Sleep() { asleep = true; v = w = Vector3.zero; }
		public void WakeUp() { asleep = false; stillTime = 0; }

		internal bool Frozen(RigidbodyConstraints c) { return (constraints & c) != 0; }
		internal Vector3 Free(Vector3 d)
		{
			return new Vector3(Frozen(RigidbodyConstraints.FreezePositionX) ? 0 : d.x, Frozen(RigidbodyConstraints.FreezePositionY) ? 0 : d.y, Frozen(RigidbodyConstraints.FreezePositionZ) ? 0 : d.z);
		}
		internal bool Dynamic { get { return !isKinematic; } }
		internal bool Gravity { get { return useGravity && !Frozen(RigidbodyConstraints.FreezePositionY); } }
		internal float InvMass { get { return isKinematic ? 0 : 1f / mass; } }
		internal bool Resting { get { return isKinematic || asleep; } }
		internal void Push(Vector3 dvel) { v += Free(dvel); if (asleep && dvel != Vector3.zero) WakeUp(); }

		// Forces, gravity and drag (v *= 1 - dt * drag), as one fixed step applies them.
		internal void Accelerate(float dt)
		{
			if (transform.position != lastPos) WakeUp();
			if (isKinematic || asleep) { dv = dw = acc = accW = Vector3.zero; return; }
			v = (v + dv + (acc + (Gravity ? Physics.gravity : Vector3.zero)) * dt) * Mathf.Clamp01(1 - dt * drag);
			w = Vector3.ClampMagnitude((w + dw + accW * dt) * Mathf.Clamp01(1 - dt * angularDrag), 7f);
			dv = dw = acc = accW = Vector3.zero;
			v = Free(v);
			w = new Vector3(Frozen(RigidbodyConstraints.FreezeRotationX) ? 0 : w.x, Frozen(RigidbodyConstraints.FreezeRotationY) ? 0 : w.y, Frozen(RigidbodyConstraints.FreezeRotationZ) ? 0 : w.z);
		}
		internal void Move(float dt)
		{
			if (isKinematic || asleep) return;
			if (v.sqrMagnitude > 0) transform.position += Free(v) * dt;
			float a = w.magnitude * dt * Mathf.Rad2Deg;
			if (a > 0) transform.rotation = Quaternion.AngleAxis(a, w) * transform.rotation;
		}
		// A body that stays nearly still for 0.4 s falls asleep, as Unity's default sleep threshold does.
		internal void CheckSleep(float dt)
		{
			lastPos = transform.position;
			if (isKinematic || asleep) return;
			if (v.sqrMagnitude + w.sqrMagnitude < 0.01f) { stillTime += dt; if (stillTime >= 0.4f) Sleep(); } else stillTime = 0;
		}
	}

	public abstract class Collider : Component
	{
		bool on = true;
		public bool enabled { get { return on; } set { on = value; } }
		public bool isTrigger;
		public Rigidbody attachedRigidbody {
			get {
				for (var t = transform; t != null; t = t.parent) { var r = t.gameObject.GetComponent<Rigidbody>(); if (r != null) return r; }
				return null;
			}
		}
		internal abstract Vector3 Center { get; }
		internal abstract float Bound { get; }
		// Signed distance from p to the shape (negative inside) and the outward normal at the nearest surface point.
		internal abstract float Distance(Vector3 p, out Vector3 normal);
		// The same distance with the world centre and size taken once (for casts).
		internal abstract Func<Vector3, float> Measure();
		/// <summary>
		/// The center offset is scaled but not rotated, while Unity turns a collider's center with
		/// its object's rotation.
		/// </summary>
		internal Vector3 Scaled(Vector3 local) { return transform.position + Vector3.Scale(local, transform.lossyScale); }
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		public Vector3 center;
		internal override Vector3 Center { get { return Scaled(center); } }
		internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
		internal override float Bound { get { return WorldRadius; } }
		internal override float Distance(Vector3 p, out Vector3 normal)
		{
			Vector3 d = p - Center;
			float m = d.magnitude;
			normal = m > 1e-6f ? d / m : Vector3.up;
			return m - WorldRadius;
		}
		internal override Func<Vector3, float> Measure() { Vector3 c = Center; float r = WorldRadius; return p => (p - c).magnitude - r; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one, center;
		internal override Vector3 Center { get { return Scaled(center); } }
		/// <summary>
		/// The box is measured axis-aligned in world space and ignores the transform's rotation,
		/// while Unity's box collider turns with its object.
		/// </summary>
		Vector3 Half { get { Vector3 h = Vector3.Scale(size, transform.lossyScale) * 0.5f; return new Vector3(Math.Abs(h.x), Math.Abs(h.y), Math.Abs(h.z)); } }
		internal override float Bound { get { return Half.magnitude; } }
		internal override float Distance(Vector3 p, out Vector3 normal) { return Distance(p - Center, Half, out normal); }
		internal override Func<Vector3, float> Measure() { Vector3 c = Center, h = Half; return p => Distance(p - c, h, out _); }
		static float Distance(Vector3 q, Vector3 h, out Vector3 normal)
		{
			Vector3 c = new Vector3(Mathf.Clamp(q.x, -h.x, h.x), Mathf.Clamp(q.y, -h.y, h.y), Mathf.Clamp(q.z, -h.z, h.z));
			Vector3 d = q - c;
			float m = d.magnitude;
			if (m > 1e-6f) { normal = d / m; return m; }
			int axis = 0;
			for (int i = 1; i < 3; i++) if (h[i] - Math.Abs(q[i]) < h[axis] - Math.Abs(q[axis])) axis = i;
			normal = Vector3.zero;
			normal[axis] = q[axis] < 0 ? -1 : 1;
			return Math.Abs(q[axis]) - h[axis];
		}
	}

	/// <summary>
	/// Collision here carries only the other collider, while Unity's Collision also gives contact
	/// points and relative velocity.
	/// </summary>
	public class Collision
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		const float Slop = 0.005f;
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static readonly bool[] ignored = new bool[32 * 32];
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		public static void IgnoreLayerCollision(int a, int b, bool ignore = true) { ignored[a * 32 + b] = ignored[b * 32 + a] = ignore; }

		static bool Live(Collider c)
		{
			if (c == null || !c.enabled || !c.gameObject.activeInHierarchy) return false;
			var r = c.attachedRigidbody;
			return r == null || r.detectCollisions;
		}
		static bool Has(HashSet<(Collider, Collider)> s, Collider a, Collider b) { return s.Contains((a, b)) || s.Contains((b, a)); }

		// One fixed step: forces and drag, then movement in sub-steps short enough for the fastest sphere, with contacts after each.
		internal static void Simulate(float dt)
		{
			var bodies = Object.FindObjectsOfType<Rigidbody>();
			var cols = Object.FindObjectsOfType<Collider>();
			float speed = 0, minR = float.MaxValue;
			foreach (var b in bodies) { b.Accelerate(dt); if (!b.Resting) speed = Math.Max(speed, b.velocity.magnitude); }
			foreach (var c in cols) if (c is SphereCollider) minR = Math.Min(minR, ((SphereCollider)c).WorldRadius);
			int n = minR == float.MaxValue || minR <= 0 ? 1 : Math.Max(1, Math.Min(16, Mathf.CeilToInt(speed * dt / (0.5f * minR))));
			var now = new HashSet<(Collider, Collider)>();
			var bodyOf = new Rigidbody[cols.Length];
			var live = new bool[cols.Length];
			var at = new Vector3[cols.Length];
			var bound = new float[cols.Length];
			for (int i = 0; i < cols.Length; i++) { bodyOf[i] = cols[i].attachedRigidbody; live[i] = Live(cols[i]); bound[i] = cols[i].Bound; }
			for (int s = 0; s < n; s++) {
				foreach (var b in bodies) b.Move(dt / n);
				for (int i = 0; i < cols.Length; i++) if (live[i]) at[i] = cols[i].Center;
				// Pairs far apart (by their bounds, with room for this sub-step's corrections) are skipped.
				for (int i = 0; i < cols.Length; i++)
					for (int j = i + 1; j < cols.Length; j++)
						if (live[i] && live[j] && (at[i] - at[j]).magnitude < bound[i] + bound[j] + 0.1f) Contact(cols[i], cols[j], bodyOf[i], bodyOf[j], now);
			}
			var entered = new List<(Collider, Collider)>();
			foreach (var p in now) if (!Has(touching, p.Item1, p.Item2)) entered.Add(p);
			var left = new List<(Collider, Collider)>();
			foreach (var p in touching) if (!Has(now, p.Item1, p.Item2) && Live(p.Item1) && Live(p.Item2)) left.Add(p);
			touching = now;
			foreach (var b in bodies) b.CheckSleep(dt);
			foreach (var p in entered) Send(p.Item1, p.Item2, p.Item1.isTrigger || p.Item2.isTrigger ? "OnTriggerEnter" : "OnCollisionEnter");
			// When a trigger contact ends nothing is sent, while Unity sends OnTriggerExit; no
			// OnCollisionStay or OnTriggerStay messages are sent here at all.
			foreach (var p in left) if (!p.Item1.isTrigger && !p.Item2.isTrigger) Send(p.Item1, p.Item2, "OnCollisionExit");
		}

		static void Contact(Collider a, Collider b, Rigidbody ra, Rigidbody rb, HashSet<(Collider, Collider)> now)
		{
			if ((object)ra == rb || ignored[a.gameObject.layer * 32 + b.gameObject.layer]) return;
			bool trigger = a.isTrigger || b.isTrigger;
			if (!trigger && !(ra != null && ra.Dynamic) && !(rb != null && rb.Dynamic)) return;
			if ((ra == null || ra.Resting) && (rb == null || rb.Resting)) {
				if (Has(touching, a, b)) now.Add((a, b));
				return;
			}
			// A pair with no sphere in it is never tested, so two boxes never touch or trigger
			// each other, while Unity detects box-box contacts.
			if (!(a is SphereCollider)) { if (!(b is SphereCollider)) return; var t = a; a = b; b = t; var tr = ra; ra = rb; rb = tr; }
			Vector3 ca = a.Center, n;
			float ra2 = ((SphereCollider)a).WorldRadius;
			float depth = ra2 - b.Distance(ca, out n);
			if (depth <= (trigger ? 0 : -Slop)) return;
			now.Add((a, b));
			if (trigger) return;
			// n points from b to a: separate by inverse mass (when they overlap), then exchange velocity along n.
			depth = Math.Max(depth, 0);
			float ia = ra == null ? 0 : ra.InvMass, ib = rb == null ? 0 : rb.InvMass;
			if (ia + ib == 0) return;
			if (ia > 0) ra.position += ra.Free(n * (depth * ia / (ia + ib)));
			if (ib > 0) rb.position -= rb.Free(n * (depth * ib / (ia + ib)));
			float vn = Vector3.Dot((ra == null ? Vector3.zero : ra.velocity) - (rb == null ? Vector3.zero : rb.velocity), n);
			if (vn >= 0) return;
			// Elastic on the plane (Y frozen); a body under gravity (falling, in the tray) lands and rests instead of bouncing.
			float e = (ra != null && ra.Gravity) || (rb != null && rb.Gravity) ? 0 : 1, j = -(1 + e) * vn / (ia + ib);
			if (ia > 0) ra.Push(n * (j * ia));
			if (ib > 0) rb.Push(-n * (j * ib));
		}

		static void Send(Collider a, Collider b, string msg)
		{
			Deliver(a, b, msg);
			Deliver(b, a, msg);
		}
		static void Deliver(Collider to, Collider other, string msg)
		{
			if (to == null || other == null) return;
			object arg = other;
			if (msg != "OnTriggerEnter")
				arg = new Collision { collider = other };
			to.gameObject.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
			var rb = to.attachedRigidbody;
			if (rb != null && rb.gameObject != to.gameObject) rb.gameObject.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
		}

		// Sweeps a sphere of radius r (0 for a ray) along the ray; colliders it starts inside are hit at distance 0 only when wanted.
		static List<RaycastHit> Cast(Ray ray, float r, float maxDistance, int mask, bool startInside)
		{
			var hits = new List<RaycastHit>();
			Vector3 o = ray.origin, d = ray.direction, n;
			if (d == Vector3.zero) return hits;
			foreach (var c in Object.FindObjectsOfType<Collider>()) {
				if (!c.enabled || !c.gameObject.activeInHierarchy || (mask & (1 << c.gameObject.layer)) == 0) continue;
				Vector3 cc = c.Center;
				float reach = c.Bound + r, along = Vector3.Dot(cc - o, d);
				if (along + reach < 0 || (cc - o - d * along).magnitude > reach) continue;
				if (c.Distance(o, out n) - r <= 0) {
					if (startInside) hits.Add(new RaycastHit { collider = c, point = Vector3.zero, normal = -d, distance = 0 });
					continue;
				}
				// The distance along a line to a convex shape is convex: find its least value, then the first point within r.
				float lo = 0, hi = Math.Min(maxDistance, along + reach);
				if (hi <= 0) continue;
				float a = lo, b = hi;
				var gap = c.Measure();
				for (int k = 0; k < 60; k++) {
					float m1 = a + (b - a) / 3, m2 = b - (b - a) / 3;
					if (gap(o + d * m1) < gap(o + d * m2)) b = m2; else a = m1;
				}
				float tMin = (a + b) / 2;
				if (gap(o + d * tMin) - r > 1e-5f) continue;
				hi = tMin;
				for (int k = 0; k < 40; k++) { float m = (lo + hi) / 2; if (gap(o + d * m) - r > 1e-6f) lo = m; else hi = m; }
				Vector3 p = o + d * hi;
				float dist = c.Distance(p, out n);
				hits.Add(new RaycastHit { collider = c, normal = n, distance = hi, point = p - n * dist });
			}
			hits.Sort((x, y) => x.distance.CompareTo(y.distance));
			return hits;
		}

		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			var hits = Cast(ray, 0, maxDistance, layerMask, false);
			hit = hits.Count > 0 ? hits[0] : new RaycastHit();
			return hits.Count > 0;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask);
		}
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			// The hits come back sorted nearest first, while Unity documents the order of
			// RaycastAll results as undefined.
			return Cast(ray, 0, maxDistance, layerMask, false).ToArray();
		}
		public static bool SphereCast(Ray ray, float radius, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			var hits = Cast(ray, radius, maxDistance, layerMask, false);
			hit = hits.Count > 0 ? hits[0] : new RaycastHit();
			return hits.Count > 0;
		}
		public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(ray, radius, maxDistance, layerMask, true).ToArray();
		}
	}
}
