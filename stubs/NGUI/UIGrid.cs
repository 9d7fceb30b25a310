// Stand-in for NGUI: UIGrid, lays its children out in cells of cellWidth x cellHeight, in child order, starting at
// its own origin and going right and down (Horizontal) or down and right (Vertical), maxPerLine to a line (0: one
// line). Inactive children take no cell when hideInactive is set. It lays out at Start and on Reposition; the z
// of each child is kept.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public int maxPerLine;
	public bool hideInactive = true;

	void Start()
	{
		Reposition();
	}

	public void AddChild(Transform trans)
	{
		if (trans == null) return;
		trans.parent = transform;
		Reposition();
	}

	public void Reposition()
	{
		List<Transform> children = new List<Transform>();
		foreach (Transform child in transform)
		{
			if (!hideInactive || child.gameObject.activeSelf) children.Add(child);
		}
		for (int i = 0; i < children.Count; i++)
		{
			int along = maxPerLine > 0 ? i % maxPerLine : i;
			int across = maxPerLine > 0 ? i / maxPerLine : 0;
			int column = arrangement == Arrangement.Horizontal ? along : across;
			int row = arrangement == Arrangement.Horizontal ? across : along;
			Transform t = children[i];
			t.localPosition = new Vector3(cellWidth * column, -cellHeight * row, t.localPosition.z);
		}
	}
}
