/*
 * Moves an enemy through a looping list of patrol nodes while a separate shooting state machine
 * fires projectiles at a target in range. Each UpdateBehavior call advances both machines. The
 * patrol machine alternates Moving and Waiting, pausing at each node for its stop time, or early
 * when a line check ahead hits ground or objects. The shooting machine raises, waits, fires and
 * lowers without stopping movement, and LateUpdateBehavior eases an optional arm bone toward the
 * target. A RESET message restarts the patrol from the first node, and LOSE_TARGET zeroes the
 * velocity.
 */
using UnityEngine;

public class EnemyActivePatrolAndShoot : EnemyActiveBehavior
{
    /// <summary>
    /// One patrol stop: the node's transform and the seconds to wait after reaching it.
    /// </summary>
    [System.Serializable]
    public class PatrolNode
    {
        public Transform m_Node;
        public float m_StopTime;
    }
    [SerializeField]
    private bool m_Hovering = false;
    [SerializeField]
    private PatrolNode[] m_NodeList;

    /// <summary>
    /// Length of the obstacle probe toward the node; zero or less disables it.
    /// </summary>
    [SerializeField]
    private float m_LineCheckDistance;

    [SerializeField]
    private float m_MaxSpeed = 8f;
    [SerializeField]
    private float m_Acceleration = 8f;
    /// <summary>
    /// Horizontal distance under which the current node counts as reached.
    /// </summary>
    [SerializeField]
    private float m_ArriveThresh = 0.1f;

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

    private Transform m_originalFlipNodeTransform = null;

    /// <summary>
    /// Patrol movement state, independent of m_ShootingState.
    /// </summary>
    enum State
    {
        Moving,
        Waiting
    }
    private State m_State;
    /// <summary>
    /// Index into m_NodeList of the node being moved to or waited at.
    /// </summary>
    private int m_TargetIndex;
    /// <summary>
    /// Seconds spent waiting at the current node; reset when Waiting is entered.
    /// </summary>
    private float m_Timer;

    enum ShootingState
    {
        Standing,
        RaisingArm,
        FireWait,
        Firing,
        LoweringArm
    }
    private ShootingState m_ShootingState;

    private float m_FireTimer = 0f;

    private bool m_ProjectileSpawned = false;

    private Transform m_ArmBoneTransform = null;
    private float m_ArmBoneMod = 0f;
    private Transform m_FireBoneTransform = null;

