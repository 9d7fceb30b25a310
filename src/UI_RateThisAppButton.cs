/*
 * A press logs a page view, picks a store link by platform, broadcasts it to the age gate and
 * registers once for the browser-open message. When that message arrives, a rate event is logged
 * only if the URL matches, and the listener is removed. Disabling the component also removes the
 * listener.
 */
using PRIROZA;
using UnityEngine;

public class UI_RateThisAppButton : MonoBehaviour {
    private bool addedOpenListener = false;
    private string wantedUrl;

    void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            EchoInterface.Instance.LogPageView("rate");

            if (!GooglePlayDownloader.RunningOnAndroid())
            {
                wantedUrl = "http://www.amazon.com/gp/mas/dl/android?p=uk.co.evledex.doctorwhocoding";
            }
            else
            {
                wantedUrl = "market://details?id=uk.co.evledex.doctorwhocoding";
            }

            Messenger<string, string>.Broadcast(UIMessages.UI_SHOW_AGEGATE, wantedUrl, "EVLEDEX", MessengerMode.DONT_REQUIRE_LISTENER);

            // Keeps repeated presses from adding the same listener twice.
            if (!addedOpenListener)
            {
                Messenger<string, string>.AddListener(UIMessages.UI_SHOW_WEBBROWSER, OnOpenedBrowser);
                addedOpenListener = true;
            }
        }
    }

    private void OnOpenedBrowser(string url, string title)
    {
        if (url == wantedUrl)
        {
            EchoInterface.Instance.LogCustomEvent("rate", "click", "app_rate", null);
        }

        // The listener is removed even for a non-matching URL, so only the first browser open
        // after a press is checked.
        Messenger<string, string>.RemoveListener(UIMessages.UI_SHOW_WEBBROWSER, OnOpenedBrowser);
        addedOpenListener = false;
    }

    private void OnDisable()
    {
        if (addedOpenListener)
        {
            Messenger<string, string>.RemoveListener(UIMessages.UI_SHOW_WEBBROWSER, OnOpenedBrowser);
            addedOpenListener = false;
        }
    }
}
