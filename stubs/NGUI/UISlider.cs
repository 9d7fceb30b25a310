// Stand-in for NGUI: UISlider, a value from 0 to 1 (clamped). There is no thumb to drag; the scene or a test
// sets the value.
using UnityEngine;

public class UISlider : MonoBehaviour
{
	[SerializeField] float sliderValue = 1f;

	public float value
	{
		get { return sliderValue; }
		set { sliderValue = Mathf.Clamp01(value); }
	}
}
