/*
 * Disables the EnemyPassiveBehavior component on whatever 2D collider enters this trigger, if that
 * object has one.
 */
using UnityEngine;

public class EnemyStunner : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other != null)
        {
            GameObject player = other.gameObject;
            EnemyPassiveBehavior epb = player.GetComponent<EnemyPassiveBehavior>();
            if (epb != null)
            {
                epb.enabled = false;
            }
        }
    }
}
