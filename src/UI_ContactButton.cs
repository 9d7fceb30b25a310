/*
 * On release, sends a fixed URL and title through the age gate. The first press also registers a
 * UI_SHOW_WEBBROWSER listener, which stays until the object is disabled.
 */
using UnityEngine;

public class UI_ContactButton :  MonoBehaviour
{
	
	/// <summary>
	/// Prevents adding the same listener again on later presses.
	/// </summary>
	bool addedOpenListener = false;
	string wantedUrl = "http://www.broadcaster.example";

	void OnPress(bool isPressed)
	{
		if (isPressed) {
			return;		
		}
		
		Messenger<string,string>.Broadcast(UIMessages.UI_SHOW_AGEGATE, wantedUrl, "EVLEDEX", MessengerMode.DONT_REQUIRE_LISTENER);
		
		if (!addedOpenListener)
		{
			Messenger<string,string>.AddListener(UIMessages.UI_SHOW_WEBBROWSER, OnOpenedBrowser);
			addedOpenListener = true;
		}
	}
	
	void OnOpenedBrowser(string url, string title)
	{
		if (url == wantedUrl)
		{
		}
	}
	
	void OnDisable()
	{
		// Clearing the flag lets the listener be added again after re-enabling.
		if (addedOpenListener)
		{
			Messenger<string,string>.RemoveListener(UIMessages.UI_SHOW_WEBBROWSER, OnOpenedBrowser);
			addedOpenListener = false;
		}
	}
}
