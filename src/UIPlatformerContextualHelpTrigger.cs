/*
 * Sends a show or hide help message the first time a PlayerBody-tagged collider enters. The
 * "RESET" message clears the flag so the trigger can fire again.
 */
using UnityEngine;

public class UIPlatformerContextualHelpTrigger : MonoBehaviour {

	public enum TriggerType {
		ShowHelp,
		HideHelp
	}

	public UIPlatformerContextualHelpMessage message;
	public TriggerType triggerType;

	bool triggered = false;
	
	void OnTriggerEnter2D(Collider2D other) {
		if( triggered ) {
			return;
		}
		
		// Check if other is the player
		if( other.gameObject.CompareTag("PlayerBody")) {
			triggered = true;
			
			// Show the UI message.
			if( triggerType == TriggerType.ShowHelp ) {
				Messenger<UIPlatformerContextualHelpMessage>.Broadcast(UIMessages.UI_SHOW_PLATFORMER_CONTEXTUAL_HELP, message);
			} else {
				Messenger.Broadcast(UIMessages.UI_HIDE_PLATFORMER_CONTEXTUAL_HELP);
			}
		}
	}

	/// <summary>
	/// The listener is registered only while the trigger is enabled, so a disabled trigger is not
	/// re-armed by RESET.
	/// </summary>
	void OnEnable() {
		Messenger.AddListener("RESET", OnReset);
	}
	
	void OnDisable() {
		Messenger.RemoveListener("RESET", OnReset);
	}
	
	private void OnReset() {
		triggered = false;
	}
}
