// Stand-in for NGUI: UIScrollView, scrolls the content of the UIPanel on its object: MoveRelative moves the
// panel's transform and shifts the panel's clipOffset the opposite way, so the visible region stays on screen
// while the content moves. A drag on the scroll view's own object (OnDrag) moves it horizontally (no caller
// scrolls vertically), and releasing it after a drag runs onDragFinished. (NGUI forwards drags from the content
// through a component src does not name; here the gesture goes to the scroll view itself.) There is no momentum
// and no spring back.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public delegate void OnDragNotification();

	public OnDragNotification onDragFinished;

	bool dragged;

	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null) panel.ShiftClipOffset(relative);
	}

	void OnPress(bool isPressed)
	{
		if (isPressed)
		{
			dragged = false;
			return;
		}
		if (!dragged) return;
		dragged = false;
		if (onDragFinished != null) onDragFinished();
	}

	void OnDrag(Vector2 delta)
	{
		if (!enabled) return;
		dragged = true;
		MoveRelative(new Vector3(delta.x, 0f, 0f));
	}
}
