// Stand-in for the Unity engine: ParticleSystem, as plain timing. No particle is made or drawn. Play runs the
// system (with its child systems) for its duration of scaled game time, then it stops unless it loops; a
// playOnAwake system starts when it is activated and every system stops when it is deactivated. Its renderer is
// the object's Renderer component, as for any component.
using System;

namespace UnityEngine
{
	public class ParticleSystem : Component, IEngineTick, IEngineComponent
	{
		[NonSerialized] bool activated;
		[NonSerialized] bool playing;
		[NonSerialized] float elapsed;

		public float duration = 5f;
		public bool loop = true;
		public bool playOnAwake = true;

		public bool isPlaying
		{
			get { return playing; }
		}

		public void Play(bool withChildren = true)
		{
			foreach (ParticleSystem system in Systems(withChildren))
			{
				if (system.playing) continue;
				system.playing = true;
				system.elapsed = 0f;
			}
		}

		public void Stop(bool withChildren = true)
		{
			foreach (ParticleSystem system in Systems(withChildren)) system.playing = false;
		}

		ParticleSystem[] Systems(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
		}

		void IEngineTick.Tick()
		{
			if (!playing) return;
			elapsed += Time.deltaTime;
			if (elapsed < duration) return;
			if (loop) elapsed = duration > 0f ? elapsed % duration : 0f;
			else playing = false;
		}

		void IEngineComponent.OnActivated()
		{
			if (activated) return;
			activated = true;
			if (playOnAwake) Play(false);
		}

		void IEngineComponent.OnDeactivated()
		{
			activated = false;
			playing = false;
		}
	}
}
