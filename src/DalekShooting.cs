/*
 * Fires the Dalek's weapon. Each frame Update reads the active ShootConfig and counts down the
 * cooldown. While fire input is held, it spawns a projectile and a muzzle flash at a point on the
 * gun bone, aimed along the body's facing. For configs at index 3 and above, successive shots step
 * m_TargetGunAngle through a sweep. LateUpdate eases m_GunAngle toward that target and adds it to
 * the bone's rotation, and later shots aim with the eased angle.
 */
using UnityEngine;
using System.Collections.Generic;

public class DalekShooting : AbstractShooting 
{
	[System.Serializable]
	public class ShootConfig
	{
		public GameObject m_SpawnPrefab;
		public AudioClip shootSound;
		public float m_Cooldown = 0.5f;
		public float m_ProjectileSpeed = 1.0f;
	}

	[SerializeField]
	private Rigidbody2D m_Body;	
	[SerializeField]
	private Vector3 m_ShootBoneOffset;
	[SerializeField]
	private string m_ShootBoneName = "Gun";
	private List<float> m_StunTimeList;
	
	[SerializeField]
	private ShootConfig[] m_ShootConfigList;
	[SerializeField]
	private int m_ActiveShootIndex;
	
	[SerializeField]
	private GameObject m_MuzzleFlashPrefab;
	
	//Transform associated with shooting - we look up this transform from one of the SMAnimController bones.
	private Transform m_ShootBone;
	
	private float m_Timer;
	
	private float m_GunAngle;
	private float m_TargetGunAngle;

	public float max_angle = 55.0f;
	public int cycle_count = 4;
	private float m_ShotCounter = 0.0f;

	private bool m_usingAccessibility = false;
	public bool CanStun()
	{
		return m_ActiveShootIndex > 0;
	}

	void Start ()
	{
		m_StunTimeList = new List<float>();
		// The parent object must carry an SMAnimController with a bone named m_ShootBoneName.
		GameObject body = transform.parent.gameObject;
		SMAnimController animController = body.GetComponent<SMAnimController>();
		m_ShootBone = animController.GetBoneTransform( m_ShootBoneName );
		m_usingAccessibility = PRIROZA.GC_Data.GetAccessibilitySetting();

		m_Timer = 0.0f;
	}

	private void OnEnable()
	{
		Messenger.AddListener(UIMessages.ACCESSIBILITY_ON, OnAccessibilityOn);
		Messenger.AddListener(UIMessages.ACCESSIBILITY_OFF, OnAccessibilityOff);
	}
	
	private void OnDisable()
	{
		Messenger.RemoveListener(UIMessages.ACCESSIBILITY_ON, OnAccessibilityOn);
		Messenger.RemoveListener(UIMessages.ACCESSIBILITY_OFF, OnAccessibilityOff);
	}
	
	private void OnAccessibilityOff()
	{
		m_usingAccessibility = false;
	}
	
	private void OnAccessibilityOn()
	{
		m_usingAccessibility = true;
	}
	

