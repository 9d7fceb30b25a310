// Stand-in for the Unity engine: AnimationCurve, a curve through keyframes. Evaluate interpolates between the two
// keys around the time with a cubic Hermite spline built from their values and tangents (an infinite tangent
// holds the earlier value); before the first key and after the last it holds their values.
using System;

namespace UnityEngine
{
	public class AnimationCurve
	{
		Keyframe[] keyArray;

		public AnimationCurve()
		{
			keyArray = new Keyframe[0];
		}

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}

		// A copy of the keys, in time order.
		public Keyframe[] keys
		{
			get { return (Keyframe[])keyArray.Clone(); }
			set
			{
				keyArray = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
				Array.Sort(keyArray, (a, b) => a.time.CompareTo(b.time));
			}
		}

		public float Evaluate(float time)
		{
			int count = keyArray.Length;
			if (count == 0) return 0f;
			if (time <= keyArray[0].time) return keyArray[0].value;
			if (time >= keyArray[count - 1].time) return keyArray[count - 1].value;
			int i = 1;
			while (keyArray[i].time < time) i++;
			Keyframe k0 = keyArray[i - 1], k1 = keyArray[i];
			float span = k1.time - k0.time;
			if (span <= 0f) return k1.value;
			if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
			float t = (time - k0.time) / span;
			float t2 = t * t, t3 = t2 * t;
			float h00 = 2f * t3 - 3f * t2 + 1f;
			float h10 = t3 - 2f * t2 + t;
			float h01 = -2f * t3 + 3f * t2;
			float h11 = t3 - t2;
			return h00 * k0.value + h10 * span * k0.outTangent + h01 * k1.value + h11 * span * k1.inTangent;
		}
	}
}
