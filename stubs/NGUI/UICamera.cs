// Stand-in for NGUI: UICamera, NGUI's input dispatcher. NGUI raycasts the pointer into the UI and sends the
// objects under it messages through SendMessage (to every script on the object; a handler may take no
// parameter): OnHover(bool), OnPress(bool), OnSelect(bool), OnClick(), OnDragStart(),
// OnDrag(Vector2 delta), OnDragOver(GameObject dragged), OnDragOut(GameObject dragged), OnDrop(GameObject dragged),
// OnDragEnd(). Messages go only to active objects.
//
// There is no pointer and no raycast here: a test or the host names the objects a gesture touches, through this
// stand-in API (one pointer, touch id 0; call it between frames):
//   Hover(go, isOver)          the pointer enters or leaves go: hoveredObject, OnHover(isOver).
//   Press(go, true)            the pointer goes down on go: hoveredObject = go, OnPress(true), then the selection
//                              moves to go (OnSelect(false) to the old one, OnSelect(true) to go).
//   DragTo(over, delta)        the pressed pointer moves by delta and is then over `over` (null: over nothing).
//                              The first move starts the drag: OnDragStart() to the dragged object (the pressed
//                              one, or whatever a script put in currentTouch.dragged with dragStarted false) and
//                              OnDragOver(dragged) to the object under the pointer. Each move sends OnDrag(delta)
//                              to the dragged object and, when the pointer changes object, OnDragOut(dragged) to
//                              the one it left and OnDragOver(dragged) to `over`.
//   Press(go, false)           the pointer comes up over go. After a drag: OnDrop(dragged) to go (unless go is
//                              the dragged object), OnDragEnd() to the dragged object, OnDragOut(dragged) to go,
//                              then OnPress(false) to the pressed object. Without a drag: OnPress(false), then
//                              OnClick() if go is the pressed object.
//   Click(go)                  Press(go, true), Press(go, false).
//   Drag(item, surface, delta) Press(item, true), DragTo(item, delta / 2), one frame, DragTo(surface, delta / 2),
//                              one frame, Press(surface, false): a drag spans frames as it does with a finger.
//   Choose(popup, item)        clicks a UIPopupList open if it is shut, then picks the item from its list.
// The pointer also moves Input.mousePosition and holds Input mouse button 0 while it is down.
// During a gesture currentTouch is the touch and currentTouchID is 0; between gestures they are null and -100.
// A UIDragDropItem acts on OnDragStart and OnDragEnd before the other scripts of its object receive them (it makes
// its clone and takes the touch first, and is put in its drop container first; see UIDragDropItem).
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
		public GameObject pressed;
		public GameObject dragged;
		public bool dragStarted;

		internal GameObject last;
		internal int id;
	}

	public static GameObject hoveredObject;
	public static MouseOrTouch currentTouch;
	public static int currentTouchID = NoTouch;

	const int NoTouch = -100;

	static MouseOrTouch activeTouch;
	static GameObject selectedObject;

	static UICamera()
	{
		Host.OnReset += Reset;
	}

	static void Reset()
	{
		hoveredObject = null;
		currentTouch = null;
		currentTouchID = NoTouch;
		activeTouch = null;
		selectedObject = null;
	}

	// Fingers (here: the one pointer) down on the screen.
	public static int touchCount
	{
		get { return activeTouch != null ? 1 : 0; }
	}

	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null || !go.activeInHierarchy) return;
		if (funcName == "OnDragStart")
		{
			UIDragDropItem item = DragDropItem(go);
			UIDragDropItem dragging = item != null ? item.PrepareDrag() : null;
			go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
			if (dragging != null) dragging.BeginDrag();
			return;
		}
		if (funcName == "OnDragEnd")
		{
			foreach (UIDragDropItem item in go.GetComponents<UIDragDropItem>()) item.EndDrag(hoveredObject);
			if (go == null || !go.activeInHierarchy) return;
		}
		go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	static UIDragDropItem DragDropItem(GameObject go)
	{
		foreach (UIDragDropItem item in go.GetComponents<UIDragDropItem>())
		{
			if (item.enabled) return item;
		}
		return null;
	}

	// ---- the stand-in input API ----

	public static void Hover(GameObject go, bool isOver)
	{
		if (isOver)
		{
			if (hoveredObject == go) return;
			GameObject old = hoveredObject;
			hoveredObject = go;
			Notify(old, "OnHover", false);
			Notify(go, "OnHover", true);
		}
		else if (hoveredObject == go)
		{
			hoveredObject = null;
			Notify(go, "OnHover", false);
		}
	}

	public static void Press(GameObject go, bool isPressed)
	{
		if (isPressed) Down(go);
		else Up(go);
	}

	public static void Click(GameObject go)
	{
		Press(go, true);
		Press(go, false);
	}

	public static void DragTo(GameObject over, Vector2 delta)
	{
		MouseOrTouch touch = activeTouch;
		if (touch == null)
		{
			Debug.LogError("UICamera.DragTo: no pointer is down");
			return;
		}
		Begin(touch);
		try
		{
			touch.pos += delta;
			Input.mousePosition = touch.pos;
			if (!touch.dragStarted && touch.dragged != null)
			{
				touch.dragStarted = true;
				Notify(touch.dragged, "OnDragStart", null);
				Notify(touch.last, "OnDragOver", touch.dragged);
			}
			if (over != touch.last)
			{
				hoveredObject = over;
				if (touch.dragStarted)
				{
					Notify(touch.last, "OnDragOut", touch.dragged);
					Notify(over, "OnDragOver", touch.dragged);
				}
				touch.last = over;
			}
			if (touch.dragStarted) Notify(touch.dragged, "OnDrag", delta);
		}
		finally
		{
			End();
		}
	}

	public static void Drag(GameObject item, GameObject surface, Vector2 delta)
	{
		Press(item, true);
		DragTo(item, delta * 0.5f);
		Host.Step();
		DragTo(surface, delta * 0.5f);
		Host.Step();
		Press(surface, false);
	}

	public static void Choose(GameObject popup, string item)
	{
		UIPopupList list = popup != null ? popup.GetComponent<UIPopupList>() : null;
		if (list == null)
		{
			Debug.LogError("UICamera.Choose: no UIPopupList on " + (popup != null ? popup.name : "null"));
			return;
		}
		if (!list.isOpen) Click(popup);
		list.Pick(item);
	}

	static void Down(GameObject go)
	{
		MouseOrTouch touch = new MouseOrTouch();
		touch.id = 0;
		touch.pos = Input.mousePosition;
		touch.pressed = touch.last = touch.dragged = go;
		activeTouch = touch;
		Input.SetMouseButton(0, true);
		Begin(touch);
		try
		{
			hoveredObject = go;
			Notify(go, "OnPress", true);
			if (selectedObject != go)
			{
				GameObject old = selectedObject;
				selectedObject = go;
				Notify(old, "OnSelect", false);
				Notify(go, "OnSelect", true);
			}
		}
		finally
		{
			End();
		}
	}

	static void Up(GameObject go)
	{
		MouseOrTouch touch = activeTouch;
		if (touch == null)
		{
			Debug.LogError("UICamera.Press: no pointer is down");
			return;
		}
		Begin(touch);
		try
		{
			hoveredObject = go;
			if (touch.dragStarted)
			{
				if (go != touch.dragged) Notify(go, "OnDrop", touch.dragged);
				Notify(touch.dragged, "OnDragEnd", null);
				Notify(go, "OnDragOut", touch.dragged);
				Notify(touch.pressed, "OnPress", false);
			}
			else
			{
				Notify(touch.pressed, "OnPress", false);
				if (go != null && go == touch.pressed) Notify(go, "OnClick", null);
			}
		}
		finally
		{
			touch.dragStarted = false;
			touch.pressed = null;
			touch.dragged = null;
			activeTouch = null;
			Input.SetMouseButton(0, false);
			End();
		}
	}

	static void Begin(MouseOrTouch touch)
	{
		currentTouch = touch;
		currentTouchID = touch.id;
	}

	static void End()
	{
		currentTouch = null;
		currentTouchID = NoTouch;
	}
}
