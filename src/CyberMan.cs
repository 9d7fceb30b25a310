/*
 * Drives an enemy that, while the play button's coroutine runs, casts a ray forward from half its
 * collider height and, on hitting an object tagged Player, plays a random taunt and starts
 * PlayAnimation, which waits three seconds, swings the arm to armRotation, fires and swings it
 * back. A second ray from a quarter of the height cancels the animation when the first thing ahead
 * is not the Player. The playing flag gates both checks, and elapsedTime, startRot, endRot and
 * gameSpeed are shared between the coroutine and Update so StopActions can hand an interrupted
 * swing to Update's reverseArm branch.
 */
using UnityEngine;
using System.Collections;

public class CyberMan : Enemy3D 
{
	RaycastHit hit;
	bool playing = false;
	bool firstPlay = true;
	bool reverseArm = false;
	[SerializeField]
	Vector3 armRotation;
	[SerializeField]
	Transform arm;

	Vector3 startPositonParent;
	Quaternion startRot;
	Quaternion endRot;
	float elapsedTime;
	float gameSpeed;
	private Quaternion startCybermanRot;
	public AudioClip[] tauntSounds;


	/// <summary>
	/// Records the parent's local position and own rotation so StopActions can restore them after
	/// each run.
	/// </summary>
	private void Start()
	{
		startPositonParent = transform.parent.localPosition;
		startCybermanRot = transform.localRotation;
	}

	
	public override void ActivateActions(GameObject pB)
	{
		playing = false;
		base.ActivateActions(pB);
		// Only the first activation starts PlayAnimation here; later runs rely on the raycast in
		// Update to start it.
		if(firstPlay)
		{
			StartCoroutine("PlayAnimation");
			firstPlay = false;
		}
	}
	
	public override void StopActions ()
	{
		base.StopActions ();
		StopCoroutine("PlayAnimation");
		if(playing)
		{
			elapsedTime = 0.0f;
			reverseArm = true;
		}


		transform.parent.localPosition = startPositonParent;
		transform.localRotation = startCybermanRot;
		playing = false;
	}




	IEnumerator PlayAnimation()
	{
		float runSpeed;
		// runSpeed divides the lerp fraction: at 0.5 the arm reaches endRot after half a second,
		// and the loop keeps running until elapsedTime reaches 1 while Lerp holds the arm at
		// endRot.
		if(fire)
		{
			runSpeed = 1.0f;
		}
		else
		{
			runSpeed = 0.5f;
		}

		if(fire)
		{
			gameSpeed = playButton.GetComponent<PlayButton>().pauseSpeed;
			elapsedTime = 0.0f;
			startRot = arm.localRotation;
			endRot = Quaternion.Euler(armRotation);
			playing = true;
			
			yield return new WaitForSeconds(3);
			
			while(elapsedTime < 1.0f)
			{
				arm.localRotation = Quaternion.Lerp(startRot, endRot, elapsedTime / (runSpeed * 1.0f));
				elapsedTime += Time.deltaTime;
				yield return null;
			}
			
			FireWeapon();
			elapsedTime = 0.0f;
			
			while(elapsedTime < gameSpeed * 1.0f)
			{
				arm.localRotation = Quaternion.Lerp(endRot, startRot, elapsedTime / (runSpeed * 1.0f));
				elapsedTime += Time.deltaTime;
				yield return null;
			}
		
		}
		playing = false;
	}
	
	public override void Update () 
	{
		base.Update();

		if(playButton != null  && playButton.GetComponent<PlayButton>().runningCoroutine)
		{

			if(!playing)
			{
				if(Physics.Raycast(new Vector3(transform.position.x, transform.position.y + transform.GetComponent<BoxCollider>().size.y / 2, transform.position.z), transform.forward, out hit, Mathf.Infinity))
				{
					if(hit.transform.tag == "Player")
					{
						playing = true;
						if (tauntSounds != null && tauntSounds.Length > 0)
						{
							int index = Random.Range(0, tauntSounds.Length);
							AudioManager.PlayBlockedOneShot(tauntSounds[index], AudioManager.Channel.EnemyVO);
						}
						StartCoroutine("PlayAnimation");
					}
				}
				
			}
		}
			
		if(playing)
		{
			if(Physics.Raycast(new Vector3(transform.position.x, transform.position.y + transform.GetComponent<BoxCollider>().size.y / 4, transform.position.z), transform.forward, out hit, Mathf.Infinity))
			{
				if(hit.transform.tag != "Player")
				{
					StopCoroutine("PlayAnimation");
					playing = false;
				}
			}
		}
		
		if(reverseArm)
		{	
			if(elapsedTime < gameSpeed * 1.0f)
			{
				arm.localRotation = Quaternion.Lerp(endRot, startRot, elapsedTime / (gameSpeed * 1.0f));
				elapsedTime += Time.deltaTime;
			}
			else
			{
				reverseArm = false;
			}
		}
	}
}
