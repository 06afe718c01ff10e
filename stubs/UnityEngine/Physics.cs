/*
 * Stand-in of the Unity engine, which can't run here: a simple physics of boxes. Every collider
 * is a box, turned with its transform (a character controller counts as its upright bounding box
 * for rays and triggers). Raycast and CheckSphere skip triggers, disabled colliders and masked
 * layers, and a ray ignores a box that holds its origin. CharacterController.Move pushes its
 * capsule out of the boxes it meets; rigidbodies fall under gravity; a trigger that overlaps
 * another collider's bounds sends OnTriggerEnter, then OnTriggerStay, to both objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public static class Physics {
		public static Vector3 gravity = new Vector3 (0, -9.81f, 0);
		static HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>> ();

		internal static List<Collider> Colliders (int layerMask, bool triggers = false) {
			// Triggers are left out of Raycast and CheckSphere here, whereas Unity's queries hit
			// triggers by default.
			return GameObject.All<Collider> ().FindAll (c => c.enabled && (triggers || !c.isTrigger) && (layerMask & (1 << c.gameObject.layer)) != 0);
		}

		/// <summary>
		/// The default mask of -1 tests every layer, Ignore Raycast included, which Unity's default
		/// mask leaves out.
		/// </summary>
		public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask = -1) {
			hitInfo = new RaycastHit ();
			hitInfo.distance = maxDistance;
			Vector3 dir = direction.normalized;
			foreach (Collider c in Colliders (layerMask)) {
				Vector3 center, half;
				Quaternion q;
				c.Box (out center, out q, out half);
				Quaternion inv = Quaternion.Inverse (q);
				Vector3 o = inv * (origin - center), d = inv * dir;
				float near = 0, far = hitInfo.distance;
				int axis = -1;
				for (int i = 0; i < 3; i++) {
					if (Math.Abs (d[i]) < 1e-7f) {
						far = Math.Abs (o[i]) > half[i] ? -1 : far;
						continue;
					}
					float t1 = (-half[i] - o[i]) / d[i], t2 = (half[i] - o[i]) / d[i];
					if (Math.Min (t1, t2) > near) {
						near = Math.Min (t1, t2);
						axis = i;
					}
					far = Math.Min (far, Math.Max (t1, t2));
				}
				if (axis < 0 || near > far || Inside (o, half)) {
					continue;
				}
				Vector3 n = Vector3.zero;
				n[axis] = -Math.Sign (d[axis]);
				hitInfo.point = origin + dir * near;
				hitInfo.normal = q * n;
				hitInfo.distance = near;
				hitInfo.collider = c;
			}
			return hitInfo.collider != null;
		}

		public static bool Raycast (Vector3 origin, Vector3 direction, float maxDistance, int layerMask = -1) {
			RaycastHit hit;
			return Raycast (origin, direction, out hit, maxDistance, layerMask);
		}

		public static bool Raycast (Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			return Raycast (ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		}

		static bool Inside (Vector3 p, Vector3 half) {
			return Math.Abs (p.x) <= half.x + 1e-4f && Math.Abs (p.y) <= half.y + 1e-4f && Math.Abs (p.z) <= half.z + 1e-4f;
		}

		// The point of a box nearest to p, in the box's own frame.
		internal static Vector3 Clamp (Vector3 p, Vector3 half) {
			return new Vector3 (Mathf.Clamp (p.x, -half.x, half.x), Mathf.Clamp (p.y, -half.y, half.y), Mathf.Clamp (p.z, -half.z, half.z));
		}

		public static bool CheckSphere (Vector3 position, float radius, int layerMask) {
			foreach (Collider c in Colliders (layerMask)) {
				Vector3 center, half;
				Quaternion q;
				c.Box (out center, out q, out half);
				Vector3 p = Quaternion.Inverse (q) * (position - center);
				if ((p - Clamp (p, half)).magnitude < radius) {
					return true;
				}
			}
			return false;
		}

		// Moves the rigidbodies, then sends the trigger messages.
		internal static void Step () {
			// Rigidbodies only gain gravity and move, so they pass through colliders and get no
			// collision messages here, unlike Unity.
			foreach (Rigidbody r in GameObject.All<Rigidbody> ()) {
				r.velocity += gravity * Time.deltaTime;
				r.transform.position += r.velocity * Time.deltaTime;
			}
			HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>> ();
			List<Collider> all = Colliders (-1, true);
			// Any overlap of a trigger with another enabled collider counts, with no rigidbody
			// needed on either as Unity needs, and a pair that stops overlapping gets no
			// OnTriggerExit, which Unity sends.
			foreach (Collider a in all.Where (c => c.isTrigger)) {
				foreach (Collider b in all.Where (b => b.gameObject != a.gameObject && Overlap (a, b))) {
					KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider> (a, b);
					if (now.Contains (new KeyValuePair<Collider, Collider> (b, a))) {
						continue;
					}
					now.Add (pair);
					string message = touching.Contains (pair) ? "OnTriggerStay" : "OnTriggerEnter";
					a.gameObject.Send (message, b);
					b.gameObject.Send (message, a);
				}
			}
			touching = now;
		}

		static bool Overlap (Collider a, Collider b) {
			Vector3 minA, maxA, minB, maxB;
			a.Bounds (out minA, out maxA);
			b.Bounds (out minB, out maxB);
			// These are the axis-aligned bounds around the turned boxes, so two turned boxes can
			// count as overlapping here where Unity, testing the real shapes, sees a gap.
			return minA.x < maxB.x && minB.x < maxA.x && minA.y < maxB.y && minB.y < maxA.y && minA.z < maxB.z && minB.z < maxA.z;
		}
	}

	public struct RaycastHit {
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
	}

	public class ControllerColliderHit {
		public Vector3 normal, point;
		public GameObject gameObject;
	}

	[Flags]
	public enum CollisionFlags {
		None = 0, Sides = 1, Above = 2, Below = 4
	}

	public enum PhysicMaterialCombine {
		Average
	}

	public class PhysicMaterial : Object {
		/// <summary>
		/// Nothing here reads bounciness or bounceCombine, so they change no motion, unlike Unity.
		/// </summary>
		public float bounciness;
		public PhysicMaterialCombine bounceCombine;
	}

	public class Collider : Component {
		public bool isTrigger;
		public PhysicMaterial material = new PhysicMaterial ();

		internal virtual void Box (out Vector3 center, out Quaternion rotation, out Vector3 half) {
			center = transform.position;
			rotation = transform.rotation;
			half = Vector3.zero;
		}

		internal void Bounds (out Vector3 min, out Vector3 max) {
			Vector3 center, half, extent = Vector3.zero;
			Quaternion q;
			Box (out center, out q, out half);
			for (int i = 0; i < 3; i++) {
				Vector3 axis = Vector3.zero;
				axis[i] = half[i];
				axis = q * axis;
				extent += new Vector3 (Math.Abs (axis.x), Math.Abs (axis.y), Math.Abs (axis.z));
			}
			min = center - extent;
			max = center + extent;
		}
	}

	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override void Box (out Vector3 c, out Quaternion rotation, out Vector3 half) {
			rotation = transform.rotation;
			c = transform.position + rotation * center;
			half = size / 2;
		}
	}

	public class CharacterController : Collider {
		public float radius = 0.5f;
		public float height = 2.0f;
		public Vector3 center;
		public bool isGrounded;

		internal override void Box (out Vector3 c, out Quaternion rotation, out Vector3 half) {
			c = transform.position + center;
			rotation = Quaternion.identity;
			half = new Vector3 (radius, height / 2, radius);
		}

		// Moves in steps of at most half the radius; after each, the capsule is pushed out of every
		// box it overlaps, along the shortest way out. The hits go to OnControllerColliderHit.
		public CollisionFlags Move (Vector3 motion) {
			CollisionFlags flags = CollisionFlags.None;
			if (!enabled) {
				return flags;
			}
			List<ControllerColliderHit> hits = new List<ControllerColliderHit> ();
			int steps = 1 + (int)(motion.magnitude / (radius / 2));
			for (int s = 0; s < steps; s++) {
				transform.position += motion / steps;
				for (int k = 0; k < 4; k++) {
					foreach (Collider c in Physics.Colliders (-1).Where (c => c != this)) {
						ControllerColliderHit hit = Push (c);
						if (hit != null) {
							hits.RemoveAll (h => h.gameObject == hit.gameObject);
							hits.Add (hit);
							flags |= hit.normal.y > 0.1f ? CollisionFlags.Below : hit.normal.y < -0.1f ? CollisionFlags.Above : CollisionFlags.Sides;
						}
					}
				}
			}
			isGrounded = (flags & CollisionFlags.Below) != 0;
			foreach (ControllerColliderHit hit in hits) {
				gameObject.Send ("OnControllerColliderHit", hit);
			}
			return flags;
		}

		ControllerColliderHit Push (Collider c) {
			Vector3 boxCenter, half;
			Quaternion q;
			c.Box (out boxCenter, out q, out half);
			Quaternion inv = Quaternion.Inverse (q);
			Vector3 axis = new Vector3 (0, height / 2 - radius, 0);
			Vector3 a = inv * (transform.position + center - axis - boxCenter), b = inv * (transform.position + center + axis - boxCenter);
			// The distance from the segment to the box is convex along it: a ternary search finds
			// the segment's point nearest to the box.
			float lo = 0, hi = 1;
			for (int i = 0; i < 40; i++) {
				float t1 = lo + (hi - lo) / 3, t2 = hi - (hi - lo) / 3;
				Vector3 p1 = Vector3.Lerp (a, b, t1), p2 = Vector3.Lerp (a, b, t2);
				if ((p1 - Physics.Clamp (p1, half)).sqrMagnitude > (p2 - Physics.Clamp (p2, half)).sqrMagnitude) {
					lo = t1;
				} else {
					hi = t2;
				}
			}
			Vector3 p = Vector3.Lerp (a, b, (lo + hi) / 2), near = Physics.Clamp (p, half);
			float d = (p - near).magnitude, depth = radius - d;
			if (d >= radius) {
				return null;
			}
			Vector3 n = (p - near) / d;
			if (d < 1e-5f) {
				// Inside the box: out through the nearest face.
				int k = 0;
				for (int i = 1; i < 3; i++) {
					k = half[i] - Math.Abs (p[i]) < half[k] - Math.Abs (p[k]) ? i : k;
				}
				n = Vector3.zero;
				n[k] = p[k] < 0 ? -1 : 1;
				depth = half[k] - Math.Abs (p[k]) + radius;
				near[k] = n[k] * half[k];
			}
			transform.position += q * n * depth;
			return new ControllerColliderHit { normal = q * n, point = boxCenter + q * near, gameObject = c.gameObject };
		}
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
	}
}
