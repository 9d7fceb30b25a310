/*
 * Drives an enemy that closes in on its target horizontally and shoots projectiles once the target
 * is close enough on the side it faces. UpdateBehavior runs a six-state machine, and SetState
 * starts each state's animation and resets that state's data. LateUpdateBehavior eases an optional
 * arm bone toward the target during the shooting states. Range tests use a tighter buffer to start
 * shooting (0.9 when standing, 0.8 when chasing) than to keep shooting (1.0), so the enemy does
 * not flip between chasing and firing at the edge of range.
 */
using UnityEngine;

public class EnemyActiveChaseAndShoot : EnemyActiveBehavior
{
    [SerializeField]
    private float m_MaxSpeed = 8f;
    [SerializeField]
    private float m_Acceleration = 8f;

	public AudioClip raiseArmSound;
	public AudioClip firingSound;
    [SerializeField]
    private float m_ProjectileSpeed = 4f;
	[SerializeField]
	private float m_ProjectileDistance = 20f;

	[SerializeField]
	private GameObject m_ProjectilePrefab;
	[SerializeField]
	private GameObject m_MuzzleFlashPrefab;
    [SerializeField]
    private Vector2 m_FireOffset = new Vector2(1f, 3f);
	[SerializeField]
	private string m_RaiseArmAnim;
	[SerializeField]
	private string m_FireAnim = "fire";
	[SerializeField]
	private string m_FireWaitAnim;
	[SerializeField]
	private string m_LowerArmAnim;
	[SerializeField]
	private float m_FireDistance = 4f;
    [SerializeField]
    private float m_FireInitialDelayTime = 1f;
    [SerializeField]
    private float m_FireDelayTime = 1f;
	[SerializeField]
	private string m_ArmBone;
	[SerializeField]
	private string m_FireBone;

	/// <summary>
	/// When true, chase force keeps being applied during FireWait and Firing, and StartFiring does
	/// not zero the velocity.
	/// </summary>
	public bool m_fireInMovement;
	public bool m_neverLoseTarget;
	/// <summary>
	/// First non-null target seen by UpdateBehavior; it is set once and never cleared here, and
	/// m_neverLoseTarget falls back to it when the target passed in is null.
	/// </summary>
	private GameObject m_lastTarget;

	/// <summary>
	/// Standing and Chasing are the out-of-range states; RaisingArm through LoweringArm form the
	/// shooting cycle, in which FireWait and Firing alternate while the target stays in range.
	/// </summary>
	enum InternalState
	{
		Standing,
		Chasing,
		RaisingArm,
		FireWait,
		Firing,
		LoweringArm
	}
	private InternalState m_State;

    private float m_FireTimer = 0f;

	/// <summary>
	/// Makes each entry into Firing spawn exactly one projectile; SetState(Firing) clears it.
	/// </summary>
	private bool m_ProjectileSpawned = false;

    private Transform m_ArmBoneTransform = null;
    /// <summary>
    /// Extra z rotation in degrees layered onto the arm bone; it eases toward the aim angle, and
    /// back to zero outside the aiming states.
    /// </summary>
    private float m_ArmBoneMod = 0f;
    private Transform m_FireBoneTransform = null;

	/// <summary>
	/// Adds an AudioSource holding the raise-arm clip, which StartFiring plays through audio.Play.
	/// The firing clip is played as a one-shot on the same component. Linear rolloff and
	/// registration with AudioManager make it a world sound source.
	/// </summary>
	void Start()
	{
		AudioSource source = gameObject.AddComponent<AudioSource>();
		source.playOnAwake = false;
		source.clip = raiseArmSound;
		source.rolloffMode = AudioRolloffMode.Linear;
		AudioManager.RegisterWorldSFXSource(source);
	}

