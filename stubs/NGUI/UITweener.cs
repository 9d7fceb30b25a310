// Stand-in for NGUI: UITweener, the base of the Tween* components. An enabled tween moves its factor from 0 to 1
// (or back, when playing in reverse) over `duration` seconds, once per frame from its Start and Update, on
// unscaled time, and applies the factor, through the animationCurve when one is set, to its property. Style Once
// stops at the end: the tween disables itself and runs onFinished (with UITweener.current set); PingPong turns
// round. PlayForward/PlayReverse enable it and apply the current factor at once.
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style
	{
		Once,
		PingPong
	}

	public static UITweener current;

	public Style style = Style.Once;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	public AnimationCurve animationCurve;

	float factor;
	float amountPerDelta = 1f;
	int advancedFrame = -1;

	static UITweener()
	{
		Host.OnReset += () => current = null;
	}

	public float tweenFactor
	{
		get { return factor; }
		set { factor = Mathf.Clamp01(value); }
	}

	public Direction direction
	{
		get { return amountPerDelta < 0f ? Direction.Reverse : Direction.Forward; }
	}

	float speed
	{
		get { return duration > 0f ? 1f / duration : 1000f; }
	}

	void Start()
	{
		Advance();
	}

	void Update()
	{
		Advance();
	}

	// Moves the factor by this frame's time, at most once a frame.
	void Advance()
	{
		if (advancedFrame == Time.frameCount) return;
		advancedFrame = Time.frameCount;
		amountPerDelta = speed * Mathf.Sign(amountPerDelta);
		factor += amountPerDelta * Time.unscaledDeltaTime;
		if (style == Style.PingPong)
		{
			if (factor > 1f)
			{
				factor = 1f - (factor - Mathf.Floor(factor));
				amountPerDelta = -amountPerDelta;
			}
			else if (factor < 0f)
			{
				factor = -factor;
				factor -= Mathf.Floor(factor);
				amountPerDelta = -amountPerDelta;
			}
		}
		if (style == Style.Once && (duration == 0f || (amountPerDelta > 0f && factor >= 1f) || (amountPerDelta < 0f && factor <= 0f)))
		{
			factor = Mathf.Clamp01(factor);
			Sample(factor);
			enabled = false;
			if (current == null)
			{
				current = this;
				try
				{
					EventDelegate.Execute(onFinished);
				}
				finally
				{
					current = null;
				}
			}
		}
		else Sample(factor);
	}

	void Sample(float f)
	{
		float v = Mathf.Clamp01(f);
		if (animationCurve != null) v = animationCurve.Evaluate(v);
		OnUpdate(v);
	}

	protected abstract void OnUpdate(float factor);

	void Play(bool forward)
	{
		amountPerDelta = forward ? speed : -speed;
		enabled = true;
		Sample(factor);
	}

	public void PlayForward()
	{
		Play(true);
	}

	public void PlayReverse()
	{
		Play(false);
	}

	// Back to the start of the current direction (0 forward, 1 in reverse).
	public void ResetToBeginning()
	{
		factor = amountPerDelta < 0f ? 1f : 0f;
		Sample(factor);
	}
}
