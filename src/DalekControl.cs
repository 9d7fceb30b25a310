/*
 * Drives a physics-based 2D player vehicle from the keyboard axes, an optional MobileControls
 * object, or a mouse-based accessibility mode. Update runs the ground probe, animation, shadow
 * fade, physics-material swap and sounds. FixedUpdate applies horizontal engine force and
 * whichever air-control behaviour airControlType selects. Fields such as grounded, lastGroundedY
 * and the jetpack timers are written in one loop and read in the other, so each physics step acts
 * on the latest ground probe. A death sequence or a DisableDalek timer makes both loops bail out
 * through CheckControlsDisabled. After death the countdown calls RestartAtLastCheckpoint, and the
 * "RESET" message gives control back.
 */
using UnityEngine;
using System.Collections.Generic;

public class DalekControl : MonoBehaviour
{
    /// <summary>
    /// One tuning entry per engine. ApplyMoveForce and GetMaxSpeed read only the entry at
    /// activeEngine.
    /// </summary>
    [System.Serializable]
    public class DalekEngine
    {
        public float moveForce;
        public float maxSpeed;
        /// <summary>
        /// Speed cap used when heading downhill. ApplyMoveForce blends from maxSpeed toward this
        /// value as the slope steepens, reaching it fully at a 45 degree tilt.
        /// </summary>
        public float maxSlopeSpeed;
    }

    public DalekEngine[] engineList;
    /// <summary>
    /// Must be a valid index into engineList, because ApplyMoveForce indexes the array with it on
    /// every physics step.
    /// </summary>
    public int activeEngine;

    public enum AirControlType
    {
        None,
        AirCushion,
        FlappyJump,
        Jetpack,
    }

    public AirControlType airControlType;

    public float airCushionForce = 5000.0f;
    /// <summary>
    /// Negative floor for vertical velocity while the air cushion is held. With the default, a
    /// faster fall is snapped to 15 units per second downward.
    /// </summary>
    public float airCushionMinSpeed = -15.0f;

    public float jetpackForce = 10000.0f;
    public float jetpackMaxSpeed = 15.0f;
    public float jetpackTimeForMaxSpeed = 5.0f;
    /// <summary>
    /// Seconds of weakened tail thrust left after the jetpack input is released. It is set from the
    /// time the thrust was held.
    /// </summary>
    private float jetpackDecay = 0.0f;
    private float jetpackDecayLength = 2.0f;
    /// <summary>
    /// Seconds the jetpack has been held, counted in real time. Zero means no thrust is held, which
    /// switches ApplyJetpackForce to its decay branch.
    /// </summary>
    private float m_jetpackTime = 0.0f;
    public PolygonCollider2D m_jetpackCollider;
    public AnimationCurve jetpackTimeFactor;
    public List<ParticleSystem> cushionParticles;

    public float flapForce = 16000.0f;
    /// <summary>
    /// Added to flapStartY for the height that pauses full flap thrust, and subtracted from it for
    /// the height that resumes full thrust.
    /// </summary>
    public float flapVariance = -0.5f;
    /// <summary>
    /// Set on every grounded probe and cleared by the first flap after that, so flapStartY restarts
    /// from the current height only once per landing.
    /// </summary>
    private bool groundedSinceFlap = false;
    private bool isFlapping = false;
    private float flapStartY = 0.0f;
    private bool flapPause = false;

    public GameObject m_ShieldObject;

    public PhysicsMaterial2D inputPhysicsMaterial;
    public PhysicsMaterial2D noInputPhysicsMaterial;

    public float moveAttenuateIn = 0.0f;
    public float moveAttenuateOut = 0.0f;

    public float hoverAttenuateInOut = 0.0f;

    public AudioClip movingSound;
    public AudioClip stopSound;
    public AudioClip hoveringSound;

    private AudioSourceAttenuator movingControl;
    private AudioSourceAttenuator hoveringControl;

    public AudioClip[] idleSounds;
    private float playIdleCooldown = 0.0f;
    public float averageIdleTimePeriod = 6.0f;

    public AudioClip softLandingSound;
    public AudioClip heavyLandingSound;

    private float lastHorizontalInput = 0.0f;
    private float lastVerticalInput = 0.0f;
    private bool wasGrounded = true;
    /// <summary>
    /// Starts at negative infinity so the fall-height test in UpdateGround gives +infinity on the
    /// first landing and can never trigger death before any ground has been seen.
    /// </summary>
    private float lastGroundedY = float.NegativeInfinity;

    private float lastVelocity = 0.0f;
    /// <summary>
    /// Time.fixedTime of the last stop sound. Used to allow at most one stop sound per second.
    /// </summary>
    private float stopTime = 0.0f;

