/*
 * Fades a looping source in and out by sliding its pitch between 0.15 and 1, not its volume;
 * AttenuateIn and AttenuateOut set the direction, and Update moves the pitch each frame until it
 * reaches an end.
 */
using UnityEngine;

public class AudioSourceAttenuator : MonoBehaviour
{
	public float AttenuationPeriodIn = 1.0f;
	public float AttenuationPeriodOut = 1.0f;

	private bool attenuating;
    private bool inPending;
	private float pitch = pitchOffset;
	private bool direction = true;

	private const float pitchOffset = 0.15f;

    private void Update()
    {
        if (attenuating)
        {
            // With a 2 s AttenuationPeriodIn, rising from 0.15 to 1 takes 0.85 × 2 = 1.7 s.
            pitch += Time.deltaTime / (direction ? AttenuationPeriodIn : -AttenuationPeriodOut);
            if (pitch < pitchOffset && !direction)
            {
                pitch = pitchOffset;
                // A fade-in requested during a fade-out turns round only at the floor.
                if (inPending)
                {
                    direction = true;
                }
                else
                {
                    attenuating = false;
                    audio.Stop();
                }
            }
            else if (pitch >= 1 && direction)
            {
                pitch = 1.0f;
                attenuating = false;
            }
            audio.pitch = pitch;
        }
    }
    public void AttenuateIn()
    {
        // A fade-in already running just goes on.
        if (attenuating && !direction)
        {
            direction = false;
            inPending = true;
        }
        else if (!attenuating)
        {
            audio.Play();
            direction = true;
            attenuating = true;
        }
    }
    public void AttenuateOut()
    {
        direction = false;
        inPending = false;
        attenuating = audio.isPlaying;
    }
}
