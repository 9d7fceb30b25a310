/*
 * Shows a contextual help panel when a help message is broadcast, and fades it out either on a
 * hide message or after the message's duration. The message's imageId picks one of three widget
 * objects, or otherwise becomes the sprite name on imageSprite. The how-to-play message only logs
 * a stat event.
 */
using UnityEngine;

/// <summary>
/// Controls the UI element of UIPlatformerContextualHelpController.
/// </summary>
public class UIPlatformerContextualHelpController : MonoBehaviour {

	public UISprite imageSprite;

	public GameObject hoverWidget;
	public GameObject stunWidget;
	public GameObject moveWidget;


	// Use this for initialization
	void Start () {
		Messenger<UIPlatformerContextualHelpMessage>.AddListener( UIMessages.UI_SHOW_PLATFORMER_CONTEXTUAL_HELP, ShowMessage );
		Messenger.AddListener( UIMessages.UI_HIDE_PLATFORMER_CONTEXTUAL_HELP, HideMessage );
		Messenger.AddListener(UIMessages.UI_SHOW_HOW_TO_PLAY, HowToPlayInvoked);
	}

	
	void OnDestroy() {
		Messenger<UIPlatformerContextualHelpMessage>.RemoveListener( UIMessages.UI_SHOW_PLATFORMER_CONTEXTUAL_HELP, ShowMessage );
		Messenger.RemoveListener( UIMessages.UI_HIDE_PLATFORMER_CONTEXTUAL_HELP, HideMessage );

		Messenger.RemoveListener(UIMessages.UI_SHOW_HOW_TO_PLAY, HowToPlayInvoked);
	}

	private void HowToPlayInvoked() {
		StatLogger.LogEvent("game_click", "help", "game_level_name", Application.loadedLevelName);
	}

	private void ShowMessage(UIPlatformerContextualHelpMessage message) {

		GetComponentInChildren<UILabel>().text = message.textMessage;

		// Every visual is hidden first, so only the one chosen below stays on and nothing carries
		// over from the previous message.
		imageSprite.enabled = false;
		hoverWidget.gameObject.SetActive(false);
		stunWidget.gameObject.SetActive(false);
		moveWidget.gameObject.SetActive(false);

		Debug.Log("Message id : " + message.imageId);

		if( message.imageId == "tutorial_icon_arrow keys")
		{
			Debug.Log("enable move widget");
			moveWidget.gameObject.SetActive(true);
		} else
		if (message.imageId == "how to play_arrow keys_up")
		{
			hoverWidget.gameObject.SetActive(true);
		} else
		if( message.imageId == "tutorial_icon_spacebar" )
		{
			stunWidget.gameObject.SetActive(true);
		} else
		{
			imageSprite.enabled = true;
			imageSprite.spriteName = message.imageId;
		}

		TweenAlpha tweener = GetComponent<TweenAlpha>();

		// Resetting the forward-playing child tweens makes each new message replay its entry
		// animation, even when the panel is already visible.
		UITweener[] subTweeners = GetComponentsInChildren<UITweener>();
		foreach(UITweener subTweener in subTweeners) {
			if( subTweener.direction == AnimationOrTween.Direction.Forward ) {
				subTweener.ResetToBeginning();
			}
		}
		
		tweener.PlayForward();
		// Cancelling first lets a new message restart the timer, so the previous message's pending
		// hide cannot cut it short. A duration of 0 or less sets no timer, and the panel stays
		// until a hide message.
		CancelInvoke("OnMessageShown");
		if( message.duration > 0 ) {
			Invoke("OnMessageShown", message.duration);
		}
	}

	private void OnMessageShown() {
		HideMessage();
	}

	private void HideMessage() {
		TweenAlpha tweener = GetComponent<TweenAlpha>();
		tweener.PlayReverse();
	}
}
