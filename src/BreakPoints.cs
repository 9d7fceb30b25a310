using UnityEngine;

//used for the objects that float in the NTS panel for breakpoint visulation
public class BreakPoints : MonoBehaviour {

	[SerializeField] PlayButton pb;
	
	//moves the panel off screen and hides the condition panel
	void OnClick(){
		// Moves the panel far off screen instead of disabling it, so Enable can bring it back.
		transform.parent.localPosition = new Vector3(1000, 1000, 1000);
		Messenger.Broadcast("HIDE_ADD_CONDITION", MessengerMode.DONT_REQUIRE_LISTENER);
	}
	
	//resets game
	public void Enable(){
		// Restores normal time before resetting the play button.
		Time.timeScale = 1;
		if (pb != null) {
			pb.Reset();
		}
		transform.parent.localPosition = Vector3.zero;
	}
}
