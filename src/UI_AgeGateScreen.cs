/*
 * Shows a parental gate when a show message arrives. While the gate is visible it watches for an
 * upward swipe with the required number of fingers. Completing the swipe closes the gate and opens
 * the stored URL, in an Android web view or through Application.OpenURL, then broadcasts
 * UI_SHOW_WEBBROWSER. CloseAgeGate reverses the slide tween and broadcasts UI_CLOSE_AGEGATE. This
 * screen's own handler for that message clears its state, and the blocker panel fades out on the
 * same message. didOpenURL makes the next resume from pause log a page view.
 */
using System.Security.Cryptography;

using UnityEngine;


public class UI_AgeGateScreen : MonoBehaviour
{

	string wantedUrl;
	string wantedTitle;
	public UILabel instructions;

	float waitTime = 0f;
	float lastInterval;

	bool visible = false;
	public bool skip = false;

	/// <summary>
	/// OnEnable overwrites this with 2 each time the screen is enabled.
	/// </summary>
	int numberOfFingersRequired = 3;
	
	//Swiping
	bool touchStarted = false;
	
	Vector2 startPosition;

	bool didOpenURL = false;

	public void UserCancelled()
	{
		EchoInterface.Instance.LogCustomEvent("parental_gate", "close", "app_parental_gate");
		CloseAgeGate();
	}
	
	void OnEnable()
	{		
		Messenger<string,string>.AddListener(UIMessages.UI_SHOW_AGEGATE, OnAgeGateShow);
		Messenger<string,string>.AddListener(UIMessages.UI_SHOW_INTERNAL_BROWSER_AGEGATE, OnInternalAgeGateShow);	
		Messenger.AddListener(UIMessages.UI_CLOSE_AGEGATE, OnAgeGateClose);
			
		numberOfFingersRequired = 2 ;
		
		// Only the values 2 and 3 have instruction text.
		if (numberOfFingersRequired == 2)
		{
			instructions.text = "Swipe up with 2 fingers";
		}
		else if (numberOfFingersRequired == 3)
		{
			instructions.text = "Swipe up with 3 fingers";
		}		
	}
	
	void OnDisable()
	{
		Messenger<string,string>.RemoveListener(UIMessages.UI_SHOW_AGEGATE, OnAgeGateShow);
		Messenger<string,string>.RemoveListener(UIMessages.UI_SHOW_INTERNAL_BROWSER_AGEGATE, OnInternalAgeGateShow);
		Messenger.RemoveListener(UIMessages.UI_CLOSE_AGEGATE, OnAgeGateClose);
	}
	
	void OnAgeGateShow(string p_wantedUrl, string p_wantedTitle)
	{
		wantedUrl = p_wantedUrl;
		wantedTitle = p_wantedTitle;
			
		visible = true;
		waitTime = 0f;

		Debug.Log("Try to log echo");
		EchoInterface.Instance.LogPageView("parental_gate");
		Debug.Log("Echo logged successfuly");
		// Reset here so a plain show uses the external browser. OnInternalAgeGateShow sets the
		// flag again after this call.
		useInternalBrowser = false;

	}

	bool useInternalBrowser = false;
	void OnInternalAgeGateShow(string p_wantedUrl, string p_wantedTitle){
		OnAgeGateShow(p_wantedUrl, p_wantedTitle);
		useInternalBrowser = true;
	}
	
	void CloseAgeGate()
	{
		GetComponent<TweenPosition>().PlayReverse();
		// OnAgeGateClose receives this broadcast while the screen is enabled and clears visible,
		// skip and touchStarted.
		Messenger.Broadcast(UIMessages.UI_CLOSE_AGEGATE);
	}
	
	void OnAgeGateClose()
	{
		visible = false;
		skip= false;
		touchStarted = false;
	}


	void OnApplicationPause(bool paused){
		// Logs the page view once, on the first resume after a URL was opened.
		if (didOpenURL && !paused) {
			EchoInterface.Instance.LogPageView("");
			didOpenURL = false;
		}
	}

	void Update ()
	{

		if (!visible)
		{
			return;
		}

		if (Input.touchCount >= numberOfFingersRequired)
		{
			// The start point is taken from the first finger, even when it is the second finger
			// that just began.
			if (Input.GetTouch(0).phase == TouchPhase.Began || Input.GetTouch(1).phase == TouchPhase.Began )
			{
				startPosition = Input.GetTouch(0).position;
				touchStarted = true;
			}
		}
		// Both finger indices read here exist, because touchCount is at least the required number,
		// which is 2.
		if (Input.touchCount >= numberOfFingersRequired)
		{
			if (Input.GetTouch(0).phase == TouchPhase.Moved && touchStarted)
			{	
				// Only the first finger's travel counts; more than 100 pixels up completes the gate.
				if (Input.GetTouch(0).position.y - startPosition.y > 100)
				{
					EchoInterface.Instance.LogCustomEvent("parental_gate", "complete", "app_parental_gate");
					CloseAgeGate();
					// The internal browser flag comes from the UI_SHOW_INTERNAL_BROWSER_AGEGATE
					// path.
					if(useInternalBrowser) {
						EtceteraAndroid.showWebView(wantedUrl);
					}else {
						Application.OpenURL(wantedUrl);
					}
					Messenger<string,string>.Broadcast(UIMessages.UI_SHOW_WEBBROWSER, wantedUrl, wantedTitle, MessengerMode.DONT_REQUIRE_LISTENER);
					didOpenURL = true;
				}
			}
		}
		
		// The close broadcast from CloseAgeGate reaches OnAgeGateClose, which clears skip, so this
		// branch runs once each time skip is set.
		if (skip)
		{
			CloseAgeGate();
			didOpenURL = true;
			Messenger<string,string>.Broadcast(UIMessages.UI_SHOW_WEBBROWSER, wantedUrl, wantedTitle,MessengerMode.DONT_REQUIRE_LISTENER);
			Application.OpenURL(wantedUrl);
		}
		
		if (Input.touchCount > 0)
		{
			// Lifting either of the first two fingers cancels the swipe in progress.
			if (Input.GetTouch(0).phase == TouchPhase.Ended || (Input.touchCount > 1 && Input.GetTouch(1).phase == TouchPhase.Ended))
			{
				touchStarted = false;
			}
		}
	}
}
