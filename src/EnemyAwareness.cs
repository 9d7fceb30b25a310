/*
 * Holds one target object that subclasses set through SetTarget and others read through GetTarget.
 */
using UnityEngine;

public class EnemyAwareness : MonoBehaviour
{
    private GameObject m_Target = null;

    protected void SetTarget(GameObject _target)
    {
        m_Target = _target;
    }

    public GameObject GetTarget()
    {
        return m_Target;
    }
}
