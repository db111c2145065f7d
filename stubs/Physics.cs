// Stand-in for the Unity engine: box colliders, rigid bodies, trigger and collision messages, line casts.
// Not Unity's code; written from the calls that the game's scripts make.
using System;
using System.Collections.Generic;
using System.Linq;
namespace UnityEngine {

	/// <summary>An axis-aligned box, centre and size in the object's own scale.</summary>
	public class Collider : Component {
		public Vector3 center;
		public Vector3 size = Vector3.one;
		public bool isTrigger;

		internal Vector3 min, max;

		/// <summary>Finds where the box is now in the world.</summary>
		internal void Measure () {
			Vector3 middle = transform.position + transform.rotation * Vector3.Scale (transform.lossyScale, center);
			Vector3 half = Vector3.Scale (size, transform.lossyScale) / 2;
			half = new Vector3 (Math.Abs (half.x), Math.Abs (half.y), Math.Abs (half.z));
			min = middle - half;
			max = middle + half;
		}

		/// <summary>The Rigidbody on this object or the nearest one above it.</summary>
		internal Rigidbody attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.parent)
					if (t.GetComponent<Rigidbody> () != null)
						return t.GetComponent<Rigidbody> ();
				return null;
			}
		}

		/// <summary>Within a millimetre, so that a point on the box's face, give or take rounding, is in it.</summary>
		internal bool Contains (Vector3 point) {
			for (int axis = 0; axis < 3; axis++)
				if (point [axis] < min [axis] - 0.001f || point [axis] > max [axis] + 0.001f)
					return false;
			return true;
		}
	}

	public class Collision {
		public GameObject gameObject;
	}

	public struct RaycastHit {
		public Collider collider;
		public Transform transform { get { return collider.transform; } }
	}

	[Flags]
	public enum RigidbodyConstraints {
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezePosition = 14,
		FreezeRotation = 112,
		FreezeAll = 126
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
		internal bool useGravity = true;
		public bool detectCollisions = true;
		public RigidbodyConstraints constraints;
	}

	/// <summary>
	/// Each step: bodies fall and move, solid bodies are pushed out of solid colliders that have no
	/// Rigidbody, then triggers and colliders that overlap are told so, and triggers they left.
	/// </summary>
	public static class Physics {
		private static Vector3 gravity = new Vector3 (0, -9.81f, 0);
		private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)> ();

		internal static void Reset () {
			touching.Clear ();
		}

		public static bool Linecast (Vector3 start, Vector3 end, out RaycastHit hitInfo) {
			hitInfo = new RaycastHit ();
			float nearest = float.MaxValue;
			foreach (Collider collider in Colliders ()) {
				if (!collider.Contains (start) && Crosses (collider, start, end - start, out float along) && along < nearest) {
					nearest = along;
					hitInfo.collider = collider;
				}
			}
			return hitInfo.collider != null;
		}

		public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hitInfo) {
			return Linecast (origin, origin + direction.normalized * 100000, out hitInfo);
		}

		/// <summary>Where, as a part of the way from start, the line first meets the box.</summary>
		private static bool Crosses (Collider box, Vector3 start, Vector3 way, out float along) {
			along = 0;
			float leave = 1;
			for (int axis = 0; axis < 3; axis++) {
				if (Math.Abs (way [axis]) < 1e-7f) {
					if (start [axis] < box.min [axis] || start [axis] > box.max [axis])
						return false;
					continue;
				}
				float a = (box.min [axis] - start [axis]) / way [axis];
				float b = (box.max [axis] - start [axis]) / way [axis];
				along = Math.Max (along, Math.Min (a, b));
				leave = Math.Min (leave, Math.Max (a, b));
			}
			return along <= leave;
		}

		/// <summary>Colliders that take part: active, and not under a body that detects no collisions.</summary>
		private static List<Collider> Colliders () {
			List<Collider> colliders = Engine.objects.Where (o => o.activeInHierarchy).SelectMany (o => o.components.OfType<Collider> ())
				.Where (c => c.attachedRigidbody == null || c.attachedRigidbody.detectCollisions).ToList ();
			colliders.ForEach (c => c.Measure ());
			return colliders;
		}

		internal static void Simulate (float deltaTime) {
			List<Collider> colliders = Colliders ();
			List<Collider> ground = colliders.Where (c => !c.isTrigger && c.attachedRigidbody == null).ToList ();
			foreach (Collider collider in colliders) {
				Rigidbody body = collider.GetComponent<Rigidbody> ();
				if (body != null && !collider.isTrigger)
					Move (body, collider, ground, deltaTime);
			}
			colliders.ForEach (c => c.Measure ());

			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)> ();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
					if (Overlap (colliders [i], colliders [j]) >= 0)
						now.Add ((colliders [i], colliders [j]));
			foreach ((Collider a, Collider b) in now) {
				if (!a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy)
					continue;
				bool entered = !touching.Contains ((a, b));
				if (a.isTrigger || b.isTrigger) {
					if (entered) {
						Engine.SendToAll (a.gameObject, "OnTriggerEnter", b);
						Engine.SendToAll (b.gameObject, "OnTriggerEnter", a);
					}
					Engine.SendToAll (a.gameObject, "OnTriggerStay", b);
					Engine.SendToAll (b.gameObject, "OnTriggerStay", a);
				} else {
					string message = entered ? "OnCollisionEnter" : "OnCollisionStay";
					Engine.SendToAll (a.gameObject, message, new Collision { gameObject = b.gameObject });
					Engine.SendToAll (b.gameObject, message, new Collision { gameObject = a.gameObject });
				}
			}
			foreach ((Collider a, Collider b) in touching.Where (pair => !now.Contains (pair) && (pair.Item1.isTrigger || pair.Item2.isTrigger))) {
				Engine.SendToAll (a.gameObject, "OnTriggerExit", b);
				Engine.SendToAll (b.gameObject, "OnTriggerExit", a);
			}
			touching = now;
		}

		/// <summary>Gravity, velocity and frozen axes, then out of the solid colliders it sinks into.</summary>
		private static void Move (Rigidbody body, Collider box, List<Collider> ground, float deltaTime) {
			if (body.useGravity)
				body.velocity += gravity * deltaTime;
			for (int axis = 0; axis < 3; axis++)
				if ((body.constraints & (RigidbodyConstraints) (2 << axis)) != 0)
					body.velocity [axis] = 0;
			if (body.velocity.magnitude > 0)
				body.transform.position += body.velocity * deltaTime;
			box.Measure ();

			foreach (Collider wall in ground) {
				float depth = Overlap (box, wall);
				if (depth <= 0)
					continue;
				int axis = Enumerable.Range (0, 3).First (a => Math.Min (box.max [a], wall.max [a]) - Math.Max (box.min [a], wall.min [a]) == depth);
				float away = box.min [axis] + box.max [axis] > wall.min [axis] + wall.max [axis] ? 1 : -1;
				Vector3 position = body.transform.position;
				position [axis] += away * depth;
				body.transform.position = position;
				box.Measure ();
				if (body.velocity [axis] * away < 0)
					body.velocity [axis] = 0;
			}
		}

		/// <summary>How deep two boxes overlap on their shallowest axis; below 0 when apart.</summary>
		private static float Overlap (Collider a, Collider b) {
			float depth = float.MaxValue;
			for (int axis = 0; axis < 3; axis++)
				depth = Math.Min (depth, Math.Min (a.max [axis], b.max [axis]) - Math.Max (a.min [axis], b.min [axis]));
			return depth;
		}
	}
}
