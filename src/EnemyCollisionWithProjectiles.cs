/*
 * Handles projectile and melee contact for an enemy. A projectile hit plays a sound, notifies any
 * DalekShooting in the scene, and shortly after starts the enemy's death sequence, or deactivates
 * the object when no brain exists.
 */
using UnityEngine;

public class EnemyCollisionWithProjectiles : MonoBehaviour
{

    public GameObject objectToDestroy;

    public AudioClip[] exclaimPainSounds;
    public AudioClip gotShotShound;
    public AudioClip meleeSound;

    void Start()
    {

    }

    public void OnProjectileHit()
    {
        AudioManager.PlayOneShot(gotShotShound);
        // Deactivation is delayed by 0.05 seconds through Invoke, so the hit sound starts first.
        Invoke("DeactivateEnemy", 0.05f);
        if (FindObjectOfType<DalekShooting>() != null) {
            FindObjectOfType<DalekShooting>().HasStunEnemy();
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {

        if (meleeSound != null && other.CompareTag("PlayerBody"))
        {
            AudioManager.PlayImmediateOneShot(meleeSound, AudioManager.Channel.Enemy);
        }
    }

    void DeactivateEnemy()
    {

        int soundToPlay = Random.Range(0, exclaimPainSounds.Length);
        if (exclaimPainSounds.Length > 0)
        {
          AudioManager.PlayImmediateOneShot(exclaimPainSounds[soundToPlay], AudioManager.Channel.EnemyVO);
        }

        // The brain is searched for in the children of objectToDestroy, which must be assigned.
        EnemyBrain brain = objectToDestroy.GetComponentInChildren<EnemyBrain>();
        if (brain != null)
        {
            brain.StartDeathSequence();
        }
        else
        {
            objectToDestroy.SetActive(false);
        }

        if (PRIROZA.GAPI_Center.GAPI_CenterInitialised())
        {
            PRIROZA.GAPI_Center.achievements.StunAnEnemy();
      
        }
    }
}
