// Stand-in for the Unity engine: Time, simulated by the frame loop (Host) so runs are repeatable.
namespace UnityEngine
{
	public static class Time
	{
		internal static float frameDelta;
		internal static float currentTime;
		internal static float currentFixedTime;
		internal static float realTime;
		internal static float levelLoadTime;
		internal static int frames;
		internal static bool inFixedStep;
		static float scale = 1f;

		public static float fixedDeltaTime = 0.02f;

		public static float deltaTime
		{
			get { return inFixedStep ? fixedDeltaTime : frameDelta * scale; }
		}

		public static float unscaledDeltaTime
		{
			get { return frameDelta; }
		}

		public static float time
		{
			get { return inFixedStep ? currentFixedTime : currentTime; }
		}

		public static float fixedTime
		{
			get { return currentFixedTime; }
		}

		/// <summary>
		/// The host's simulated clock, not the wall clock that Unity reads.
		/// </summary>
		public static float realtimeSinceStartup
		{
			get { return realTime; }
		}

		public static float timeSinceLevelLoad
		{
			get { return currentTime - levelLoadTime; }
		}

		public static int frameCount
		{
			get { return frames; }
		}

		public static float timeScale
		{
			get { return scale; }
			set { scale = value < 0f ? 0f : value; }
		}

		internal static void Reset()
		{
			currentTime = currentFixedTime = realTime = levelLoadTime = 0f;
			frames = 0;
			scale = 1f;
			inFixedStep = false;
			fixedDeltaTime = 0.02f;
		}
	}
}
