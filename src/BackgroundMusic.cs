/*
 * Level music: on start it removes the menu music, registers its source for music volume, and
 * loops the after- or before-puzzle clip depending on PostPuzzleJunction.
 */
using UnityEngine;

public class BackgroundMusic : MonoBehaviour {

    public const float volumeRatioDuringVO = 0.6f;
    public AudioClip beforePuzzle;
    public AudioClip afterPuzzle;

    private bool playerVO;

	// Use this for initialization
	void Start () {
        MenuMusic.DestroyMenuMusic();

        if (audio != null)
        {
            AudioManager.RegisterWorldMusicSource(audio);
            audio.Stop();
            audio.clip = UITardisHologramTrigger.PostPuzzleJunction ? afterPuzzle : beforePuzzle;
            audio.Play();
            audio.loop = true;
        }
	}
	
	// Update is called once per frame
	void Update () {
        // While the player voice-over channel plays, music drops to 60% of MusicVolume; the flag
        // changes the volume only when the voice-over starts or ends.
        if (AudioManager.IsChannelPlaying(AudioManager.Channel.PlayerVO))
        {
            if (!playerVO)
            {
                playerVO = true;
                audio.volume = volumeRatioDuringVO * AudioManager.MusicVolume;
            }
        }
        else if(playerVO)
        {
            playerVO = false;
            audio.volume = AudioManager.MusicVolume;
        }
	}
}
