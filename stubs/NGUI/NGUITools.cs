// Stand-in for NGUI: NGUITools, helpers on the object hierarchy: finding a component on an object or above it,
// adding a child copy of a prefab, and telling widgets that their parent changed (they join the panel above
// them again).
using UnityEngine;

public static class NGUITools
{
	// The component on the object itself or on the nearest parent that has one (inactive parents included).
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	// Instantiates the prefab as a child of parent with an identity local transform and the parent's layer.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		if (parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
			MarkParentAsChanged(go);
		}
		return go;
	}

	public static void MarkParentAsChanged(GameObject go)
	{
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true)) w.FindPanel();
	}
}
