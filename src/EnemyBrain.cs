/*
 * Runs an enemy through the states passive, active, falling and dying. The passive and active
 * behaviours on the same object do the movement. Each physics step, the brain takes its target
 * from the awareness component and moves between passive and active depending on whether a target
 * exists. It runs a debounced ground check to move into and out of falling. Dying, started from
 * outside, switches off the rig's collisions and attaches a death effect. A RESET message returns
 * the enemy to passive.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyBrain : MonoBehaviour
{
    /// <summary>
    /// The declaration order matters: SetState and StartDeathSequence compare against Dying with
    /// &lt; and &gt;=, so any new state meant to be alive must go before Dying.
    /// </summary>
    enum InternalState
    {
        Passive,
        Active,
        Falling,
        Dying,
    }

    [SerializeField] EnemyAwareness m_Awareness;
    [SerializeField] GameObject m_DeathEffect;
    [SerializeField] Vector3 m_DeathEffectOffset;
    [SerializeField] string m_DeathAnimation;
    [SerializeField] string m_FallAnimation;
    public AudioClip[] fallingSounds;


    InternalState m_State;

    EnemyPassiveBehavior m_PassiveBehavior;
    EnemyActiveBehavior m_ActiveBehavior;
    GameObject m_Target;

    float m_GroundTimer;
    GameObject m_DeathEffectInstance;
    Collider2D[] m_ColliderList;
    /// <summary>
    /// These bodies were non-kinematic at Start. Only they are switched back to dynamic when
    /// collisions are re-enabled, so bodies that were kinematic from the start stay kinematic.
    /// </summary>
    List<Rigidbody2D> m_NonKinematicList = new List<Rigidbody2D>();

    void Start()
    {
        // The colliders and bodies are collected from the parent object, so the brain must sit on
        // a child of the enemy root, and that whole hierarchy is what gets disabled on death.
        GameObject root = this.transform.parent.gameObject;
        m_ColliderList = root.GetComponentsInChildren<Collider2D>();
        Rigidbody2D[] bodyList = root.GetComponentsInChildren<Rigidbody2D>();
        foreach(Rigidbody2D body in bodyList)
        {
            if (body.isKinematic == false)
            {
                m_NonKinematicList.Add(body);
            }
        }

        m_PassiveBehavior = this.GetComponent<EnemyPassiveBehavior>();
        m_ActiveBehavior = this.GetComponent<EnemyActiveBehavior>();

        // If a behaviour reports that setup failed, it is dropped, and that state falls back to
        // the idle animation.
        if ((m_PassiveBehavior != null) && (!m_PassiveBehavior.SetupBehavior()))        m_PassiveBehavior = null;
        if ((m_ActiveBehavior != null) && (!m_ActiveBehavior.SetupBehavior()))          m_ActiveBehavior = null;

        SetState(InternalState.Passive);
    }

    void SetState(InternalState _state)
    {
        // The SMAnimController is fetched on every call and used without a null check in each
        // case, so one must be on the same object.
        SMAnimController anim = this.GetComponent<SMAnimController>();

        // Exiting dead state
        if ((_state < InternalState.Dying) && (m_State >= InternalState.Dying))
        {
            if (m_DeathEffectInstance != null)
            {
                Destroy(m_DeathEffectInstance);
            }
            SetCollisionEnabled(true);
        }

        // The exit check above runs before m_State is overwritten, because it needs the previous
        // state to tell that the enemy is leaving Dying.
        m_State = _state;
        switch (m_State)
        {
            case InternalState.Passive:
                if (m_PassiveBehavior != null)              {   m_PassiveBehavior.StartBehavior();                  }
                else                                        {   anim.PlayIdle();                                    }
                break;

            case InternalState.Active:
                if (m_ActiveBehavior != null)               {   
                    GameObject target = GetTarget();
                    m_ActiveBehavior.StartBehavior(target);   
                }
                else                                        {   anim.PlayIdle();                                    }
                break;

            case InternalState.Falling:
                anim.PlayLoopAnim(m_FallAnimation);

                // The falling sound is delayed by half a second after the fall animation starts.
                Invoke("PlayFallingSound", 0.5f);
                break;

            case InternalState.Dying:
                if (!string.IsNullOrEmpty(m_DeathAnimation))
                {
                    anim.PlayLoopAnim(m_DeathAnimation);
                }
                if (m_DeathEffect != null)
                {
                    GameObject instance = (GameObject)Instantiate(m_DeathEffect);
                    GameObject flipNode = anim.GetFlipNode();
                    instance.transform.parent = flipNode.transform;
                    instance.transform.localPosition = m_DeathEffectOffset;
                    // The effect is parented under the flip node so it follows the sprite's
                    // facing. Its local scale is set to 0.01 inside that node's space.
                    instance.transform.localScale = Vector3.one * 0.01f;
                    instance.transform.localRotation = Quaternion.identity;
                    m_DeathEffectInstance = instance;
                }
                // Collisions are switched off after the effect is set up. Leaving Dying through
                // SetState switches them back on.
                SetCollisionEnabled(false);
                break;
        }
    }


    void PlayFallingSound() {
        if (fallingSounds != null && fallingSounds.Length > 0) {
            int random = Random.Range(0, fallingSounds.Length);
            AudioManager.PlayOneShot(fallingSounds[random]);
        }
    }


    void FixedUpdate()
    {
        float dt = Time.deltaTime;

        // The fall check runs before the state switch, so a switch to Falling takes effect in this
        // same step. The Falling case then calls GroundCheck again, which moves the ground timer
        // by dt a second time.
        CheckForFalling(dt);

        switch (m_State)
        {
            case InternalState.Passive:
            {
                var target = GetTarget();
                if (target != null)
                {
                    // Gaining a target only changes the state here; the active behaviour's first
                    // update comes on the next physics step.
                    SetState(InternalState.Active);
                }
                else
                {
                    if (m_PassiveBehavior != null)
                    {
                        m_PassiveBehavior.UpdateBehavior(dt);
                    }
                }
                break;
            }

            case InternalState.Active:
            {
                var target = GetTarget();
                if (target == null)
                {
                    SetState(InternalState.Passive);
                }
                else
                {
                    if (m_ActiveBehavior != null)
                    {
                        m_ActiveBehavior.UpdateBehavior(target, dt);
                    }
                }
                break;
            }

            case InternalState.Falling:
                bool grounded = GroundCheck(dt);
                if (grounded)
                {
                    // Landing always returns to Passive, even if a target is present. The next
                    // step then moves on to Active if one is found.
                    SetState(InternalState.Passive);
                }
                break;

            case InternalState.Dying:
                break;
        }
    }

    void LateUpdate()
    {
        switch (m_State)
        {
            case InternalState.Passive:
                // Nothing
                break;

            case InternalState.Active:
            {
                float dt = Time.deltaTime;
                var target = GetTarget();
                // The target is fetched again here, so the late update uses the same target rule
                // as FixedUpdate but may see a different result.
                if ((target != null) && (m_ActiveBehavior != null))
                {
                    m_ActiveBehavior.LateUpdateBehavior(target, dt);
                }
                break;
            }
        }
    }

    GameObject GetTarget()
    {
        GameObject result = null;
        if (m_Awareness != null)
        {
            result = m_Awareness.GetTarget();
        }
        return result;
    }

    public void StartDeathSequence()
    {
        // Death is only started from Passive, Active or Falling, so repeated calls while dying do
        // not create another effect.
        if (m_State < InternalState.Dying)
        {
            SetState(InternalState.Dying);
        }
    }

    public bool IsDying()
    {
        return (m_State == InternalState.Dying);
    }

    void SetCollisionEnabled(bool _enabled)
    {
        // Static bodies cannot have physics enabled....
        foreach(var body in m_NonKinematicList)
        {
            // Re-enabling makes these bodies dynamic again, and disabling freezes them as
            // kinematic.
            body.isKinematic = !_enabled;
        }
        if (m_ColliderList != null)
        {
            foreach(var col in m_ColliderList)
            {
                col.enabled = _enabled;
            }
        }
    }

    void CheckForFalling(float _time_step)
    {
        if ((m_State == InternalState.Passive) || (m_State == InternalState.Active))
        {
            // An enemy with no fall animation never enters Falling.
            if (!string.IsNullOrEmpty(m_FallAnimation))
            {
                bool grounded = GroundCheck(_time_step);
                if (!grounded)
                {
                    SetState(InternalState.Falling);
                }
            }
        }
    }

    /// <summary>
    /// The ground timer moves toward +0.1 while the short vertical line from one unit above to one
    /// unit below hits the Ground layer, and toward -0.1 while it does not. The result is true
    /// while the timer is at least 0. With dt 0.02 and the timer at 0.1, about six steps without
    /// ground are needed before the check reports falling, which filters out brief gaps.
    /// </summary>
    bool GroundCheck(float _time_step)
    {
        int layerMask = 1 << LayerMask.NameToLayer("Ground");

        Vector3 myPos = this.transform.position;
        Vector3 pos0 = myPos + new Vector3(0.0f, 1.0f, 0.0f);
        Vector3 pos1 = myPos + new Vector3(0.0f, -1.0f, 0.0f);
        RaycastHit2D hit = Physics2D.Linecast(pos0, pos1, layerMask);
        if (hit.collider != null)
        {
            m_GroundTimer += _time_step;
            m_GroundTimer = Mathf.Min(m_GroundTimer, 0.1f);
        }
        else
        {
            m_GroundTimer -= _time_step;
            m_GroundTimer = Mathf.Max(m_GroundTimer, -0.1f);
        }
        return (m_GroundTimer >= 0.0f);
    }

    void Awake()
    {
        Messenger.AddListener("RESET", OnReset);
    }

    void OnDestroy()
    {
        Messenger.RemoveListener("RESET", OnReset);
    }

    void OnReset()
    {
        // Going to Passive from Dying also destroys the death effect and restores collisions,
        // through the exit branch in SetState.
        SetState(InternalState.Passive);
    }
}
