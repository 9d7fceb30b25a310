// Stand-in for NGUI: UITweener, the base of the Tween* components. An enabled tween moves its factor from 0 to 1
// (or back, when playing in reverse) over `duration` seconds after `delay`, once per frame from its Start and
// Update, on unscaled time when ignoreTimeScale is set (the default) and on game time otherwise, and applies the
// eased factor to its property. Style Once stops at the end: the tween disables itself and runs onFinished
// (with UITweener.current set); Loop starts over; PingPong turns round. Play/PlayForward/PlayReverse enable it
// and apply the current factor at once. Easing: Linear, EaseIn (quadratic), EaseOut, EaseInOut (smoothstep),
// then the animationCurve when one is set.
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style
	{
		Once,
		Loop,
		PingPong
	}

	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut
	}

	public static UITweener current;

	public Style style = Style.Once;
	public Method method = Method.Linear;
	public float delay;
	public float duration = 1f;
	public bool ignoreTimeScale = true;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	public AnimationCurve animationCurve;

	float factor;
	float amountPerDelta = 1f;
	bool clockStarted;
	float startTime;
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
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		float time = ignoreTimeScale ? Time.realtimeSinceStartup : Time.time;
		if (!clockStarted)
		{
			clockStarted = true;
			startTime = time + delay;
		}
		if (time < startTime) return;
		amountPerDelta = Mathf.Abs(speed) * Mathf.Sign(amountPerDelta);
		factor += amountPerDelta * delta;
		if (style == Style.Loop)
		{
			if (factor > 1f) factor -= Mathf.Floor(factor);
			else if (factor < 0f) factor += Mathf.Floor(-factor) + 1f;
		}
		else if (style == Style.PingPong)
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
			Sample(factor, true);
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
		else Sample(factor, false);
	}

	void Sample(float f, bool isFinished)
	{
		float v = Mathf.Clamp01(f);
		if (method == Method.EaseIn) v = v * v;
		else if (method == Method.EaseOut) v = 1f - (1f - v) * (1f - v);
		else if (method == Method.EaseInOut) v = v * v * (3f - 2f * v);
		if (animationCurve != null) v = animationCurve.Evaluate(v);
		OnUpdate(v, isFinished);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	public void Play(bool forward)
	{
		amountPerDelta = forward ? Mathf.Abs(speed) : -Mathf.Abs(speed);
		enabled = true;
		Sample(factor, false);
	}

	public void PlayForward()
	{
		Play(true);
	}

	public void PlayReverse()
	{
		Play(false);
	}

	// Back to the start of the current direction (0 forward, 1 in reverse); the delay counts again.
	public void ResetToBeginning()
	{
		clockStarted = false;
		factor = amountPerDelta < 0f ? 1f : 0f;
		Sample(factor, false);
	}
}
