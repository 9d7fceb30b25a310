/*
 * Plays clips one after another. A clip given during playback waits in nextClip and replaces any
 * clip already waiting; Update starts it once the current playback stops.
 */
using UnityEngine;


public class UI_PageAudioController : MonoBehaviour
{	

	AudioClip nextClip;

	void Update ()
	{
	
		if (nextClip != null && !this.audio.isPlaying) {
			this.audio.clip = nextClip;
			this.audio.Play ();
			nextClip = null;
		}

	}

	public void PlayBlockedClip (AudioClip clip)
	{
		if (this.audio.isPlaying) {
			nextClip = clip;
		} else {
			this.audio.clip = clip;
			this.audio.Play ();
		}
	}
}
