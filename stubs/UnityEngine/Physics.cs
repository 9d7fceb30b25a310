// Stand-in for the Unity engine: 3D physics as plain geometry. Rays are cast against box colliders in their own
// space (a ray that starts inside a collider does not hit it, as in Unity); the default mask leaves out layer 2,
// Ignore Raycast. Each fixed step non-kinematic bodies move by their velocity (and gravity), then every pair of
// overlapping colliders where at least one side has a Rigidbody (kinematic too) gets OnTriggerEnter/Stay/Exit
// (when either is a trigger) or OnCollisionEnter/Stay/Exit, on the collider's object and on its body's object.
// A collider that is disabled, deactivated or destroyed ends its contacts without an exit message (Unity 4; also
// when a message of the same step switched it off: its other messages of that step are dropped). See Contacts.cs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		const int DefaultRaycastLayers = ~(1 << 2);
		// Colliders closer than this count as touching (Unity's default contact offset).
		const float ContactOffset = 0.01f;

		internal static readonly Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		static readonly List<Collider> colliders = new List<Collider>();
		static readonly List<Rigidbody> bodies = new List<Rigidbody>();
		static readonly Contacts<Collider> contacts = new Contacts<Collider>(c => c.Live, c => c.generation, c => c.attachedRigidbody);

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> hits = Cast(new Ray(origin, direction), distance, layerMask, direction == Vector3.zero);
			hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
			return hits.Count > 0;
		}

		// Every collider on the ray, nearest first.
		public static RaycastHit[] RaycastAll(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(ray, distance, layerMask, ray.direction == Vector3.zero).ToArray();
		}

		static List<RaycastHit> Cast(Ray ray, float distance, int layerMask, bool noDirection)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			if (noDirection) return hits;
			foreach (Collider c in colliders.ToArray())
			{
				if (!c.Live || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				float d;
				if (!c.IntersectRay(ray, out d) || d > distance) continue;
				hits.Add(new RaycastHit { hitCollider = c, hitDistance = d });
			}
			hits.Sort((x, y) => x.hitDistance.CompareTo(y.hitDistance));
			return hits;
		}

		// ---- the simulation (EngineSystems) ----

		internal static void Register(Component c)
		{
			if (c is Collider) colliders.Add((Collider)c);
			else if (c is Rigidbody) bodies.Add((Rigidbody)c);
		}

		internal static void Unregister(Component c)
		{
			if (c is Collider) colliders.Remove((Collider)c);
			else if (c is Rigidbody) bodies.Remove((Rigidbody)c);
		}

		internal static void ResetState()
		{
			colliders.Clear();
			bodies.Clear();
			contacts.Clear();
		}

		// The outermost body the component moves with (joints are not simulated: a body inside another body's
		// hierarchy is carried by it).
		static Rigidbody RootBody(Component c)
		{
			return c.FindInParents<Rigidbody>(true);
		}

		internal static void Simulate()
		{
			float dt = Time.fixedDeltaTime;
			foreach (Rigidbody body in bodies.ToArray())
			{
				if (!body.Simulated || body.isKinematic || RootBody(body) != body) continue;
				body.velocity += gravity * dt;
				if (body.velocity != Vector3.zero) body.transform.position += body.velocity * dt;
			}
			UpdateContacts();
		}

		static void UpdateContacts()
		{
			contacts.BeginStep();
			List<Collider> live = new List<Collider>();
			List<Rigidbody> roots = new List<Rigidbody>();
			List<Bounds> boxes = new List<Bounds>();
			foreach (Collider c in colliders.ToArray())
			{
				if (!c.Live) continue;
				live.Add(c);
				roots.Add(RootBody(c));
				boxes.Add(c.bounds);
			}
			for (int i = 0; i < live.Count; i++)
			{
				if (roots[i] == null) continue;
				for (int j = 0; j < live.Count; j++)
				{
					if (j == i || roots[j] == roots[i]) continue;
					if (roots[j] != null && j < i) continue;
					bool trigger = live[i].isTrigger || live[j].isTrigger;
					if (Touching(boxes[i], boxes[j], trigger ? 0f : ContactOffset)) contacts.Touch(live[i], live[j], trigger);
				}
			}
			contacts.EndStep(Deliver);
		}

		static bool Touching(Bounds a, Bounds b, float skin)
		{
			Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
			return amin.x <= bmax.x + skin && bmin.x <= amax.x + skin && amin.y <= bmax.y + skin && bmin.y <= amax.y + skin
				&& amin.z <= bmax.z + skin && bmin.z <= amax.z + skin;
		}

		static void Deliver(Collider a, Collider b, bool trigger, string phase)
		{
			if (trigger)
			{
				contacts.Send(a, "OnTrigger" + phase, b);
				contacts.Send(b, "OnTrigger" + phase, a);
			}
			else
			{
				contacts.Send(a, "OnCollision" + phase, new Collision(b));
				contacts.Send(b, "OnCollision" + phase, new Collision(a));
			}
		}
	}
}
