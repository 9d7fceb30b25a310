// Stand-in for NGUI: UIDragDropItem, an object that can be dragged and dropped into a UIDragDropContainer.
// UICamera.Notify runs it around the messages of its own object:
// - OnDragStart: before the object's scripts get the message, an item with cloneOnDrag makes its clone (an
//   Object.Instantiate copy beside the original, same local position, rotation and scale; the original stays)
//   and hands it the touch (currentTouch.dragged); after them, the dragged item (the clone or the item itself)
//   remembers its parent as it is then, turns its collider off and follows OnDrag deltas in its parent's space.
//   The clone's own scripts do not receive that OnDragStart.
// - OnDragEnd: before the object's scripts get the message, the item dropped on an object (the hovered object)
//   inside a container is put under the container's reparentTarget, or the container itself, with local z 0;
//   dropped anywhere else it goes back under the parent it remembered. Its collider is turned back on. An item
//   that still has cloneOnDrag set when it is dropped (a clone nobody kept) is destroyed instead.
// The touch that started the drag must be the current one (currentTouchID) for the item to move or drop.
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
	public bool cloneOnDrag;

	bool dragging;
	int touchID;
	Transform homeParent;

	// The item that will be dragged: a new clone, or this one.
	internal UIDragDropItem PrepareDrag()
	{
		if (dragging) return null;
		if (!cloneOnDrag) return this;
		Transform t = transform;
		GameObject clone = NGUITools.AddChild(t.parent != null ? t.parent.gameObject : null, gameObject);
		clone.transform.localPosition = t.localPosition;
		clone.transform.localRotation = t.localRotation;
		clone.transform.localScale = t.localScale;
		if (UICamera.currentTouch != null) UICamera.currentTouch.dragged = clone;
		return clone.GetComponent<UIDragDropItem>();
	}

	internal void BeginDrag()
	{
		dragging = true;
		touchID = UICamera.currentTouchID;
		homeParent = transform.parent;
		if (collider != null) collider.enabled = false;
	}

	void OnDrag(Vector2 delta)
	{
		if (!dragging || !enabled || touchID != UICamera.currentTouchID) return;
		transform.localPosition += (Vector3)delta;
	}

	internal void EndDrag(GameObject surface)
	{
		if (!dragging || touchID != UICamera.currentTouchID) return;
		dragging = false;
		if (collider != null) collider.enabled = true;
		if (cloneOnDrag)
		{
			transform.parent = null;
			Destroy(gameObject);
			return;
		}
		UIDragDropContainer container = surface != null ? NGUITools.FindInParents<UIDragDropContainer>(surface) : null;
		Transform target = null;
		if (container != null) target = container.reparentTarget != null ? container.reparentTarget : container.transform;
		if (target != null && IsSelfOrChild(target)) target = null;
		if (target != null)
		{
			transform.parent = target;
			Vector3 pos = transform.localPosition;
			pos.z = 0f;
			transform.localPosition = pos;
		}
		else transform.parent = homeParent;
	}

	bool IsSelfOrChild(Transform t)
	{
		for (; t != null; t = t.parent)
		{
			if (t == transform) return true;
		}
		return false;
	}
}
