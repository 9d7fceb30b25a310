using UnityEngine;

/// <summary>
/// Sometimes, notably in Android, the DragEnd message I send doesn't get sent because the application is "swapped out" temporarily
/// This script looks for the following conditions on Update:
///  - isDragging is true, but
///  - UICamera.touchCount is 0
/// and sends the appropriate OnDragEnd message when this is the case
/// </summary>
public class DragEndSafetyCheck : MonoBehaviour {

	private bool isDragging;
	private int mTouchID;

	void Start () {
	
	}

	void OnDragStart() {
		mTouchID = UICamera.currentTouchID;
	}

	void OnDrag() {
		isDragging = true;

	}

	void OnDragEnd() {
		isDragging = false;

	}

	/// <summary>
	/// Drag is counted as active only after OnDrag, so a press that never moves is never forced to
	/// end.
	/// </summary>
	void Update() {
		if (isDragging && UICamera.touchCount == 0) {
			Debug.Log("OnDragEnd wasn't called (application swapped out perhaps?), invoking forcibly");
			TargetBox.currentBox = null;
			if (gameObject != null) {
				var currTouchID = UICamera.currentTouchID;
				// Notify runs with the touch ID saved at drag start so OnDragEnd handlers read
				// that touch, then the current ID is put back.
				UICamera.currentTouchID = mTouchID;
				UICamera.Notify(gameObject, "OnDragEnd", null);
				UICamera.currentTouchID = currTouchID;
			}
			Messenger.Broadcast("DISABLE_TARGET_BOXES", MessengerMode.DONT_REQUIRE_LISTENER);
		}

	}
}
