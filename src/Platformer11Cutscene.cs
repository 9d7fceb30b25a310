/*
 * Runs a timed scripted sequence after the player first enters the trigger. On activation the
 * Dalek is disabled for m_disableTime seconds. Each frame after that, the movements table sets its
 * horizontal velocity and the cameras table chooses the active camera object, both keyed to the
 * time since activation.
 */
using UnityEngine;


public class Platformer11Cutscene : MonoBehaviour 
{
	[System.Serializable]
	public class DalekMovement{
		public float startTime;
		public float velocity;
		public float duration;
	}
	
	[System.Serializable]
	public class CameraAngles{
		public GameObject cameraObject;
		public float startTime;
		public float duration;
	}
	
	enum State 
	{
		Inactive,
		Active,
		Done
	};
	
	State m_State;
	float m_Timer;
	[SerializeField] private DalekControl m_Dalek;
	[SerializeField] private GameObject m_GameCamera;
	[SerializeField] float m_disableTime = 58f;
	public DalekMovement[] movements;
	public CameraAngles[] cameras;	
	
	void OnTriggerEnter2D (Collider2D other) 
	{
	// Only the first player contact while Inactive starts the sequence.
	if(other.gameObject.CompareTag ("Player") && m_State == State.Inactive)
		{
			SetState(State.Active);
		}
	}
	
	void Start () 
	{
		m_State = State.Inactive;
	}

	void Update () 
	{
	float deltaTime = Time.deltaTime;
		// The timer also runs while inactive, but SetState resets it to 0 on activation.
		m_Timer += deltaTime;
		if(m_State == State.Inactive) return;
	bool hasSetupForDalekMovement = false;
		for(int i = 0; i < movements.Length; i++)
		{
			// Both ends of each window are exclusive; if windows overlap, the later array entry
			// wins because it writes last.
			if(m_Timer > movements[i].startTime && m_Timer < movements[i].startTime + movements[i].duration)
			{
				hasSetupForDalekMovement = true;
				m_Dalek.rigidbody2D.velocity = new Vector2(movements[i].velocity,0);
			}
		}
		
		if(!hasSetupForDalekMovement)
		{
			// Outside every window the Dalek is held still.
			m_Dalek.rigidbody2D.velocity = Vector2.zero;
		}
		
		//CameraMovement
		for (int i = 0; i < cameras.Length; i++) 
		{
			if (m_Timer > cameras[i].startTime && m_Timer < cameras[i].startTime + cameras[i].duration) 
			{
				cameras [i].cameraObject.SetActive (true);
				// Cameras after the first matching one are not touched that frame, so they keep
				// their previous active state.
				break;
			} 
			else 
			{
				cameras [i].cameraObject.SetActive (false);
			}
		}
	}
	
	void SetState (State _state) 
	{
		m_State = _state;
		m_Timer = 0;
		switch(m_State)
		{
		case State.Inactive:
			break;
		case State.Active:
			{
				m_Dalek.DisableDalek(m_disableTime);
			}
			break;
		}
	}
}
