// Stand-in for NGUI: TweenAlpha, tweens the alpha of the widget or panel (UIRect) on its object from `from` to
// `to` (see UITweener for the timing).
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	UIRect rect;

	protected override void OnUpdate(float factor)
	{
		if (rect == null) rect = GetComponent<UIRect>();
		if (rect != null) rect.alpha = Mathf.Lerp(from, to, factor);
	}
}
