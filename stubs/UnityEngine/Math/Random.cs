// Stand-in for the Unity engine: UnityEngine.Random, the engine's random numbers. A System.Random inside;
// setting seed restarts it, so a run can be repeated.
using System;

namespace UnityEngine
{
	public static class Random
	{
		private static int s_Seed = Environment.TickCount;
		private static System.Random s_Random = new System.Random(s_Seed);

		public static int seed
		{
			get { return s_Seed; }
			set
			{
				s_Seed = value;
				s_Random = new System.Random(value);
			}
		}

		// 0..1, both ends included.
		public static float value
		{
			get { return (float)(s_Random.Next() / (double)(int.MaxValue - 1)); }
		}

		// min..max, both ends included.
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		// min..max-1: the maximum is excluded. When max <= min the answer is min (max == min) or lies in max+1..min.
		public static int Range(int min, int max)
		{
			if (min < max)
				return min + (int)(s_Random.NextDouble() * ((long)max - min));
			if (min == max)
				return min;
			return min - (int)(s_Random.NextDouble() * ((long)min - max));
		}
	}
}
