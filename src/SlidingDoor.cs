/*
 * Moves a door body between two marker objects by setting its rigidbody velocity on each physics
 * step. When the base class fires its action after a warning, the door slides to openPosition and
 * plays the open sound on arrival. When the triggers release, it slides back to closePosition,
 * after closeDelay or snapping straight there, unless staysOpen or staysOpenOnceDone holds it. A
 * looping moving sound plays while it slides, and RESET puts the door back closed at once.
 */
using UnityEngine;

public class SlidingDoor : PlatformWithAction
{
	private enum eDoorState
	{
		close,
		close_delay,
		open,
		done
	}

	public GameObject closePosition;
    public GameObject openPosition;
    private eDoorState currenState;
    private Vector3 direction;
    public float speed = 100f;
    /// <summary>
    /// Set by the warning and cleared by PerformAction, so the door opens at most once per warning.
    /// </summary>
    private bool warningReceived;
    public float waypointRadius = 0.1f;
    public float closeDelay;
    private float timer;
    public bool staysOpen = false;
    public bool staysOpenOnceDone = false;
	public bool resetToClose = false;

    public AudioClip movingSound;
    public AudioClip openSound;

    /// <summary>
    /// Start snaps the door to the closed marker, so where the door sits in the scene does not
    /// matter.
    /// </summary>
    void Start()
	{
	    currenState = eDoorState.close;
	    transform.position = closePosition.transform.position;
	    warningReceived = false;

        // Hide the open position marker.
        SpriteRenderer marker = openPosition.GetComponent<SpriteRenderer>();
        if( marker != null )
        {
            marker.enabled = false;
        }
        
        // The sound.
        AudioSource audio_source = gameObject.AddComponent<AudioSource>();
        audio_source.playOnAwake = false;
        audio_source.loop = true;
        audio_source.clip = movingSound;
        audio_source.minDistance = 50.0f;
        audio_source.maxDistance = 100.0f;
		audio_source.rolloffMode = AudioRolloffMode.Linear;

		// Centralise SFX management
		AudioManager.RegisterWorldSFXSource( audio_source );
	}

    void FixedUpdate()
	{
        switch (currenState)
        {
            case eDoorState.close:
			{
				// With resetToClose set, the door snaps shut every physics step instead of sliding
				// back, still and silent.
				if (resetToClose)
				{
					transform.position = closePosition.transform.position;
					rigidbody2D.velocity = Vector2.zero;
					if (audio != null)
					    audio.Stop();
				}
				else
				{
					Vector2 dir = closePosition.transform.position - transform.position;

					float distanceToClose = dir.magnitude;
					// Inside waypointRadius the door halts and the loop stops. The state stays
					// close, so later steps repeat this check.
					if (distanceToClose < waypointRadius)
					{
						rigidbody2D.velocity = Vector2.zero;
						
						if (audio != null)
						    audio.Stop();
					}
					else
					{
						dir = dir.normalized;
						// Speed is in units per second: at 100 with the default 0.02 s physics
						// step, the door moves 2 units per step.
						rigidbody2D.velocity = dir * speed;
					}
				}

				break;
			}
            case eDoorState.close_delay:
                // Inside FixedUpdate, Time.deltaTime returns the fixed step, so closeDelay counts
                // in seconds.
                timer += Time.deltaTime;
                if (timer >= closeDelay)
                {
                    audio.Play();
                    currenState = eDoorState.close;
                }
                break;
            case eDoorState.open:
                Vector2 dire = openPosition.transform.position - transform.position;
                
                float distanceToOpen = dire.magnitude;
                // On arrival the door rests in done, which it leaves only through CloseDoor or a
                // reset.
                if (distanceToOpen < waypointRadius)
                {
                    rigidbody2D.velocity = Vector2.zero;
                    currenState = eDoorState.done;
                    audio.Stop();
                    audio.PlayOneShot(openSound);
                }
                else
                {
                    dire = dire.normalized;
                    rigidbody2D.velocity = dire * speed;
                }
                break;
            case eDoorState.done:
                break;
            default:
                break;
        }
	}

    private void OpenDoor()
	{
        currenState = eDoorState.open;        
        audio.Play();
	}

    private void CloseDoor()
	{
        // The delay applies only to a fully opened door; a door still opening turns back at once.
        if (currenState == eDoorState.done && closeDelay > 0)
        {
            timer = 0;
            currenState = eDoorState.close_delay;
        }
        else
        {
            audio.Play();
            currenState = eDoorState.close;
        }
	}

	public override void PerformWarning()
	{
        warningReceived = true;
	}

	public override void StopAction()
	{
		// staysOpen keeps the door open for good. staysOpenOnceDone keeps it open only after it
		// fully arrives, so releasing the triggers mid-opening still closes it.
		if (!staysOpen)

        {
            if (!staysOpenOnceDone || currenState != eDoorState.done)
            {
                CloseDoor();
                warningReceived = false;
            }
        }
	}
	
	public override void PerformAction()
	{
		// Without a prior warning the action is ignored; the base class sends a warning on each
		// trigger entry.
		if (warningReceived) 
        {
            warningReceived = false; 
            OpenDoor();
        }
	}

	void OnEnable()
	{
		Messenger.AddListener( "RESET", OnReset );
	}
	
	void OnDisable()
	{
		Messenger.RemoveListener( "RESET", OnReset );
	}
	
	void OnReset()
	{
		OnPlatformWithActionReset();
		
	    // A reset stops the door and places it closed immediately, without the close delay.
	    rigidbody2D.velocity = Vector3.zero;
        currenState = eDoorState.close;
        transform.position = closePosition.transform.position;
	}
}
