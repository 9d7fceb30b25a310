/*
 * Remembers whether an audio setting changed, and on release saves game data only if one did. A
 * press resumes audio and plays a click.
 */
using PRIROZA;
using UnityEngine;

public class UI_SettingsContinueButton : MonoBehaviour
{
    private bool audioSettingsChanged = false;
    private bool listenerAdded = false;
    public AudioClip click;

    // Use this for initialization
	void Start ()
	{
	    Messenger.AddListener(UIMessages.AUDIO_SETTINGS_CHANGED, OnAudioSettingsChanged);
	    listenerAdded = true;
	}

    void OnDestroy()
    {
        if (listenerAdded)
        {
            Messenger.RemoveListener(UIMessages.AUDIO_SETTINGS_CHANGED, OnAudioSettingsChanged);
        }
    }

    void OnAudioSettingsChanged()
    {
        audioSettingsChanged = true;
    }

	void OnPress(bool isPressed)
	{
        // The flag clears after a save, so a release without new changes doesn't save again;
        // without a data object the flag stays set.
        if (!isPressed && GAPI_Center.data != null && audioSettingsChanged)
        {
            GAPI_Center.data.saveGameData();
            audioSettingsChanged = false;
        }

        if (isPressed)
        {
            AudioManager.Resume();
            AudioManager.PlayOneShot(click);
        }
	}
}
