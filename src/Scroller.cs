using UnityEngine;

//used to scroll on the scroll view panel
public class Scroller : MonoBehaviour {

	[SerializeField] UIScrollView scroll;
	[SerializeField] RootSyntaxContainer RSC;
	[SerializeField] GameObject startBlock, endBlock;
	[SerializeField] bool left;

	public float moveSpeed = 500;
	
	bool doScroll = false;

	void Start () {
		// NGUI needs a drag-drop container here so dragged commands can be dropped onto the arrow.
		if (GetComponent<UIDragDropContainer>() == null) {
			gameObject.AddComponent<UIDragDropContainer>();
		}
		// Pushes the arrow 100 units toward the camera so it sits in front of the timeline for
		// raycasts and hover.
		transform.localPosition += Vector3.back * 100;
	}
	
	// Update is called once per frame
	void Update () {
		//if already scrolling, do nothing
		if (scroll.GetComponent<SpringPanel>().enabled) {
			// While the spring panel is still moving, manual scrolling would fight it.
			return;
		}
		//if is the left arrow and scrolling
		if (left && doScroll) {
			//if can still view left most command and there are comands
			if (!RSC.hasExceededStart() && scroll.gameObject.transform.childCount > 5) {
				// Speed scales with frame time, so at 500 and 60 fps it moves about 8.3 units a
				// frame.
				scroll.MoveRelative(new Vector3(Time.deltaTime * moveSpeed, 0, 0));
			}
		}
		//if is right arrow and scrolling
		else if (!left && doScroll) {
			//if can still view right most command and there are comands
			if (!RSC.hasExceededEnd() && scroll.gameObject.transform.childCount > 5) {
				scroll.MoveRelative(new Vector3(-Time.deltaTime * moveSpeed, 0, 0));
			}
		}
	}
	
	//if hover set scrolling to true
	void OnHover (bool isOver) {
		if (isOver) {
			RSC.scrolling = true;
			doScroll = true;
		}
		else {		
			// Only finishes a drag that this arrow started, so plain hovers do not trigger it.
			if(doScroll) {
				RSC.OnDragFinished();
			}
			RSC.scrolling = false;
			doScroll = false;
		}
	}
	
	void OnPress (bool isPressed) {
		doScroll = isPressed;
	}
	
	void OnDragOver() {
		//ray cast to figure out rebinding target
		Ray ray = new Ray(transform.position - Vector3.forward*100, Vector3.forward);
		int layerMask = 1 << LayerMask.NameToLayer("UI");
		float distance = float.MaxValue;
		foreach (RaycastHit hit in Physics.RaycastAll(ray, 1000f, layerMask))
		{
			// Skips the arrow itself; the nearest other UI collider becomes the drop target.
			if (hit.collider.transform != transform)
			{
				float currentDistance = hit.collider.ClosestPointOnBounds(ray.origin).z;
				if (currentDistance < distance)
				{
					GetComponent<UIDragDropContainer>().reparentTarget = hit.collider.transform;
					distance = currentDistance;
				}
			}
		}		
		RSC.scrolling = true;
		doScroll = true;
	}
	
	void OnDragOut() {
		if (doScroll) {
			RSC.OnDragFinished();
		}
		RSC.scrolling = false;
		doScroll = false;
	}
}
