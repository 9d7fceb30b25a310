// Stand-in for the Unity engine: Screen and SystemInfo of the simulated device (a 1024x768 Android tablet).
namespace UnityEngine
{
	public static class Screen
	{
		public static int width = 1024;
		public static int height = 768;
	}

	public static class SystemInfo
	{
		public static string deviceModel
		{
			get { return "Stand-in device"; }
		}

		public static string operatingSystem
		{
			get { return Application.platform == RuntimePlatform.Android ? "Android OS (stand-in)" : "Linux (stand-in)"; }
		}
	}

	// Unity 4's iOS settings class: only named by an alias in the scripts.
	public static class iPhoneSettings
	{
	}
}