    private bool grounded = false;
    /// <summary>
    /// Distance from the transform to the ground hit, measured along the local down axis. Set to
    /// positive infinity whenever no ground is found.
    /// </summary>
    private float groundHeight = 0.0f;

    private enum AnimationState
    {
        /// <summary>
        /// Initial value, so Start's SetAnimationState(Idle) differs from the current state and
        /// actually plays the idle clip.
        /// </summary>
        Invalid = -1,
        Idle,
        Accelerating,
        Moving,
        Braking,
        Death,
    }

    private AnimationState m_AnimationState = AnimationState.Invalid;

    private float m_hoveringTime = 0.0f;
    

    private bool m_usingAccessibility = false;

    private float m_ShadowAlpha = 1.0f;

	public bool isDamaged = false;
	public GameObject damagedEffectPrefab;
	public Transform[] damagedEffectPosition;
	private float damagedEffectTimer = 0.0f;

	public AudioClip[] damagedSounds;
    private float playDamageCooldown = 0.0f;
	public float averageDamageInterval = 9.0f;

    /// <summary>
    /// Time.realtimeSinceStartup at the last steered physics step. Zero is a sentinel meaning there
    /// is no previous tick, and the next step then measures zero elapsed time.
    /// </summary>
    private float m_lastTimeTick = 0.0f;

    public GameObject deathEffectPrefab;
    private GameObject deathEffectInstance;
    /// <summary>
    /// Seconds left in the death countdown. Zero means not dying, and StartDeathSequence only
    /// starts a new sequence when it is zero.
    /// </summary>
    private float deathCounter = 0.0f;
    private bool controlsDisabled = false;
    /// <summary>
    /// Seconds of temporary lockout set by DisableDalek. Counted down in Update.
    /// </summary>
    private float disableTimer = 0.0f;

    private DalekShooting m_Shooting;

    private MobileControls m_MobileControls;

    public bool m_cameraFlipped = false;

    void Awake()
    {
        DisableCushionParticles();
    }

    private void Start()
    {
        m_MobileControls = FindObjectOfType<MobileControls>();

        // Places the centre of mass 0.8 units up the local y axis, which changes how the body
        // rotates under forces and contacts.
        rigidbody2D.centerOfMass = new Vector2( 0.0f, 0.8f );

        // The damaged clips are swapped in before the SetAnimationState(Idle) call at the end of
        // Start plays the first idle clip.
        if ( isDamaged )
        {
            SMAnimController anim = GetComponent<SMAnimController>();

            anim.SetIdleAnim( "Damaged_Idle" );
            anim.SetMoveAnim( "Damaged_Moving" );

            anim.SetInvalid();
        }

        m_Shooting = GetComponentInChildren<DalekShooting>();

        DalekShield shield = m_ShieldObject.GetComponent<DalekShield>( );
        shield.RequestShow( );

        // Read once here. The accessibility messages then keep the flag current.
        m_usingAccessibility = PRIROZA.GC_Data.GetAccessibilitySetting( );

        // The looping sounds are created once and are only faded in and out from then on.
        // OnDisable and DisableDalek fade both out.
        movingControl = AudioManager.CreateAttenuatingLoop( movingSound, moveAttenuateIn, moveAttenuateOut );
        hoveringControl = AudioManager.CreateAttenuatingLoop( hoveringSound, hoverAttenuateInOut, hoverAttenuateInOut );

        // The random wait is uniform over zero to twice the average, so its mean is the average.
        // With 6 seconds it lies between 0 and 12 seconds.
        playIdleCooldown = Random.Range( 0.0f, 2.0f * averageIdleTimePeriod );

        SetAnimationState( AnimationState.Idle );
    }

    void OnEnable()
    {
        // Listeners are added here and removed in OnDisable, so switching the component off and
        // on, as DisableForPuzzleJunction does, keeps the registrations paired.
        Messenger.AddListener( UIMessages.ACCESSIBILITY_ON, OnAccessibilityOn );
        Messenger.AddListener( UIMessages.ACCESSIBILITY_OFF, OnAccessibilityOff );

        Messenger.AddListener( "RESET", OnReset );
    }

    void OnDisable()
    {
        Messenger.RemoveListener( UIMessages.ACCESSIBILITY_OFF, OnAccessibilityOff );
        Messenger.RemoveListener( UIMessages.ACCESSIBILITY_ON, OnAccessibilityOn );

        if ( movingControl != null )
        {
            movingControl.AttenuateOut( );
        }

        if ( hoveringControl != null )
        {
            hoveringControl.AttenuateOut( );
        }

        Messenger.RemoveListener( "RESET", OnReset );
    }

    private void OnAccessibilityOff( )
    {
        m_usingAccessibility = false;
    }

    private void OnAccessibilityOn( )
    {
        m_usingAccessibility = true;
    }

