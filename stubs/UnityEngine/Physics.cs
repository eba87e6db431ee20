// A stand-in for the Unity engine: plain physics. Rigid bodies integrate their forces and drag each
// fixed step (no gravity, no collision response); box colliders are axis-aligned boxes (rotation
// ignored); overlaps send the trigger and collision messages; raycasts hit collider bounds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public enum ForceMode { Force }

	public struct Bounds {
		public Vector3 center, extents;
		public Bounds (Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }

		public bool Intersects (Bounds b) {
			return min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y && min.z <= b.max.z && max.z >= b.min.z;
		}

		public bool Contains (Vector3 p) {
			return p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;
		}

		// Slab test: the distance along a normalized ray to the box, 0 when it starts inside.
		internal bool IntersectRay (Vector3 origin, Vector3 dir, out float distance) {
			float near = 0, far = float.MaxValue;
			distance = 0;
			for (int i = 0; i < 3; i++) {
				float o = i == 0 ? origin.x : i == 1 ? origin.y : origin.z;
				float d = i == 0 ? dir.x : i == 1 ? dir.y : dir.z;
				float lo = i == 0 ? min.x : i == 1 ? min.y : min.z;
				float hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
				if (Math.Abs (d) < 1e-8f) {
					if (o < lo || o > hi)
						return false;
					continue;
				}
				float t1 = (lo - o) / d, t2 = (hi - o) / d;
				near = Math.Max (near, Math.Min (t1, t2));
				far = Math.Min (far, Math.Max (t1, t2));
				if (near > far)
					return false;
			}
			distance = near;
			return true;
		}
	}

	public class Rigidbody : Component {

		public Vector3 velocity, angularVelocity;
		public float drag, angularDrag = 0.05f, mass = 1f;
		public bool isKinematic, freezeRotation, useGravity = true;
		[NonSerialized] Vector3 force, torque;

		public Quaternion rotation { get { return transform.rotation; } }

		/// <summary>
		/// The mode argument is ignored in this stub, so every call is accumulated as a continuous
		/// force, unlike Unity, where Acceleration, Impulse and VelocityChange are applied
		/// differently.
		/// </summary>
		public void AddForce (Vector3 f, ForceMode mode = ForceMode.Force) { force += f; }

		// A force off the centre also turns the body (unit inertia per unit mass).
		public void AddForceAtPosition (Vector3 f, Vector3 position, ForceMode mode = ForceMode.Force) {
			force += f;
			torque += Vector3.Cross (position - transform.position, f);
		}

		// Pushes away from the explosion, weaker with distance, nothing beyond the radius.
		public void AddExplosionForce (float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force) {
			Vector3 away = transform.position - explosionPosition;
			float distance = away.magnitude;
			if (explosionRadius > 0 && distance > explosionRadius)
				return;
			float falloff = explosionRadius > 0 ? 1f - distance / explosionRadius : 1f;
			// In this stub the upwardsModifier is ignored and the push runs straight out from the
			// centre, unlike Unity, which uses it to lift bodies.
			AddForce ((distance > 0 ? away / distance : Vector3.up) * explosionForce * falloff, mode);
		}

		internal void Integrate (float dt) {
			if (isKinematic) {
				force = torque = Vector3.zero;
				return;
			}
			velocity += force / mass * dt;
			velocity *= Mathf.Clamp01 (1f - drag * dt);
			transform.position += velocity * dt;
			if (freezeRotation)
				angularVelocity = Vector3.zero;
			else {
				angularVelocity += torque / mass * dt;
				angularVelocity *= Mathf.Clamp01 (1f - angularDrag * dt);
				float degrees = angularVelocity.magnitude * Mathf.Rad2Deg * dt;
				if (degrees > 0)
					transform.rotation = Quaternion.AngleAxis (degrees, angularVelocity.normalized) * transform.rotation;
			}
			force = torque = Vector3.zero;
		}
	}

	public class Collider : Component {

		public bool enabled = true;
		public bool isTrigger;

		public virtual Bounds bounds { get { return new Bounds (transform.position, Vector3.zero); } }

		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody> (); } }

		public Vector3 ClosestPointOnBounds (Vector3 position) {
			Bounds b = bounds;
			return new Vector3 (Mathf.Clamp (position.x, b.min.x, b.max.x), Mathf.Clamp (position.y, b.min.y, b.max.y), Mathf.Clamp (position.z, b.min.z, b.max.z));
		}
	}

	public class BoxCollider : Collider {

		public Vector3 center;
		public Vector3 size = Vector3.one;

		public override Bounds bounds {
			get {
				Vector3 s = Vector3.Scale (size, transform.lossyScale);
				return new Bounds (transform.TransformPoint (center), new Vector3 (Math.Abs (s.x), Math.Abs (s.y), Math.Abs (s.z)));
			}
		}
	}

	public class Collision { }

	public struct RaycastHit {
		public float distance;
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public struct RaycastHit2D {
		public float distance;
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static class LayerMask {

		static readonly string[] names = new string[32];

		static LayerMask () { ResetNames (); }

		static void ResetNames () {
			Array.Clear (names, 0, names.Length);
			names[0] = "Default";
			names[1] = "TransparentFX";
			names[2] = "Ignore Raycast";
			names[4] = "Water";
			names[5] = "UI";
		}

		internal static void Reset () { ResetNames (); }

		public static void SetLayerName (int layer, string name) { names[layer] = name; }

		public static string LayerToName (int layer) { return layer >= 0 && layer < 32 ? names[layer] ?? "" : ""; }

		public static int NameToLayer (string name) { return Array.IndexOf (names, name); }

		public static int GetMask (params string[] layerNames) {
			int mask = 0;
			foreach (string n in layerNames) {
				int layer = NameToLayer (n);
				if (layer >= 0)
					mask |= 1 << layer;
			}
			return mask;
		}
	}

	public static class Physics {

		public const int DefaultRaycastLayers = ~4;

		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)> ();

		internal static void Reset () {
			touching.Clear ();
			LayerMask.Reset ();
		}

		static List<Collider> Colliders () {
			List<Collider> found = new List<Collider> ();
			foreach (GameObject go in Engine.objects)
				if (go.InScene && go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is Collider col && col.enabled && !col.destroyed)
							found.Add (col);
			return found;
		}

		// One fixed step: bodies move, then overlaps send OnTrigger/OnCollision Enter, Stay and Exit.
		internal static void Simulate (float dt) {
			foreach (GameObject go in Engine.objects.ToArray ())
				if (go.InScene && go.activeInHierarchy)
					foreach (Component c in go.components.ToArray ())
						if (c is Rigidbody rb && !rb.destroyed)
							rb.Integrate (dt);
			List<Collider> all = Colliders ();
			Dictionary<Collider, Rigidbody> bodies = all.ToDictionary (c => c, c => c.attachedRigidbody);
			Dictionary<Collider, Bounds> bounds = all.ToDictionary (c => c, c => c.bounds);
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)> ();
			for (int i = 0; i < all.Count; i++) {
				Collider a = all[i];
				for (int j = i + 1; j < all.Count; j++) {
					Collider b = all[j];
					// In this stub a kinematic body overlapping a static or kinematic solid
					// collider still gets OnCollision messages, unlike Unity, which sends them
					// only when a non-kinematic body is involved.
					if (bodies[a] == null && bodies[b] == null || bodies[a] != null && bodies[a] == bodies[b])
						continue;
					if (bounds[a].Intersects (bounds[b]))
						now.Add ((a, b));
				}
			}
			foreach ((Collider a, Collider b) in now)
				Notify (a, b, bodies, touching.Contains ((a, b)) ? "Stay" : "Enter");
			foreach ((Collider a, Collider b) in touching.ToArray ())
				if (!now.Contains ((a, b)) && Live (a) && Live (b))
					Notify (a, b, bodies, "Exit");
			touching.Clear ();
			touching.UnionWith (now);
		}

		// A destroyed or deactivated collider gets no Exit, as in Unity.
		static bool Live (Collider c) { return !c.destroyed && c.enabled && c.gameObject.activeInHierarchy; }

		static void Notify (Collider a, Collider b, Dictionary<Collider, Rigidbody> bodies, string phase) {
			bool trigger = a.isTrigger || b.isTrigger;
			Send (a, b, bodies.GetValueOrDefault (a), trigger, phase);
			Send (b, a, bodies.GetValueOrDefault (b), trigger, phase);
		}

		// The message goes to the collider's object and to its body's object, when that is another.
		static void Send (Collider self, Collider other, Rigidbody body, bool trigger, string phase) {
			if (self.destroyed || other.destroyed)
				return;
			// Collision messages carry an empty Collision here, without the contacts, relative
			// velocity and other data Unity fills in.
			object arg = trigger ? other : new Collision ();
			string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
			Messages.Send (self.gameObject, message, arg);
			if (body != null && body.gameObject != self.gameObject)
				Messages.Send (body.gameObject, message, arg);
		}

		public static bool Raycast (Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) {
			hitInfo = new RaycastHit ();
			Vector3 origin = ray.origin, dir = ray.direction.normalized;
			bool found = false;
			foreach (Collider c in Colliders ()) {
				// As in Unity, a collider the ray starts inside is not hit.
				if ((layerMask & (1 << c.gameObject.layer)) == 0 || c.bounds.Contains (origin))
					continue;
				if (c.bounds.IntersectRay (origin, dir, out float d) && d <= maxDistance && (!found || d < hitInfo.distance)) {
					found = true;
					hitInfo = new RaycastHit { collider = c, distance = d };
				}
			}
			return found;
		}
	}

	// 2D raycasts in the XY plane against the colliders' bounds, as seen along Z.
	public static class Physics2D {

		public static RaycastHit2D Raycast (Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = Physics.DefaultRaycastLayers) {
			RaycastHit2D best = new RaycastHit2D ();
			bool found = false;
			Vector3 o = new Vector3 (origin.x, origin.y, 0);
			Vector3 dir = new Vector3 (direction.x, direction.y, 0).normalized;
			foreach (GameObject go in Engine.objects)
				if (go.InScene && go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0)
					foreach (Component c in go.components) {
						// This stub tests the ordinary 3D colliders, unlike Unity's Physics2D,
						// which hits only 2D colliders.
						if (!(c is Collider col) || !col.enabled)
							continue;
						Bounds b = col.bounds;
						b.center = new Vector3 (b.center.x, b.center.y, 0);
						if (b.IntersectRay (o, dir, out float d) && d <= distance && (!found || d < best.distance)) {
							found = true;
							best = new RaycastHit2D { collider = col, distance = d };
						}
					}
			// A miss gives a default hit whose collider is null. Unity's RaycastHit2D also
			// converts to false on a miss, which this stub does not offer.
			return best;
		}
	}
}
