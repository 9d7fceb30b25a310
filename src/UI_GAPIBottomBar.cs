/*
 * Switches between offline and online content. Both are hidden at Start. After 3 seconds the
 * sign-in state picks one, and a connect or online-initialised message shows the online content at
 * once.
 */
using UnityEngine;

public class UI_GAPIBottomBar : MonoBehaviour
{
	public GameObject offlineContent;
	public GameObject onlineContent;

	void Start ()
	{
		Messenger.AddListener(UIMessages.GAPI_DID_CONNECT, GapiDidConnect);
		Messenger.AddListener(UIMessages.GAPI_CENTER_INITIALISED_ONLINE, GapiDidConnect);

		offlineContent.SetActive (false);
		onlineContent.SetActive (false);
		// A connect message before this check shows online content early, and the check then sets
		// both from the current sign-in state.
		Invoke ("CheckSignIn", 3);
	}

	void CheckSignIn ()
	{
		if (PRIROZA.GAPI_Center.GAPI_isUserSignedIn ()) {
			offlineContent.SetActive (false);
			onlineContent.SetActive (true);
		} else {
			offlineContent.SetActive (true);
			onlineContent.SetActive (false);
		}
	}

	void OnDestroy ()
	{
		// Removes the listeners so messages stop calling into this destroyed object.
		Messenger.RemoveListener(UIMessages.GAPI_DID_CONNECT, GapiDidConnect);
		Messenger.RemoveListener(UIMessages.GAPI_CENTER_INITIALISED_ONLINE, GapiDidConnect);
	}

	void GapiDidConnect ()
	{
		offlineContent.SetActive (false);
		onlineContent.SetActive (true);
	}
	
	void Update ()
	{
	}
}