    /// <summary>
    /// Undoes the death state only: shooting and controls come back and the lingering effect is
    /// removed. It does not clear disableTimer or move the vehicle.
    /// </summary>
    void OnReset()
    {
        m_Shooting.enabled = true;

        controlsDisabled = false;
        deathCounter = 0.0f;
        if ( deathEffectInstance != null )
        {
            Destroy( deathEffectInstance );
        }

        SetAnimationState( AnimationState.Idle );
    }

    void Update()
    {
        float dt = Time.deltaTime;

        // A paused or disabled frame is not steered, so the next steered physics step measures
        // its real time from zero instead of across the gap.
        if ( dt == 0.0f || CheckControlsDisabled() )
        {
            m_lastTimeTick = 0.0f;
        }

        // During the death countdown nothing else in Update runs. When it reaches zero, the
        // checkpoint restart is requested and the effect is destroyed, but controlsDisabled stays
        // set until OnReset clears it.
        if ( deathCounter > 0.0f )
        {
            deathCounter -= dt;
            if ( deathCounter <= 0.0f )
            {
                deathCounter = 0.0f;
                GetComponent<DalekCheckpointController>().RestartAtLastCheckpoint();
                Destroy(deathEffectInstance);
            }
            return;
        }

        if ( disableTimer > 0.0f )
        {
            disableTimer -= dt;
        }

        if ( CheckControlsDisabled() )
            return;

        UpdateAnimation(dt);
        UpdateGround();
        UpdateShadow( dt );

        float horizontalTilt = GetHorizontalInput();

        UpdateMaterial( horizontalTilt );

        // A stop sound needs all of these: the vehicle is on the ground, more than a second has
        // passed since the last one, the previous frame moved horizontally faster than 0.01, and
        // the current horizontal speed is below that.
        if ( grounded && ( Time.fixedTime - stopTime > 1.0f ) && Mathf.Abs(lastVelocity) > 0.01f )
        {
            if ( Mathf.Abs(rigidbody2D.velocity.x) < 0.01f )
            {
                AudioManager.PlayOneShot(stopSound);
                stopTime = Time.fixedTime;
            }
        }

		//	Make the dalek produce damage sounds occasionally if it's damaged.
		if ( isDamaged && damagedSounds.Length > 0 )
		{
			if ( playDamageCooldown < 0.0f )
			{
                int index = Random.Range(0, damagedSounds.Length);
                AudioManager.PlayBlockedOneShot(damagedSounds[index], AudioManager.Channel.Player);
                playDamageCooldown = Random.Range(0.0f, 2.0f * averageDamageInterval);
			}
			else
			{
                playDamageCooldown -= Time.deltaTime;
			}
		}

        // Saved for the next frame's stop-sound test, which needs the previous horizontal speed.
        lastVelocity = rigidbody2D.velocity.x;
    }

