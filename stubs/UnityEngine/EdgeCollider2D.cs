// Stand-in for the Unity engine: EdgeCollider2D, an open line through points in the object's space (one unit
// along x until points is set). Lines are cast against its segments; it has no inside.
using System;

namespace UnityEngine
{
	public class EdgeCollider2D : Collider2D
	{
		public Vector2[] points = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };

		internal override Vector2[] WorldOutline()
		{
			Matrix4x4 m = transform.localToWorldMatrix;
			if (points == null || points.Length == 0) return base.WorldOutline();
			return Array.ConvertAll(points, p => ToWorld(m, p));
		}

		internal override bool Closed
		{
			get { return false; }
		}
	}
}
