using UnityEngine;

public class UIEndOfLevelPanel : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Messenger.AddListener(UIMessages.UI_SHOW_LEVELCOMPLETESCREEN, ShowScreen);
	}

	void OnDestroy() {
		Messenger.RemoveListener(UIMessages.UI_SHOW_LEVELCOMPLETESCREEN, ShowScreen);
	}

	// Triggers the shows of the screen.
	void ShowScreen() {
		// Enabling the tween starts the panel's slide into view.
		GetComponent<TweenPosition>().enabled = true;

		// Pause the audio when the level is finished.
		AudioManager.Pause();
	}
}