    void FixedUpdate()
    {
        // Returning early also leaves wasGrounded and the last inputs untouched, so the edge
        // detection below compares against the last steered step.
        if ( CheckControlsDisabled() )
            return;

        float horizontalTilt = GetHorizontalInput();
        ApplyMoveForce( horizontalTilt );

        float verticalTilt = GetVerticalInput();

        // Uses real time instead of the physics step, so jetpack and hover timing follows the wall
        // clock. The first tick, and the first after a pause or disabled controls, measures zero.
        float deltaTime = 0.0f;
        if ( m_lastTimeTick != 0.0f )
        {
            deltaTime = Time.realtimeSinceStartup - m_lastTimeTick;
        }
        m_lastTimeTick = Time.realtimeSinceStartup;

        // The jetpack collider is off by default each step. Only jetpack mode turns it back on,
        // while airborne or while thrust is held.
        m_jetpackCollider.enabled = false;

        switch ( airControlType )
        {
            case AirControlType.None:
                // NOP
                break;
            case AirControlType.AirCushion:
                ApplyCushionForce( verticalTilt );
                break;
            case AirControlType.FlappyJump:
                ApplyFlapForce( verticalTilt );
                break;
            case AirControlType.Jetpack:
            {
                if ( !grounded )
                {
                    m_jetpackCollider.enabled = true;
                }

                if ( verticalTilt > 0.0f )
                {
                    m_jetpackCollider.enabled = true;
                    // Thrust started in mid-air skips ahead a quarter of the ramp. With
                    // jetpackTimeForMaxSpeed 5, time starts at 1.25 and the curve is read at 0.25.
                    // Thrust started on the ground begins at zero, so the first step uses the
                    // weaker decay-based force.
                    if ( !grounded && m_jetpackTime == 0.0f )
                    {
                        m_jetpackTime = jetpackTimeForMaxSpeed / 4.0f;
                    }
                    ApplyJetpackForce( 1.0f );
                    m_jetpackTime += deltaTime;
                }
                else
                {
                    if ( m_jetpackTime != 0.0f )
                    {
                        // Runs only on the first released step. It turns held time into decay time
                        // in proportion: held 5 of 5 seconds gives the full 2 second decay, and
                        // held 1.25 seconds gives 0.5 seconds.
                        jetpackDecay = m_jetpackTime / jetpackTimeForMaxSpeed * jetpackDecayLength;
                    }

                    m_jetpackTime = 0.0f;
                    // While the decay time stays positive, ApplyJetpackForce keeps pushing in its
                    // decay branch at 30% of the curve value.
                    jetpackDecay -= deltaTime;
                    if ( jetpackDecay > 0.0f )
                    {
                        ApplyJetpackForce( 1.0f );
                    }

                    // Disable AFTER applying
                    if ( jetpackDecay <= 0.0f )
                    {
                        DisableCushionParticles();
                    }
                }
                break;
            }
        }

        // Calculate transitions for "grounded", "rising" sound effects
        if ( grounded )
        {
            // On landing, the hover loop fades out and the move loop fades in if steering, except
            // in jetpack mode. Holding thrust for more than 10 seconds in total before landing
            // reports progress on the achievement.
            if ( !wasGrounded )
            {
                hoveringControl.AttenuateOut();

                if ( horizontalTilt != 0.0f && airControlType != AirControlType.Jetpack )
                movingControl.AttenuateIn();

                if ( m_hoveringTime > 10.0f && PRIROZA.GAPI_Center.achievements != null )
                {
                    PRIROZA.GAPI_Center.achievements.UpdateAchievementProgress( PRIROZA.GC_Achievements.e_Achievement.Elevate_Elevate, 100.0f );
                }
            }

            // While on the ground the move loop follows only changes in horizontal input, so a
            // held input does not retrigger the fade each step.
            if ( horizontalTilt != lastHorizontalInput )
            {
                if ( horizontalTilt != 0.0f )
                {
                    movingControl.AttenuateIn();
                }
                else
                {
                    movingControl.AttenuateOut();
                }
            }

            // Hover time counts one flight only, so it restarts on every grounded step.
            m_hoveringTime = 0.0f;
        }
        else
        {
            if ( verticalTilt > 0.0f )
            {
                // Only real time with thrust held counts toward the achievement threshold. Free
                // falling does not count.
                m_hoveringTime += deltaTime;
            }

            // On take-off the move loop fades out, and the hover loop fades in if thrust is
            // already held strongly and an air-control mode exists.
            if ( wasGrounded )
            {
                movingControl.AttenuateOut();

                if ( verticalTilt > 0.5f && airControlType != AirControlType.None )
                {
                    hoveringControl.AttenuateIn();
                }
            }

            if ( verticalTilt != lastVerticalInput && airControlType != AirControlType.None )
            {
                if ( verticalTilt > 0.5f )
                {
                    hoveringControl.AttenuateIn();
                }
                else
                {
                    hoveringControl.AttenuateOut();
                }
            }
        }

        // Stored for the next step's edge detection of input changes and ground transitions.
        lastHorizontalInput = horizontalTilt;
        lastVerticalInput = verticalTilt;
        wasGrounded = grounded;
    }

