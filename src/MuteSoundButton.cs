/*
 * Each click flips muted and sets both sfx and music volumes to zero or to their maximums.
 */
using UnityEngine;

public class MuteSoundButton : MonoBehaviour {
	bool	muted = false;

	void OnClick()
	{
		muted = !muted;
        AudioManager.ChangeSFXVolume(muted ? 0 : AudioManager.MAX_SFX_VOLUME);
        AudioManager.ChangeMusicVolume(muted ? 0 : AudioManager.MAX_MUSIC_VOLUME);
	}
}
