// Stand-in for the Unity engine: PolygonCollider2D, one closed path of points in the object's space (a unit
// square until points is set).
using System;

namespace UnityEngine
{
	public class PolygonCollider2D : Collider2D
	{
		public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };

		public Vector2[] GetPath(int index)
		{
			if (index != 0) throw new ArgumentOutOfRangeException("index", "Path " + index + " does not exist.");
			return (Vector2[])points.Clone();
		}

		internal override Vector2[] WorldOutline()
		{
			Matrix4x4 m = transform.localToWorldMatrix;
			if (points == null || points.Length == 0) return base.WorldOutline();
			return Array.ConvertAll(points, p => ToWorld(m, p));
		}
	}
}
