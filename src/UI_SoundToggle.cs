/*
 * Binds a UIToggle to one sound setting. Start subscribes to refresh messages and to the toggle's
 * change event, then loads the stored value into the toggle. Each change writes the setting back,
 * sets that channel's volume to maximum or zero, and broadcasts that audio settings changed.
 */
using PRIROZA;
using UnityEngine;

public class UI_SoundToggle : MonoBehaviour
{
	public GC_Data.soundSetting soundSetting;
	/// <summary>
	/// Stays false through the first refresh, so the change raised while Start loads the stored
	/// value is not written back.
	/// </summary>
	private bool isInitialised = false;
	private bool delegatesAdded = false;
	
	void Start()
	{
		Messenger.AddListener(UIMessages.UI_REFRESH_SETTINGS_BUTTONS, RefreshButton);
		EventDelegate.Add(GetComponent<UIToggle>().onChange, new EventDelegate.Callback(OnToggleChange));
		isInitialised = false;
		delegatesAdded = true;
		RefreshButton();
	}
	
	void OnDestroy()
	{
		if (delegatesAdded)
		{
			Messenger.RemoveListener(UIMessages.UI_REFRESH_SETTINGS_BUTTONS, RefreshButton);
			EventDelegate.Remove(GetComponent<UIToggle>().onChange, new EventDelegate.Callback(OnToggleChange));
			delegatesAdded = false;
		}
	}
	
	private void RefreshButton()
	{
		if (GAPI_Center.GAPI_CenterInitialised())
		{
		    GetComponent<UIToggle>().value = GC_Data.GetSoundSetting(soundSetting);
		}
		
		isInitialised = true;
	}

	private void OnToggleChange()
	{
		if (isInitialised && GAPI_Center.GAPI_CenterInitialised())
		{
            GC_Data.SetSoundSetting(soundSetting, GetComponent<UIToggle>().value, false);
		}

	    // The volume follows the toggle even when the setting isn't saved.
	    if (soundSetting == GC_Data.soundSetting.sfx)
	    {
	        AudioManager.ChangeSFXVolume(GetComponent<UIToggle>().value ? AudioManager.MAX_SFX_VOLUME : 0);
        }
        else if (soundSetting == GC_Data.soundSetting.music)
        {
            AudioManager.ChangeMusicVolume(GetComponent<UIToggle>().value ? AudioManager.MAX_MUSIC_VOLUME : 0);
        }

		Messenger.Broadcast(UIMessages.AUDIO_SETTINGS_CHANGED, MessengerMode.DONT_REQUIRE_LISTENER);
	}
}
