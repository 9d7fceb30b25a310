// Stand-in for NGUI: TweenPosition, tweens its object's local position from `from` to `to` (see UITweener for
// the timing).
using UnityEngine;

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor)
	{
		transform.localPosition = from * (1f - factor) + to * factor;
	}
}
