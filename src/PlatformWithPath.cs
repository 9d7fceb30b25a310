/*
 * Moves a platform along a chain of nodes in two dimensions once its action is triggered, waiting
 * at each node for that node's stop time and wrapping around at the end. Before that, and after a
 * RESET, it is held still in Idle.
 */
using UnityEngine;

public class PlatformWithPath : PlatformWithAction
{
    enum State
    {
        Idle,
        Moving,
        Waiting,
    }

    [System.Serializable]
    public class PatrolNode
    {
        public Transform m_Node;
        public float m_StopTime;
    }

    [SerializeField] float m_MaxSpeed = 8.0f;
    [SerializeField] float m_Acceleration = 8.0f;
    [SerializeField] float m_ArriveThresh = 0.1f;
    [SerializeField] PatrolNode[] m_NodeList;
    [SerializeField] float m_LineCheckDistance;

    /// <summary>
    /// The default value of this field is Idle, the first enum value, so the platform stays still
    /// until PerformAction is called.
    /// </summary>
    State m_State;
    int m_TargetIndex;
    float m_Timer;

    public override void PerformWarning()
    {
    }


    public override void PerformAction()
    {
        StartBehavior();
    }

    public override void StopAction()
    {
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
        m_TargetIndex = 0;
        m_Timer = 0.0f;
        // SetupBehavior puts the platform back into Idle, so after a reset it waits for the next
        // PerformAction.
        SetupBehavior();
    }


    public bool SetupBehavior()
    {
        SetState(State.Idle);
        if (m_NodeList.Length > 0)
        {
            m_TargetIndex = 0;
            return true;
        }
        else
        {
            return false;
        }
    }

    public void StartBehavior()
    {
        SetState(State.Moving);
    }

    public void FixedUpdate()
    {
        float dt = Time.deltaTime;

        Rigidbody2D body = this.rigidbody2D;
        switch (m_State)
        {
            case State.Moving:

                PatrolNode node = m_NodeList[m_TargetIndex];
                Vector3 v = node.m_Node.position - this.transform.position;
                float sign = Mathf.Sign(v.x);
                float sign2 = Mathf.Sign(v.y);
                float dist = v.magnitude;
                // Arrival uses the full 2D distance, unlike the enemy patrol, which checks only
                // the x distance.
                if (dist < m_ArriveThresh)
                {
                    SetState(State.Waiting);
                }
                else
                {
                    Vector2 vel = body.velocity;
                    if (vel.magnitude < m_MaxSpeed)
                    {
                        // Velocity is set directly, not pushed by a force, to the direction times
                        // acceleration times mass. With acceleration 8 and mass 1 that is 8 units
                        // per second. The velocity is only rewritten while the speed is below
                        // m_MaxSpeed.
                        body.velocity = v.normalized * m_Acceleration * body.mass;
                    }
                }
                break;

            case State.Waiting:
                m_Timer += dt;
                // The velocity is zeroed on every waiting step, so outside forces cannot push the
                // platform while it pauses.
                body.velocity = Vector2.zero;

                PatrolNode node2 = m_NodeList[m_TargetIndex];
                if (m_Timer >= node2.m_StopTime)
                {
                    // After the last node the index wraps to 0, so the path repeats as a loop.
                    m_TargetIndex = (m_TargetIndex + 1) % m_NodeList.Length;
                    SetState(State.Moving);
                }
                break;

            case State.Idle:
                body.velocity = Vector2.zero;
                break;
        }
    }

    void SetState(State _state)
    {
        m_State = _state;
        switch (m_State)
        {
            case State.Moving:
                break;

            case State.Waiting:
                m_Timer = 0.0f;
                this.rigidbody2D.velocity = Vector2.zero;
                break;
        }
    }
}