    /// <summary>
    /// Looks up a bone only when its name is set; a null arm bone disables aiming, and a null fire
    /// bone makes shots leave from the flip node. Always reports success.
    /// </summary>
    public override bool SetupBehavior()
    {
        SMAnimController anim = GetComponent<SMAnimController>();
        if(!string.IsNullOrEmpty(m_ArmBone))
        {
            m_ArmBoneTransform = anim.GetBoneTransform(m_ArmBone);
        }
        if(!string.IsNullOrEmpty(m_FireBone))
        {
            m_FireBoneTransform = anim.GetBoneTransform(m_FireBone);
        }
        return true;
    }

    /// <summary>
    /// Within 90% of the fire distance and facing the target, the enemy starts shooting at once;
    /// otherwise StopFiring picks Chasing, or Standing if the enemy cannot chase.
    /// </summary>
    public override void StartBehavior(GameObject _target)
    {
        if(IsInFiringRange(_target, 0.9f))
        {
            StartFiring();
        }
        else
        {
            StopFiring();
        }
    }

    /// <summary>
    /// FireWait draws a delay of 80–120% of m_FireDelayTime: the default 1 s gives 0.8–1.2 s, and
    /// exactly 1.0 s at a random value of 0.5.
    /// </summary>
    private void SetState(InternalState _state)
    {
        SMAnimController anim = GetComponent<SMAnimController>();

        m_State = _state;
        switch(m_State)
        {
        case InternalState.Standing:
            anim.PlayIdle();
            break;
        case InternalState.Chasing:
            anim.PlayMove();
            break;
        case InternalState.RaisingArm:
            anim.PlayActionAnim(m_RaiseArmAnim);
            break;
        case InternalState.FireWait:
            m_FireTimer = m_FireDelayTime * Mathf.Lerp(0.8f, 1.2f, UnityEngine.Random.value);
            if(!string.IsNullOrEmpty(m_FireWaitAnim))
            {
                anim.PlayLoopAnim(m_FireWaitAnim);
            }
            break;
        case InternalState.Firing:
            if(!string.IsNullOrEmpty(m_FireAnim))
            {
                anim.PlayActionAnim(m_FireAnim);
            }
            m_ProjectileSpawned = false;
            break;
        case InternalState.LoweringArm:
            anim.PlayActionAnim(m_LowerArmAnim);
            break;
        }
    }

    public override void UpdateBehavior(GameObject _target, float _time_step)
    {
        SMAnimController anim = GetComponent<SMAnimController>();
        FacingManager facing = GetComponent<FacingManager>();

        if ((_target != null) && (m_lastTarget == null))
            m_lastTarget = _target;

        if ((_target == null) && m_neverLoseTarget && (m_lastTarget != null))
            _target = m_lastTarget;

        switch(m_State)
        {
        // Standing only turns toward the target by the sign of the x offset and starts shooting
        // within 90% of range, which is 3.6 units for the default distance of 4.
        case InternalState.Standing:
            {
                Vector3 to_target = _target.transform.position - transform.position;
                float move_direction = Mathf.Sign(to_target.x);
				facing.SetFacingManual(move_direction);
                if(IsInFiringRange(_target, 0.9f))
                {
                    StartFiring();
                }
            }
            break;
        // Chasing switches to shooting at 80% of range (3.2 units by default), well inside the
        // 100% at which Firing gives up.
        case InternalState.Chasing:
            ApplyChaseVelocity(_target);
            if(IsInFiringRange(_target, 0.8f))
            {
                StartFiring();
            }
            break;
        // SetState(FireWait) rolls a random delay, then the next line replaces it, so the first
        // shot after raising the arm waits exactly m_FireInitialDelayTime.
        case InternalState.RaisingArm:
            if(anim.GetActionCompletion() >= 1f)
            {
                SetState(InternalState.FireWait);
                m_FireTimer = m_FireInitialDelayTime;
            }
            break;
        case InternalState.FireWait:
        {
            if (m_fireInMovement)
                ApplyChaseVelocity(_target);

            m_FireTimer -= _time_step;
            if(m_FireTimer <= 0f)
            {
                SetState(InternalState.Firing);
				audio.PlayOneShot(firingSound);
			}
			break;
		}
        // The projectile spawns on the first Firing update only. When the fire animation ends, or
        // at once if there is none, the enemy waits for another shot while the target is within
        // the full distance, or else stops firing.
        case InternalState.Firing:
			if (m_fireInMovement)
				ApplyChaseVelocity(_target);

			if (!m_ProjectileSpawned)
            {
                SpawnProjectile(_target);
                m_ProjectileSpawned = true;
            }
            if(string.IsNullOrEmpty(m_FireAnim) || anim.GetActionCompletion() >= 1f)
            {
                if(!IsInFiringRange(_target, 1f))
                {
                    StopFiring();
                }
                else
                {
                    SetState(InternalState.FireWait);
                }
            }
            break;
        // StopFiring runs again here; since the state is no longer Firing, it resolves to Chasing
        // or Standing.
        case InternalState.LoweringArm:
            if(anim.GetActionCompletion() >= 1f)
            {
                StopFiring();
            }
            break;
        }
    }

