/*
 * A one-shot trigger that turns the player's Dalek upside down and then rotates the game camera to
 * match. When the player enters while Idle, FlippingGravity zeroes gravity, lets it drift negative
 * and rolls the Dalek to 180 degrees, and after two seconds it fixes gravity at -2. FlippingCamera
 * then turns the camera to 180. Done sets the camera-flipped flags and deactivates this object.
 * SetState resets the shared timer, so each state's timings count from that state's own start.
 */
using UnityEngine;

public class GravityFlipper : MonoBehaviour {
	
	private enum State
	{
		Idle,
		FlippingGravity,
		FlippingCamera,

		Done,
	};
	private State m_State;
	private float m_Timer; 

	[SerializeField]
	private DalekControl m_Dalek;

	[SerializeField]
	private GameObject m_GameCamera;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player") && m_State == State.Idle)
        {
			SetState(State.FlippingGravity);
        }
    }

	void Start()
	{
		m_State = State.Idle;
	}
	
	void Update()
	{
		float time_step = Time.deltaTime;
		m_Timer += time_step;

		switch (m_State)
		{
		case State.FlippingGravity:
			{
				// Gravity starts at 0 from SetState and drops by 1 per second, so it is about -2
				// when the two-second snap below takes over.
				if (m_Dalek.rigidbody2D.gravityScale < 2)
				{
					m_Dalek.rigidbody2D.gravityScale -= 1.0f * time_step;
				}

				if (m_Timer > 1.0f)
				{
					// Rolling starts after one second at 250 degrees a second and stops within 5
					// degrees of 180; the snap below completes it.
					if (Mathf.Abs(180 - m_Dalek.transform.eulerAngles.z) > 5)
					{
						Vector3 angles = m_Dalek.transform.eulerAngles;
						float speed = 250 * time_step;
						angles.z = Mathf.MoveTowardsAngle(angles.z, 180, speed);
						m_Dalek.transform.eulerAngles = angles;

					}
				}

				if (m_Timer > 2.0f)
				{	
					Vector3 angles = m_Dalek.transform.eulerAngles;
					angles.z = 180;
					m_Dalek.transform.eulerAngles = angles;

					m_Dalek.rigidbody2D.gravityScale = -2;
					SetState(State.FlippingCamera);

					m_Dalek.GetComponent<HingeJoint2D>().enabled = true;
					JointAngleLimits2D limits = new JointAngleLimits2D();
					limits.max = 5;
					limits.min = -5;
					m_Dalek.GetComponent<HingeJoint2D>().limits = limits;
				}
			}
			break;

		case State.FlippingCamera:
			{
				Vector3 angles = m_GameCamera.transform.eulerAngles;
				float speed = 200 * time_step;
				angles.z = Mathf.MoveTowardsAngle(angles.z, 180, speed);
				m_GameCamera.transform.eulerAngles = angles;

                // At 200 degrees a second, a camera starting at 0 comes within 1 degree after
                // about 0.9 seconds.
                if (Mathf.Abs(180 - m_GameCamera.transform.eulerAngles.z) < 1.0f)
                {
                    SetState(State.Done);
                }
			}
			break;
		
		case State.Done:
			{

			}
			break;
		}
	}

	void SetState (State _state)
	{
		m_State = _state;
		m_Timer = 0;

		switch (m_State)
		{
		case State.FlippingGravity:
			{
				m_Dalek.rigidbody2D.velocity = (m_Dalek.rigidbody2D.velocity/2);
				m_Dalek.rigidbody2D.gravityScale = 0;
				m_Dalek.GetComponent<HingeJoint2D>().enabled = false;
				m_Dalek.DisableDalek(4.0f);
			}
			break;

		case State.Done:
			{
				FacingManager facing_manager = m_Dalek.GetComponent<FacingManager>();
				facing_manager.m_cameraFlipped = true;
				m_Dalek.m_cameraFlipped = true;

				gameObject.SetActive(false);
			}
			break;
		}
	}
}
