using UnityEngine;
using PRIROZA;

/// <summary>
/// Switch that turns on when shot while on screen, then turns off again after m_TriggerTime unless
/// m_TriggerForever is set.
/// </summary>
public class PlatformProjectileSwitch : PlatformCondition
{
	[SerializeField]
	private Sprite m_OffGraphic = default( Sprite );

	[SerializeField]
	private Sprite m_OnGraphic = default( Sprite );

	[SerializeField]
	private float m_TriggerTime = 1.0f;

	[SerializeField]
	private bool m_TriggerForever = true;

	private float m_Timer = 0.0f;

	public AudioClip triggerSound;


	//	Use this for initialization
	private void Start()
	{
		Messenger.AddListener( "RESET", OnReset );
		// Not forced: with triggering already false this leaves the sprite as placed in the scene.
		SetTriggering( false, false );
	}


	//	Use this for cleanup
	private void OnDestroy()
	{
		Messenger.RemoveListener( "RESET", OnReset );
	}


	//	Update is called once per frame
	private void Update()
	{
		if( triggering && !m_TriggerForever )
		{
			m_Timer += Time.deltaTime;
			// The timer is reset on each hit, so repeated shots keep the switch on.
			if( m_Timer >= m_TriggerTime )
			{
				SetTriggering( false, false );
			}
		}
	}


	//	Called when hit by a projectile
	public void OnProjectileHit( Vector3 _hit_pos )
	{
		// Determine if inside camera bounds.
		Camera camera = PlatformerCamera.GetCamera();
		Vector3 offset = _hit_pos - camera.transform.position;
		float half_height = camera.orthographicSize;
		Vector3 half_dims = new Vector3( half_height * camera.aspect, half_height, 1.0f );
		// 1.2 widens the view box by 20%; with size 5 and aspect 1.6 the half-widths grow from 8
		// by 5 to 9.6 by 6.
		half_dims *= 1.2f; // Add a little slack for switches off the very edge.
		if( Mathf.Abs( offset.x ) <= half_dims.x && Mathf.Abs( offset.y ) <= half_dims.y )
		{
			// If on screen, trigger it.
			m_Timer = 0.0f;
			SetTriggering( true, false );

			// Achievement tracking
			if( GAPI_Center.GAPI_CenterInitialised() )
			{
				GAPI_Center.achievements.FiredASwitch();
			}
		}
	}


	private void SetTriggering( bool _triggering, bool _force = false )
	{
		// Forcing reapplies the off sprite on reset even when the state has not changed.
		if( triggering != _triggering || _force )
		{
			SpriteRenderer renderer = GetComponent<SpriteRenderer>();
			if( renderer != null )
			{
				renderer.sprite = _triggering ? m_OnGraphic : m_OffGraphic;
			}
			// The sound plays only on the change to on, never on a repeat hit while already on.
			if (_triggering)
				AudioManager.PlayOneShot(triggerSound);
			triggering = _triggering;
		}
	}

	private void OnReset()
	{
		SetTriggering( false, true );
	}
}