    /// <summary>
    /// Speed thresholds drive the states. Idle goes to Accelerating above 1. Accelerating goes back
    /// to Idle below 1, or to Moving when its action clip completes. Moving goes to Braking below
    /// 1, or with no input below 5. Braking goes to Idle when its clip completes or below 1, and
    /// back to Moving with input above 1.
    /// </summary>
    void UpdateAnimation( float _time_step )
    {
        SMAnimController anim = GetComponent<SMAnimController>();
        Rigidbody2D body = GetComponent<Rigidbody2D>();

        float speed = Mathf.Abs( body.velocity.x );

        switch ( m_AnimationState )
        {
            case ( AnimationState.Idle ):
                // Idle chatter counts down only while in the Idle state. After each sound a new
                // wait of zero to twice averageIdleTimePeriod is drawn.
                if ( playIdleCooldown < 0.0f )
                {
                    playIdleCooldown = Random.Range( 0.0f, 2.0f * averageIdleTimePeriod );
                    int index = Random.Range(0, idleSounds.Length);
                    AudioManager.PlayBlockedOneShot(idleSounds[index], AudioManager.Channel.Player);
                }
                else
                {
                    playIdleCooldown -= Time.deltaTime;
                }

                if ( speed > 1.0f )
                    SetAnimationState( AnimationState.Accelerating );
                break;
            case ( AnimationState.Accelerating ):
                if ( speed < 1.0f )
                    SetAnimationState( AnimationState.Idle );
                else if ( anim.GetActionCompletion() >= 1.0f )
                    SetAnimationState( AnimationState.Moving );
                break;
            case ( AnimationState.Moving ):
                if ( speed < 1.0f )
                    SetAnimationState( AnimationState.Braking );
                else
                    if ( GetHorizontalInput() == 0.0f && speed < 5.0f )
                    SetAnimationState( AnimationState.Braking );
                break;
            case ( AnimationState.Braking ):
                if ( anim.GetActionCompletion() >= 1.0f || speed < 1.0f )
                    SetAnimationState( AnimationState.Idle );
                else
                    if ( GetHorizontalInput() != 0.0f && speed > 1.0f )
                    SetAnimationState( AnimationState.Moving );
                break;
            case ( AnimationState.Death ):
                // Other methods are responsible for transitioning out of this state
                break;
        }

        if ( isDamaged )
        {
            damagedEffectTimer -= _time_step;

            if ( damagedEffectTimer <= 0.0f )
            {
                // One random draw is compared against rising thresholds to pick a spawn point. The
                // threshold is 0.6 for index 0. It then becomes 1 − 0.4² = 0.84 for index 1, and
                // the last index takes the rest. With three points this gives 60%, 24% and 16%.
                int bubbleCount = damagedEffectPosition.Length;
                int bubblePosition = 0;
                float testSpawn = Random.value;

                float spawnChance = 0.6f;
                while ( bubblePosition < bubbleCount - 1 )
                {
                    if ( testSpawn < spawnChance )
                    {
                        break;
                    }

                    bubblePosition++;
                    spawnChance = 1.0f - spawnChance;
                    spawnChance = 1.0f - spawnChance * spawnChance;
                }

                Vector3 spawnPoint = damagedEffectPosition[bubblePosition].position;
                GameObject particleSplash = (GameObject)Instantiate( damagedEffectPrefab );

                particleSplash.transform.position = spawnPoint;
                // Randomly mirrors the effect horizontally, so repeated bursts do not look
                // identical.
                particleSplash.transform.localScale = new Vector3( Random.value > 0.5f ? -1.0f : 1.0f, 1.0f, 1.0f );
                Renderer particleRenderer = particleSplash.GetComponent<Renderer>();
                particleRenderer.sortingLayerName = "Gameplay";
                particleRenderer.sortingOrder = 11;
                ParticleSystem particle = particleSplash.GetComponent<ParticleSystem>();
                particle.Play();

                // There is a 15% chance of a quick follow-up burst after 0.125–0.2 seconds.
                // Otherwise the next burst comes after 1–3 seconds.
                if ( Random.value < 0.15f )
                {
                    damagedEffectTimer = Mathf.Lerp( 0.125f, 0.2f, Random.value );
                }
                else
                {
                    damagedEffectTimer = Mathf.Lerp( 1.0f, 3.0f, Random.value );
                }
            }
        }
    }

    void SetAnimationState( AnimationState _state )
    {
        // A damaged vehicle maps every non-idle state, including Accelerating, Braking and Death,
        // to Moving. Only the damaged idle and move clips ever play for it.
        if ( isDamaged && _state != AnimationState.Idle )
        {
            _state = AnimationState.Moving;
        }

        if ( m_AnimationState == _state )
            return;

        m_AnimationState = _state;
        SMAnimController anim = GetComponent<SMAnimController>();
        switch ( m_AnimationState )
        {
            case ( AnimationState.Idle ):
                anim.PlayIdle();
                break;
            case ( AnimationState.Accelerating ):
                anim.PlayActionAnim( "Accelerate" );
                break;
            case ( AnimationState.Moving ):
                anim.PlayMove();
                break;
            case ( AnimationState.Braking ):
                anim.PlayActionAnim( "Braking" );
                break;
            case ( AnimationState.Death ):
                anim.PlayActionAnim( "Stunned" );
                break;
            default:
                break;
        }
    }

