/*
 * Each frame, colours the sprite white while the all-audio toggle is on and black while it is off.
 */
using UnityEngine;

public class UI_MenuSoundLine : MonoBehaviour
{
	public UIToggle m_allAudioToggle;

	void Update ()
	{
		if (m_allAudioToggle.value) {
			GetComponent<UI2DSprite> ().color = Color.white;
		} else {
			GetComponent<UI2DSprite> ().color = Color.black;
		}
	}
}