	void Update()
	{
		ShootConfig config = m_ShootConfigList[ m_ActiveShootIndex ];

		// The cooldown keeps counting down while idle, so the first frame of input after
		// m_Cooldown has passed can fire.
		m_Timer -= Time.deltaTime;

		if(CheckShootingInput())
		{
			if( config.m_SpawnPrefab != null && m_Timer <= 0.0f)
			{
				if (PRIROZA.GAPI_Center.GAPI_CenterInitialised())
				{
					PRIROZA.GAPI_Center.achievements.FiredAShot();
				}

				m_Timer = config.m_Cooldown;						
						
				//Instantiate projectiles, set up starting conditions.
				GameObject projectile = (GameObject)Instantiate( config.m_SpawnPrefab );
				projectile.SetActive(true);					
				ProjectileController controller = projectile.GetComponent<ProjectileController>();
				FacingManager facingManager = m_Body.GetComponent<FacingManager>();
				float facing = facingManager.GetFacingSign();
				Vector3 direction = m_Body.transform.right * facing;
				// The angle is scaled by facing, so a positive angle tilts the shot to the same
				// vertical side whichever way the Dalek faces.
				Quaternion quater = Quaternion.AngleAxis(m_GunAngle * facing, Vector3.forward);
				direction = quater * direction;
				controller.Setup( direction, config.m_ProjectileSpeed, 30, m_ActiveShootIndex );
				
				Vector4 boneOffsetFromGun = m_ShootBoneOffset;
				// Setting w to 1 makes the matrix apply the bone's translation, which turns the
				// offset into a world-space point.
				boneOffsetFromGun.w = 1.0f;
				Vector3 worldOffsetFromGun = m_ShootBone.localToWorldMatrix * boneOffsetFromGun;
				projectile.transform.position = worldOffsetFromGun;

				GameObject muzzleFlash = (GameObject)Instantiate( m_MuzzleFlashPrefab );
				muzzleFlash.transform.position = worldOffsetFromGun;
				muzzleFlash.transform.rotation = quater;
				Vector3 localScale = muzzleFlash.transform.localScale;
				localScale.x *= facing;
				muzzleFlash.transform.localScale = localScale;

				SMAnimController body = m_Body.GetComponent<SMAnimController>();
				body.PlayPartialAction( "Fire_Mix" );	

			  	AudioManager.PlayOneShot(m_ShootConfigList[m_ActiveShootIndex].shootSound);

				if (m_ActiveShootIndex >= 3 )
				{
					int cycle_len = cycle_count;
					// Worked example for cycle_count 4: indexInHalf is 2 and each step is 27.5
					// degrees. The counter runs 1, 2, 3, 0, so angleSteps are 1, 2, 1, 0 and the
					// target angles are 27.5, 55, 27.5 and 0, then the pattern repeats.
					m_ShotCounter = (m_ShotCounter+1) % cycle_count;

					int indexInHalf = cycle_len>>1;
					float angleIncrement = max_angle / indexInHalf;
					float angleSteps = (indexInHalf - Mathf.Abs(m_ShotCounter - indexInHalf));

					m_TargetGunAngle = angleSteps *angleIncrement;
				}
				else
				{
					m_TargetGunAngle = 0.0f;
				}
			}
		}
		else
		{
			// Releasing fire restarts the sweep and aims back to level.
			m_ShotCounter = 0;
			m_TargetGunAngle = 0.0f;
		}
	}

	public void SetActiveIndex( int _index )
	{
		m_ActiveShootIndex = _index;
	}

	void LateUpdate()
	{
		if( m_ActiveShootIndex >= 3 )
		{
			float dt = Time.deltaTime;
			// The eased angle is added to the bone's current z rotation, and only while it is
			// non-zero.
			if( m_GunAngle != m_TargetGunAngle )
			{
				m_GunAngle = MathDelt.DeltExpGainAngle( m_GunAngle, m_TargetGunAngle, -8.0f, dt );
			}
			if( Mathf.Abs( m_GunAngle ) > float.Epsilon )
			{
				Vector3 angle = m_ShootBone.eulerAngles;
				angle.z = MathUtil.AddAngle(angle.z, m_GunAngle);
				m_ShootBone.eulerAngles = angle;
			}
		}
	}
	
	private bool CheckShootingInput()
	{
		DalekControl control = m_Body.GetComponent<DalekControl>();
		
		if (control.CheckControlsDisabled())
		{
			return false;
		}
		
		if (Input.GetKey(KeyCode.Space))
		{
			return true;
		}
		
		// When mobile controls exist, their fire input decides the result and the mouse is never
		// checked.
		MobileControls mobileControls = control.GetMobileControls();
		if (mobileControls != null)
		{
			return mobileControls.GetFireInput();
		}

		if(m_usingAccessibility && Input.GetMouseButton(0))
		{
			return true;
		}

		return false;
	}

	public void HasStunEnemy()
	{	
		m_StunTimeList.Add (Time.timeSinceLevelLoad);

		const int targetCount = 8;
		const float targetTime = 8.0f;

		// Once an eighth time arrives the oldest is dropped, so each later call checks whether the
		// seven most recent stuns span under 8 seconds. For stuns at 0 to 7 seconds, 1 to 7
		// remain, a span of 6, so the progress is sent.
		if(m_StunTimeList.Count == targetCount)
		{
			m_StunTimeList.RemoveAt(0);

			if (PRIROZA.GAPI_Center.achievements != null && (m_StunTimeList[m_StunTimeList.Count-1] - m_StunTimeList[0]) < targetTime)
			{
				PRIROZA.GAPI_Center.achievements.UpdateAchievementProgress(PRIROZA.GC_Achievements.e_Achievement.Stunslinger, 100.0f);
			}
		}
	}


}
