/*
 * Switches the awareness target on and off on a repeating cycle: it is off for m_OffTime seconds,
 * then it points at m_FixedTarget for m_OnTime seconds, and so on. m_StartTime sets where in the
 * cycle the object begins.
 */
using UnityEngine;

// Alternately grants and removes awareness on a timer.
public class EnemyAwarenessFixedTimed : EnemyAwareness
{
    [SerializeField] float         m_OffTime = 1.0f;
    [SerializeField] float         m_OnTime = 1.0f;
    [SerializeField] GameObject    m_FixedTarget;
    [SerializeField] float         m_StartTime;

    float m_Timer;
    bool m_Enabled;

    void Start()
    {
        // The start time is placed in the cycle. With off 1, on 1 and start 1.5, the target begins
        // enabled with the timer at 0.5, so it switches off 0.5 seconds later.
        if (m_StartTime < m_OffTime)
        {
            SetTargetEnabled(false);
            m_Timer = m_StartTime;
        }
        else
        {
            SetTargetEnabled(true);
            m_Timer = (m_StartTime - m_OffTime);
        }
    }

    void Update()
    {
        float dt = Time.deltaTime;
        m_Timer += dt;

        float threshold = (m_Enabled ? m_OnTime : m_OffTime);
        if (m_Timer >= threshold)
        {
            // Switching resets the timer to zero, so any time past the threshold is dropped rather
            // than carried into the next phase.
            SetTargetEnabled(!m_Enabled);
        }
    }

    void SetTargetEnabled(bool _enabled)
    {
        m_Enabled = _enabled;

        m_Timer = 0.0f;
        SetTarget(m_Enabled ? m_FixedTarget : null);
    }
}
