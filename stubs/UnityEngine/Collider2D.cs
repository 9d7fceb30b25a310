// Stand-in for the Unity engine: Collider2D, the base of the 2D shapes. A shape lies in the XY plane of the world
// (its object's position, scale and z rotation; z is ignored). Physics2D casts lines against its real outline and
// tests overlaps and contacts with the axis-aligned box around it.
using System;

namespace UnityEngine
{
	public class Collider2D : Behaviour, IEngineComponent
	{
		public bool isTrigger;
		public PhysicsMaterial2D sharedMaterial;
		// Changes whenever the collider leaves the simulation (disabled, deactivated, destroyed), so a contact it
		// had ends without an exit message and a new one begins when it comes back, as in Unity 4.
		[NonSerialized] internal int generation;

		// The body the collider moves with: the nearest Rigidbody2D on its object or a parent.
		internal Rigidbody2D attachedRigidbody
		{
			get { return FindInParents<Rigidbody2D>(false); }
		}

		internal bool Live
		{
			get { return enabledFlag && Simulated; }
		}

		// The outline in world space: a closed polygon, or an open line when Closed is false.
		internal virtual Vector2[] WorldOutline()
		{
			return new Vector2[] { ToWorld(transform.localToWorldMatrix, Vector2.zero) };
		}

		internal virtual bool Closed
		{
			get { return true; }
		}

		internal virtual void WorldBox(out Vector2 min, out Vector2 max)
		{
			Vector2[] points = WorldOutline();
			min = max = points[0];
			foreach (Vector2 p in points)
			{
				min = new Vector2(Math.Min(min.x, p.x), Math.Min(min.y, p.y));
				max = new Vector2(Math.Max(max.x, p.x), Math.Max(max.y, p.y));
			}
		}

		// Where the line from start to end first meets the shape, as a fraction of its length; 0 when it starts
		// inside (Unity 4 reports a collider the cast starts in, at the start point).
		internal virtual bool Cast(Vector2 start, Vector2 end, out float fraction)
		{
			Vector2[] points = WorldOutline();
			fraction = float.PositiveInfinity;
			if (Closed && points.Length > 2 && Inside(points, start))
			{
				fraction = 0f;
				return true;
			}
			int segments = Closed && points.Length > 2 ? points.Length : points.Length - 1;
			for (int i = 0; i < segments; i++)
			{
				float t;
				if (Crosses(start, end, points[i], points[(i + 1) % points.Length], out t) && t < fraction) fraction = t;
			}
			return fraction <= 1f;
		}

		internal static Vector2 ToWorld(Matrix4x4 m, Vector2 p)
		{
			return new Vector2(m.m00 * p.x + m.m01 * p.y + m.m03, m.m10 * p.x + m.m11 * p.y + m.m13);
		}

		// Even-odd test.
		static bool Inside(Vector2[] polygon, Vector2 p)
		{
			bool inside = false;
			for (int i = 0, j = polygon.Length - 1; i < polygon.Length; j = i++)
			{
				Vector2 a = polygon[i], b = polygon[j];
				if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x) inside = !inside;
			}
			return inside;
		}

		// Whether segment p..p2 meets segment q..q2, and where along p..p2 (0..1).
		static bool Crosses(Vector2 p, Vector2 p2, Vector2 q, Vector2 q2, out float t)
		{
			t = 0f;
			double rx = p2.x - p.x, ry = p2.y - p.y, sx = q2.x - q.x, sy = q2.y - q.y;
			double denom = rx * sy - ry * sx;
			if (Math.Abs(denom) < 1e-12) return false;
			double qpx = q.x - p.x, qpy = q.y - p.y;
			double tt = (qpx * sy - qpy * sx) / denom;
			double u = (qpx * ry - qpy * rx) / denom;
			const double eps = 1e-6;
			if (tt < -eps || tt > 1 + eps || u < -eps || u > 1 + eps) return false;
			t = (float)Math.Min(1.0, Math.Max(0.0, tt));
			return true;
		}

		void IEngineComponent.OnActivated()
		{
		}

		void IEngineComponent.OnDeactivated()
		{
			generation++;
		}
	}
}
