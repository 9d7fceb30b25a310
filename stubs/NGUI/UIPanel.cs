// Stand-in for NGUI: UIPanel, the holder of widgets with a depth, an alpha and an optional clip region
// (baseClipRegion: centre x, y and size z, w in the panel's space, shifted by clipOffset). Nothing is drawn or
// clipped; the region is kept because callers size their pages and scroll by it. An unclipped panel's view is
// the screen (Screen.width x Screen.height), centred on the panel's clip offset.
using UnityEngine;

public class UIPanel : UIRect
{
	[SerializeField] int panelDepth;
	[SerializeField] float panelAlpha = 1f;
	[SerializeField] UIDrawCall.Clipping panelClipping = UIDrawCall.Clipping.None;
	[SerializeField] Vector4 clipRegion = new Vector4(0f, 0f, 300f, 200f);
	[SerializeField] Vector2 panelClipOffset = Vector2.zero;

	public int depth
	{
		get { return panelDepth; }
		set { panelDepth = value; }
	}

	public override float alpha
	{
		get { return panelAlpha; }
		set { panelAlpha = Mathf.Clamp01(value); }
	}

	public UIDrawCall.Clipping clipping
	{
		get { return panelClipping; }
		set { panelClipping = value; }
	}

	public Vector4 baseClipRegion
	{
		get { return clipRegion; }
		set { clipRegion = value; }
	}

	public Vector2 clipOffset
	{
		get { return panelClipOffset; }
		set { panelClipOffset = value; }
	}

	public float width
	{
		get { return GetViewSize().x; }
	}

	// The size of the clip region, or of the screen when the panel does not clip.
	public Vector2 GetViewSize()
	{
		if (panelClipping != UIDrawCall.Clipping.None) return new Vector2(clipRegion.z, clipRegion.w);
		return new Vector2(Screen.width, Screen.height);
	}

	// The centre of the visible region in the panel's space.
	internal Vector2 viewCenter
	{
		get
		{
			if (panelClipping != UIDrawCall.Clipping.None) return new Vector2(clipRegion.x + panelClipOffset.x, clipRegion.y + panelClipOffset.y);
			return panelClipOffset;
		}
	}

	public override Vector3[] GetSides(Transform relativeTo)
	{
		return Sides(viewCenter, GetViewSize() * 0.5f, relativeTo);
	}

	// After the panel's transform moved by `moved`, shifts the clip offset the opposite way so the visible region
	// stays where it was.
	internal void ShiftClipOffset(Vector3 moved)
	{
		panelClipOffset.x -= moved.x;
		panelClipOffset.y -= moved.y;
	}

	// Nothing is drawn, so a panel keeps no list of its widgets.
	public void AddWidget(UIWidget w)
	{
	}
}
