/*
 * Plays clip on AudioManager's shared one-shot channel when a collider tagged triggerTag enters.
 */
using UnityEngine;

public class PlayOneShotTrigger : MonoBehaviour {

    public AudioClip clip;

    public string triggerTag = "PlayerBody";

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag(triggerTag))
        {
            AudioManager.PlayOneShot(clip);
        }
    }
}
