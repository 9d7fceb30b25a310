/*
 * Each Update sets the fixed target when the condition becomes true and clears it when it turns
 * false. m_TargetSet ensures SetTarget runs only on those changes.
 */
using UnityEngine;

public class EnemyAwarenessFixedConditional : EnemyAwareness
{
    [SerializeField]
    private GameObject m_FixedTarget;

    [SerializeField]
    private PlatformCondition m_Condition;
    [SerializeField]
    private bool m_InvertTrigger = false;

    private GameObject m_EnterTarget = null;

    private bool m_TargetSet = false;

    void Update()
    {
        if(m_TargetSet)
        {
            if(!CheckCondition())
            {
                SetTarget(null);
                m_TargetSet = false;
            }
        }
        else
        {
            if(CheckCondition())
            {
                SetTarget(m_FixedTarget);
                m_TargetSet = true;
            }
        }
    }

    /// <summary>
    /// True only while a Player-tagged object is inside the trigger and, when a PlatformCondition
    /// is assigned, it is triggering, or not triggering if m_InvertTrigger is set.
    /// </summary>
    private bool CheckCondition()
    {
        if(m_EnterTarget == null)
        {
            return false;
        }

        if(m_Condition != null)
        {
            bool trigger_state = m_Condition.IsTriggering();
            if(m_InvertTrigger)
            {
                trigger_state = !trigger_state;
            }

            if(!trigger_state)
            {
                return false;
            }
        }

        return true;
    }

    void OnTriggerEnter2D(Collider2D _other)
    {
        if(_other.gameObject.CompareTag("Player"))
        {
            m_EnterTarget = (_other.gameObject);
        }
    }

    void OnTriggerExit2D(Collider2D _other)
    {
        if(_other.gameObject.CompareTag("Player"))
        {
            m_EnterTarget = null;
        }
    }

    void Awake()
    {
        Messenger.AddListener("RESET", OnReset);
    }

    void OnDestroy()
    {
        Messenger.RemoveListener("RESET", OnReset);
    }

    /// <summary>
    /// Forgets the object inside the trigger, so the next Update clears any target that was set.
    /// </summary>
    void OnReset()
    {
        m_EnterTarget = null;
    }
}