	/// <summary>
	/// Adds an AudioSource holding the raise-arm clip, which StartFiring plays; the firing clip is
	/// played as a one-shot on the same component.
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
    /// Resolves the optional bones, and fails when the node list is empty, since patrol starts at
    /// index 0.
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
        if(m_NodeList.Length > 0)
        {
            m_TargetIndex = 0;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Subscribes to the global RESET and LOSE_TARGET messages; OnDestroy removes the same
    /// handlers.
    /// </summary>
    void Awake()
    {
        Messenger.AddListener("RESET", OnReset);
        Messenger.AddListener("LOSE_TARGET", LoseTarget);
    }

    void OnDestroy()
    {
        Messenger.RemoveListener("RESET", OnReset);
        Messenger.RemoveListener("LOSE_TARGET", LoseTarget);
    }

    /// <summary>
    /// Restarts the patrol from the first node; the movement and shooting states are left as they
    /// are.
    /// </summary>
    void OnReset()
    {
        m_TargetIndex = 0;
        m_Timer = 0f;
    }

    /// <summary>
    /// Every activation starts moving toward the current node with the shooting machine idle.
    /// </summary>
    public override void StartBehavior(GameObject _target)
    {
        SetState(State.Moving);
        SetShootingState(ShootingState.Standing);
    }

    /// <summary>
    /// Entering Waiting plays idle, restarts the stop timer and zeroes the velocity, so the enemy
    /// does not slide past the node.
    /// </summary>
    private void SetState(State _state)
    {
        SMAnimController anim = GetComponent<SMAnimController>();

        m_State = _state;
        switch(m_State)
        {
        case State.Moving:
            anim.PlayMove();
            break;
        case State.Waiting:
            anim.PlayIdle();
            m_Timer = 0f;
            rigidbody2D.velocity = Vector2.zero;
            break;
        }
    }

    public override void UpdateBehavior(GameObject _target, float _time_step)
    {
        SMAnimController anim = GetComponent<SMAnimController>();
        FacingManager facing = GetComponent<FacingManager>();

        switch(m_State)
        {
        // Arrival is judged on x alone, as sign times x below m_ArriveThresh, even for hovering
        // enemies, so any vertical gap to the node is ignored.
        case State.Moving:
            {
                PatrolNode node = m_NodeList[m_TargetIndex];
                Vector3 to_node = node.m_Node.position - transform.position;
                float move_direction = Mathf.Sign(to_node.x);
                float dist_to_node = move_direction * to_node.x;
                if(dist_to_node < m_ArriveThresh)
                {
                    SetState(State.Waiting);
                }
                else
                {
                    // The probe starts 3 units above the enemy and runs toward the node for the
                    // shorter of the remaining distance and m_LineCheckDistance, against the
                    // Ground and Objects layers. Example: a node 10 units left with a check
                    // distance of 2 probes 2 units left. A hit makes the enemy wait as if it had
                    // arrived, then move on to the next node.
                    bool line_collide = false;
                    if(m_LineCheckDistance > 0f)
                    {
                        Vector3 line_start_pos = transform.position;
                        line_start_pos.y += 3f;
                        Vector3 line_end_pos = line_start_pos;
                        line_end_pos.x += Mathf.Min(dist_to_node, m_LineCheckDistance) * move_direction;
                        int layer_mask = (1 << LayerMask.NameToLayer("Ground")) | (1 << LayerMask.NameToLayer("Objects"));
                        RaycastHit2D hit_result = Physics2D.Linecast(line_start_pos, line_end_pos, layer_mask);
                        if(hit_result.collider != null)
                        {
                            line_collide = true;
                        }
                    }
                    if(line_collide)
                    {
                        SetState(State.Waiting);
                    }
                    else
                    {
                        // Walking enemies get mass-scaled horizontal force while slower than
                        // m_MaxSpeed toward the node. Hovering enemies instead have the unit
                        // direction to the node times m_Acceleration added straight to velocity
                        // while overall speed is under m_MaxSpeed; that step does not use the time
                        // step.
                        Rigidbody2D rb = rigidbody2D;
                        Vector2 current_velocity = rb.velocity;
                        if(!m_Hovering)
                        {
                            if(current_velocity.x * move_direction < m_MaxSpeed)
                            {
                                Vector2 force = new Vector2(move_direction * m_Acceleration * rb.mass, 0f);
                                rb.AddForce(force);
                            }
                        }
                        else
                        {
                            if(current_velocity.magnitude < m_MaxSpeed)
                            {
                                rb.velocity += new Vector2(to_node.normalized.x, to_node.normalized.y) * m_Acceleration;
                            }
                        }
                    }
                }
            }
            break;
        // After the node's stop time the index wraps: with three nodes, index 2 goes back to 0. A
        // stop time of 0 leaves on the next update.
        case State.Waiting:
            {
                m_Timer += _time_step;
                PatrolNode node = m_NodeList[m_TargetIndex];
                if(m_Timer >= node.m_StopTime)
                {
                    m_TargetIndex = (m_TargetIndex + 1) % m_NodeList.Length;

                    SetState(State.Moving);
                }
            }
            break;
        }

        // Shooting runs after movement in the same update, so the enemy fires while walking or
        // waiting.
        switch(m_ShootingState)
        {
        // Checks range each frame with the 0.9 buffer, 3.6 units for the default distance of 4,
        // and stays here while out of range or facing away.
        case ShootingState.Standing:
            if(IsInFiringRange(_target, 0.9f))
            {
                StartFiring();
            }
            break;
        // SetShootingState(FireWait) draws a random delay; the next line replaces it, so the first
        // shot waits exactly m_FireInitialDelayTime.
        case ShootingState.RaisingArm:
            if(anim.GetActionCompletion() >= 1f)
            {
                SetShootingState(ShootingState.FireWait);
                m_FireTimer = m_FireInitialDelayTime;
            }
            break;
        case ShootingState.FireWait:
            {
                m_FireTimer -= _time_step;
                if(m_FireTimer <= 0f)
                {
                    SetShootingState(ShootingState.Firing);
					audio.PlayOneShot(firingSound);
                }
            }
            break;
        // One projectile spawns per entry into Firing. When the fire animation ends, or at once if
        // there is none, the enemy waits to fire again while the target is within the full
        // distance, or else stops.
        case ShootingState.Firing:
            if(!m_ProjectileSpawned)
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
                    SetShootingState(ShootingState.FireWait);
                }
            }
            break;
        // StopFiring runs again; the state is no longer Firing, so it falls to Standing.
        case ShootingState.LoweringArm:
            if(anim.GetActionCompletion() >= 1f)
            {
                StopFiring();
            }
            break;
        }
    }

    /// <summary>
    /// The arm offset is computed in a facing-right frame, clamped to ±45 degrees, eased toward the
    /// aim angle, and added to the bone's current z rotation. Outside the aiming states it eases
    /// back toward zero.
    /// </summary>
    public override void LateUpdateBehavior(GameObject _target, float _time_step)
    {
        if(m_ArmBoneTransform != null)
        {
            float target_angle = 0f;
            if(m_ShootingState == ShootingState.RaisingArm || m_ShootingState == ShootingState.Firing || m_ShootingState == ShootingState.FireWait)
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
    /// Standing has no case, so returning to it starts no animation. FireWait draws 80–120% of
    /// m_FireDelayTime (0.8–1.2 s for 1 s), and Firing clears the spawn flag.
    /// </summary>
    private void SetShootingState(ShootingState _state)
    {
        SMAnimController anim = GetComponent<SMAnimController>();
	    
        m_ShootingState = _state;
        switch(m_ShootingState)
        {
        case ShootingState.RaisingArm:
            anim.PlayActionAnim(m_RaiseArmAnim);
            break;
        case ShootingState.FireWait:
            m_FireTimer = m_FireDelayTime * Mathf.Lerp(0.8f, 1.2f, UnityEngine.Random.value);
            if(!string.IsNullOrEmpty(m_FireWaitAnim))
            {
                anim.PlayLoopAnim(m_FireWaitAnim);
            }
            break;
        case ShootingState.Firing:
            if(!string.IsNullOrEmpty(m_FireAnim))
            {
                anim.PlayActionAnim(m_FireAnim);
            }
            m_ProjectileSpawned = false;
            break;
        case ShootingState.LoweringArm:
            anim.PlayActionAnim(m_LowerArmAnim);
            break;
        }
    }

    public void UpdateShootingBehaviour()
    {
    }

    /// <summary>
    /// Without a projectile prefab the range test is always false, so shooting never starts.
    /// </summary>
    private bool CanFire()
    {
        return m_ProjectilePrefab != null;
    }

    /// <summary>
    /// True when the absolute horizontal distance is at most m_FireDistance times _buffer and the
    /// target is on the facing side. Example: distance 4, buffer 1, target 4.2 to the right: 4.2
    /// &gt; 4, so false.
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
    /// Velocity is left alone, so patrol movement continues through the shooting cycle.
    /// </summary>
    private void StartFiring()
    {
        if(!string.IsNullOrEmpty(m_RaiseArmAnim))
        {
            SetShootingState(ShootingState.RaisingArm);
			audio.Play();
        }
        else
        {
            SetShootingState(ShootingState.FireWait);
            m_FireTimer = m_FireInitialDelayTime;
        }
    }

	/// <summary>
	/// Converts m_FireOffset from the fire bone's local space, or the flip node's, to world space;
	/// w = 1 makes the matrix apply translation.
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
    /// Aims 2.5 units up the target's own up axis when it has a DalekControl component.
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
    /// Lowering the arm follows only Firing with a lower-arm animation; every other exit goes to
    /// Standing.
    /// </summary>
    private void StopFiring()
    {
        if(m_ShootingState == ShootingState.Firing && !string.IsNullOrEmpty(m_LowerArmAnim))
        {
            SetShootingState(ShootingState.LoweringArm);
        }
        else
        {
            SetShootingState(ShootingState.Standing);
        }
    }

    /// <summary>
    /// Spawns the prefab at the fire point with a unit direction toward the target, zeroing z first
    /// so the aim stays in 2D.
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

    /// <summary>
    /// Zeroes velocity only; the patrol state is unchanged, so a Moving enemy pushes again on the
    /// next update.
    /// </summary>
    private void LoseTarget()
    {
        rigidbody2D.velocity = Vector2.zero;
    }
}
