/*
 * Rolls the camera around its view axis when the followed player lands. The roll is scaled by
 * landing speed and shrinks each frame. Start takes the player from PlatformerCamera and stores
 * the resting rotation. Each Update runs checkShake first, then applies a random roll within the
 * current intensity.
 */
using System;
using UnityEngine;

public class CameraShakeControl : MonoBehaviour {
	
	public float shakeIntensity = 0.1f;
	public float shakeDecay = 0.002f;
	
	private Quaternion originRotation;
	private float currentShakeIntensity;

	private Vector3 originalPosition;

	private DalekControl playerControl;
	/// <summary>
	/// This is the grounded state from the previous frame; a change from false to true marks a
	/// landing.
	/// </summary>
	private bool wasGrounded;
	
	// Use this for initialization
	void Start () {
		PlatformerCamera platformerCamera = GetComponent<PlatformerCamera>();
		playerControl = platformerCamera.GetTarget();
		originRotation = transform.rotation;
	}
	
	// Update is called once per frame
	void Update () {
		checkShake();
		if (currentShakeIntensity > 0)
		{
			// Resetting to the rest pose before each roll keeps rolls from adding up across
			// frames.
			transform.rotation = originRotation;
			transform.Rotate(new Vector3(0f,0f,UnityEngine.Random.Range(-currentShakeIntensity,currentShakeIntensity)));
			// The decay is per frame, not per second.
			currentShakeIntensity -= shakeDecay;
		}
		else
		{
			transform.rotation = originRotation;
		}
	}
	
	private void checkShake()
	{
		if ((!wasGrounded) && (playerControl.isGrounded()))
		{
			float velocityIntensity = Mathf.Abs(playerControl.gameObject.rigidbody2D.velocity.y) * shakeIntensity;
			if (velocityIntensity > currentShakeIntensity)
			{
				currentShakeIntensity = velocityIntensity;
			}
		}
		wasGrounded = playerControl.isGrounded();
	}

	public void setShakeIntensity(float value)
	{
		currentShakeIntensity = value * shakeIntensity;
	}
}
