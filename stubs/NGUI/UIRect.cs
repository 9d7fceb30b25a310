// Stand-in for NGUI: UIRect, the base of widgets and panels. It holds the four side anchors: each side of the
// rectangle follows a point of its target (a side of the target's UIRect at `relative`, 0 = left/bottom,
// 1 = right/top, or a plain transform's position) plus `absolute` units, measured in the rect's parent space.
// Anchors are applied by UpdateAnchors() at once, and by the frame loop every Update (AnchorUpdate.OnUpdate) or
// once after the rect is enabled (AnchorUpdate.OnEnable); targets are brought up to date before the rects
// anchored to them. Cameras are not involved (targetCam is kept but not used).
using System;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public enum AnchorUpdate
	{
		OnEnable,
		OnUpdate
	}

	[Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;
		public UIRect rect;
		public Camera targetCam;

		public AnchorPoint()
		{
		}

		public AnchorPoint(float relative)
		{
			this.relative = relative;
		}

		public void Set(float relative, float absolute)
		{
			this.relative = relative;
			this.absolute = (int)Mathf.Floor(absolute + 0.5f);
		}

		// The rect the point follows, if its target has one.
		internal UIRect TargetRect()
		{
			if (target == null) return null;
			if (rect != null && rect.transform == target) return rect;
			return target.GetComponent<UIRect>();
		}

		// The anchored value of a side in the space of `parent` (x for left/right, y for bottom/top).
		internal float Value(Transform parent, bool horizontal)
		{
			UIRect r = TargetRect();
			if (r != null)
			{
				Vector3[] sides = r.GetSides(parent);
				float v = horizontal ? Mathf.Lerp(sides[0].x, sides[2].x, relative) : Mathf.Lerp(sides[3].y, sides[1].y, relative);
				return v + absolute;
			}
			Vector3 p = parent != null ? parent.InverseTransformPoint(target.position) : target.position;
			return (horizontal ? p.x : p.y) + absolute;
		}
	}

	public AnchorPoint leftAnchor = new AnchorPoint(0f);
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint(0f);
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	public AnchorUpdate updateAnchors = AnchorUpdate.OnUpdate;

	bool anchorAfterEnable;
	int anchoredFrame = -1;

	public abstract float alpha { get; set; }

	// The middles of the left, top, right and bottom sides, in relativeTo's space (world space when null).
	public abstract Vector3[] GetSides(Transform relativeTo);

	// The middles of the sides of a rectangle of the rect's own space (centre c, half its size), as GetSides gives
	// them.
	protected Vector3[] Sides(Vector2 c, Vector2 half, Transform relativeTo)
	{
		Vector3[] sides = { new Vector3(c.x - half.x, c.y), new Vector3(c.x, c.y + half.y), new Vector3(c.x + half.x, c.y), new Vector3(c.x, c.y - half.y) };
		for (int i = 0; i < 4; i++)
		{
			sides[i] = transform.TransformPoint(sides[i]);
			if (relativeTo != null) sides[i] = relativeTo.InverseTransformPoint(sides[i]);
		}
		return sides;
	}

	internal bool isAnchored
	{
		get { return leftAnchor.target != null || rightAnchor.target != null || bottomAnchor.target != null || topAnchor.target != null; }
	}

	// Places the rect from its anchors now.
	public void UpdateAnchors()
	{
		if (isAnchored) OnAnchor();
	}

	// Looks the anchors' target rects up again.
	public void ResetAnchors()
	{
		leftAnchor.rect = leftAnchor.target != null ? leftAnchor.target.GetComponent<UIRect>() : null;
		rightAnchor.rect = rightAnchor.target != null ? rightAnchor.target.GetComponent<UIRect>() : null;
		bottomAnchor.rect = bottomAnchor.target != null ? bottomAnchor.target.GetComponent<UIRect>() : null;
		topAnchor.rect = topAnchor.target != null ? topAnchor.target.GetComponent<UIRect>() : null;
	}

	protected virtual void OnAnchor()
	{
	}

	void OnEnable()
	{
		anchorAfterEnable = true;
	}

	void Update()
	{
		AnchorThisFrame();
	}

	void AnchorThisFrame()
	{
		if (anchoredFrame == Time.frameCount) return;
		if (updateAnchors != AnchorUpdate.OnUpdate && !anchorAfterEnable) return;
		anchoredFrame = Time.frameCount;
		anchorAfterEnable = false;
		if (!isAnchored) return;
		BringUpToDate(leftAnchor);
		BringUpToDate(rightAnchor);
		BringUpToDate(bottomAnchor);
		BringUpToDate(topAnchor);
		OnAnchor();
	}

	static void BringUpToDate(AnchorPoint a)
	{
		UIRect r = a.TargetRect();
		if (r != null && r.enabled && r.gameObject.activeInHierarchy) r.AnchorThisFrame();
	}
}
