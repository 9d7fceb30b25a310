// Stand-in for the Unity engine: Debug. Lines go to the console and to Host.Logs; errors and exceptions also to
// Host.Errors.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static bool isDebugBuild
		{
			get { return true; }
		}

		static void Write(string kind, object message, bool error)
		{
			string line = (kind.Length > 0 ? kind + ": " : "") + (message == null ? "Null" : message.ToString());
			Host.Logs.Add(line);
			if (error) Host.Errors.Add(line);
			if (Host.echoLog) Console.WriteLine(line);
		}

		public static void Log(object message) { Write("", message, false); }
		public static void LogWarning(object message) { Write("Warning", message, false); }
		public static void LogError(object message) { Write("Error", message, true); }
		public static void LogException(Exception exception) { Write("Exception", exception, true); }
	}

	public static class StackTraceUtility
	{
		public static string ExtractStackTrace()
		{
			return Environment.StackTrace;
		}
	}
}
