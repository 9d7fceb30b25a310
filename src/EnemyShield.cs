/*
 * A shield that is knocked off when hit by a projectile of enough strength. A RESET message
 * restores the active state it had before that hit.
 */
using UnityEngine;
using PRIROZA;

public class EnemyShield : MonoBehaviour
{

    [SerializeField] int m_PowerRequired = 2;
    public AudioClip shieldHitSound;
    bool wasActive;
    bool hasBeenShotAt = false;


    public void OnProjectileHit(int _strength)
    {
        AudioManager.PlayOneShot(shieldHitSound);
        // Weaker hits only play the sound. The achievement call below runs on every hit, whatever
        // its strength.
        if (_strength >= m_PowerRequired)
        {
            hasBeenShotAt = true;
            wasActive = gameObject.activeInHierarchy;
            gameObject.SetActive(false);
        }

        if (PRIROZA.GAPI_Center.GAPI_CenterInitialised())
        {
            PRIROZA.GAPI_Center.achievements.ShotAShield();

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
        // Nothing is restored unless the shield was actually knocked off, so a shield that was
        // never hit keeps its current state.
        if (hasBeenShotAt)
            gameObject.SetActive(wasActive);
    }
}
