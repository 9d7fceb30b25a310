/*
 * Animates a Dalek enemy whose gun and manipulator swing back and forth every frame, and whose
 * other behaviour is chosen by comparing the type name of the serialized Winning object with fixed
 * strings. For Junction11, Update raycasts for the Player while running and starts Attack, which
 * fires after nine seconds and re-arms the check; for Junction9, setting move starts MoveLeft, a
 * turn, step and turn-back sequence; for Junction10, ActivateActions starts the endless patrol
 * Junction10Actions and a door animation. StopActions stops the matching coroutine, restores the
 * own and parent transforms, collider, lookLeft and moveCount captured in Start, and sets the head
 * to identity.
 */
using UnityEngine;
using System.Collections;

public class Dalek3DEnemy : Enemy3D
{
	[SerializeField]
	GameObject dalekGun;
	[SerializeField]
	GameObject dalekManipulator;

	Quaternion gunStartRot;
	Quaternion manipulatorStartRot;
	Vector3 startInitalPos;
	Quaternion startInitalRot;
	Vector3 startParentInitalPos;
	Quaternion startParentInitalRot;
	
	RaycastHit hit;
	public AudioClip[] tauntSounds;
	bool running = false;
	
	public string color;
	public string correctSpeakCommand;
	
	[SerializeField]
	Winning win;
	/// <summary>
	/// Used in junction 9.
	/// 
	/// Rotates head of Dalek
	/// </summary>
	[SerializeField] GameObject dalekHead;
	/// <summary>
	/// Used in Junction 10.
	/// 
	/// Used to count how many time the dalek takes a step.
	/// </summary>
	public int moveCount = 0;
	public int startMoveCount = 0;

	/// <summary>
	/// Used for junction 9
	/// 
	/// Lets the dalek know whether or not to move to the right or the left, combined with "lookLeft"
	/// </summary>
	public bool move;
	/// <summary>
	/// Used for junction 10
	/// 
	/// Plays door animation at certain part in story
	/// </summary>
	public Doors door;

	/// <summary>
	/// These class-level rotation values are written only by Junction10Actions; MoveLeft declares
	/// locals with the same names.
	/// </summary>
	Vector3 startRot;
	Vector3 endRot;

	Vector3 startRot2;
	Vector3 endRot2;
	/// <summary>
	/// Junction 9
	/// 
	/// Lets the dalek know whether or not to move to the right or the left, combined with "move"
	/// </summary>
	public bool lookLeft;

	/// <summary>
	/// Used for resets
	/// </summary>
	bool startLeft;

	Quaternion dalekHeadStartRot2;

	public override void Start()
	{
		// base is in here and turns off the collider at start, 
		// which it doesn't need to do
		base.Start();
		gunStartRot = dalekGun.transform.localRotation;
		manipulatorStartRot = dalekManipulator.transform.localRotation;

		startInitalPos = transform.localPosition;
		startInitalRot = transform.localRotation;
		
		startParentInitalPos = transform.parent.localPosition;
		startParentInitalRot = transform.parent.localRotation;
		startMoveCount = moveCount;

		// Keeps the inspector value of lookLeft so StopActions can put it back.
		startLeft = lookLeft;
	}
	
	public override void Update ()
	{
		base.Update ();

		//Dalek arm animation manipulation
		float lerper = Mathf.PingPong(Time.time, 2.0f) / 2;
		dalekGun.transform.localRotation = Quaternion.Lerp(gunStartRot, Quaternion.Euler (new Vector3(-gunStartRot.eulerAngles.x, gunStartRot.eulerAngles.y, gunStartRot.eulerAngles.z)) , lerper);
		dalekManipulator.transform.localRotation = Quaternion.Lerp(manipulatorStartRot, Quaternion.Euler (new Vector3(manipulatorStartRot.eulerAngles.x, -manipulatorStartRot.eulerAngles.y, manipulatorStartRot.eulerAngles.z)), lerper);
		
		

		//Junction 11 only
		if(win.GetType().ToString()  == "Junction11")
		{
			// running is cleared when Attack starts and set again after it fires, so only one
			// attack is pending at a time.
			if(running && (playButton != null && playButton.GetComponent<PlayButton>().runningCoroutine))
			{
				if(Physics.Raycast(new Vector3(transform.position.x, transform.position.y + transform.GetComponent<BoxCollider>().size.y / 2, transform.position.z), transform.forward, out hit, Mathf.Infinity))
				{
					if(hit.transform.tag == "Player")
					{
						if (tauntSounds != null && tauntSounds.Length > 0)
						{
							int index = Random.Range(0, tauntSounds.Length);
							AudioManager.PlayBlockedOneShot(tauntSounds[index], AudioManager.Channel.EnemyVO);
						}

						StartCoroutine("Attack");
						running = false;
					}
				}
			}
		}
		
		// move is a one-shot request, cleared as soon as MoveLeft starts so the coroutine is not
		// restarted every frame.
		if(move)
		{
			StartCoroutine("MoveLeft");
			move = false;
		}
	}
	
