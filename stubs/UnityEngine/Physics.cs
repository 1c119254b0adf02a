// Stand-in for the engine's physics: colliders as world boxes, rays, overlaps, rigidbodies and
// trigger / collision messages. Written for this project from the scripts' calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		/// <summary>
		/// A collider with no shape of its own gets a zero-size box at its position here, while
		/// Unity measures the real shape of each collider type.
		/// </summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		internal bool Live { get { return enabled && !destroyed && gameObject.active && !gameObject.isPrefab; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		public override Bounds bounds
		{
			get {
				Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
				for (int i = 0; i < 8; i++) {
					Vector3 corner = center + Vector3.Scale(size / 2, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
					Vector3 p = transform.TransformPoint(corner);
					min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
					max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
				}
				return new Bounds((min + max) / 2, max - min);
			}
		}
	}

	public class CharacterController : Collider
	{
		public float radius = 0.5f, height = 2;
		public Vector3 center;
		public override Bounds bounds
		{
			get {
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.TransformPoint(center), new Vector3(2 * radius * Math.Abs(s.x), height * Math.Abs(s.y), 2 * radius * Math.Abs(s.z)));
			}
		}
		/// <summary>
		/// Only the horizontal part of speed moves the object, with no gravity and no collisions,
		/// and the result is always true. Unity's SimpleMove applies gravity, stops at colliders
		/// and returns whether the controller is grounded.
		/// </summary>
		public bool SimpleMove(Vector3 speed)
		{
			transform.position += new Vector3(speed.x, 0, speed.z) * Time.deltaTime;
			return true;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public void MovePosition(Vector3 position) { transform.position = position; }
	}

	public class Collision
	{
		public Collider collider;
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
		public Transform transform { get { return collider.transform; } }
	}

	public static class LayerMask
	{
		// The layer names: the engine's own, and those the project sets (the host fills them in).
		public static string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water" };
		public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public const int AllLayers = ~0;
		static HashSet<KeyValuePair<Collider, Collider>> ignored = new HashSet<KeyValuePair<Collider, Collider>>();
		static HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

		internal static void Reset() { ignored.Clear(); touching.Clear(); }

		internal static List<Collider> Colliders()
		{
			List<Collider> all = new List<Collider>();
			foreach (GameObject go in Engine.Objects)
				foreach (Component c in go.components) if (c is Collider && ((Collider)c).Live) all.Add((Collider)c);
			return all;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Cast(ray, out hitInfo, distance, layerMask, null);
		}
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
		{
			return Cast(new Ray(start, end - start), out hitInfo, Vector3.Distance(start, end), layerMask, null);
		}

		// The nearest box the ray enters within distance; skip tells which colliders don't count.
		internal static bool Cast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask, Predicate<Collider> skip)
		{
			hitInfo = new RaycastHit();
			float best = distance;
			foreach (Collider c in Colliders()) {
				if ((layerMask & (1 << c.gameObject.layer)) == 0 || (skip != null && skip(c))) continue;
				Bounds b = c.bounds;
				float enter = 0, exit = float.MaxValue;
				bool miss = false;
				for (int axis = 0; axis < 3 && !miss; axis++) {
					float o = axis == 0 ? ray.origin.x : axis == 1 ? ray.origin.y : ray.origin.z;
					float d = axis == 0 ? ray.direction.x : axis == 1 ? ray.direction.y : ray.direction.z;
					float lo = axis == 0 ? b.min.x : axis == 1 ? b.min.y : b.min.z;
					float hi = axis == 0 ? b.max.x : axis == 1 ? b.max.y : b.max.z;
					if (Math.Abs(d) < 1e-9f) { miss = o < lo || o > hi; continue; }
					float t1 = (lo - o) / d, t2 = (hi - o) / d;
					enter = Math.Max(enter, Math.Min(t1, t2));
					exit = Math.Min(exit, Math.Max(t1, t2));
				}
				bool inside = b.min.x < ray.origin.x && ray.origin.x < b.max.x && b.min.y < ray.origin.y && ray.origin.y < b.max.y && b.min.z < ray.origin.z && ray.origin.z < b.max.z;
				if (miss || inside || enter > exit || enter > best) continue;
				best = enter;
				hitInfo.collider = c;
				hitInfo.distance = enter;
				hitInfo.point = ray.GetPoint(enter);
			}
			return hitInfo.collider != null;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, AllLayers); }
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider c in Colliders()) {
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Bounds b = c.bounds;
				Vector3 closest = new Vector3(Mathf.Clamp(position.x, b.min.x, b.max.x), Mathf.Clamp(position.y, b.min.y, b.max.y), Mathf.Clamp(position.z, b.min.z, b.max.z));
				if ((closest - position).sqrMagnitude <= radius * radius) found.Add(c);
			}
			return found.ToArray();
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2)
		{
			ignored.Add(new KeyValuePair<Collider, Collider>(collider1, collider2));
			ignored.Add(new KeyValuePair<Collider, Collider>(collider2, collider1));
		}

		static bool Moves(Collider c) { return c is CharacterController || c.rigidbody != null; }
		static bool Overlap(Bounds a, Bounds b)
		{
			return a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y && a.min.z <= b.max.z && b.min.z <= a.max.z;
		}

		// A fixed step: bodies move by their velocity, then new overlaps get their messages.
		internal static void Step(float dt)
		{
			foreach (GameObject go in Engine.Objects) {
				Rigidbody rb = go.active ? go.rigidbody : null;
				if (rb != null && !rb.isKinematic) go.transform.position += rb.velocity * dt;
			}
			List<Collider> all = Colliders();
			HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++) {
					Collider a = all[i], b = all[j];
					KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(a, b);
					if (a.gameObject == b.gameObject || !(Moves(a) || Moves(b)) || ignored.Contains(pair)) continue;
					if (!Overlap(a.bounds, b.bounds)) continue;
					now.Add(pair);
					if (touching.Contains(pair)) continue;
					if (a.isTrigger || b.isTrigger) {
						a.gameObject.SendMessage("OnTriggerEnter", b);
						b.gameObject.SendMessage("OnTriggerEnter", a);
					} else {
						a.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = b });
						b.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = a });
					}
				}
			touching = now;
		}
	}
}
