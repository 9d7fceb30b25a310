/*
 * Shows the signed-in user name and centres a row of prefix label, name and sign-out label, with
 * the underline spanning all three. SetUsername runs on enable when already signed in and on each
 * connect message.
 */
using UnityEngine;

public class UI_GAPIUserNameLabel : MonoBehaviour
{
	public UILabel prefixLabel;
	public UILabel signOutLabel;
	public UISprite underline;

	void Start ()
	{
		Messenger.AddListener(UIMessages.GAPI_DID_CONNECT, SetUsername);
	}

	void OnDestroy()
	{
		Messenger.RemoveListener(UIMessages.GAPI_DID_CONNECT, SetUsername);
	}

	void OnEnable ()
	{
		if (PRIROZA.GAPI_Center.GAPI_isUserSignedIn ()) {
			SetUsername ();
		}
	}

	void SetUsername ()
	{
		UILabel label = GetComponent<UILabel> ();
		label.text = PRIROZA.GAPI_Center.GAPI_username ();
		// Measures the name text with IMGUI, using the label's font and size, and sizes the label
		// to fit it.
		GUIStyle style2 = new GUIStyle ();
		style2.font = label.trueTypeFont;//Assign your TrueTypeFont
		style2.fontSize = label.fontSize;
		Vector2 size2 = style2.CalcSize (new GUIContent (GetComponent<UILabel> ().text));

		GetComponent<UILabel> ().width = (int)size2.x;

		float totalSize = size2.x + prefixLabel.GetComponent<UILabel>().width + signOutLabel.GetComponent<UILabel>().width;

		// Example: prefix 80, name 100 and sign-out 60 give a total of 240. The prefix sits at
		// -120 + 40 = -80, the sign-out at 120 - 30 = 90, and the name at -80 + 40 + 50 = 10,
		// filling -40 to 60.
		prefixLabel.transform.localPosition = new Vector2 (-totalSize / 2 + prefixLabel.GetComponent<UILabel> ().width / 2, prefixLabel.transform.localPosition.y);
		signOutLabel.transform.localPosition = new Vector2 (totalSize / 2 - signOutLabel.GetComponent<UILabel> ().width / 2, signOutLabel.transform.localPosition.y);
		transform.localPosition = new Vector2(prefixLabel.transform.localPosition.x +  prefixLabel.GetComponent<UILabel> ().width / 2 + size2.x / 2, transform.localPosition.y);
		underline.width = (int)totalSize;
	}

	// Update is called once per frame
	void Update ()
	{
	}
}
