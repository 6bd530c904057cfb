// Plain stand-in for the Unity engine: box colliders, rays, collisions and particle hits. Boxes are
// axis-aligned in the world.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class BoxCollider : Component {
		public Vector3 center;
		public Vector3 size = new Vector3(1, 1, 1);

		internal void Bounds(out Vector3 min, out Vector3 max) {
			Quaternion r = transform.rotation;
			Vector3 mid = transform.position + r * center, half = Vector3.zero;
			// A turned box is widened to the world-aligned box around it: a 1 by 1 box turned 45
			// degrees about y spans about 1.41 in x and z, where Unity keeps it turned.
			foreach (Vector3 axis in new[] { new Vector3(size.x / 2, 0, 0), new Vector3(0, size.y / 2, 0), new Vector3(0, 0, size.z / 2) }) {
				Vector3 a = r * axis;
				half += new Vector3(Math.Abs(a.x), Math.Abs(a.y), Math.Abs(a.z));
			}
			min = mid - half;
			max = mid + half;
		}

		internal bool Overlaps(BoxCollider other) {
			Vector3 a0, a1, b0, b1;
			Bounds(out a0, out a1);
			other.Bounds(out b0, out b1);
			for (int i = 0; i < 3; i++) {
				if (a1[i] < b0[i] || b1[i] < a0[i]) return false;
			}
			return true;
		}

		/// <summary>
		/// The distance along the ray to the box; false when it misses or starts inside.
		/// </summary>
		internal bool Ray(Vector3 origin, Vector3 dir, out float distance) {
			Vector3 min, max;
			Bounds(out min, out max);
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			distance = 0;
			for (int i = 0; i < 3; i++) {
				if (Math.Abs(dir[i]) < 1e-6f) {
					if (origin[i] < min[i] || origin[i] > max[i]) return false;
					continue;
				}
				float t1 = (min[i] - origin[i]) / dir[i], t2 = (max[i] - origin[i]) / dir[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			distance = near;
			return near <= far && near > 0;
		}
	}

	public struct RaycastHit {
		public BoxCollider collider;
		public Vector3 point;
		public float distance;
		public Transform transform { get { return collider.transform; } }
	}

	public class Collision {
		public GameObject gameObject;
	}

	public static class Physics {
		static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) {
			RaycastHit hit;
			return Raycast(origin, direction, out hit, maxDistance);
		}

		/// <summary>
		/// The nearest active collider within the distance.
		/// </summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) {
			Vector3 dir = direction.normalized;
			hitInfo = new RaycastHit { distance = float.MaxValue };
			foreach (BoxCollider c in Object.FindObjectsOfType<BoxCollider>()) {
				float d;
				if (c.Ray(origin, dir, out d) && d <= maxDistance && d < hitInfo.distance) {
					hitInfo = new RaycastHit { collider = c, distance = d, point = origin + dir * d };
				}
			}
			return hitInfo.collider != null;
		}

		/// <summary>
		/// One physics step: collisions that begin now, then the hits of colliding particles.
		/// </summary>
		internal static void Step() {
			BoxCollider[] all = Object.FindObjectsOfType<BoxCollider>();
			HashSet<(BoxCollider, BoxCollider)> now = new HashSet<(BoxCollider, BoxCollider)>();
			for (int i = 0; i < all.Length; i++) {
				for (int j = i + 1; j < all.Length; j++) {
					if (all[i].gameObject == all[j].gameObject || !all[i].Overlaps(all[j])) continue;
					now.Add((all[i], all[j]));
					if (touching.Contains((all[i], all[j]))) continue;
					// No Rigidbody is needed and only OnCollisionEnter is sent; Unity needs a
					// Rigidbody on one of the pair and also sends Stay and Exit.
					Engine.Message(all[i].gameObject, "OnCollisionEnter", new Collision { gameObject = all[j].gameObject });
					Engine.Message(all[j].gameObject, "OnCollisionEnter", new Collision { gameObject = all[i].gameObject });
				}
			}
			touching = now;
			foreach (ParticleSystem ps in Object.FindObjectsOfType<ParticleSystem>().Where(p => p.emitting && p.collisionDistance > 0)) {
				RaycastHit hit;
				if (Raycast(ps.transform.position, ps.transform.forward, out hit, ps.collisionDistance)) {
					// Only the hit object is told; Unity also calls OnParticleCollision on the
					// particle system's object.
					Engine.Message(hit.collider.gameObject, "OnParticleCollision", ps.gameObject);
				}
			}
		}
	}

	public class ParticleSystem : Component {
		public struct EmissionModule {
			internal ParticleSystem system;
			public bool enabled { get { return system.emitting; } set { system.emitting = value; } }
		}

		internal bool emitting = true;
		/// <summary>
		/// Above 0 the particles collide: what a ray along the forward axis hits within it.
		/// </summary>
		public float collisionDistance;
		public int particleCount;

		public EmissionModule emission { get { return new EmissionModule { system = this }; } }

		public void Emit(int count) {
			particleCount += count;
		}

		public void Clear() {
			particleCount = 0;
		}
	}
}
