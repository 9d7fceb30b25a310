// Stand-in for the Google Play expansion-file (OBB) downloader plugin. There is no store: the expansion folder is
// the one named by the setting UNITY_OBB_DIR (empty: no external storage, GetExpansionFilePath answers null); the
// main OBB is dir/main.<version>.<package>.obb (version from UNITY_OBB_VERSION, default 1; package from
// AndroidJavaObject.packageName). FetchOBB counts the call and "downloads" by copying the file named by
// UNITY_OBB_DOWNLOAD into the folder as the main OBB, when that file exists; otherwise nothing comes.
// Stand-in only: the settings as the fields obbDir, obbVersion and obbDownload (tests may change them) and
// fetchCount (Host.Reset sets it back to 0).
using System;
using System.IO;
using UnityEngine;

public static class GooglePlayDownloader
{
	public static string obbDir = Environment.GetEnvironmentVariable("UNITY_OBB_DIR");
	public static string obbVersion = Setting("UNITY_OBB_VERSION", "1");
	public static string obbDownload = Environment.GetEnvironmentVariable("UNITY_OBB_DOWNLOAD");
	public static int fetchCount;

	static GooglePlayDownloader()
	{
		Host.OnReset += () => fetchCount = 0;
	}

	static string Setting(string name, string fallback)
	{
		string value = Environment.GetEnvironmentVariable(name);
		return string.IsNullOrEmpty(value) ? fallback : value;
	}

	static string MainOBBName()
	{
		return "main." + obbVersion + "." + AndroidJavaObject.packageName + ".obb";
	}

	public static bool RunningOnAndroid()
	{
		return Application.platform == RuntimePlatform.Android;
	}

	public static string GetExpansionFilePath()
	{
		return string.IsNullOrEmpty(obbDir) ? null : obbDir;
	}

	public static string GetMainOBBPath(string expansionFilePath)
	{
		if (string.IsNullOrEmpty(expansionFilePath)) return null;
		string main = Path.Combine(expansionFilePath, MainOBBName());
		return File.Exists(main) ? main : null;
	}

	public static void FetchOBB()
	{
		fetchCount++;
		string dir = GetExpansionFilePath();
		if (dir == null || string.IsNullOrEmpty(obbDownload) || !File.Exists(obbDownload)) return;
		Directory.CreateDirectory(dir);
		File.Copy(obbDownload, Path.Combine(dir, MainOBBName()), true);
	}
}
