/*
 * On release, sends a fixed URL through the age gate in internal-browser mode. It logs a page view
 * when UI_SHOW_WEBBROWSER reports that same URL.
 */
using UnityEngine;

public class UI_MoreGamesButton : MonoBehaviour
{

	string wantedUrl;
	/// <summary>
	/// Ensures the listener is added once; OnDisable removes it and resets the flag so it can be
	/// added again.
	/// </summary>
	bool addedOpenListener = false;

	void OnPress (bool isPressed)
	{
		if (isPressed) {
			return;		
		}

		wantedUrl = "http://content.example/MoreAppsPage/more-apps.html?platform=android&product=kids";

		if (!addedOpenListener) {

			Messenger<string,string>.AddListener(UIMessages.UI_SHOW_WEBBROWSER, OnOpenedBrowser);
			addedOpenListener = true;

		}	

		Messenger<string,string>.Broadcast(UIMessages.UI_SHOW_INTERNAL_BROWSER_AGEGATE, wantedUrl, "EVLEDEX", MessengerMode.DONT_REQUIRE_LISTENER);
	}

	void OnDisable ()
	{
		if (addedOpenListener) {
			Messenger<string,string>.RemoveListener(UIMessages.UI_SHOW_WEBBROWSER, OnOpenedBrowser);
			addedOpenListener = false;
		}
	}

	void OnOpenedBrowser (string url, string title)
	{
		// Browser messages for other URLs, such as the contact button's, are ignored.
		if (url == wantedUrl) {
			EchoInterface.Instance.LogPageView("other_cbbc_apps");
		}
	}
}
