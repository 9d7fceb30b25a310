// Stand-in for NGUI: UITable, lays its children out in a table, in child order, `columns` to a row (0: one row).
// Each column is as wide and each row as tall as the largest child in it, measured by the widgets in the child
// (their rectangles in the child's space), plus `padding` on each side; a child sits at the top left of its cell.
// Inactive children take no cell. It lays out at Start and on Reposition.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
	public int columns;
	public Vector2 padding = Vector2.zero;

	void Start()
	{
		Reposition();
	}

	public void Reposition()
	{
		List<Transform> children = new List<Transform>();
		foreach (Transform child in transform)
		{
			if (child.gameObject.activeSelf) children.Add(child);
		}
		int count = children.Count;
		int cols = columns > 0 ? Mathf.Min(columns, Mathf.Max(count, 1)) : Mathf.Max(count, 1);
		int rows = (count + cols - 1) / cols;
		Rect[] bounds = new Rect[count];
		float[] widths = new float[cols];
		float[] heights = new float[Mathf.Max(rows, 1)];
		for (int i = 0; i < count; i++)
		{
			bounds[i] = WidgetBounds(children[i]);
			widths[i % cols] = Mathf.Max(widths[i % cols], bounds[i].width);
			heights[i / cols] = Mathf.Max(heights[i / cols], bounds[i].height);
		}
		for (int i = 0; i < count; i++)
		{
			float x = padding.x, y = padding.y;
			for (int c = 0; c < i % cols; c++) x += widths[c] + padding.x * 2f;
			for (int r = 0; r < i / cols; r++) y += heights[r] + padding.y * 2f;
			Transform t = children[i];
			t.localPosition = new Vector3(x - bounds[i].xMin, -y - bounds[i].yMax, t.localPosition.z);
		}
	}

	// The rectangle covering the widgets of a child, in its own space.
	Rect WidgetBounds(Transform child)
	{
		bool any = false;
		float xMin = 0f, yMin = 0f, xMax = 0f, yMax = 0f;
		foreach (UIWidget w in child.GetComponentsInChildren<UIWidget>(true))
		{
			Vector3[] sides = w.GetSides(child);
			xMin = any ? Mathf.Min(xMin, sides[0].x) : sides[0].x;
			xMax = any ? Mathf.Max(xMax, sides[2].x) : sides[2].x;
			yMin = any ? Mathf.Min(yMin, sides[3].y) : sides[3].y;
			yMax = any ? Mathf.Max(yMax, sides[1].y) : sides[1].y;
			any = true;
		}
		return new Rect(xMin, yMin, xMax - xMin, yMax - yMin);
	}
}
