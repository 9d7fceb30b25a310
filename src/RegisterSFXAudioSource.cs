/*
 * Hands this object's source to AudioManager for sfx volume, 3D range and pausing.
 */
using UnityEngine;

public class RegisterSFXAudioSource : MonoBehaviour {
	void Start()
	{
		if (audio != null)
		{
			AudioManager.RegisterWorldSFXSource(audio);
		}
	}
}
