using UnityEngine;

using PRIROZA;

public class UI_DebugLevelSetter : MonoBehaviour {

	public UISlider slider;
	// Update is called once per frame
	void Update () {
		// Slider 0..1 maps to levels 0..8; the cast truncates, so 8 needs the slider at exactly 1.
		GetComponent<UILabel>().text = "Current Level :" + (int)(slider.value*8);
		// Writes the level on every frame while this object is active.
		GC_Data.setValueForKey("currentLevelProgress", (int)(slider.value*8), false);
	}
}
