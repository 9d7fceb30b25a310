/*
 * Bridges Unity game code to Java methods on the Android activity that start an analytics client,
 * log view events and log custom events. Each public call first checks the runtime platform and
 * does nothing on any platform other than Android. It then fetches the current activity from
 * UnityPlayer and invokes a named Java method with string arguments. Label dictionaries are
 * flattened into a JSON object string, or passed as an empty string when null. EchoClientInit runs
 * at Awake: it starts the client first, then sends one view event and two custom events.
 */
using UnityEngine;
using System;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Net.NetworkInformation;

using iPhoneSettings = UnityEngine.iPhoneSettings;
using Application = UnityEngine.Application;

public class EchoClient {
	/// <summary>
	/// The five-string overload only works if the activity declares a startEchoClient method with
	/// five string parameters, because Call picks the Java method by its argument list.
	/// </summary>
	public static void StartEchoClient(string appName, string counterName, string mode, string comscore_site, string comscore_url)
	{
		if( Application.platform == RuntimePlatform.Android ){
			// The using blocks release the JNI references after each call, so every method looks
			// up UnityPlayer and the activity again instead of keeping them.
			using( AndroidJavaClass jc = new AndroidJavaClass( "com.unity3d.player.UnityPlayer") ) {
				using( AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>( "currentActivity" ) ) {
					jo.Call( "startEchoClient", appName, counterName, mode, comscore_site, comscore_url);
				}
			}
		}
	}

	public static void StartEchoClient(string appName, string counterName)
	{
		if( Application.platform == RuntimePlatform.Android ) {
			using( AndroidJavaClass jc = new AndroidJavaClass( "com.unity3d.player.UnityPlayer") ) {
				using( AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>( "currentActivity" ) ) {
					jo.Call( "startEchoClient", appName, counterName);
				}
			}
		}
	}

    /// <summary>
    /// Passes null labels, so the Java side receives an empty string in place of a JSON object.
    /// </summary>
    public static void ReportCustomEvent (string eventType, string eventName) {
        ReportCustomEvent(eventType, eventName, null);
    }

    /// <summary>
    /// Note the argument order sent to Java: eventName comes before eventType, the reverse of this
    /// method's parameter order.
    /// </summary>
    public static void ReportCustomEvent (string eventType, string eventName, Dictionary<string, string> labels)
	{
		if (Application.platform == RuntimePlatform.Android) {
			if (labels == null) {
				using (AndroidJavaClass jc = new AndroidJavaClass( "com.unity3d.player.UnityPlayer")) {
					using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>( "currentActivity")) {
						jo.Call( "sendCustomEvent", eventName, eventType, string.Empty);
					}
				}
			} else {
				// Each label pair becomes a string field of one JSON object; for example, labels
				// {game_start: main} become an object with the single field game_start set to
				// main, serialized by print().
				JSONObject jsonObject = new JSONObject (JSONObject.Type.OBJECT);
                if (labels != null) {
					foreach (KeyValuePair<string, string> entry in labels)
						jsonObject.AddField (entry.Key, entry.Value);
				}
				using (AndroidJavaClass jc = new AndroidJavaClass( "com.unity3d.player.UnityPlayer")) {
					using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>( "currentActivity")) {
						jo.Call( "sendCustomEvent", eventName, eventType, jsonObject.print());
					}
				}
			}
		}
	}

	/// <summary>
	/// Works like ReportCustomEvent. A null dictionary sends an empty string, but an empty
	/// dictionary sends a printed JSON object with no fields.
	/// </summary>
	public static void ViewEvent (string counterName, Dictionary<string, string> labels)
	{
		if (Application.platform == RuntimePlatform.Android) {
			if (labels == null) {
				using (AndroidJavaClass jc = new AndroidJavaClass( "com.unity3d.player.UnityPlayer")) {
					using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>( "currentActivity")) {
						jo.Call( "viewEvent", counterName, string.Empty);
					}
				}
			} else {
				JSONObject jsonObject = new JSONObject (JSONObject.Type.OBJECT);
				if (labels != null) {
					foreach (KeyValuePair<string, string> entry in labels)
						jsonObject.AddField (entry.Key, entry.Value);
				}
				using (AndroidJavaClass jc = new AndroidJavaClass( "com.unity3d.player.UnityPlayer")) {
					using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>( "currentActivity")) {
						jo.Call( "viewEvent", counterName, jsonObject.print());
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Invokes any activity method that takes three strings, passing them in the order name, type,
	/// json.
	/// </summary>
	private static void CallAndroidFunction (string my_function, string my_name, string my_type, string json)
	{
		using( AndroidJavaClass jc = new AndroidJavaClass( "com.unity3d.player.UnityPlayer") ) {
			using( AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>( "currentActivity" ) ) {
				jo.Call( my_function, my_name, my_type, json);
			}
		}
	}
}

public class EchoClientInit : MonoBehaviour
{
    /// <summary>
    /// Set in the Inspector; when true, Awake uses the five-argument start with debug server
    /// values.
    /// </summary>
    public bool useDebugServer;

    void Awake()
    {
        if (useDebugServer)
        {
            EchoClient.StartEchoClient("App Name", "appname.appstart.page", "1", "test", "http://log.example/echo?");
        }
        else
        {
            EchoClient.StartEchoClient("App Name", "appname.appstart.page");
        }

        // Null labels, so viewEvent receives an empty string as its second argument.
        EchoClient.ViewEvent("name", null);
        string my_type = "start";
        string my_name = "game";
        Dictionary<string, string> labels;
        labels = new Dictionary<string, string>{{"game_start", "main"}};
        EchoClient.ReportCustomEvent(my_type, my_name, labels);

        // Reads the device model and OS description and sends them as label values in the second
        // custom event.
        string deviceModel = SystemInfo.deviceModel;
        string deviceOs = SystemInfo.operatingSystem;

        string my_type2 = "select_message_back";
        string my_name2 = "game";
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add("device_hardware", deviceModel);
        dictionary.Add("device_software", deviceOs);
        EchoClient.ReportCustomEvent(my_type2, my_name2, dictionary);
    }
}
