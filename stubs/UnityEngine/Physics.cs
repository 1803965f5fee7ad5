// Plain stand-in for the Unity engine's physics as far as the scripts use it, written from their
// calls: each fixed step, overlapping colliders where one is a trigger send OnTriggerEnter, Stay
// and Exit to both objects (and to the object holding the Rigidbody); Rigidbody moves by velocity.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Collider : Component {
		public bool enabled = true, isTrigger;
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody> (); } }
		internal bool Live { get { return enabled && !destroyed && gameObject.activeInHierarchy && !gameObject.isAsset; } }
		internal float Radius { get { var s = transform.lossyScale; return this is SphereCollider sc ? sc.radius * Mathf.Max (Mathf.Abs (s.x), Mathf.Abs (s.y), Mathf.Abs (s.z)) : 0; } }
		internal Vector3 Center { get { return transform.TransformPoint (this is SphereCollider sc ? sc.center : this is BoxCollider bc ? bc.center : Vector3.zero); } }
	}
	public class SphereCollider : Collider { public Vector3 center; public float radius = 0.5f; }
	public class BoxCollider : Collider { public Vector3 center; public Vector3 size = Vector3.one; }

	public class Rigidbody : Component {
		public Vector3 velocity, angularVelocity;
		public float mass = 1;
		public bool freezeRotation;
	}

	public static class Physics {
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)> ();

		internal static void Clear () { touching.Clear (); }

		/// <summary>One fixed step: Rigidbodies move by their velocity, then trigger messages go out.</summary>
		internal static void Simulate () {
			foreach (var go in Host.Objects.ToArray ())
				if (go.activeInHierarchy)
					foreach (var rb in go.components.OfType<Rigidbody> ())
						if (rb.velocity != Vector3.zero) rb.transform.position += rb.velocity * Time.fixedDeltaTime;
			var colliders = Host.Objects.Where (g => g.activeInHierarchy).SelectMany (g => g.components.OfType<Collider> ()).Where (c => c.Live).ToList ();
			var bodies = colliders.Select (c => c.attachedRigidbody).ToList ();
			var bounds = colliders.Select (c => c is BoxCollider box ? WorldBounds (box) : new Bounds (c.Center, Vector3.one * 2 * c.Radius)).ToList ();
			var now = new HashSet<(Collider, Collider)> ();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++) {
					Collider a = colliders [i], b = colliders [j];
					// Pairs where neither collider has a Rigidbody still count here, whereas Unity
					// sends trigger messages only when at least one of the two has one; solid
					// pairs never send OnCollision messages in this stub.
					if ((a.isTrigger || b.isTrigger) && (bodies [i] != bodies [j] || bodies [i] == null) && Touch (bounds [i], bounds [j]) && Overlap (a, b)) now.Add (a.id < b.id ? (a, b) : (b, a));
				}
			foreach (var pair in now) Send (pair, touching.Contains (pair) ? "OnTriggerStay" : "OnTriggerEnter");
			foreach (var pair in touching) if (!now.Contains (pair) && pair.Item1 && pair.Item2) Send (pair, "OnTriggerExit");
			touching = now;
		}

		static void Send ((Collider, Collider) pair, string message) {
			Deliver (pair.Item1, pair.Item2, message);
			Deliver (pair.Item2, pair.Item1, message);
		}
		static void Deliver (Collider self, Collider other, string message) {
			if (!self || !other || !self.gameObject.activeInHierarchy) return;
			self.gameObject.SendMessage (message, other, SendMessageOptions.DontRequireReceiver);
			var rb = self.attachedRigidbody;
			if (rb && rb.gameObject != self.gameObject) rb.gameObject.SendMessage (message, other, SendMessageOptions.DontRequireReceiver);
		}

		static bool Overlap (Collider a, Collider b) {
			if (a is BoxCollider && !(b is BoxCollider)) return Overlap (b, a);
			if (b is BoxCollider box) {
				if (a is BoxCollider) return true; // boxes are compared by their world-aligned bounds
				var local = box.transform.InverseTransformPoint (a.Center) - box.center;
				var half = box.size * 0.5f;
				var closest = new Vector3 (Mathf.Clamp (local.x, -half.x, half.x), Mathf.Clamp (local.y, -half.y, half.y), Mathf.Clamp (local.z, -half.z, half.z));
				return Vector3.Distance (box.transform.TransformPoint (closest + box.center), a.Center) <= a.Radius;
			}
			return Vector3.Distance (a.Center, b.Center) <= a.Radius + b.Radius;
		}
		static bool Touch (Bounds A, Bounds B) {
			return A.min.x <= B.max.x && A.max.x >= B.min.x && A.min.y <= B.max.y && A.max.y >= B.min.y && A.min.z <= B.max.z && A.max.z >= B.min.z;
		}
		static Bounds WorldBounds (BoxCollider box) {
			var half = box.size * 0.5f;
			Vector3 min = Vector3.one * float.MaxValue, max = Vector3.one * float.MinValue;
			for (int i = 0; i < 8; i++) {
				var p = box.transform.TransformPoint (box.center + new Vector3 ((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, (i & 4) == 0 ? -half.z : half.z));
				min = new Vector3 (Mathf.Min (min.x, p.x), Mathf.Min (min.y, p.y), Mathf.Min (min.z, p.z));
				max = new Vector3 (Mathf.Max (max.x, p.x), Mathf.Max (max.y, p.y), Mathf.Max (max.z, p.z));
			}
			return new Bounds ((min + max) * 0.5f, max - min);
		}
	}
}
