/*
 * Plays a level's spawn sequence as a state machine. The spawner graphic flickers in over
 * m_TotalTime, then opens while the Dalek is pushed out sideways, then fades and deactivates
 * itself. SetState zeroes the timer and does each state's setup, and Update advances the current
 * state. An upside-down spawn rotates the Dalek and the camera by 180 degrees and turns off
 * gravity and the hinge. It then passes through FlippingGravity, which restores them before the
 * fade-out.
 */
using UnityEngine;

/// <summary>
/// Controls the speedy bit which shows the Dalek spawning in.
/// </summary>
public class PlayerSpawner : MonoBehaviour 
{
	[SerializeField]
	private DalekControl m_Dalek;
	[SerializeField]
	private SpriteRenderer m_Graphic;
	[SerializeField]
	private GameObject m_OpenGraphic;
	[SerializeField]
	private GameObject m_GameCamera;
	[SerializeField]
	private float m_TotalTime = 6.0f;
	[SerializeField]
	private int m_Cycles = 3;
	[SerializeField]
	private float m_WaveFactor = 0.15f;
	[SerializeField]
	private float m_Facing = 1.0f;
	[SerializeField]
	private bool m_upsideDown;
	[SerializeField]
	private float rotationSpeed = 1f;

	private State m_State;
	private float m_Timer;

	public AudioClip spawnSound;
	public AudioClip openSound;

	void Awake()
	{
		if(!TransitionController.completedJunction)
			StatLogger.LogEvent("game_level", "started", "game_level_name", Application.loadedLevelName );
	}

	void Start()
	{
		SetState( State.Appearing );

		if (PRIROZA.GAPI_Center.GAPI_CenterInitialised())
		{
			PRIROZA.GAPI_Center.achievements.StartedLevel(Application.loadedLevelName);
		}
	}
	
	void Update()
	{
		float deltaTime = Time.deltaTime;
		
		m_Timer += deltaTime;
		
		switch ( m_State )
		{
		case State.Appearing:
			{
				float normTime = Mathf.Clamp01( m_Timer / m_TotalTime );
				
				float alpha = CalculateAlphaForParam( normTime );
				SetAlpha( alpha );
				
				if ( normTime >= 1.0f )
					SetState( State.Spawning );
			}
			break;
		case State.Spawning:
			{
				// The velocity is reapplied every frame, so the Dalek moves out at 6 units per
				// second for 1.25 s, or 2 s when upside down.
				m_Dalek.rigidbody2D.velocity = new Vector2( 6.0f * m_Facing, 0.0f );
				
				FacingManager facingManager = m_Dalek.GetComponent<FacingManager>();
				facingManager.SetFacingManual( m_upsideDown ? m_Facing * -1 : m_Facing );

				float maxTimeInState = m_upsideDown ? 2.00f : 1.25f;

				if ( m_Timer > maxTimeInState )
				{
					if(m_upsideDown)
					{
						m_Dalek.rigidbody2D.velocity = Vector2.zero; //Dalek stays still on way up
						SetState( State.FlippingGravity );
					}
					else
						SetState( State.Disappearing );
				}
			}
			break;
		case State.Disappearing:
			{
				// This runs the appearing curve backwards, so the fade-out also takes m_TotalTime.
				// When upside down, the camera turns back to level from 1.5 s in, at 200 degrees
				// per second.
				float normTime = 1.0f - Mathf.Clamp01( m_Timer / m_TotalTime );
				
				float alpha = CalculateAlphaForParam( normTime );
				SetAlpha( alpha );

				if(m_Timer > 1.5 && m_upsideDown)
				{
					Vector3 zRotation = m_GameCamera.transform.eulerAngles;
					float rotSpeed = 200f * deltaTime;
					zRotation.z = Mathf.MoveTowardsAngle (zRotation.z, 0, rotSpeed);
					m_GameCamera.transform.eulerAngles = zRotation;
				}

				if ( normTime <= 0.0f )
					SetState( State.Done );
			}
			break;
		case State.FlippingGravity:
			{
				float bomFlashTime = 6.5f;
				// The timeline from entering this state: nothing happens for 6.5 s, then gravity
				// scale grows by 1 per second. From 7.5 s the Dalek turns upright at 230 degrees
				// per second while more than 10 degrees off. At 8.5 s gravity becomes 2, the
				// fade-out begins and the hinge is re-enabled.
				if(m_Timer > bomFlashTime)
				{
					if(m_Dalek.rigidbody2D.gravityScale < 2f)
						m_Dalek.rigidbody2D.gravityScale += 1.0f * deltaTime;
					Vector3 zRotation = m_Dalek.transform.eulerAngles;
					if(m_Timer > bomFlashTime + 1.0f && (Mathf.Abs(zRotation.z) > 10f))
					{
						float rotSpeed = 230f * deltaTime;
						zRotation.z = Mathf.MoveTowardsAngle (zRotation.z, 0, rotSpeed);
						m_Dalek.transform.eulerAngles = zRotation;
					}
					if(m_Timer > bomFlashTime + 2.0f)
					{
						m_Dalek.rigidbody2D.gravityScale = 2.0f;
						SetState( State.Disappearing);
						m_Dalek.GetComponent<HingeJoint2D>().enabled = true;
					}
				}
			}
			break;
		case State.Done:
			break;
		}
	}
	
