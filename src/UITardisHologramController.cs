/*
 * Shows hologram messages. Each broadcast sets the label text and head sprite, plays a sound,
 * replays the entry tweens and fades in. A timer then walks the nextMessage chain, showing each
 * message for its own duration, and fades out after the last one. currentMessage is the cursor
 * through that chain.
 */
using UnityEngine;

public class UITardisHologramController : MonoBehaviour {

	UITardisHologramMessage		currentMessage;	// The message currently displayed( for multi-messages ).
	
	public UISprite	headSprite;		// The sprite displaying the various head.
	public UILabel	messageLabel;	// Label display the text of the message
	
	/// <summary>
	/// Becomes true only after Start registers the listener, so OnDestroy removes the listener only
	/// when it was added.
	/// </summary>
	bool hasStarted;
	
	public AudioClip tardisAppearsForDoctorChat;

	// Use this for initialization
	void Start ()
	{
		Messenger<UITardisHologramMessage>.AddListener( UIMessages.UI_SHOW_TARDIS_HOLOGRAM, ShowMessage);
		hasStarted = true;
	}
	
	void OnDestroy() {
		if( hasStarted ) {
			Messenger<UITardisHologramMessage>.RemoveListener( UIMessages.UI_SHOW_TARDIS_HOLOGRAM, ShowMessage);
		}
	}

	private void ShowMessage(UITardisHologramMessage message) {
		
		// Setup the message and refresh
		currentMessage = message;
		RefreshMessage();

		AudioManager.PlayOneShot(tardisAppearsForDoctorChat);
		
		// Animate in 
		UITweener[] tweeners = GetComponentsInChildren<UITweener>();
		foreach(UITweener tweener in tweeners) {
			if( tweener.direction == AnimationOrTween.Direction.Forward ) {
				tweener.ResetToBeginning();
			}
		}
		TweenAlpha tweenAlpha = GetComponent<TweenAlpha>();
		tweenAlpha.PlayForward();


		// A new broadcast replaces any chain in progress. Cancelling the pending timer stops the
		// old chain from advancing past or hiding the new message.
		CancelInvoke("OnMessageShown");
		Invoke("OnMessageShown", message.duration);
	}

	private void OnMessageShown() {

		// If no more messages then hide
		// Else display the next message.
		if(currentMessage.nextMessage == null) {
			HideMessage();
		} else {
			ShowNextMessage();
		}
	}

	/// <summary>
	/// Moving to the next message only swaps the text and face. Tweens and the fade are not
	/// replayed, so the panel stays visible through the chain.
	/// </summary>
	private void ShowNextMessage() {
		currentMessage = currentMessage.nextMessage;

		RefreshMessage();
	
		CancelInvoke("OnMessageShown");
		Invoke("OnMessageShown", currentMessage.duration);
	}

	private void HideMessage() {
		TweenAlpha tweenAlpha = GetComponent<TweenAlpha>();
		tweenAlpha.PlayReverse();
	}

	private void RefreshMessage() {
		
		// Configure the UI dependant on the message
		messageLabel.text = currentMessage.textMessage;
		
		// Set face
		switch(currentMessage.face) {
		case UITardisHologramMessage.e_hologramHead.doctor:
			headSprite.spriteName = "doctor chat_doctor";
			break;
		case UITardisHologramMessage.e_hologramHead.yellowDalek:
			headSprite.spriteName = "doctor chat_kane";
			break;
		case UITardisHologramMessage.e_hologramHead.redDalek:
			headSprite.spriteName = "doctor chat_red dalek";
			break;
		case UITardisHologramMessage.e_hologramHead.blackDalek:
			headSprite.spriteName = "doctor chat_black dalek";
			break;
		case UITardisHologramMessage.e_hologramHead.sontaran:
			headSprite.spriteName = "doctor chat_sontaran";
			break;
		case UITardisHologramMessage.e_hologramHead.cyberman:
			headSprite.spriteName = "doctor chat_cyberman";
			break;
		case UITardisHologramMessage.e_hologramHead.starbane:
			headSprite.spriteName = "doctor chat_starbane";
			break;
		default:
			break;
		}
		headSprite.MarkAsChanged();
	}
}
