/*
 * Sets the serialized fixed object as the target once, at Start.
 */
using UnityEngine;

public class EnemyAwarenessFixed : EnemyAwareness
{
    [SerializeField]
    private GameObject m_FixedTarget;

    void Start()
    {
        SetTarget(m_FixedTarget);
    }
}
