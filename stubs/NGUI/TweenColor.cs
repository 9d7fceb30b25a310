// Stand-in for NGUI: TweenColor, tweens the colour of the widget on its object from `from` to `to` (see UITweener
// for the timing).
using UnityEngine;

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	UIWidget widget;

	protected override void OnUpdate(float factor)
	{
		if (widget == null) widget = GetComponent<UIWidget>();
		if (widget != null) widget.color = Color.Lerp(from, to, factor);
	}
}
