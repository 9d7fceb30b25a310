/*
 * On the LateUpdate after a drag begins on the popup list, it closes the list and passes that
 * touch's drag to the parent object.
 */
using UnityEngine;

public class EnableDropDownMenu : MonoBehaviour
{
	private UICamera.MouseOrTouch touchStarted;

	public void enable()
	{		
		collider.enabled = true;
	}

	public void OnDragStart ()
	{
		touchStarted = UICamera.currentTouch;
	}

	public void LateUpdate ()
	{
		if (touchStarted != null)
		{
			GetComponent<UIPopupList>().Close();
			touchStarted.dragged = transform.parent.gameObject;
			touchStarted.dragStarted = false;
			touchStarted = null;
		}
	}

}
