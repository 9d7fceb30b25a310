// Stand-in for the Triangulator script: splits a simple polygon (either winding, no holes) into triangles by
// ear clipping. Triangulate answers indices into the given points, three per triangle, each triangle wound
// clockwise (Unity's front face for a camera looking along +z).
using System.Collections.Generic;
using UnityEngine;

public class Triangulator
{
	private readonly Vector2[] m_Points;

	public Triangulator(Vector2[] points)
	{
		m_Points = points;
	}

	public int[] Triangulate()
	{
		List<int> triangles = new List<int>();
		int n = m_Points.Length;
		if (n < 3)
			return triangles.ToArray();

		// Work on the polygon counter-clockwise, so a convex corner turns left.
		List<int> polygon = new List<int>(n);
		if (Area() >= 0f)
		{
			for (int i = 0; i < n; i++)
				polygon.Add(i);
		}
		else
		{
			for (int i = n - 1; i >= 0; i--)
				polygon.Add(i);
		}

		int v = 0;
		int misses = 0;
		while (polygon.Count > 3)
		{
			int count = polygon.Count;
			int u = (v + count - 1) % count;
			int w = (v + 1) % count;
			float turn = Cross(m_Points[polygon[u]], m_Points[polygon[v]], m_Points[polygon[w]]);
			if (Mathf.Abs(turn) <= 1e-9f)
			{
				// A corner on a straight line adds no area: drop it without a triangle.
				polygon.RemoveAt(v);
				misses = 0;
			}
			else if (turn > 0f && IsEar(polygon, u, v, w))
			{
				triangles.Add(polygon[u]);
				triangles.Add(polygon[w]);
				triangles.Add(polygon[v]);
				polygon.RemoveAt(v);
				misses = 0;
			}
			else if (++misses > count)
			{
				// Not a simple polygon: no ear is left, so stop with what has been cut so far.
				return triangles.ToArray();
			}
			else
			{
				v++;
			}
			v %= polygon.Count;
		}
		if (Mathf.Abs(Cross(m_Points[polygon[0]], m_Points[polygon[1]], m_Points[polygon[2]])) > 1e-9f)
		{
			triangles.Add(polygon[0]);
			triangles.Add(polygon[2]);
			triangles.Add(polygon[1]);
		}
		return triangles.ToArray();
	}

	// Twice the signed area: positive for counter-clockwise points.
	private float Area()
	{
		float area = 0f;
		for (int p = m_Points.Length - 1, q = 0; q < m_Points.Length; p = q++)
			area += m_Points[p].x * m_Points[q].y - m_Points[q].x * m_Points[p].y;
		return area;
	}

	private static float Cross(Vector2 a, Vector2 b, Vector2 c)
	{
		return (b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x);
	}

	// No other corner of the polygon lies inside or on the triangle u, v, w.
	private bool IsEar(List<int> polygon, int u, int v, int w)
	{
		Vector2 a = m_Points[polygon[u]];
		Vector2 b = m_Points[polygon[v]];
		Vector2 c = m_Points[polygon[w]];
		for (int i = 0; i < polygon.Count; i++)
		{
			if (i == u || i == v || i == w)
				continue;
			Vector2 p = m_Points[polygon[i]];
			if ((p.x == a.x && p.y == a.y) || (p.x == b.x && p.y == b.y) || (p.x == c.x && p.y == c.y))
				continue;
			if (Cross(a, b, p) >= 0f && Cross(b, c, p) >= 0f && Cross(c, a, p) >= 0f)
				return false;
		}
		return true;
	}
}
