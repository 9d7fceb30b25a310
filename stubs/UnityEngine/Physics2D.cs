// Stand-in for the Unity engine: 2D physics as plain geometry in the XY plane.
// - Linecast reports the nearest enabled collider on an active object that the line meets, triggers included
//   (Unity 4's raycastsHitTriggers), in the layer mask (by default every layer but 2, Ignore Raycast). A line that
//   starts inside a collider hits it at the start point, as Unity 4 reports.
// - Each fixed step a non-kinematic body takes gravity * gravityScale and its forces / mass into its velocity and
//   moves by it; then it is pushed out of the solid colliders of other bodies and of static colliders along the
//   shallower axis of the two axis-aligned boxes, losing the velocity that went into the contact and some sliding
//   velocity to friction; two bodies that meet share their velocity along the contact by mass, so a pushed body
//   moves on with its pusher. Joints are not simulated: a body inside another body's hierarchy moves with it, and
//   colliders of one such group never touch each other.
// - After the step every pair of overlapping colliders where at least one side has a body (kinematic too) gets
//   OnTriggerEnter2D/Stay2D/Exit2D (argument: the other collider) when either is a trigger, else
//   OnCollisionEnter2D/Stay2D/Exit2D (a Collision2D), on the collider's object and on its body's object when that
//   is a parent. Solid colliders within a small skin count as touching. A collider that is disabled, deactivated
//   or destroyed ends its contacts without an exit message, as in Unity 4 (also when a message of the same step
//   switched it off: its other messages of that step are dropped); enabled again, it enters anew.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics2D
	{
		const int DefaultRaycastLayers = ~(1 << 2);
		const float ContactSkin = 0.01f;
		const float DefaultFriction = 0.4f;
		static readonly Vector2 defaultGravity = new Vector2(0f, -9.81f);

		public static Vector2 gravity = defaultGravity;

		static readonly List<Collider2D> colliders = new List<Collider2D>();
		static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
		static readonly Contacts<Collider2D> contacts = new Contacts<Collider2D>(c => c.Live, c => c.generation, c => c.attachedRigidbody);

		sealed class Shape
		{
			public Collider2D collider;
			public Rigidbody2D root;
			public Vector2 min, max;
		}

		public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit2D hit = new RaycastHit2D();
			float best = float.PositiveInfinity;
			for (int i = 0; i < colliders.Count; i++)
			{
				Collider2D c = colliders[i];
				if (!c.Live || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				float fraction;
				if (!c.Cast(start, end, out fraction) || fraction >= best) continue;
				best = fraction;
				hit.hitCollider = c;
				hit.hitPoint = start + (end - start) * fraction;
			}
			return hit;
		}

		// ---- the simulation (EngineSystems) ----

		internal static void Register(Component c)
		{
			if (c is Collider2D) colliders.Add((Collider2D)c);
			else if (c is Rigidbody2D) bodies.Add((Rigidbody2D)c);
		}

		internal static void Unregister(Component c)
		{
			if (c is Collider2D) colliders.Remove((Collider2D)c);
			else if (c is Rigidbody2D) bodies.Remove((Rigidbody2D)c);
		}

		internal static void ResetState()
		{
			colliders.Clear();
			bodies.Clear();
			contacts.Clear();
			gravity = defaultGravity;
		}

		// The outermost body in the hierarchy above the component (its own object included).
		static Rigidbody2D RootBody(Component c)
		{
			return c.FindInParents<Rigidbody2D>(true);
		}

		internal static void Simulate()
		{
			float dt = Time.fixedDeltaTime;
			for (int i = 0; i < bodies.Count; i++)
			{
				Rigidbody2D body = bodies[i];
				if (!body.Simulated) continue;
				Vector2 force = body.force;
				body.force = Vector2.zero;
				if (body.isKinematic || RootBody(body) != body) continue;
				Vector2 acceleration = gravity * body.gravityScale;
				if (body.mass > 0f) acceleration += force / body.mass;
				body.velocity += acceleration * dt;
				Transform t = body.transform;
				if (body.velocity != Vector2.zero)
				{
					Vector3 p = t.position;
					p.x += body.velocity.x * dt;
					p.y += body.velocity.y * dt;
					t.position = p;
				}
				if (!body.fixedAngle && body.angularVelocity != 0f)
				{
					t.rotation = Quaternion.AngleAxis(body.angularVelocity * dt, Vector3.forward) * t.rotation;
				}
			}
			List<Shape> shapes = new List<Shape>();
			for (int i = 0; i < colliders.Count; i++)
			{
				Collider2D c = colliders[i];
				if (!c.Live) continue;
				Shape s = new Shape { collider = c, root = RootBody(c) };
				c.WorldBox(out s.min, out s.max);
				shapes.Add(s);
			}
			Resolve(shapes);
			UpdateContacts(shapes);
		}

		// ---- pushing bodies out ----

		static void Resolve(List<Shape> shapes)
		{
			const float slop = 1e-5f;
			List<Rigidbody2D> movers = new List<Rigidbody2D>();
			foreach (Shape s in shapes)
			{
				if (s.root != null && !s.root.isKinematic && !s.collider.isTrigger && !movers.Contains(s.root)) movers.Add(s.root);
			}
			for (int round = 0; round < 8; round++)
			{
				bool pushed = false;
				foreach (Rigidbody2D body in movers)
				{
					// The deepest overlap first, so a body resting across two boxes is lifted out of both
					// instead of being stopped at the seam.
					Shape mine = null, other = null;
					float bestArea = 0f, depthX = 0f, depthY = 0f;
					foreach (Shape s in shapes)
					{
						if (s.root != body || s.collider.isTrigger) continue;
						foreach (Shape o in shapes)
						{
							if (o.root == body || o.collider.isTrigger) continue;
							float ox = Math.Min(s.max.x - o.min.x, o.max.x - s.min.x);
							float oy = Math.Min(s.max.y - o.min.y, o.max.y - s.min.y);
							if (ox <= slop || oy <= slop || ox * oy <= bestArea) continue;
							bestArea = ox * oy;
							mine = s;
							other = o;
							depthX = ox;
							depthY = oy;
						}
					}
					if (mine == null) continue;
					pushed = true;
					Vector2 normal;
					float depth;
					if (depthX < depthY)
					{
						normal = new Vector2(mine.min.x + mine.max.x >= other.min.x + other.max.x ? 1f : -1f, 0f);
						depth = depthX;
					}
					else
					{
						normal = new Vector2(0f, mine.min.y + mine.max.y >= other.min.y + other.max.y ? 1f : -1f);
						depth = depthY;
					}
					Rigidbody2D otherBody = other.root != null && !other.root.isKinematic ? other.root : null;
					float share = 1f;
					if (otherBody != null) share = body.mass + otherBody.mass > 0f ? otherBody.mass / (body.mass + otherBody.mass) : 0.5f;
					float friction = Friction(mine.collider, other.collider);
					Move(body, normal * (depth * share), shapes);
					if (otherBody != null)
					{
						Move(otherBody, normal * -(depth * (1f - share)), shapes);
						Meet(body, otherBody, normal, share, friction);
					}
					else Stop(body, normal, friction);
				}
				if (!pushed) break;
			}
		}

		static void Move(Rigidbody2D body, Vector2 delta, List<Shape> shapes)
		{
			Transform t = body.transform;
			Vector3 p = t.position;
			p.x += delta.x;
			p.y += delta.y;
			t.position = p;
			foreach (Shape s in shapes)
			{
				if (s.root != body) continue;
				s.min += delta;
				s.max += delta;
			}
		}

		// Drops the velocity into the contact; friction takes off up to friction times that from the sliding.
		static void Stop(Rigidbody2D body, Vector2 normal, float friction)
		{
			Vector2 v = body.velocity;
			float into = Vector2.Dot(v, normal);
			if (into >= 0f) return;
			v -= normal * into;
			Vector2 tangent = new Vector2(-normal.y, normal.x);
			float slide = Vector2.Dot(v, tangent);
			float slowed = Math.Min(Math.Abs(slide), friction * -into);
			v -= tangent * (Math.Sign(slide) * slowed);
			body.velocity = v;
		}

		// Two bodies meeting go on together along the contact: the velocities into it become their common one,
		// weighted by mass (an inelastic collision), so a pushed body moves with its pusher; friction takes off up
		// to friction times the closing speed from their sliding past each other, shared the same way.
		static void Meet(Rigidbody2D a, Rigidbody2D b, Vector2 normal, float shareA, float friction)
		{
			float va = Vector2.Dot(a.velocity, normal), vb = Vector2.Dot(b.velocity, normal);
			if (va >= vb) return;
			float common = va * (1f - shareA) + vb * shareA;
			a.velocity += normal * (common - va);
			b.velocity += normal * (common - vb);
			Vector2 tangent = new Vector2(-normal.y, normal.x);
			float slide = Vector2.Dot(a.velocity - b.velocity, tangent);
			float slowed = Math.Sign(slide) * Math.Min(Math.Abs(slide), friction * (vb - va));
			a.velocity -= tangent * (slowed * shareA);
			b.velocity += tangent * (slowed * (1f - shareA));
		}

		// Mixed as the square root of the product, each side's material or Unity's default.
		static float Friction(Collider2D a, Collider2D b)
		{
			float fa = a.sharedMaterial != null ? a.sharedMaterial.friction : DefaultFriction;
			float fb = b.sharedMaterial != null ? b.sharedMaterial.friction : DefaultFriction;
			return (float)Math.Sqrt(Math.Max(0f, fa * fb));
		}

		// ---- contacts and their messages ----

		static void UpdateContacts(List<Shape> shapes)
		{
			contacts.BeginStep();
			for (int i = 0; i < shapes.Count; i++)
			{
				Shape si = shapes[i];
				if (si.root == null) continue;
				for (int j = 0; j < shapes.Count; j++)
				{
					Shape sj = shapes[j];
					if (j == i || sj.root == si.root || (sj.root != null && j < i)) continue;
					Collider2D a = si.collider, b = sj.collider;
					bool trigger = a.isTrigger || b.isTrigger;
					float skin = trigger ? 0f : ContactSkin;
					if (si.min.x > sj.max.x + skin || sj.min.x > si.max.x + skin || si.min.y > sj.max.y + skin || sj.min.y > si.max.y + skin) continue;
					contacts.Touch(a, b, trigger);
				}
			}
			contacts.EndStep(Deliver);
		}

		static void Deliver(Collider2D a, Collider2D b, bool trigger, string phase)
		{
			if (trigger)
			{
				contacts.Send(a, "OnTrigger" + phase + "2D", b);
				contacts.Send(b, "OnTrigger" + phase + "2D", a);
			}
			else
			{
				contacts.Send(a, "OnCollision" + phase + "2D", new Collision2D(b));
				contacts.Send(b, "OnCollision" + phase + "2D", new Collision2D(a));
			}
		}
	}
}
