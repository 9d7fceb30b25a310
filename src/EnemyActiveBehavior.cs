/*
 * Abstract base for enemy behaviours: a bool setup check, a start on a target, and per-frame
 * update and late-update hooks.
 */
using UnityEngine;

public abstract class EnemyActiveBehavior : MonoBehaviour
{
    public abstract bool SetupBehavior();
    public abstract void StartBehavior(GameObject _target);
    public abstract void UpdateBehavior(GameObject _target, float _time_step);
    public abstract void LateUpdateBehavior(GameObject _target, float _time_step);
}
