// Stand-in for SmoothMoves (2D bone animation): BoneAnimation, the component that plays a character's bone
// clips. It only keeps time: the playing state of each layer advances by Time.deltaTime * speed in Update; a
// looping state wraps round, a non-looping one stops when it reaches its length and goes back to time 0 (as
// once-wrapped clips do). User triggers call the registered delegates when the time passes them. Play and
// CrossFade start a clip at once (no blending) from its current time and stop the others of its layer,
// rewinding them. Nothing is drawn and no bone moves: the mesh colour is dropped, bone colours and material
// swaps are only stored, and bones are plain child transforms (one the rig lacks is made at the origin when
// asked for).
// Stand-in only (a test sets them, on a prefab too, as Instantiate keeps them): AddClip(name, length, loop,
// layer) gives a clip its length in seconds, looping and layer (a clip that is not added plays as a 1 s clip
// on layer 0 that does not loop); AddUserTrigger(clip, time) puts a user trigger at a time in a clip.
// GetBoneColor and GetSwappedMaterial read back what the code set.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SmoothMoves
{
	public class BoneAnimation : MonoBehaviour
	{
		[SerializeField] List<AnimationStateSM> m_States = new List<AnimationStateSM>();

		public bool updateColors;

		Action<UserTriggerEvent> m_UserTriggerDelegates;
		readonly Dictionary<string, Color> m_BoneColors = new Dictionary<string, Color>();
		readonly Dictionary<Material, Material> m_MaterialSwaps = new Dictionary<Material, Material>();

		public AnimationStateSM this[string name]
		{
			get { return GetState(name); }
		}

		public void AddClip(string name, float length, bool loop, int layer = 0)
		{
			AnimationStateSM state = GetState(name);
			state.length = length;
			state.loop = loop;
			state.layer = layer;
		}

		public void AddUserTrigger(string clip, float time)
		{
			List<float> times = GetState(clip).userTriggerTimes;
			int i = 0;
			while (i < times.Count && times[i] <= time) i++;
			times.Insert(i, time);
		}

		public void Play(string name)
		{
			AnimationStateSM state = GetState(name);
			foreach (AnimationStateSM other in m_States)
			{
				if (other != state && other.layer == state.layer && other.playing)
				{
					other.playing = false;
					other.time = 0f;
				}
			}
			state.playing = true;
		}

		public void CrossFade(string name)
		{
			Play(name);
		}

		public void RegisterUserTriggerDelegate(Action<UserTriggerEvent> userTriggerDelegate)
		{
			m_UserTriggerDelegates += userTriggerDelegate;
		}

		public void UnregisterUserTriggerDelegate(Action<UserTriggerEvent> userTriggerDelegate)
		{
			m_UserTriggerDelegates -= userTriggerDelegate;
		}

		public void SetMeshColor(Color color)
		{
		}

		// The blend weight is not applied; the colour is stored as given.
		public void SetBoneColor(string boneName, Color color, float blendWeight)
		{
			m_BoneColors[boneName] = color;
		}

		public Color GetBoneColor(string boneName)
		{
			Color color;
			return m_BoneColors.TryGetValue(boneName, out color) ? color : Color.white;
		}

		// The bone is the first transform below this one named like it; a bone the rig does not have is made
		// as a child at this object's origin, so callers that aim or fire from it have one.
		public Transform GetBoneTransform(string boneName)
		{
			Transform bone = FindBone(transform, boneName);
			if (bone == null)
			{
				bone = new GameObject(boneName).transform;
				bone.SetParent(transform, false);
			}
			return bone;
		}

		public void SwapMaterial(Material oldMaterial, Material newMaterial)
		{
			m_MaterialSwaps[oldMaterial] = newMaterial;
		}

		public Material GetSwappedMaterial(Material material)
		{
			Material swapped;
			return m_MaterialSwaps.TryGetValue(material, out swapped) ? swapped : material;
		}

		void Update()
		{
			foreach (AnimationStateSM state in m_States.ToArray())
			{
				if (state.playing) Advance(state, Time.deltaTime * state.speed);
			}
		}

		void Advance(AnimationStateSM state, float step)
		{
			if (step <= 0f) return;
			if (state.length <= 0f)
			{
				if (!state.loop) Stop(state);
				return;
			}
			float from = state.time;
			while (state.playing)
			{
				float to = from + step;
				if (to < state.length)
				{
					state.time = to;
					FireUserTriggers(state, from, to, false);
					return;
				}
				state.time = state.length;
				FireUserTriggers(state, from, state.length, !state.loop);
				if (!state.playing || state.time != state.length) return;
				if (!state.loop)
				{
					Stop(state);
					return;
				}
				step = to - state.length;
				from = 0f;
				state.time = 0f;
				if (step <= 0f) return;
			}
		}

		// Fires the triggers in [from, to), or [from, to] at the end of a clip that does not loop; stops when a
		// delegate plays another clip or moves the time.
		void FireUserTriggers(AnimationStateSM state, float from, float to, bool includeEnd)
		{
			float time = state.time;
			foreach (float t in state.userTriggerTimes.ToArray())
			{
				if (t < from || t > to || (t == to && !includeEnd)) continue;
				if (m_UserTriggerDelegates != null) m_UserTriggerDelegates(new UserTriggerEvent());
				if (!state.playing || state.time != time) return;
			}
		}

		void Stop(AnimationStateSM state)
		{
			state.playing = false;
			state.time = 0f;
		}

		AnimationStateSM GetState(string name)
		{
			foreach (AnimationStateSM state in m_States)
			{
				if (state.clipName == name) return state;
			}
			AnimationStateSM added = new AnimationStateSM();
			added.clipName = name;
			m_States.Add(added);
			return added;
		}

		static Transform FindBone(Transform parent, string boneName)
		{
			for (int i = 0; i < parent.childCount; i++)
			{
				Transform child = parent.GetChild(i);
				if (child.name == boneName) return child;
				Transform found = FindBone(child, boneName);
				if (found != null) return found;
			}
			return null;
		}
	}
}
