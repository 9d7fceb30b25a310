/*
 * Plays one clip once at a randomly nudged volume and pitch, then destroys its own object when
 * playback ends.
 */
using UnityEngine;

public class AudioSourceVary : MonoBehaviour {
    public float variance = 0.4f;
    public AudioClip clip;

    void Start()
    {
        gameObject.AddComponent<AudioSource>();
        // With variance 0.4, volume is SFXVolume ± 0.2 clamped to 0–1, and pitch lands between 0.8
        // and 1.2.
        audio.volume = Mathf.Clamp01(AudioManager.SFXVolume + Random.Range(-0.5f * variance, 0.5f * variance));
        audio.pitch = 1.0f + Random.Range(-0.5f * variance, 0.5f * variance);
        audio.clip = clip;
        audio.Play();
    }
    private void Update()
    {
        if (!audio.isPlaying)
        {
            Destroy(gameObject);
        }
    }
}
