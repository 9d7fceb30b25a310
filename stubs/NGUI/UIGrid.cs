// Stand-in for NGUI: UIGrid, lays its active children out in one row, in child order, cellWidth apart starting at
// its own origin (cellHeight is kept for callers; one row does not use it). It lays out at Start and on
// Reposition; the z of each child is kept.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;
	public float cellHeight = 200f;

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
		int column = 0;
		foreach (Transform child in transform)
		{
			if (child.gameObject.activeSelf) child.localPosition = new Vector3(cellWidth * column++, 0f, child.localPosition.z);
		}
	}
}
