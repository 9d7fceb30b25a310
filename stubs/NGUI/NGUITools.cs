// Stand-in for NGUI: NGUITools, helpers on the object hierarchy: finding a component on an object or above it
// and adding a child copy of a prefab.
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
		}
		return go;
	}

	// Nothing is drawn, so no panel needs to learn of a reparented widget.
	public static void MarkParentAsChanged(GameObject go)
	{
	}
}