	private void SetState( State _state )
	{	
		m_State = _state;
		m_Timer = 0.0f;
		
		switch ( m_State )
		{
		case State.Appearing:
			SetOpen( false );
			m_Dalek.transform.position = transform.position;

			if(m_upsideDown)
			{
				m_Dalek.transform.Rotate(new Vector3(0f,0f,1f) , 180f);
				m_Dalek.rigidbody2D.gravityScale = 0.0f;
				m_Dalek.GetComponent<HingeJoint2D>().enabled = false;		//Dalek can't pull back
				m_GameCamera.transform.Rotate(new Vector3(0f,0f,1f) , 180f);
				m_Dalek.DisableDalek( 12.0f );
			}

			DalekCheckpointController checkPointController = FindObjectOfType<DalekCheckpointController>();

			checkPointController.SetCheckpointPosition(transform.position, m_Facing, gameObject.name, null);

			FacingManager facingManager = m_Dalek.GetComponent<FacingManager>();
			// When upside down, the 180-degree rotation already reverses the sprite horizontally,
			// so the flip node is set opposite to m_Facing.
			facingManager.SetFacingManual( m_upsideDown ? m_Facing * -1 : m_Facing );

			SetDalekVisible( false );
			// Invoke finds the method by name, so renaming PlaySpawnSound silently stops the
			// sound.
			Invoke( "PlaySpawnSound", 1.0f );
		
			break;
		case State.Spawning:
			SetOpen( true );
			SetDalekVisible( true );
			break;
		case State.Disappearing:
			SetOpen( false );
			break;
		case State.Done:
			this.gameObject.SetActive( false );
			break;
		}
	}
	
	private void PlaySpawnSound()
	{
		AudioManager.PlayOneShot(spawnSound);
	}
	
	private float CalculateAlphaForParam( float _param )
	{	
		float baseValue = ( 1.0f - m_WaveFactor ) * MathLerp.BiasCosine( _param );
		
		// The cosine's argument runs from -0.5 to m_Cycles periods, so the offset starts at 0 and
		// ends at m_WaveFactor. With 3 cycles, the pulses peak at about 0.14, 0.43, 0.71 and 1.0
		// of the time.
		float wave = Mathf.Cos( ( -0.5f + _param * ( m_Cycles + 0.5f ) ) * 2.0f * Mathf.PI );
		float offset = ( ( 1.0f + wave ) * 0.5f ) * m_WaveFactor;
		
		return Mathf.Clamp01( baseValue + offset );
	}
	
	private void SetOpen( bool _open )
	{
		m_Graphic.gameObject.SetActive( !_open );
		m_OpenGraphic.SetActive( _open );

		if (_open)
		{
			AudioManager.PlayOneShot(openSound);
		}
	}
	
	private void SetAlpha( float _alpha )
	{
		Color spriteColour = m_Graphic.color;
		spriteColour.a = _alpha;
		
		m_Graphic.color = spriteColour;
	}
	
	private void SetDalekVisible( bool _visible )
	{
		// Hiding the Dalek also disables its DalekControl.
		m_Dalek.enabled = _visible;
		FacingManager facingManager = m_Dalek.GetComponent<FacingManager>();
		GameObject flipNode = facingManager.GetFlipNode();
		flipNode.gameObject.SetActive( _visible );
	}
	
	enum State
	{
		Appearing,
		Spawning,
		FlippingGravity,
		FlippingCamera,
		Disappearing,
		Done
	}
}
