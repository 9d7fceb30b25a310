// Stand-in for the Etcetera Android plugin: showWebView asks the Android activity (the engine stand-in's
// AndroidJavaObject, which records the call) to open its in-app web view. Nothing is shown.
using UnityEngine;

public static class EtceteraAndroid
{
	public static void showWebView(string url)
	{
		using (AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			player.GetStatic<AndroidJavaObject>("currentActivity").Call("showWebView", url);
		}
	}
}
