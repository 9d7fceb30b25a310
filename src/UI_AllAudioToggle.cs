/*
 * Keeps a master toggle on whenever the sfx or music toggle is on. When the user changes it, it
 * copies its value to both, runs their onChange delegates by hand and broadcasts
 * AUDIO_SETTINGS_CHANGED.
 */
using System.Collections.Generic;

using UnityEngine;

public class UI_AllAudioToggle : MonoBehaviour
{
	public UIToggle sfxToggle;
	public UIToggle musicToggle;

	/// <summary>
	/// True only while Update writes the value, so any onChange raised by that write is ignored and
	/// not pushed back to the child toggles.
	/// </summary>
	bool isUpdating = false;

	void Start()
	{
		EventDelegate.Add (GetComponent<UIToggle> ().onChange, OnToggleChange);
	}

	void OnDestroy()
	{
		EventDelegate.Remove (GetComponent<UIToggle> ().onChange, OnToggleChange);
	}

	void Update()
	{
		isUpdating = true;
		GetComponent<UIToggle>().value = sfxToggle.value || musicToggle.value;
		isUpdating = false;
	}

	void OnToggleChange ()
	{
		if(isUpdating)
		{
			return;
		}

		sfxToggle.value = GetComponent<UIToggle> ().value;
		// Running each child's delegates lets their own handlers apply the new value.
		foreach (EventDelegate delegat in sfxToggle.onChange) {
			delegat.Execute();		
		}

		musicToggle.value = GetComponent<UIToggle> ().value;
		foreach (EventDelegate delegat in musicToggle.onChange) {
			delegat.Execute();		
		}

		Messenger.Broadcast(UIMessages.AUDIO_SETTINGS_CHANGED, MessengerMode.DONT_REQUIRE_LISTENER);

	}

}