	IEnumerator MoveLeft()
	{
		// The collider stays off for the whole sequence and is turned back on at the end, or by
		// StopActions if the coroutine is stopped early.
		collider.enabled = false;

		// Only Junction9 with an assigned head runs the sequence; otherwise the collider goes off
		// and on again within the same frame.
		if(win.GetType().ToString() + "Actions" == "Junction9Actions" && dalekHead)
		{
			float elapsedTime = 0.0f;
			Vector3 startRot = dalekHead.transform.localRotation.eulerAngles;
			Vector3 endRot = new Vector3(startRot.x, startRot.y - 90, startRot.z);
			
			// Each turn takes two 0.2-second phases: the head turns 90 degrees first, then the
			// body turns by the same amount while the head eases back to its pre-turn local
			// rotation.
			while(elapsedTime < 0.2f)
			{
				dalekHead.transform.localRotation = Quaternion.Euler(Vector3.Lerp(startRot, endRot, elapsedTime / 0.2f));
				elapsedTime += Time.deltaTime;
				yield return null;
			}
			
			elapsedTime = 0.0f;
			Vector3 startRot2 = this.transform.localRotation.eulerAngles;
			Vector3 endRot2 = new Vector3(startRot2.x, startRot2.y - 90, startRot2.z);
			Quaternion dalekHeadStartRot2 = dalekHead.transform.localRotation;
			
			while(elapsedTime < 0.2f)
			{
				this.transform.localRotation = Quaternion.Euler(Vector3.Lerp(startRot2, endRot2, elapsedTime / 0.2f));
				dalekHead.transform.localRotation = Quaternion.Lerp(dalekHeadStartRot2, Quaternion.Euler(startRot), elapsedTime / 0.2f);
				elapsedTime += Time.deltaTime;
				yield return null;
			}
			this.transform.localRotation = Quaternion.Euler(endRot2);
			dalekHead.transform.localRotation = Quaternion.Euler(startRot);
			
			elapsedTime = 0.0f;
			Vector3 startPos = transform.localPosition;
			// Steps one unit along the body's current right axis over one second.
			Vector3 endPos = transform.localPosition + transform.right * 1.0f;
			
			while(elapsedTime < 1.0f)
			{
				transform.localPosition = Vector3.Lerp(startPos, endPos, elapsedTime / 1.0f);
				elapsedTime += Time.deltaTime;
				yield return null;
			}
			
			// The one-second pause comes before the snap to endPos; the second pair of phases then
			// turns head and body by +90 degrees.
			yield return new WaitForSeconds(1.0f);
			transform.localPosition = endPos;
			
			elapsedTime = 0.0f;
			 startRot = dalekHead.transform.localRotation.eulerAngles;
			 endRot = new Vector3(startRot.x, startRot.y + 90, startRot.z);
			
			while(elapsedTime < 0.2f)
			{
				dalekHead.transform.localRotation = Quaternion.Euler(Vector3.Lerp(startRot, endRot, elapsedTime / 0.2f));
				elapsedTime += Time.deltaTime;
				yield return null;
			}
			
			elapsedTime = 0.0f;
			 startRot2 = this.transform.localRotation.eulerAngles;
			 endRot2 = new Vector3(startRot2.x, startRot2.y + 90, startRot2.z);
			 dalekHeadStartRot2 = dalekHead.transform.localRotation;
			
			while(elapsedTime < 0.2f)
			{
				this.transform.localRotation = Quaternion.Euler(Vector3.Lerp(startRot2, endRot2, elapsedTime / 0.2f));
				dalekHead.transform.localRotation = Quaternion.Lerp(dalekHeadStartRot2, Quaternion.Euler(startRot), elapsedTime / 0.2f);
				elapsedTime += Time.deltaTime;
				yield return null;
			}
			this.transform.localRotation = Quaternion.Euler(endRot2);
			dalekHead.transform.localRotation = Quaternion.Euler(startRot);
		}

		collider.enabled = true;
	}
	
