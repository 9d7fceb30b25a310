// Stand-in for the Unity engine: AndroidJavaObject, a handle on a Java object of the Android player. There is no
// Java here: the stand-in plays the game's activity (UnityPlayer.currentActivity) and its package manager. The
// activity answers getPackageName (setting UNITY_ANDROID_PACKAGE, default com.example.codinggame) and
// getPackageManager, whose getInstallerPackageName(package) answers the setting UNITY_ANDROID_INSTALLER (default
// com.android.vending; set but empty: no installer, null). Every other call is recorded as "method(arg1, arg2)",
// printed to the console and answers the default value of its type.
// Stand-in only: AndroidJavaObject.calls (the recorded calls, in order; Host.Reset clears it) and the settings as
// the fields packageName and installerPackage, which tests may change.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		const string PlayerClass = "com.unity3d.player.UnityPlayer";
		const string ActivityClass = "android.app.Activity";
		const string PackageManagerClass = "android.content.pm.PackageManager";

		public static readonly List<string> calls = new List<string>();
		public static string packageName = Setting("UNITY_ANDROID_PACKAGE", "com.example.codinggame");
		public static string installerPackage = Setting("UNITY_ANDROID_INSTALLER", "com.android.vending");

		readonly string className;

		static AndroidJavaObject()
		{
			Host.OnReset += () => calls.Clear();
		}

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
		}

		static string Setting(string name, string fallback)
		{
			string value = Environment.GetEnvironmentVariable(name);
			if (value == null) return fallback;
			return value.Length > 0 ? value : null;
		}

		public T GetStatic<T>(string fieldName)
		{
			object value = null;
			if (className == PlayerClass && fieldName == "currentActivity") value = new AndroidJavaObject(ActivityClass);
			return value is T ? (T)value : default(T);
		}

		public void Call(string methodName, params object[] args)
		{
			Answer(methodName, args);
		}

		public T Call<T>(string methodName, params object[] args)
		{
			object value = Answer(methodName, args);
			return value is T ? (T)value : default(T);
		}

		object Answer(string methodName, object[] args)
		{
			if (className == ActivityClass && methodName == "getPackageName") return packageName;
			if (className == ActivityClass && methodName == "getPackageManager") return new AndroidJavaObject(PackageManagerClass);
			if (className == PackageManagerClass && methodName == "getInstallerPackageName") return installerPackage;
			List<string> shown = new List<string>();
			foreach (object arg in args ?? new object[0]) shown.Add(arg == null ? "null" : arg.ToString());
			string call = methodName + "(" + string.Join(", ", shown) + ")";
			calls.Add(call);
			Console.WriteLine("[Android] " + call);
			return null;
		}

		public void Dispose()
		{
		}
	}
}
