/*
 * Makes a platform fall after a warning. PerformWarning starts the sprite animation and a
 * countdown of actionDelay seconds. When the countdown ends, Update turns the body non-kinematic
 * with gravity and disables the collider, so the platform drops through everything. A RESET
 * message, listened for only while the component is enabled, restores the position, rotation and
 * physics state recorded in Start.
 */
using UnityEngine;

public class CollapsingPlatform : PlatformWithAction
{

public Animator spriteAnimator;

private Vector3 originalPosition;
private Quaternion originalRotation;
private float fallTimer;
	
public AudioClip comingLooseSound;

public float gravityScale = 1f;

void Start()
{
originalPosition = transform.position;
originalRotation = transform.rotation;
fallTimer = 0;
}

void Update()
{
base.Update();

// A fallTimer of zero or less means no fall is pending.
if (fallTimer > 0)
{
fallTimer -= Time.deltaTime;
if (fallTimer <= 0)
{
gameObject.rigidbody2D.gravityScale = gravityScale;
gameObject.rigidbody2D.isKinematic = false;
gameObject.collider2D.enabled = false;
}
}
}

public override void PerformWarning ()
{
if (spriteAnimator != null)
{
spriteAnimator.enabled = true;
}

// The countdown is armed only while the body is still kinematic, meaning it hasn't fallen, and
// isn't already counting. Because of this, repeated warnings neither restart the timer nor replay
// the sound.
if (gameObject.rigidbody2D.isKinematic && fallTimer <= 0)
{
fallTimer = actionDelay;

AudioManager.PlayImmediateOneShot(comingLooseSound, AudioManager.Channel.Platform);
}
}

public override void PerformAction ()
{
}

public override void StopAction ()
{
}


public override void OnEnable()
{
base.OnEnable();
Messenger.AddListener("RESET",OnReset);
}

public override void OnDisable()
{
base.OnDisable();
Messenger.RemoveListener("RESET",OnReset);
}

void OnReset()
{
transform.position = originalPosition;
transform.rotation = originalRotation;
gameObject.collider2D.enabled = true;
gameObject.collider2D.isTrigger = false;
gameObject.rigidbody2D.gravityScale = 0;
gameObject.rigidbody2D.isKinematic = true;
fallTimer = 0;

if (spriteAnimator != null)
{
spriteAnimator.enabled = false;
}
}
}
