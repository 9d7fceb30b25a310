// Stand-in for the Unity engine: AnimationState, the playback of one clip in an Animation component: its time,
// speed and wrap mode. Its Animation advances it every frame; nothing is sampled.
namespace UnityEngine
{
	public sealed class AnimationState
	{
		readonly string stateName;
		readonly AnimationClip stateClip;

		public float speed = 1f;
		public float time;
		public WrapMode wrapMode = WrapMode.Default;
		// Whether the state is playing.
		public bool enabled;

		internal AnimationState(string name, AnimationClip clip)
		{
			stateName = name;
			stateClip = clip;
		}

		public string name
		{
			get { return stateName; }
		}

		public AnimationClip clip
		{
			get { return stateClip; }
		}

		public float length
		{
			get { return stateClip == null ? 0f : stateClip.length; }
		}
	}
}
