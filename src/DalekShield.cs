/*
 * Runs a shield as a state machine: SetState does each state's one-off entry work, and Update
 * advances the timed states each frame. A shown shield grows in along m_ShowCurve and loses one
 * point per projectile hit. After m_RechargeDelay it refills at m_RechargeRate until full.
 * Dropping below one point makes it Critical, which disables its collider and loops the
 * shield-down sound until recharging starts. The sprite's alpha follows remaining health, and
 * RequestShow, RequestHide and the RESET message drive it from outside.
 */
using UnityEngine;

public class DalekShield : MonoBehaviour
{
	[SerializeField]
	private float m_MaxHealth = 5.0f;
	[SerializeField]
	private float m_RechargeRate = 1.0f;
	[SerializeField]
	private float m_RechargeDelay = 0.5f;
	[SerializeField]
	private float m_DamageAlphaBase = 0.75f;
	[SerializeField]
	private float m_DamageAlphaMax = 0.75f;
	[SerializeField]
	private float m_DamageAlphaMin = 0.25f;

	[SerializeField]
	private Color m_CriticalColor = Color.red;

	[SerializeField]
	private AnimationCurve m_ShowCurve;
	[SerializeField]
	private AnimationCurve m_HideCurve;

	[SerializeField]
	private GameObject m_SpriteObject;
	[SerializeField]
	private SpriteRenderer m_SpriteRenderer;
	[SerializeField]
	private SpriteRenderer m_RechargeSprite;

	public AudioClip hitShieldShound;
	public AudioClip shieldDown;
	public AudioClip shieldRecharged;

	/// <summary>
	/// m_Timer is shared by Showing, Hiding, Damaged and Critical, and each of them zeroes it on
	/// entry. m_RechargeTimer is only the recharge animation's phase, kept in [0, 1).
	/// </summary>
	InternalState m_State;
	float m_Timer;
	float m_RechargeTimer;
	float m_CurrentHealth;
	
	void Awake()
	{
		// Ensure we call state logic for initial state.
		SetState( InternalState.FullHealth );
		// FullHealth is entered first so health starts at maximum and the alpha is computed before
		// the shield is hidden.
		SetState( InternalState.Hidden );
	}
	
	void Update()
	{
		float deltaTime = Time.deltaTime;
	
		switch( m_State )
		{
		case InternalState.Hidden:
		break;
		case InternalState.Showing:
			{
				m_Timer += deltaTime;
				
				float scale = m_ShowCurve.Evaluate( m_Timer );
				m_SpriteObject.transform.localScale = Vector3.one * scale;
				
				float maxTime = m_ShowCurve.keys[ m_ShowCurve.keys.Length - 1 ].time;
				if ( m_Timer >= maxTime )
					SetState( InternalState.FullHealth );
			}
		break;
		case InternalState.FullHealth:
		break;
		case InternalState.Damaged:
			m_Timer += deltaTime;
			if ( m_Timer > m_RechargeDelay )
			{
				SetState( InternalState.Recharging );
			}
		break;
		case InternalState.Recharging:
			// With the default rate of 1 per second and maximum of 5, a shield recharging from the
			// minimum of 1 is full after 4 seconds.
			m_CurrentHealth += m_RechargeRate * deltaTime;
			if ( m_CurrentHealth >= m_MaxHealth )
			{
				SetState( InternalState.FullHealth );
			}
			else
			{
				// The phase runs at half speed, so one alpha pulse and one sweep of the recharge
				// sprite take 2 seconds.
				m_RechargeTimer += deltaTime * 0.5f;
				if ( m_RechargeTimer >= 1.0f )
					m_RechargeTimer -= 1.0f;

				{
					float oldAlpha = GetAlphaForHealth();
					const float amplitude = 0.15f;
					float newAlpha = amplitude * Mathf.Sin( m_RechargeTimer * Mathf.PI * 2.0f );
					SetSpriteAlpha( oldAlpha + newAlpha );
				}
				
				{				
					// Move up and down biased cosine.
					Vector3 pos = Vector3.zero;
					pos.y = Mathf.Lerp( -3.2f, 3.2f, MathLerp.BiasCosine( m_RechargeTimer ) );
					m_RechargeSprite.transform.localPosition = pos;
					
					// Scale down and up 'code elipse'.
					float scaleDelta = Mathf.Abs( pos.y ) / 3.6f;
					// This gives an ellipse width: full width at y = 0, and at the ends (|y| =
					// 3.2) scaleDelta is about 0.89 and the width about 0.46.
					float scale = Mathf.Sqrt( 1.0f - scaleDelta * scaleDelta );
					Vector3 localScale = new Vector3( scale, 1.0f, 1.0f );
					m_RechargeSprite.transform.localScale = localScale;
					
					float alpha = m_RechargeSprite.color.a;
					if ( alpha < 1.0f )
					{
						alpha += deltaTime * 4.0f;
						m_RechargeSprite.color = new Color( 1.0f, 1.0f, 1.0f, alpha );
					}
				}
			}
		break;		
		case InternalState.Critical:
		
			float alphaToSet;
			// This makes the shield flicker. About one frame in ten picks a random alpha between
			// 0.05 and 0.15, and the other frames use m_DamageAlphaMin * m_DamageAlphaBase, which
			// is 0.1875 with the defaults.
			if ( Random.value < 0.1f )
			{ 
				alphaToSet = Mathf.Lerp( 0.05f, 0.15f, Random.value );
			}
			else
			{
				alphaToSet = m_DamageAlphaMin * m_DamageAlphaBase;
			}
		
			SetSpriteAlpha( alphaToSet );
			
			m_Timer += deltaTime;
			if ( m_Timer > m_RechargeDelay )
			{
				SetState( InternalState.Recharging );
			}
		break;
		case InternalState.Hiding:
			m_Timer += deltaTime;
			
			float hideScale = m_HideCurve.Evaluate( m_Timer );
			m_SpriteObject.transform.localScale = Vector3.one * hideScale;
			
			float maxHideTime = m_HideCurve.keys[ m_HideCurve.keys.Length - 1 ].time;
			if ( m_Timer >= maxHideTime )
				SetState( InternalState.Hidden );
		break;
		}
	}
	
