/*
 * On release, destroys rootObject together with all its children.
 */
using UnityEngine;

public class UI_DestroyRootButton : MonoBehaviour {

	public GameObject rootObject;

	void OnPress(bool isPress)
	{
		if(isPress) return;
		Debug.Log("DESTROY ROOT");
		DestroyObject(rootObject);
	}
}
