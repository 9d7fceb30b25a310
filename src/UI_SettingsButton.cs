/*
 * On release, tells the settings toggles to refresh, logs the click and pauses audio.
 */
using UnityEngine;

public class UI_SettingsButton : MonoBehaviour
{	
	void OnPress(bool isPressed)
	{
		if (!isPressed)
		{
			Messenger.Broadcast(UIMessages.UI_REFRESH_SETTINGS_BUTTONS);
            StatLogger.LogEvent("game_click", "settings", "game_referring_page", "main");
            AudioManager.Pause();
		}
	}
}
