/*
 * Plays a looping push sound while the boulder's rigidbody moves fast enough, and a one-shot sound
 * when it enters a trigger named GoopHazard.
 */
using UnityEngine;

public class Boulder : ObjectWithPositionReset
{

public AudioClip pushingSound;
public AudioClip landInGooSound;

private bool playingAudio;

public float soundVariation = 0.5f;

// Update is called once per frame
	void Update ()
	{
		// A squared speed above 2 means a speed above about 1.41. The playingAudio flag makes
		// PlayLoop and EndLoop each run once per start or stop.
		if (rigidbody2D.velocity.sqrMagnitude > 2f)
		{
			if (!playingAudio)
			{
				AudioManager.PlayLoop(pushingSound);
				playingAudio = true;
			}
		}
		else if (playingAudio)
		{
			AudioManager.EndLoop(pushingSound);
			playingAudio = false;
		}
	}

void OnTriggerEnter2D(Collider2D other)
{
if (other.name == "GoopHazard") {
AudioManager.PlayOneShotVary(landInGooSound, soundVariation);
}
}

}