    /// <summary>
    /// Pushes only along x, and only while the speed toward the target is under m_MaxSpeed. Scaling
    /// by mass makes m_Acceleration act as an acceleration. Example: moving at -2 with the target
    /// to the right gives -2 &lt; 8, so force is added; at 8 or faster nothing is added, and there
    /// is no braking.
    /// </summary>
    public void ApplyChaseVelocity(GameObject _target)
    {
        Vector3 to_target = _target.transform.position - transform.position;
        float move_direction = Mathf.Sign(to_target.x);
        Rigidbody2D rb = rigidbody2D;
        if(rb.velocity.x * move_direction < m_MaxSpeed)
        {
            Vector2 force = new Vector2(move_direction * m_Acceleration * rb.mass, 0f);
            rb.AddForce(force);
        }
    }

    /// <summary>
    /// Multiplying x by the facing sign mirrors the offset into a facing-right frame, so the angle
    /// is measured from the arm's forward direction. A target straight above gives 90 degrees,
    /// which is clamped to 45. The eased offset is added to the bone's current z rotation rather
    /// than replacing it, and is skipped once it is effectively zero.
    /// </summary>
    public override void LateUpdateBehavior(GameObject _target, float _time_step)
    {
        if(m_ArmBoneTransform != null)
        {
            float target_angle = 0f;
            if(m_State == InternalState.RaisingArm || m_State == InternalState.Firing || m_State == InternalState.FireWait)
            {
                Vector3 target_pos = GetTargetPos(_target);

                Vector3 to_target = target_pos - m_ArmBoneTransform.transform.position;
                FacingManager facing = GetComponent<FacingManager>();
                float sign_mod = facing.GetFacingSign();
                to_target.x *= sign_mod;
                target_angle = Mathf.Atan2(to_target.y, to_target.x) * Mathf.Rad2Deg;
                target_angle = Mathf.Clamp(target_angle, -45f, 45f);
            }
            
            m_ArmBoneMod = MathDelt.DeltExpGainAngle(m_ArmBoneMod, target_angle, -4f, _time_step);
            if(Mathf.Abs(m_ArmBoneMod) > float.Epsilon)
            {
                Vector3 euler_angles = m_ArmBoneTransform.eulerAngles;
                euler_angles.z = MathUtil.AddAngle(euler_angles.z, m_ArmBoneMod);
                m_ArmBoneTransform.eulerAngles = euler_angles;
            }
        }
    }

    /// <summary>
    /// Without a projectile prefab the range test is always false, so the enemy never enters the
    /// shooting cycle through StartBehavior or UpdateBehavior.
    /// </summary>
    private bool CanFire()
    {
		return m_ProjectilePrefab != null;
    }

