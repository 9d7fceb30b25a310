/*
 * Loops the parent Animation between an idle clip and a move clip slowed by waitInterval for as
 * long as the enemy is active, with a looping move sound started and ended alongside the
 * coroutine; StopActions restores the start pose and plays the frozen clip.
 */
using UnityEngine;
using System.Collections;

public class CyberMat : Enemy3D
{
	Vector3 startPos;
	Quaternion startRot;
	public float waitInterval;
	public AudioClip movingSound;
	
	public override void Start ()
	{
		startPos = gameObject.transform.localPosition;
		startRot = transform.localRotation;
	}
	
	public override void ActivateActions(GameObject pB)
	{
		base.ActivateActions(pB);
		StartCoroutine("Move");
		AudioManager.PlayLoop(movingSound);
	}
	
	public override void StopActions()
	{
		StopCoroutine("Move");
		gameObject.transform.localPosition = startPos;
		transform.localRotation = startRot;
		AudioManager.EndLoop(movingSound);
		transform.GetComponentInParent<Animation>().Play("CyberMatFrozen");
	}
	
	IEnumerator Move()
	{
		float speed = 1.0f;
		if(!fire)
		{
			speed = 1.5f;
		}
		while(true)
		{
			foreach(AnimationState a in transform.GetComponentInParent<Animation>())
			{
				a.speed = speed;
			}
			// Set to Idol animation
			transform.GetComponentInParent<Animation>().Play("CyberMatIdol");
			
			while(transform.GetComponentInParent<Animation>().isPlaying)
			{
				yield return null;
			}
			
			// The move clip plays at speed / (waitInterval / speed); with fire off, speed 1.5 and
			// waitInterval 3 give 1.5 / 2 = 0.75.
			foreach(AnimationState a in transform.GetComponentInParent<Animation>())
			{
				a.speed = a.speed / (waitInterval / speed);
			}
			// Start Move animation
			transform.GetComponentInParent<Animation>().Play("CyberMatMove");
			
			
			while(transform.GetComponentInParent<Animation>().isPlaying)
			{
				yield return null;
			}
			
		}
	}

}
