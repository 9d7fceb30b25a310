/*
 * Sets the clip width of this object's UIPanel to the progress fraction of the parent widget's
 * width, keeping the other clip values. For example, progress 0.5 of a 400-wide parent gives a
 * clip width of 200.
 */
using UnityEngine;

public class UI_PreloaderClipView : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	public void SetProgress(float progress)
	{
		float fullWidth = transform.parent.gameObject.GetComponent<UIWidget>().localSize.x;
		GetComponent<UIPanel>().baseClipRegion = new Vector4(GetComponent<UIPanel>().baseClipRegion.x,
		                                                     GetComponent<UIPanel>().baseClipRegion.y,
		                                                     fullWidth * progress,
		                                                     GetComponent<UIPanel>().baseClipRegion.w);
	}
}