    void UpdateGround()
    {
        // Three linecasts, each 1 unit long, go down the local up axis from the centre and from 1
        // unit either side along local right, hitting only the "Ground" layer. The nearest hit
        // wins, and the initial 2.0 distance lets any hit through.
        float[] testOffsets = new float[] { 0.0f, 1.0f, -1.0f };

        RaycastHit2D testContact = new RaycastHit2D();
        int groundMask = 1 << LayerMask.NameToLayer( "Ground" );
        float testDist = 2.0f;
        for ( int i = 0; i < testOffsets.Length; i++ )
        {
            float xOffset = testOffsets[i];
            Vector3 pos = transform.position + transform.right * xOffset;
            Vector3 end = pos - transform.up * 1.0f;
            RaycastHit2D contact = Physics2D.Linecast( pos, end, groundMask );
            if ( contact.collider != null )
            {
                float dist = Vector2.Distance( pos, contact.point );
                if ( dist < testDist )
                {
                    testContact = contact;
                    testDist = dist;
                }
            }
        }

        CoordinatedPlatform coordPlat;
        if ( testContact.collider != null )
        {
            //  Just became grounded
            if ( !grounded )
            {
                // The landing sound depends on vertical velocity at touchdown: heavy when falling
                // at 20 or more, soft otherwise.
                if ( rigidbody2D.velocity.y > -20 )
                    AudioManager.PlayOneShot( softLandingSound );
                else
                    AudioManager.PlayOneShot( heavyLandingSound );

                // A fatal landing can happen only without thrust modes that can brake a fall. It
                // requires falling faster than 45 and landing more than 20 units below the last
                // ground contact, for example ground at 30 and a landing at 5, a drop of 25.
                if ( airControlType == AirControlType.None || airControlType == AirControlType.AirCushion )
                {
                    if ( rigidbody2D.velocity.y < -45.0f )
                    {
                        if ( testContact.point.y - lastGroundedY < -20 )
                        {
                            StartDeathSequence();
                        }
                    }
                }
            }

            coordPlat = testContact.collider.GetComponent<CoordinatedPlatform>();
            // The ground offset is projected onto the body's own down axis, so it stays correct
            // when the vehicle is tilted on a slope.
            groundHeight = -Vector2.Dot( transform.up, testContact.point - (Vector2)transform.position );
            lastGroundedY = testContact.point.y;
            grounded = true;
            groundedSinceFlap = true;
        }
        else
        {
            coordPlat = null;
            groundHeight = float.PositiveInfinity;
            grounded = false;
        }


        if ( coordPlat != null )
        {
            // Standing on a CoordinatedPlatform moves the parent transform by the platform's last
            // displacement, so the vehicle is carried along. This requires the transform to have a
            // parent.
            Vector3 diff = coordPlat.GetLastMove();
            if ( diff.sqrMagnitude > 0.0f )
                transform.parent.position += diff;
        }
    }

    void UpdateShadow( float _time_step )
    {
        // Target alpha is fully visible on the ground and invisible in the air. Once m_ShadowAlpha
        // reaches the target, the bone colour is no longer rewritten.
        float alpha = grounded ? 1.0f : 0.0f;

        if ( m_ShadowAlpha != alpha )
        {
            m_ShadowAlpha = MathDelt.DeltLinearF( m_ShadowAlpha, alpha, 10.0f, _time_step );

            SMAnimController anim = GetComponent<SMAnimController>( );
            anim.SetBoneColor( "Shadow", new Color( 1.0f, 1.0f, 1.0f, m_ShadowAlpha ) );
        }
    }

    public float GetGroundHeight()
    {
        return groundHeight;
    }

    public bool isGrounded()
    {
        return grounded;
    }

    /// <summary>
    /// True from the start of a death sequence until OnReset. A DisableDalek lockout does not
    /// count.
    /// </summary>
    public bool IsDying()
    {
        return controlsDisabled;
    }

    public bool CheckControlsDisabled()
    {
        if ( disableTimer > 0.0f )
            return true;
        if ( controlsDisabled )
            return true;
        return false;
    }

    public void StartDeathSequence()
    {
        // The zero check stops repeat calls during the 1.5 second countdown from spawning extra
        // effects or restarting the timer.
        if ( deathCounter == 0.0f )
        {
            //  Stop any horizontal movement
            Vector2 velocity = rigidbody2D.velocity;
            velocity.x = 0.0f;
            rigidbody2D.velocity = velocity;

			deathEffectInstance = (GameObject )Instantiate( deathEffectPrefab );
			deathEffectInstance.transform.parent = transform;
			deathEffectInstance.transform.localPosition = Vector3.zero;
			deathEffectInstance.transform.localRotation = Quaternion.identity;

            SetAnimationState( AnimationState.Death );

            m_Shooting.enabled = false;
            controlsDisabled = true;
            deathCounter = 1.5f;
        }
    }

    public void DisableDalek( float _time )
    {
        // Resets the physics material to the no-input one, fades both loops and stops particles.
        // Update and FixedUpdate then skip steering until the given seconds have counted down.
        UpdateMaterial( 0.0f );

        disableTimer = _time;

        if ( movingControl )
        {
            movingControl.AttenuateOut();
        }

        if ( hoveringControl )
        {
            hoveringControl.AttenuateOut();
        }

        DisableCushionParticles();
    }

    public void DisableForPuzzleJunction( )
    {
        // Stops the body and then disables this component. That halts both update loops and runs
        // OnDisable, which removes the listeners and fades the sounds. Nothing here turns it back
        // on.
        m_Shooting.enabled = false;
        Rigidbody2D body = GetComponent<Rigidbody2D>( );

        body.velocity = Vector2.zero;
        body.angularVelocity = 0.0f;

        UpdateMaterial( 0.0f );

        DisableCushionParticles( );

        DalekShield shield = m_ShieldObject.GetComponent<DalekShield>( );
        shield.RequestHide( );

        this.enabled = false;
    }

