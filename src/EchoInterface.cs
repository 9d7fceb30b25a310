/*
 * A single instance is made on first use of Instance and kept; each call reads the sharing setting
 * again, so turning it off stops the very next event.
 */
using System.Collections.Generic;
using PRIROZA;

//Analytics front: events and page views go to the Echo client, and none while the player has
//turned statistics sharing off.
public class EchoInterface {

	private static EchoInterface instance;

	public static EchoInterface Instance {
		get {
			if (instance == null) {
				instance = new EchoInterface();
			}
			return instance;
		}
	}

	public void LogCustomEvent(string counterName, string actionType, string actionName, Dictionary<string, object> labels = null) {
		if (!GC_Data.GetShareStatistics()) {
			return;
		}
		Dictionary<string, string> echoLabels = null;
		// Labels stay null when there is neither a counter name nor a label; counter_name goes in
		// first, so a label with that key replaces it. Example: counter "x" and labels {level: 3}
		// give {counter_name: "x", level: "3"}, and a null value becomes "".
		if (labels != null || !string.IsNullOrEmpty(counterName)) {
			echoLabels = new Dictionary<string, string>();
			if (!string.IsNullOrEmpty(counterName)) {
				echoLabels["counter_name"] = counterName;
			}
			if (labels != null) {
				foreach (KeyValuePair<string, object> label in labels) {
					echoLabels[label.Key] = label.Value == null ? "" : label.Value.ToString();
				}
			}
		}
		EchoClient.ReportCustomEvent(actionType, actionName, echoLabels);
	}

	public void LogPageView(string pageName) {
		if (!GC_Data.GetShareStatistics()) {
			return;
		}
		EchoClient.ViewEvent(pageName, null);
	}
}
