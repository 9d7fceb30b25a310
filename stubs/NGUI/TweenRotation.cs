// Stand-in for NGUI: TweenRotation, tweens its object's local rotation between the Euler angles `from` and `to`
// (the angles are interpolated; see UITweener for the timing).
using UnityEngine;

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor)
	{
		transform.localRotation = Quaternion.Euler(from * (1f - factor) + to * factor);
	}
}
