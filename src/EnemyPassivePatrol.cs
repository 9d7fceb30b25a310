/*
 * Makes the enemy patrol horizontally through a list of nodes. It pushes the rigidbody toward the
 * current node's x position, waits there for that node's stop time, and then goes on to the next
 * node, wrapping around at the end. A forward line check stops the enemy early in front of walls.
 * Only SetupBehavior, StartBehavior and UpdateBehavior are called by the brain, and setup fails
 * when there are no nodes.
 */
using UnityEngine;

public class EnemyPassivePatrol : EnemyPassiveBehavior
{
    enum State
    {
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

    State m_State;
    int m_TargetIndex;
    float m_Timer;

    public override bool SetupBehavior()
    {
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
        // Reset only rewinds the index and timer. The current state is left unchanged until
        // StartBehavior is called again.
        m_TargetIndex = 0;
        m_Timer = 0.0f;
    }

    public override void StartBehavior()
    {
        SetState(State.Moving);
    }

    public override void UpdateBehavior(float _time_step)
    {
        switch (m_State)
        {
            case State.Moving:

                PatrolNode node = m_NodeList[m_TargetIndex];
                // Only the x difference is used, so a node counts as reached when the enemy is
                // level with it horizontally, whatever the height.
                Vector3 v = node.m_Node.position - this.transform.position;
                float sign = Mathf.Sign(v.x);
                float xDist = v.x * sign;

                if (xDist < m_ArriveThresh)
                {
                    SetState(State.Waiting);
                }
                else
                {
                    // Check to see if the enemy would bump into a wall
                    // If they would, switch to waiting state
                    bool line_obstacle = false;
                    if (m_LineCheckDistance > 0.0f)
                    {
                        Vector3 pos0 = this.transform.position;
                        pos0.y += 3.0f;
                        Vector3 pos1 = pos0;
                        // The line starts 3 units above the enemy and extends toward the node by
                        // no more than the remaining distance. With xDist 5 and
                        // m_LineCheckDistance 2, it covers 2 units. A zero check distance turns
                        // this off.
                        pos1.x += Mathf.Min(xDist, m_LineCheckDistance) * sign;

                        int layerMask = 1 << LayerMask.NameToLayer("Ground") | 1 << LayerMask.NameToLayer("Objects");
                        RaycastHit2D hit = Physics2D.Linecast(pos0, pos1, layerMask);
                        if (hit.collider != null)
                        {
                            line_obstacle = true;
                        } 
                    }

                    if (line_obstacle)
                    {
                        // Being blocked counts as arriving. After the stop time the enemy heads
                        // for the next node, so a blocked node is skipped.
                        SetState(State.Waiting);
                    }
                    else
                    {
                        Rigidbody2D body = this.rigidbody2D;
                        Vector2 vel = body.velocity;
                        if ((vel.x * sign) < m_MaxSpeed)
                        {
                            // Multiplying the force by the mass makes the acceleration equal to
                            // m_Acceleration whatever the mass. Force is only added while the
                            // speed toward the node is below m_MaxSpeed.
                            body.AddForce(new Vector2(sign * m_Acceleration * body.mass, 0.0f));
                        }
                    }
                }
                break;

            case State.Waiting:
                m_Timer += _time_step;

                PatrolNode node2 = m_NodeList[m_TargetIndex];
                if (m_Timer >= node2.m_StopTime)
                {
                    // The index wraps around, so with three nodes, index 2 moves on to 0.
                    m_TargetIndex = (m_TargetIndex + 1) % m_NodeList.Length;
                    SetState(State.Moving);
                }
                break;
        }
    }

    void SetState(State _state)
    {
        SMAnimController anim = this.GetComponent<SMAnimController>();

        m_State = _state;
        switch (m_State)
        {
            case State.Moving:
                anim.PlayMove();
                break;

            case State.Waiting:
                anim.PlayIdle();
                // Entering Waiting zeroes the timer and stops the body. A stop time of 0 then
                // advances on the next update.
                m_Timer = 0.0f;
                this.rigidbody2D.velocity = Vector2.zero;
                break;
        }
    }
}
