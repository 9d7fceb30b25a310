// Stand-in for SmoothMoves (2D bone animation): AnimationStateSM, the play state of one clip of a
// BoneAnimation. It holds the clip's timing only (time, speed, normalizedTime = time / length); no bone
// moves. BoneAnimation advances it and fires its user triggers. The clip settings (name, length, looping,
// layer, trigger times) are kept through Instantiate; time, speed and the playing flag are not.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SmoothMoves
{
	[Serializable]
	public class AnimationStateSM
	{
		[SerializeField] internal string clipName;
		[SerializeField] internal float length = 1f;
		[SerializeField] internal bool loop;
		[SerializeField] internal int layer;
		[SerializeField] internal List<float> userTriggerTimes = new List<float>();

		internal bool playing;
		float stateTime;
		float stateSpeed = 1f;

		public float time
		{
			get { return stateTime; }
			set { stateTime = value; }
		}

		public float normalizedTime
		{
			get { return length > 0f ? stateTime / length : 0f; }
			set { stateTime = value * length; }
		}

		public float speed
		{
			get { return stateSpeed; }
			set { stateSpeed = value; }
		}
	}
}
