/*
 * Single menu music player that survives scene loads: the first instance keeps playing and
 * registers with AudioManager for volume, later copies destroy themselves, and DestroyMenuMusic
 * stops and removes it.
 */
using UnityEngine;

public class MenuMusic : MonoBehaviour
{
    public AudioClip[] musicTracks;

    private int current_track;
    private static GameObject musicSource = null;

    void Start()
    {
        if (musicSource == null)
        {
            musicSource = gameObject;
            gameObject.AddComponent<AudioSource>();
            audio.clip = musicTracks[0];
            audio.loop = false;
            audio.Play();
            audio.volume = AudioManager.MusicVolume;
            AudioManager.menuMusicSource = musicSource.audio;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }
    void Update()
    {
        if (musicSource == gameObject && !audio.isPlaying)
        {
            // Moves to the next track when one ends and wraps round, so with three tracks the
            // order is 0, 1, 2, 0.
            current_track = (current_track + 1) % musicTracks.Length;
            audio.clip = musicTracks[current_track];
            audio.Play();
        }
    }

    public static void DestroyMenuMusic()
    {
        if (musicSource != null)
        {
            musicSource.audio.Stop();
            Destroy(musicSource);
            musicSource = null;	
            AudioManager.menuMusicSource = null;
        }
    }
    public static void PlayNewAudioClip(AudioClip clip)
    {
        if (musicSource != null)
        {
            musicSource.audio.Stop();
            musicSource.audio.clip = clip;
            // Not looping, so when this clip ends Update resumes the track list after
            // current_track.
            musicSource.audio.loop = false;
            musicSource.audio.Play();
        }
    }
}
