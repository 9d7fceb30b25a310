/*
 * Each frame this points the awareness at m_FixedTarget while the platform condition reports
 * triggering, and clears the target otherwise.
 */
using UnityEngine;

public class EnemyAwarenessTriggerFixedTarget : EnemyAwareness
{
    [SerializeField] GameObject m_FixedTarget;
    [SerializeField] PlatformCondition m_Condition;

    bool m_TargetSet;

    void Update()
    {
        Debug.Log("Checking condition");
        if (CheckCondition())
        {
            Debug.Log("Condition is true");
            SetTarget(m_FixedTarget);
            m_TargetSet = true;
        }
        else
        {
            SetTarget(null);
            m_TargetSet = false;
        }        
    }

    /// <summary>
    /// A missing condition counts as met, so without one the fixed target stays set every frame.
    /// </summary>
    bool CheckCondition()
    {
        if (m_Condition != null)
        {
            var result = m_Condition.IsTriggering();
            if (result == false)    return false;
        }
        return true;
    }
}