	private void SetState( InternalState _state )
	{
		m_State = _state;
		
		switch( m_State )
		{
		case InternalState.Hidden:
			m_SpriteObject.SetActive( false );
		break;
		case InternalState.Showing:
			m_SpriteObject.SetActive( true );
			m_SpriteObject.transform.localScale = Vector3.zero;
			m_Timer = 0.0f;
		break;
		case InternalState.FullHealth:
			AudioManager.PlayImmediateOneShot(shieldRecharged, AudioManager.Channel.Platform);
			m_CurrentHealth = m_MaxHealth;
			SetSpriteAlpha( GetAlphaForHealth() );
		break;
		case InternalState.Damaged:
			SetSpriteAlpha( GetAlphaForHealth() );
			m_Timer = 0.0f;
		break;
		case InternalState.Recharging:
			m_RechargeSprite.color = new Color( 1.0f, 1.0f, 1.0f, 0.0f );
			// A shield coming from Critical can have health below 1, so recharging restarts from
			// 1.
			m_CurrentHealth = Mathf.Max( 1.0f, m_CurrentHealth );
		break;
		case InternalState.Critical:
			AudioManager.PlayLoop(shieldDown);
			
			SetSpriteAlpha( GetAlphaForHealth() );
			m_Timer = 0.0f;
		break;
		case InternalState.Hiding:
			m_SpriteObject.transform.localScale = Vector3.one;
			m_Timer = 0.0f;
		break;
		}
		
		// This runs on every state change, so entering any state other than Critical stops the
		// shield-down loop.
		if (m_State != InternalState.Critical)
		{
			AudioManager.EndLoop(shieldDown);
		}
		
		float alpha = m_SpriteRenderer.color.a;
		Color newColour = ( m_State == InternalState.Critical ) ? m_CriticalColor : Color.white;
		newColour.a = alpha;
		m_SpriteRenderer.color = newColour;
		
		CircleCollider2D collider = GetComponent<CircleCollider2D>();
		collider.enabled = IsProtecting();
		
		m_RechargeSprite.renderer.enabled = ( m_State == InternalState.Recharging );
	}
	
	private float GetAlphaForHealth()
	{
		float normFactor = 1.0f;
		if ( m_CurrentHealth < m_MaxHealth )
		{
			// Health 1 maps to the lowest level. With maximum 5 and health 3, healthFactor is 0.5,
			// giving a factor of 0.5 and an alpha of 0.375 with the default min, max and base.
			// Full health skips this and gives 0.75.
			float healthFactor = Mathf.Clamp01( ( m_CurrentHealth - 1.0f ) / ( m_MaxHealth - 1 ) );
			normFactor = Mathf.Lerp( m_DamageAlphaMin, m_DamageAlphaMax, healthFactor );
		}
		return normFactor * m_DamageAlphaBase;
	}
	
	private void SetSpriteAlpha( float _alpha )
	{
		Color colour = m_SpriteRenderer.color;
		colour.a = _alpha;
		m_SpriteRenderer.color = colour;
	}
	
	public void RequestShow()
	{
		SetState( InternalState.Showing );
	}
	
	public void RequestHide()
	{
		SetState( InternalState.Hiding );
	}
	
	public bool IsProtecting()
	{
		return m_State != InternalState.Critical;
	}
	
	public void OnProjectileHit( GameObject _projectile )
	{
		AudioManager.PlayImmediateOneShot(hitShieldShound, AudioManager.Channel.Platform);
		// A shield still growing or shrinking takes no damage, so its show or hide runs to the end.
		if ( m_State == InternalState.Showing || m_State == InternalState.Hiding )
			return;
		// Hits in every other state, Hidden included, cost one point. Falling below 1 makes the
		// shield Critical; otherwise it becomes Damaged, which restarts the recharge delay.
		m_CurrentHealth -= 1.0f;
	
		if ( m_CurrentHealth < 1.0f )
		{
			SetState( InternalState.Critical );
		}
		else
		{
			SetState( InternalState.Damaged );
		}
	}
	
	enum InternalState
	{
		Hidden,
		Showing,
		FullHealth,
		Damaged,
		Recharging,
		Critical,
		Hiding
	}
	
	private void OnEnable()
	{
		Messenger.AddListener( "RESET", OnReset );
	}
	
	private void OnDisable()
	{
		Messenger.RemoveListener( "RESET", OnReset );
	}

	private void OnReset()
	{
		SetState( InternalState.FullHealth );
	}
}
