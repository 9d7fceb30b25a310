// Stand-in for the Unity engine: AudioSource, as plain timing. Nothing is heard. A source plays its clip for
// clip.length / |pitch| seconds of scaled game time (the engine advances it every frame) and then stops, unless it
// loops. Play resumes a paused source and otherwise starts the clip from the beginning; a playOnAwake source
// starts when it is activated, and every source stops when it is deactivated. PlayOneShot does not change
// isPlaying, which follows the main clip only.
// Stand-in only: AudioSource.played lists the names of the clips started (Play and PlayOneShot) in order, for
// tests to read; Host.Reset clears it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AudioRolloffMode
	{
		Logarithmic,
		Linear
	}

	public class AudioSource : Behaviour, IEngineTick, IEngineComponent
	{
		public static readonly List<string> played = new List<string>();

		[NonSerialized] bool activated;
		[NonSerialized] bool playing;
		[NonSerialized] bool paused;
		[NonSerialized] float position;

		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		public float pitch = 1f;
		public bool playOnAwake = true;
		public float minDistance = 1f;
		public float maxDistance = 500f;
		public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;

		static AudioSource()
		{
			Host.OnReset += () => played.Clear();
		}

		public bool isPlaying
		{
			get { return playing && !paused; }
		}

		bool CanPlay()
		{
			if (isActiveAndEnabled) return true;
			Debug.LogWarning("Can not play a disabled audio source");
			return false;
		}

		public void Play()
		{
			if (clip == null || !CanPlay()) return;
			if (playing && paused)
			{
				paused = false;
				return;
			}
			playing = true;
			paused = false;
			position = 0f;
			played.Add(clip.name);
		}

		public void Stop()
		{
			playing = false;
			paused = false;
			position = 0f;
		}

		public void Pause()
		{
			if (playing) paused = true;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
			if (clip == null || !CanPlay()) return;
			played.Add(clip.name);
		}

		void IEngineTick.Tick()
		{
			if (!playing || paused) return;
			if (clip == null)
			{
				Stop();
				return;
			}
			position += Time.deltaTime * Math.Abs(pitch);
			if (position < clip.length) return;
			if (loop) position = clip.length > 0f ? position % clip.length : 0f;
			else Stop();
		}

		void IEngineComponent.OnActivated()
		{
			if (activated) return;
			activated = true;
			if (playOnAwake && clip != null && !playing) Play();
		}

		void IEngineComponent.OnDeactivated()
		{
			activated = false;
			Stop();
		}
	}
}