    /// <summary>
    /// Sources are checked in priority order. A non-zero keyboard axis is reduced to its sign.
    /// Otherwise mobile input is used if a MobileControls object exists. Only without one is the
    /// accessibility mouse zone used: the left 40% of the screen gives -1, the right 40% gives +1,
    /// and the middle is a dead zone. On a 1000 px screen, x = 300 gives -1.
    /// </summary>
    private float GetHorizontalInput()
    {
        float axis = Input.GetAxis( "Horizontal" );
        if ( axis != 0.0f )
        {
            return Mathf.Sign( axis );
        }
        else if ( m_MobileControls != null )
        {
            return m_MobileControls.GetMoveInput();
        }
        else if ( m_usingAccessibility )
        {
            float normalPos = Input.mousePosition.x / Screen.width;
            if ( normalPos < 0.4f )
            {
                return -1.0f;
            }
            else if ( normalPos > 0.6f )
            {
                return 1.0f;
            }
        }

        return 0.0f;
    }

    private float GetVerticalInput()
    {
        // Uses the same priority as the horizontal input. A downward axis returns -1, which every
        // caller treats as no thrust because they test for values above zero. In accessibility
        // mode the right mouse button gives thrust.
        float axis = Input.GetAxis( "Vertical" );
        if ( axis != 0.0f )
        {
            return Mathf.Sign( axis );
        }
        else if ( m_MobileControls != null )
        {
            if ( m_MobileControls.GetHoverInput() )
            {
                return 1.0f;
            }
        }
        else if ( m_usingAccessibility )
        {
            if ( Input.GetMouseButton( 1 ) )
            {
                return 1.0f;
            }
        }

        return 0.0f;
    }

    private void UpdateMaterial( float _input )
    {
        Collider2D[] colliders = GetComponents<Collider2D>();
        foreach ( Collider2D collider in colliders )
        {
            // Zero input selects the no-input material and any other input selects the input
            // material. A collider is toggled off and on only when its material actually changes,
            // so the new material takes effect without disturbing unchanged colliders.
            PhysicsMaterial2D targetMaterial = 0.0 == _input ? noInputPhysicsMaterial : inputPhysicsMaterial;
            if ( collider.sharedMaterial != targetMaterial )
            {
                collider.sharedMaterial = targetMaterial;
                collider.enabled = false;
                collider.enabled = true;
            }
        }
    }

    public void SetActiveEngine( int _engineIndex )
    {
        activeEngine = _engineIndex;
    }

    public void SetAirControlType( AirControlType _type )
    {
        airControlType = _type;
    }

    public void SetShieldType( bool _enabled )
    {
        // Disabling hides the shield object only. Enabling also asks the shield to show itself.
        m_ShieldObject.SetActive( _enabled );

        if ( _enabled )
        {
            DalekShield shield = m_ShieldObject.GetComponent<DalekShield>( );
            shield.RequestShow( );
        }
    }

    public void RepairDamaged()
    {
        // Restores the normal clips and idle animation and clears the flag. This also ends damage
        // sounds, bubble effects and the remapping to Moving in SetAnimationState.
        if ( isDamaged )
        {
            SMAnimController anim = GetComponent<SMAnimController>();

            anim.SetIdleAnim( "Idle" );
            anim.SetMoveAnim( "Moving" );

            anim.SetInvalid();
            anim.PlayIdle();

            isDamaged = false;
        }
    }

    public float GetMaxSpeed()
    {
        DalekEngine engine = engineList[activeEngine];
        return engine.maxSpeed;
    }

    public MobileControls GetMobileControls()
    {
        return m_MobileControls;
    }

    private void ApplyMoveForce( float _input )
    {
        DalekEngine engine = engineList[activeEngine];
        float flipped = m_cameraFlipped ? -1 : 1;
        // Slope factor is positive when the body's right axis tilts down in the direction of
        // travel, meaning downhill. A 45 degree tilt gives 0.707 × √2 = 1 after clamping, so
        // maxSlopeSpeed applies fully.
        float slopePercent = -rigidbody2D.transform.right.y * Mathf.Sqrt( 2.0f ) * Mathf.Sign( rigidbody2D.velocity.x );
        slopePercent = Mathf.Clamp01( slopePercent );
        float maxSpeed = Mathf.Lerp( engine.maxSpeed, engine.maxSlopeSpeed, slopePercent);

        // Force is added only while speed in the input direction is below the cap. Pushing against
        // the current motion gives a negative product and is always allowed. m_cameraFlipped
        // reverses which velocity sign counts as forward.
        if ( _input * flipped * rigidbody2D.velocity.x < maxSpeed )
        {
            float moveForce = engine.moveForce * _input;
            if ( moveForce != 0.0f )
            {
                // Force is applied along the body's right axis, so drive follows the slope the
                // vehicle rests on.
                rigidbody2D.AddForce( rigidbody2D.transform.right * moveForce );
            }
        }
    }

