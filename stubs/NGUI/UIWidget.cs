// Stand-in for NGUI: UIWidget, a rectangle of the UI (width x height around its transform's local position,
// placed by its pivot) with a colour, alpha and depth. Nothing is drawn. It keeps what callers read: its size,
// its sides for anchoring, and the 3D BoxCollider that NGUI input hits (ResizeCollider fits the box to the
// rectangle, with no depth; autoResizeBoxCollider does that whenever the size or pivot changes). Resizing an
// anchored widget moves the anchors' offsets so the next anchor update keeps the new size, as NGUI does.
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight
	}

	[SerializeField] Color widgetColor = Color.white;
	[SerializeField] Pivot widgetPivot = Pivot.Center;
	[SerializeField] int widgetWidth = 100;
	[SerializeField] int widgetHeight = 100;
	[SerializeField] int widgetDepth;

	public bool autoResizeBoxCollider;

	const int minSize = 2;

	public Color color
	{
		get { return widgetColor; }
		set { widgetColor = value; }
	}

	public override float alpha
	{
		get { return widgetColor.a; }
		set { widgetColor.a = value; }
	}

	public int depth
	{
		get { return widgetDepth; }
		set { widgetDepth = value; }
	}

	public int width
	{
		get { return widgetWidth; }
		set { Resize(value, widgetHeight); }
	}

	public int height
	{
		get { return widgetHeight; }
		set { Resize(widgetWidth, value); }
	}

	public Vector2 localSize
	{
		get { return new Vector2(widgetWidth, widgetHeight); }
	}

	// Changing the pivot leaves the rectangle where it is and moves the transform instead.
	public Pivot pivot
	{
		get { return widgetPivot; }
		set
		{
			if (widgetPivot == value) return;
			Vector3 before = transform.TransformPoint(LocalCorner());
			widgetPivot = value;
			Vector3 after = transform.TransformPoint(LocalCorner());
			float z = transform.localPosition.z;
			transform.position += before - after;
			Vector3 pos = transform.localPosition;
			transform.localPosition = new Vector3(Mathf.Floor(pos.x + 0.5f), Mathf.Floor(pos.y + 0.5f), z);
			if (autoResizeBoxCollider) ResizeCollider();
		}
	}

	// 0 = left/bottom, 1 = right/top.
	internal Vector2 pivotOffset
	{
		get
		{
			float x = widgetPivot == Pivot.TopLeft || widgetPivot == Pivot.Left || widgetPivot == Pivot.BottomLeft ? 0f
				: widgetPivot == Pivot.TopRight || widgetPivot == Pivot.Right || widgetPivot == Pivot.BottomRight ? 1f : 0.5f;
			float y = widgetPivot == Pivot.BottomLeft || widgetPivot == Pivot.Bottom || widgetPivot == Pivot.BottomRight ? 0f
				: widgetPivot == Pivot.TopLeft || widgetPivot == Pivot.Top || widgetPivot == Pivot.TopRight ? 1f : 0.5f;
			return new Vector2(x, y);
		}
	}

	// The bottom-left corner in the widget's own space.
	Vector3 LocalCorner()
	{
		Vector2 po = pivotOffset;
		return new Vector3(-po.x * widgetWidth, -po.y * widgetHeight, 0f);
	}

	public override Vector3[] GetSides(Transform relativeTo)
	{
		Vector3 c = LocalCorner();
		Vector2 half = new Vector2(widgetWidth * 0.5f, widgetHeight * 0.5f);
		return Sides(new Vector2(c.x + half.x, c.y + half.y), half, relativeTo);
	}

	// Left, bottom, right and top of the rectangle in the parent's space.
	void Rect(out float left, out float bottom, out float right, out float top)
	{
		Vector3 pos = transform.localPosition;
		Vector2 po = pivotOffset;
		left = pos.x - po.x * widgetWidth;
		bottom = pos.y - po.y * widgetHeight;
		right = left + widgetWidth;
		top = bottom + widgetHeight;
	}

	// Sets the size keeping the pivot point where it is.
	void Resize(int w, int h)
	{
		w = Mathf.Max(w, minSize);
		h = Mathf.Max(h, minSize);
		if (w == widgetWidth && h == widgetHeight) return;
		float left, bottom, right, top;
		Rect(out left, out bottom, out right, out top);
		widgetWidth = w;
		widgetHeight = h;
		KeepAnchored(left, bottom, right, top);
		if (autoResizeBoxCollider) ResizeCollider();
	}

	// After the rectangle changed by hand, shifts the anchor offsets of the anchored sides so the anchors
	// reproduce it.
	void KeepAnchored(float oldLeft, float oldBottom, float oldRight, float oldTop)
	{
		if (!isAnchored) return;
		float left, bottom, right, top;
		Rect(out left, out bottom, out right, out top);
		if (leftAnchor.target != null) leftAnchor.absolute += (int)Mathf.Floor(left - oldLeft + 0.5f);
		if (rightAnchor.target != null) rightAnchor.absolute += (int)Mathf.Floor(right - oldRight + 0.5f);
		if (bottomAnchor.target != null) bottomAnchor.absolute += (int)Mathf.Floor(bottom - oldBottom + 0.5f);
		if (topAnchor.target != null) topAnchor.absolute += (int)Mathf.Floor(top - oldTop + 0.5f);
	}

	// Places the rectangle with its bottom-left corner at (x, y) in the parent's space.
	public void SetRect(float x, float y, float width, float height)
	{
		float left, bottom, right, top;
		Rect(out left, out bottom, out right, out top);
		Vector2 po = pivotOffset;
		int w = Mathf.Max((int)Mathf.Floor(width + 0.5f), minSize);
		int h = Mathf.Max((int)Mathf.Floor(height + 0.5f), minSize);
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Floor(x + po.x * width + 0.5f), Mathf.Floor(y + po.y * height + 0.5f), pos.z);
		widgetWidth = w;
		widgetHeight = h;
		KeepAnchored(left, bottom, right, top);
		if (autoResizeBoxCollider) ResizeCollider();
	}

	protected override void OnAnchor()
	{
		Transform parent = transform.parent;
		float left, bottom, right, top;
		Rect(out left, out bottom, out right, out top);
		if (leftAnchor.target != null) left = leftAnchor.Value(parent, true);
		if (rightAnchor.target != null) right = rightAnchor.Value(parent, true);
		if (bottomAnchor.target != null) bottom = bottomAnchor.Value(parent, false);
		if (topAnchor.target != null) top = topAnchor.Value(parent, false);
		Vector2 po = pivotOffset;
		Vector3 pos = transform.localPosition;
		Vector3 newPos = new Vector3(Mathf.Floor(Mathf.Lerp(left, right, po.x) + 0.5f), Mathf.Floor(Mathf.Lerp(bottom, top, po.y) + 0.5f), pos.z);
		int w = Mathf.Max((int)Mathf.Floor(right - left + 0.5f), minSize);
		int h = Mathf.Max((int)Mathf.Floor(top - bottom + 0.5f), minSize);
		if ((pos - newPos).sqrMagnitude > 0.001f) transform.localPosition = newPos;
		if (w != widgetWidth || h != widgetHeight)
		{
			widgetWidth = w;
			widgetHeight = h;
			if (autoResizeBoxCollider) ResizeCollider();
		}
	}

	// Fits the object's BoxCollider to the rectangle (flat: the box has no depth).
	public void ResizeCollider()
	{
		BoxCollider box = GetComponent<BoxCollider>();
		if (box == null) return;
		Vector3 c = LocalCorner();
		box.center = new Vector3(c.x + widgetWidth * 0.5f, c.y + widgetHeight * 0.5f, 0f);
		box.size = new Vector3(widgetWidth, widgetHeight, 0f);
	}

	// Rounds the position to whole units; widgets that show art take its natural size.
	public virtual void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Floor(pos.x + 0.5f), Mathf.Floor(pos.y + 0.5f), Mathf.Floor(pos.z + 0.5f));
	}

	// Nothing is drawn, so there is no geometry to rebuild.
	public void MarkAsChanged()
	{
	}
}
