/*
 * Binds a UIToggle to the shareStatistics setting in GC_Data. It reads the setting on Start and on
 * UI_REFRESH_SETTINGS_BUTTONS, and writes user changes back along with an analytics event.
 */
using UnityEngine;
using System.Collections;
using PRIROZA;

public class UI_StatsToggle : MonoBehaviour {

    private bool isInitialised;

    void Start() {
        Messenger.AddListener(UIMessages.UI_REFRESH_SETTINGS_BUTTONS,RefreshButton);
        EventDelegate.Add(GetComponent<UIToggle>().onChange, OnToggleChange);

        // Stays false until the first RefreshButton finishes, so any onChange fired while that
        // refresh sets the toggle value is ignored.
        isInitialised = false;

        RefreshButton();
    }

    void OnDestroy(){
        Messenger.RemoveListener(UIMessages.UI_REFRESH_SETTINGS_BUTTONS,RefreshButton);
        EventDelegate.Remove(GetComponent<UIToggle>().onChange, OnToggleChange);
    }

    void RefreshButton() {
        if (GAPI_Center.GAPI_CenterInitialised())
        {
            GetComponent<UIToggle>().value = GC_Data.GetShareStatistics();
        }else
        {
            GAPI_Center.DebugLog("Cannot get share settings from GAPI Center : " + GC_Data.GetShareStatistics());
        }
			isInitialised = true;
    }

    void OnToggleChange() {
			if (isInitialised && GAPI_Center.GAPI_CenterInitialised()) {
        bool wasEnabled = GC_Data.GetShareStatistics();
				// The "off" event is logged before sharing is switched off and the "on" event
				// after it is switched on, so each is sent while the setting reads on.
				if(!GetComponent<UIToggle>().value && wasEnabled){
					EchoInterface.Instance.LogCustomEvent("statistics", "off", "app_share_stats", null);
				}
				GC_Data.SetShareStatistics(GetComponent<UIToggle>().value);
				if(GetComponent<UIToggle>().value && !wasEnabled){
					EchoInterface.Instance.LogCustomEvent("statistics", "on", "app_share_stats", null);
				}
			}
    }
}
