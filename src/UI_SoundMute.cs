/*
 * A single button mutes or unmutes both music and effects, and the sprite name holds the state.
 * The off icon shows only when settings are initialised and both are off. A press flips both
 * settings and volumes based on the current icon; RefreshButton then rereads the settings, and it
 * also reruns on each audio-settings-changed message.
 */
using PRIROZA;
using UnityEngine;

public class UI_SoundMute : MonoBehaviour
{
	public GC_Data.soundSetting soundSetting;
	public UISprite				buttonSprite;
	
	// Use this for initialization
	void Awake ()
	{
		RefreshButton();
	}

    void Start()
    {
        Messenger.AddListener(UIMessages.AUDIO_SETTINGS_CHANGED, RefreshButton);
    }

    void OnDestroy()
    {
        Messenger.RemoveListener(UIMessages.AUDIO_SETTINGS_CHANGED, RefreshButton);
    }

	private void RefreshButton()
	{
		// Before the settings are initialised the on icon shows, so a press at that point mutes.
		if (GAPI_Center.GAPI_CenterInitialised() && GC_Data.GetSoundSetting(GC_Data.soundSetting.music) == false && GC_Data.GetSoundSetting(GC_Data.soundSetting.sfx) == false)
		{
			buttonSprite.spriteName = "gui_volume off icon";	
		}
		else
		{
			buttonSprite.spriteName = "gui_volume on icon";	
		}
	}
	
	void OnPress(bool isPressed)
	{
	    if (isPressed)
	    {
            if (buttonSprite.spriteName == "gui_volume on icon")
            {
                GC_Data.SetSoundSetting(GC_Data.soundSetting.music, false, false);
                GC_Data.SetSoundSetting(GC_Data.soundSetting.sfx, false, false);
                AudioManager.ChangeSFXVolume(0);
                AudioManager.ChangeMusicVolume(0);
                buttonSprite.spriteName = "gui_volume off icon";
            }
            else
            {
                buttonSprite.spriteName = "gui_volume on icon";
                GC_Data.SetSoundSetting(GC_Data.soundSetting.music, true, false);
                GC_Data.SetSoundSetting(GC_Data.soundSetting.sfx, true, false);
                AudioManager.ChangeSFXVolume(AudioManager.MAX_SFX_VOLUME);
                AudioManager.ChangeMusicVolume(AudioManager.MAX_MUSIC_VOLUME);
            }
	    }

	    // This also runs on release, so the icon is reread from the stored settings after every
	    // press event.
	    RefreshButton();
	}
}
