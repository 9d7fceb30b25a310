// Stand-in for the Unity engine: CircleCollider2D, a circle of the given radius around center in the object's
// space; its radius grows with the larger of the object's x and y scale, as in Unity.
using System;

namespace UnityEngine
{
	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		public Vector2 center = Vector2.zero;

		void World(out Vector2 c, out float r)
		{
			Matrix4x4 m = transform.localToWorldMatrix;
			c = ToWorld(m, center);
			float sx = new Vector2(m.m00, m.m10).magnitude, sy = new Vector2(m.m01, m.m11).magnitude;
			r = Math.Abs(radius) * Math.Max(sx, sy);
		}

		internal override void WorldBox(out Vector2 min, out Vector2 max)
		{
			Vector2 c;
			float r;
			World(out c, out r);
			min = c - new Vector2(r, r);
			max = c + new Vector2(r, r);
		}

		internal override bool Cast(Vector2 start, Vector2 end, out float fraction)
		{
			Vector2 c;
			float r;
			World(out c, out r);
			fraction = 0f;
			Vector2 f = start - c, d = end - start;
			double cc = f.sqrMagnitude - (double)r * r;
			if (cc <= 0.0) return true;
			double a = d.sqrMagnitude, b = 2.0 * Vector2.Dot(f, d);
			double disc = b * b - 4.0 * a * cc;
			if (a < 1e-12 || disc < 0.0) return false;
			double t = (-b - Math.Sqrt(disc)) / (2.0 * a);
			if (t < 0.0 || t > 1.0) return false;
			fraction = (float)t;
			return true;
		}
	}
}
