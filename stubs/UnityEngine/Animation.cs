// Stand-in for the Unity engine: the legacy Animation component, as plain timing. Nothing is sampled or moved.
// It holds placeholder clips (AddClip, or clip, the default one) and one AnimationState per clip. The engine
// advances each playing state by Time.deltaTime * speed every frame. A state stops when it passes its clip's end
// (its start when the speed is negative), unless its wrap mode loops (Loop, PingPong) or holds (ClampForever).
// Play starts a state from where it stands (0 after it stopped) and stops the others; it does not rewind a
// playing one. A name the component has no clip for gets a placeholder clip of 1 s. Nothing plays on its own.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour, IEnumerable, IEngineTick
	{
		List<AnimationClip> clipList = new List<AnimationClip>();
		List<string> clipNames = new List<string>();
		[NonSerialized] List<AnimationState> states = new List<AnimationState>();

		// The clip Play() plays.
		public AnimationClip clip;
		// The wrap mode of states whose own and whose clip's are Default (Default itself plays once).
		public WrapMode wrapMode = WrapMode.Default;

		public void AddClip(AnimationClip clip, string newName)
		{
			clipList.Add(clip);
			clipNames.Add(newName);
		}

		List<AnimationState> States()
		{
			for (int i = 0; i < clipList.Count; i++)
			{
				if (Find(clipNames[i]) == null) states.Add(new AnimationState(clipNames[i], clipList[i]));
			}
			if (clip != null && !states.Exists(s => s.clip == clip)) states.Add(new AnimationState(clip.name, clip));
			return states;
		}

		AnimationState Find(string name)
		{
			return states.Find(s => s.name == name);
		}

		public AnimationState this[string name]
		{
			get
			{
				AnimationState state = States().Find(s => s.name == name);
				if (state == null)
				{
					state = new AnimationState(name, new AnimationClip(name, 1f));
					states.Add(state);
				}
				return state;
			}
		}

		public bool isPlaying
		{
			get { return States().Exists(s => s.enabled); }
		}

		public bool IsPlaying(string name)
		{
			AnimationState state = States().Find(s => s.name == name);
			return state != null && state.enabled;
		}

		// Plays the default clip (the first one when none is set).
		public bool Play()
		{
			List<AnimationState> all = States();
			AnimationState state = clip != null ? all.Find(s => s.clip == clip) : all.Count > 0 ? all[0] : null;
			if (state == null) return false;
			PlayState(state);
			return true;
		}

		public bool Play(string animation)
		{
			PlayState(this[animation]);
			return true;
		}

		void PlayState(AnimationState state)
		{
			foreach (AnimationState other in states)
			{
				if (other != state) StopState(other);
			}
			state.enabled = true;
		}

		static void StopState(AnimationState state)
		{
			state.enabled = false;
			state.time = 0f;
		}

		public IEnumerator GetEnumerator()
		{
			return States().ToArray().GetEnumerator();
		}

		WrapMode ModeOf(AnimationState state)
		{
			if (state.wrapMode != WrapMode.Default) return state.wrapMode;
			if (state.clip != null && state.clip.wrapMode != WrapMode.Default) return state.clip.wrapMode;
			return wrapMode;
		}

		void IEngineTick.Tick()
		{
			foreach (AnimationState state in states.ToArray())
			{
				if (!state.enabled) continue;
				state.time += Time.deltaTime * state.speed;
				bool ended = state.speed >= 0f ? state.time >= state.length : state.time <= 0f;
				if (!ended) continue;
				WrapMode mode = ModeOf(state);
				if (mode == WrapMode.Loop || mode == WrapMode.PingPong) continue;
				if (mode == WrapMode.ClampForever) state.time = Mathf.Clamp(state.time, 0f, state.length);
				else StopState(state);
			}
		}
	}
}
