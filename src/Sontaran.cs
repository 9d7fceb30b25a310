/*
 * Moves a Sontaran enemy forward one unit three times along local Z, with waits scaled by the play
 * button's shared pauseSpeed, and adds a short lunge when fire is set. ActivateActions caches the
 * PlayButton, starts MoveActions and plays a random taunt; without fire the coroutine writes 0.2
 * into the shared pauseSpeed for the run and 1.0 at its end, so every other reader of that field
 * sees the change while it runs. StopActions stops the coroutine and restores the stored position
 * and rotation, reactivating the object in sandbox mode.
 */
using UnityEngine;
using System.Collections;

public class Sontaran : Enemy3D
{
	PlayButton speed;
	public AudioClip[] tauntSounds;
	public AudioClip[] movement;
	public GameObject target;
	Vector3 startPos;
	Quaternion startRot;


	static bool firstPlay = true;

	public override void Start ()
	{
		startPos = transform.parent.localPosition;
		startRot = transform.localRotation;
		base.Start ();
	}

	public override void ActivateActions (GameObject pB)
	{
		base.ActivateActions (pB);

		speed = playButton.GetComponent<PlayButton>();
		StartCoroutine("MoveActions");
		if (tauntSounds != null && tauntSounds.Length > 0)
		{
			int index = Random.Range(0, tauntSounds.Length);
			AudioManager.PlayBlockedOneShot(tauntSounds[index], AudioManager.Channel.EnemyVO);
		}
	}
	
	public override void StopActions()
	{
		base.StopActions();
		// Undoes the 0.2 pauseSpeed that MoveActions sets when fire is off; one never activated set none.
		if(!fire && speed != null)
		{
			speed.pauseSpeed = 1.0f;
		}
		StopCoroutine("MoveActions");
		transform.position = startPos;
		transform.localRotation = startRot;
		if(sandBox)
		{
			gameObject.SetActive(true);
		}
	}

	IEnumerator MoveActions()
	{
		// In sandbox mode the coroutine does nothing, so the enemy stays in place.
		if(!sandBox)
		{
			AudioManager.PlayOneShot(movement[0]);
			
			if(!fire)
			{
				speed.pauseSpeed = 0.2f;
			}
			
			//how long before we start
			yield return new WaitForSeconds(speed.pauseSpeed * 4);
			
			//move once
			float elapsedTime = 0.0f;
			Vector3 startPos = transform.localPosition;
			Vector3 endPos = transform.localPosition + Vector3.forward * 1.0f;
			
			while(elapsedTime < speed.pauseSpeed)
			{
				transform.localPosition = Vector3.Lerp(startPos, endPos, elapsedTime / speed.pauseSpeed);
				elapsedTime += Time.deltaTime;
				yield return null;
			}
			
			transform.localPosition = endPos;
			
			//move twice
			yield return new WaitForSeconds(speed.pauseSpeed * 5);
			elapsedTime = 0.0f;
			startPos = transform.localPosition;
			endPos = transform.localPosition + Vector3.forward * 1.0f;
			
			while(elapsedTime < speed.pauseSpeed)
			{
				transform.localPosition = Vector3.Lerp(startPos, endPos, elapsedTime / speed.pauseSpeed);
				elapsedTime += Time.deltaTime;
				yield return null;
			}
			
			yield return new WaitForSeconds(speed.pauseSpeed * 2);
			
			//move for a final time
			elapsedTime = 0.0f;
			startPos = transform.localPosition;
			endPos = transform.localPosition + Vector3.forward * 1.0f;
			
			while(elapsedTime < speed.pauseSpeed)
			{
				transform.localPosition = Vector3.Lerp(startPos, endPos, elapsedTime / speed.pauseSpeed);
				elapsedTime += Time.deltaTime;
				yield return null;
			}
			
			if(fire)
			{
				//Attack on the player
				yield return new WaitForSeconds(speed.pauseSpeed * 2);
				elapsedTime = 0.0f;
				startPos = transform.localPosition;
				// The lunge covers 0.2 of a unit rather than a full step.
				endPos = transform.localPosition + Vector3.forward * 0.2f;
				
				while(elapsedTime < speed.pauseSpeed)
				{
					transform.localPosition = Vector3.Lerp(startPos, endPos, elapsedTime / speed.pauseSpeed);
					elapsedTime += Time.deltaTime;
					yield return null;
				}
			}
			
			yield return new WaitForSeconds(speed.pauseSpeed);
			
			if(!fire)
			{
				speed.pauseSpeed = 1.0f;
			}
			// movement needs at least two clips: index 0 plays at the start and index 1 at the end
			// of a non-sandbox run.
			AudioManager.PlayOneShot(movement[1]);
		}
	}

}
