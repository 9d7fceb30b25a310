// Stand-in for the Unity engine: Application. Levels load from the scenes the host registers (Host.RegisterScene);
// the platform comes from the setting UNITY_PLATFORM (default Android, the platform the game is written for).
// HasProLicense is a licence check and answers false.
using System;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		OSXWebPlayer = 3,
		WindowsWebPlayer = 5,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13
	}

	public enum ThreadPriority
	{
		Low = 0,
		BelowNormal = 1,
		Normal = 2
	}

	public static class Application
	{
		public static ThreadPriority backgroundLoadingPriority = ThreadPriority.Normal;
		public static int targetFrameRate = -1;

		public static RuntimePlatform platform
		{
			get
			{
				RuntimePlatform p;
				string setting = Environment.GetEnvironmentVariable("UNITY_PLATFORM");
				return !string.IsNullOrEmpty(setting) && Enum.TryParse(setting, true, out p) ? p : RuntimePlatform.Android;
			}
		}

		public static bool isEditor
		{
			get { return false; }
		}

		public static bool HasProLicense()
		{
			return false;
		}

		public static int loadedLevel
		{
			get { return Host.loadedLevel; }
		}

		public static string loadedLevelName
		{
			get { return Host.loadedLevelName; }
		}

		public static void LoadLevel(int index)
		{
			Host.RequestLoad(index, null, false, false);
		}

		public static void LoadLevel(string name)
		{
			Host.RequestLoad(Host.SceneIndex(name), name, false, false);
		}

		public static void LoadLevelAdditive(string name)
		{
			Host.RequestLoad(Host.SceneIndex(name), name, true, false);
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			return Host.RequestLoad(Host.SceneIndex(name), name, false, true);
		}

		public static bool CanStreamedLevelBeLoaded(int index)
		{
			return Host.HasScene(index);
		}

		public static bool CanStreamedLevelBeLoaded(string name)
		{
			return Host.SceneIndex(name) >= 0;
		}

		// Every registered level is fully there: nothing streams.
		public static float GetStreamProgressForLevel(string name)
		{
			return Host.SceneIndex(name) >= 0 ? 1f : 0f;
		}

		// Records and prints the URL; nothing is opened.
		public static void OpenURL(string url)
		{
			Host.OpenedURLs.Add(url);
			Console.WriteLine("[Application.OpenURL] " + url);
		}
	}

	public class AsyncOperation : YieldInstruction, IAwaitable
	{
		internal float progressValue;
		internal bool isDoneFlag;
		internal bool failed;

		public bool allowSceneActivation = true;

		public bool isDone
		{
			get { return isDoneFlag || failed; }
		}

		public float progress
		{
			get { return progressValue; }
		}

		bool IAwaitable.IsDone
		{
			get { return isDone; }
		}
	}
}
