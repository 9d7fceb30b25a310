// Stand-in for NGUI: TweenWidth, tweens the width of the widget on its object from `from` to `to`, rounded to
// whole units (see UITweener for the timing).
using UnityEngine;

public class TweenWidth : UITweener
{
	public int from = 100;
	public int to = 100;

	UIWidget widget;

	public int value
	{
		get { return Target() != null ? widget.width : 0; }
		set { if (Target() != null) widget.width = value; }
	}

	UIWidget Target()
	{
		if (widget == null) widget = GetComponent<UIWidget>();
		return widget;
	}

	protected override void OnUpdate(float factor)
	{
		value = (int)Mathf.Floor(from * (1f - factor) + to * factor + 0.5f);
	}
}
