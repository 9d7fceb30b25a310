using UnityEngine;
using System.Collections.Generic;

//Purpose of class: the Dalek says the phrase chosen in the block's drop down (Parameter)
public class SpeakAction : Action
{
	private List<AudioClip> speakSounds;

	public SpeakAction()
	{
	}

	public SpeakAction(List<AudioClip> speakSounds)
	{
		this.speakSounds = speakSounds;
	}

	/// <summary>
	/// The clip named like the phrase (case ignored) is played; a block loaded from XML takes the clips of its
	/// visuals.
	/// </summary>
	public override void CompleteAction(GameObject target)
	{
		if (speakSounds == null && attachedObject is ActionVisuals)
			speakSounds = ((ActionVisuals)attachedObject).speakSounds;

		AudioClip phrase = null;
		if (speakSounds != null && Parameter != null)
		{
			foreach (AudioClip clip in speakSounds)
			{
				if (clip != null && clip.name.ToLower() == Parameter.ToLower())
				{
					phrase = clip;
					break;
				}
			}
		}
		target.GetComponent<Dalek>().Speak(phrase);
	}
}
