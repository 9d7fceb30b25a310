/*
 * Shows onSprite when the platform's action fires. In OnAllTriggerExited it shows offSprite again
 * unless staysOn is set. The warning and stop hooks do nothing.
 */
using UnityEngine;

public class ButtonPlateform : PlatformWithAction
{

public Sprite onSprite;
public Sprite offSprite;
public bool staysOn = true;

	public override void PerformWarning ()
	{

	}

	public override void StopAction ()
	{

	}

	override public void PerformAction ()
	{
		gameObject.GetComponent<SpriteRenderer>().sprite = onSprite;
	}

	public override void OnAllTriggerExited ()
	{
		if (staysOn == false)
		{
			gameObject.GetComponent<SpriteRenderer>().sprite = offSprite;
		}
	}
}