    /// <summary>
    /// Sign times x gives the absolute horizontal distance. Mathf.Sign returns 1 for 0, so a target
    /// at the same x counts as to the right. Example: fire distance 4, buffer 0.9, target 3.5 to
    /// the left while facing left (sign -1): 3.5 &lt;= 3.6 and (-1)(-1) &gt;= 0, so true.
    /// </summary>
    private bool IsInFiringRange(GameObject _target, float _buffer)
    {
        if(!CanFire())
        {
            return false;
        }

        Vector3 to_target = _target.transform.position - transform.position;
        float move_direction = Mathf.Sign(to_target.x);
        float dist_to_target = move_direction * to_target.x;
        FacingManager facing = GetComponent<FacingManager>();
        float sign_mod = facing.GetFacingSign();
        return dist_to_target <= m_FireDistance * _buffer && (sign_mod * move_direction) >= 0f;
    }

    /// <summary>
    /// With a raise-arm animation the cycle starts there with the raise-arm clip; otherwise it
    /// jumps to FireWait with the fixed initial delay overriding the random one.
    /// </summary>
    private void StartFiring()
    {
        if (!m_fireInMovement)
        {
            Rigidbody2D rb = GetComponent<Rigidbody2D>();
            rb.velocity = Vector2.zero;
        }

        if (!string.IsNullOrEmpty(m_RaiseArmAnim))
        {
            SetState(InternalState.RaisingArm);
			audio.Play();
        }
        else
        {
            SetState(InternalState.FireWait);
            m_FireTimer = m_FireInitialDelayTime;
        }
    }

	/// <summary>
	/// m_FireOffset is in the local space of the fire bone, or of the flip node when there is no
	/// bone. Setting w to 1 makes the matrix apply translation as well as rotation and scale.
	/// </summary>
	private Vector3 GetProjectileSpawnPos()
	{
        Transform spawn_transform;
        if(m_FireBoneTransform != null)
        {
            spawn_transform = m_FireBoneTransform;
        }
        else
        {
            SMAnimController anim = GetComponent<SMAnimController>();
            spawn_transform = anim.GetFlipNode().transform;
        }
        Vector4 local_offset = m_FireOffset;
        local_offset.w = 1f;
        Vector4 pos = spawn_transform.localToWorldMatrix * local_offset;
        return pos;
	}

    /// <summary>
    /// Aims at the target's origin, raised 2.5 units along its own up axis when it has a
    /// DalekControl component.
    /// </summary>
    private Vector3 GetTargetPos(GameObject _target)
    {
        Vector3 target_pos = _target.transform.position;
        if(_target.GetComponent<DalekControl>())
        {
            target_pos += _target.transform.up * 2.5f;
        }
        return target_pos;
    }

    private bool CanChase()
    {
		return m_MaxSpeed > 0f;
    }

    /// <summary>
    /// The arm is lowered only when leaving Firing with a lower-arm animation; otherwise the enemy
    /// chases, or stands when m_MaxSpeed is zero or less.
    /// </summary>
    private void StopFiring()
    {
        if(m_State == InternalState.Firing && !string.IsNullOrEmpty(m_LowerArmAnim))
        {
            SetState(InternalState.LoweringArm);
        }
        else if(CanChase())
        {
            SetState(InternalState.Chasing);
        }
        else
        {
            SetState(InternalState.Standing);
        }
    }

    /// <summary>
    /// z is zeroed before normalizing so the direction stays in the 2D plane. The muzzle flash
    /// copies the projectile's rotation as it is after Setup.
    /// </summary>
    private void SpawnProjectile(GameObject _target)
    {
        Vector3 spawn_pos = GetProjectileSpawnPos();
        GameObject projectileObject = (GameObject)Instantiate(m_ProjectilePrefab, spawn_pos, Quaternion.identity);
        ProjectileController projectile = projectileObject.GetComponent<ProjectileController>();
        Vector3 to_target = GetTargetPos(_target) - spawn_pos;
        to_target.z = 0f;
        to_target.Normalize();
        projectile.Setup(to_target, m_ProjectileSpeed, m_ProjectileDistance, 0);

        if(m_MuzzleFlashPrefab != null)
        {
            Instantiate(m_MuzzleFlashPrefab, spawn_pos, projectileObject.transform.rotation);
        }
    }
}
