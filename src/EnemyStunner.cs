using UnityEngine;

public class EnemyStunner : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.collider != null)
        {
            GameObject player = other.collider.gameObject;
            EnemyPassiveBehavior epb = player.GetComponent<EnemyPassiveBehavior>();
            if (epb != null)
            {
                epb.enabled = false;
            }
        }
    }
}