    private void EnableCushionParticles()
    {
        foreach ( ParticleSystem particle in cushionParticles )
        {
            particle.Play();
        }
    }

    private void DisableCushionParticles()
    {
        foreach ( ParticleSystem particle in cushionParticles )
        {
            particle.Stop();
        }
    }

    private void ApplyCushionForce( float _input )
    {
        // Particles are switched off whenever grounded. In the air, the push applies only while
        // falling, and a rising or level body leaves the particles as they were.
        if ( grounded )
        {
            DisableCushionParticles();
            return;
        }

        if ( _input > 0.0f )
        {
            Vector2 velocity = rigidbody2D.velocity;

            if ( velocity.y < 0.0f )
            {
                if ( velocity.y < airCushionMinSpeed )
                {
                    velocity.y = airCushionMinSpeed;
                    rigidbody2D.velocity = velocity;
                }

                rigidbody2D.AddForce( Vector3.up * airCushionForce );

                EnableCushionParticles();
            }
        }
        else
        {
            DisableCushionParticles();
        }
    }

    private void ApplyJetpackForce( float _input )
    {
        // While thrust is held, downward speed is zeroed and force follows the curve at held time
        // over ramp time. In decay, force is 30% of the curve at the remaining decay fraction.
        // Upward speed is capped at jetpackMaxSpeed. flipped reverses the up direction.
        if ( _input > 0.0f )
        {
            Vector2 velocity = rigidbody2D.velocity;
            float flipped = m_cameraFlipped ? -1.0f : 1.0f;
            float currentForce;

            if ( m_jetpackTime > 0.0f )
            {
                if ( velocity.y * flipped < 0.0f )
                {
                    velocity.y = 0.0f;
                    rigidbody2D.velocity = velocity;
                }

				currentForce = jetpackForce * jetpackTimeFactor.Evaluate( m_jetpackTime / jetpackTimeForMaxSpeed );
            }
            else
            {
                currentForce = jetpackForce * jetpackTimeFactor.Evaluate( jetpackDecay / jetpackDecayLength ) * 0.3f;
            }

            if ( velocity.y * flipped > jetpackMaxSpeed )
            {
                velocity.y = jetpackMaxSpeed * flipped;
                rigidbody2D.velocity = velocity;
            }

            rigidbody2D.AddForce( Vector3.up * flipped * currentForce );

            EnableCushionParticles();
        }
    }

    private void ApplyFlapForce( float _input )
    {
        // Landing resets the flap cycle and records the ground height as the new reference.
        if ( grounded )
        {
            flapStartY = lastGroundedY;
            isFlapping = false;
            DisableCushionParticles();
            return;
        }

        if ( _input > 0.0f )
        {
            Rigidbody2D body = rigidbody2D;
            // The first step of each press sets the reference height. After a landing it is the
            // current height. Otherwise it is the lower of the stored and current heights, so
            // repeated flaps cannot ratchet the band upward. Vertical velocity is zeroed.
            if ( !isFlapping )
            {
                if ( groundedSinceFlap )
                {
                    flapStartY = Mathf.Min( transform.position.y );
                    groundedSinceFlap = false;
                }
                else
                {
                    flapStartY = Mathf.Min( flapStartY, transform.position.y );
                }
                body.velocity = new Vector2( body.velocity.x, 0.0f );

                EnableCushionParticles();
                isFlapping = true;
                flapPause = false;
            }

            if ( flapPause )
            {
                if ( transform.position.y < flapStartY - flapVariance )
                {
                    flapPause = false;
                }
            }

            // Full force, with downward velocity cancelled, applies until the body rises past
            // flapStartY + flapVariance. Then 75% force applies until it drops below flapStartY −
            // flapVariance. With the default -0.5, the pause starts above flapStartY − 0.5 and
            // ends below flapStartY + 0.5.
            if ( !flapPause )
            {
                body.AddForce( Vector3.up * flapForce );
                body.velocity = new Vector2( body.velocity.x, Mathf.Max( body.velocity.y, 0.0f ) );

                if ( transform.position.y > flapStartY + flapVariance )
                {
                    flapPause = true;
                }
            }
            else
            {
                body.AddForce( Vector3.up * flapForce * 0.75f );
            }
        }
        else
        {
            DisableCushionParticles();
            isFlapping = false;
        }
    }
}