	IEnumerator Attack()
	{
		// StopActions stops this coroutine, so a reset within the nine seconds cancels the shot
		// and leaves running cleared.
		yield return new WaitForSeconds(9);
		FireWeapon();
		running = true;
	}
	
	/// <summary>
	/// For junction 10
	/// 
	/// Will rotate head of dalek if he has one, goes forward by one unit until four steps are taken,
	/// turns around while bringing the head back, and repeats
	/// </summary>
	IEnumerator Junction10Actions()
	{
		if(dalekHead)
		{
			while(true)
			{
				float elapsedTime = 0.0f;
				// moveCount carries over from the inspector on the first leg, so a Dalek set to 2
				// takes only two steps before turning; each step is one unit along right in one
				// second, then a three-second wait.
				while(moveCount < 4)
				{
					elapsedTime = 0.0f;
					Vector3 startPos = transform.localPosition;
					Vector3 endPos = transform.localPosition + transform.right * 1.0f;
					
					while(elapsedTime < 1.0f)
					{
						transform.localPosition = Vector3.Lerp(startPos, endPos, elapsedTime / 1.0f);
						elapsedTime += Time.deltaTime;
						yield return null;
					}
					
					transform.localPosition = endPos;
					moveCount++;
					yield return new WaitForSeconds(3.0f);
				
				}
				elapsedTime = 0.0f;
				 startRot = dalekHead.transform.localRotation.eulerAngles;
				 // The turn is 180 degrees in two 0.4-second phases, head first then body, after
				 // which the count restarts at zero for the next leg.
				 endRot = new Vector3(startRot.x, startRot.y + 180, startRot.z);
				
				while(elapsedTime < 0.4f)
				{
					dalekHead.transform.localRotation = Quaternion.Euler(Vector3.Lerp(startRot, endRot, elapsedTime / 0.4f));
					elapsedTime += Time.deltaTime;
					yield return null;
				}
				
				elapsedTime = 0.0f;
				 startRot2 = this.transform.localRotation.eulerAngles;
				 endRot2 = new Vector3(startRot2.x, startRot2.y + 180, startRot2.z);
				 dalekHeadStartRot2 = dalekHead.transform.localRotation;
				
				while(elapsedTime < 0.4f)
				{
					this.transform.localRotation = Quaternion.Euler(Vector3.Lerp(startRot2, endRot2, elapsedTime / 0.4f));
					dalekHead.transform.localRotation = Quaternion.Lerp(dalekHeadStartRot2, Quaternion.Euler(startRot), elapsedTime / 0.4f);
					elapsedTime += Time.deltaTime;
					yield return null;
				}
				this.transform.localRotation = Quaternion.Euler(endRot2);
				dalekHead.transform.localRotation = Quaternion.Euler(startRot);
				yield return new WaitForSeconds(0.2f);
				
				moveCount = 0;
			}
		}
		
	}
	
	public override void ActivateActions (GameObject pB)
	{
		base.ActivateActions (pB);
		running = true;
		
		// Builds the coroutine name from the Winning subclass name; only Junction10 starts here,
		// Junction9 relies on move and Junction11 on Update.
		string funcCall = win.GetType().ToString() + "Actions";
		if(funcCall == "Junction10Actions")
		{
			StartCoroutine(funcCall);
			door.StartAnimation();
		}
	}
	
	public override void StopActions ()
	{
		StopCoroutine("Attack");
		running = false;

		string funcCall = win.GetType().ToString() + "Actions";

		// FindChild searches direct children only; a CenterOfSpin child, when present, is
		// deactivated on each call.
		Transform spinToDisable = transform.FindChild("CenterOfSpin");

		if(spinToDisable != null)
		{
			spinToDisable.gameObject.SetActive(false);
		}

		if(funcCall == "Junction10Actions")
		{
			StopCoroutine(funcCall);
			moveCount = startMoveCount;
			door.StopAnimation();
		}

		if(funcCall == "Junction9Actions")
		{
			StopCoroutine("MoveLeft");
			move = false;
		}



		// Transforms are restored after the coroutines are stopped so no running loop overwrites
		// them on a later frame.
		ResetBullet();
		transform.localPosition = startInitalPos;
		if(dalekHead)
			dalekHead.transform.localRotation = Quaternion.identity;
		transform.localRotation = startInitalRot;
		transform.parent.localPosition = startParentInitalPos;
		transform.parent.localRotation = startParentInitalRot;
		collider.enabled = true;
		lookLeft = startLeft;
	}
}
