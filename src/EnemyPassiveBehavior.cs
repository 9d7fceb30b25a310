/*
 * Base class for the passive behaviours that EnemyBrain sets up, starts and updates each physics
 * step.
 */
using UnityEngine;

public abstract class EnemyPassiveBehavior : MonoBehaviour
{
    public abstract bool SetupBehavior();
    public abstract void StartBehavior();
    public abstract void UpdateBehavior(float _time_step);
}
