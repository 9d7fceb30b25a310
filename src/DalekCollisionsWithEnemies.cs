/*
 * Starts the player's death sequence when the player touches an Enemy-tagged object, by collision
 * or by trigger, and plays a random pain sound on the player channel. Projectile hits arrive
 * through OnProjectileHit. It kills the player only when no DalekShield exists or the shield is
 * not protecting, and it plays its sounds even when shielded.
 */
using UnityEngine;
using PRIROZA;

public class DalekCollisionsWithEnemies : MonoBehaviour
{
    public AudioClip[] exclaimPainSounds;
    public AudioClip dalekShotSound;
    
    private void OnCollisionEnter2D(Collision2D other)
    {
        if(other.gameObject.CompareTag("Enemy"))
        {
            GameObject.FindObjectOfType<DalekControl>().StartDeathSequence();
            
            if(exclaimPainSounds != null &&
               exclaimPainSounds.Length > 0)
            {
                // With int bounds Random.Range excludes the upper bound, so with 3 clips the index
                // is 0, 1 or 2.
                int index = Random.Range(0, exclaimPainSounds.Length);
                AudioManager.PlayBlockedOneShot( exclaimPainSounds[index], AudioManager.Channel.Player );
            }
        }
    }
    
    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other.gameObject.CompareTag("Enemy"))
        {
            GameObject.FindObjectOfType<DalekControl>().StartDeathSequence();
            
            if(exclaimPainSounds != null &&
               exclaimPainSounds.Length > 0)
            {
                int index = Random.Range(0, exclaimPainSounds.Length);
                AudioManager.PlayBlockedOneShot( exclaimPainSounds[index], AudioManager.Channel.Player );
            }
        }
    }

	// Additional callback for when hit by a projectile
	public void OnProjectileHit()
	{
        if (GameObject.FindObjectOfType<DalekShield>() == null ||
            !GameObject.FindObjectOfType<DalekShield>().IsProtecting())
        {
            // Achievement tracking
            if (GAPI_Center.GAPI_CenterInitialised())
            {
                // The achievement is recorded only when GAPI_Center reports that it is
                // initialised.
                GAPI_Center.achievements.ShotByEnemy();
            }

            StunAndRestartAtCheckpoint();
        }

        if (exclaimPainSounds != null &&
            exclaimPainSounds.Length > 0)
        {
            int index = Random.Range(0, exclaimPainSounds.Length);
            AudioManager.PlayBlockedOneShot(exclaimPainSounds[index], AudioManager.Channel.Player);
            // The shot sound is inside this branch, so with no pain clips configured neither sound
            // plays.
            AudioManager.PlayOneShot(dalekShotSound);
        }
    }
    
    /// <summary>
    /// Sends projectile hits to the same death sequence as enemy contact.
    /// </summary>
    private void StunAndRestartAtCheckpoint()
    {
        GameObject.FindObjectOfType<DalekControl>().StartDeathSequence();
    }
}
