/*
 * Enables this object's alpha tween when the collected-count animation broadcasts that it has
 * finished, so this container fades in after the count.
 */
using UnityEngine;

public class UI_EndOfLevelPuzzleContainer : MonoBehaviour {
		
	// Use this for initialization
	void Start () {		
		Messenger.AddListener(UIMessages.UI_COLLECTED_FINISHED_ANIMATING, StartAnimating);
	}
	
	private void StartAnimating() {
		TweenAlpha tweenAlpha = GetComponent<TweenAlpha>();
		tweenAlpha.enabled = true;
	}
	
	void OnDestroy() {
		Messenger.RemoveListener(UIMessages.UI_COLLECTED_FINISHED_ANIMATING, StartAnimating);
	}
}
