using UnityEngine;
using System.Collections.Generic;

//Purpose of function: to log events that have occurred in the game with various given parameters
public class StatLogger : MonoBehaviour {

    public static void LogEvent(string action_name, string action_type, Dictionary<string, object> additionalParams) {
        // The first argument to LogCustomEvent is always empty here; action_type and action_name
        // are passed in swapped order relative to this method's own parameters.
        EchoInterface.Instance.LogCustomEvent("", action_type, action_name, additionalParams);
    }
    public static void LogEvent(string action_name, string action_type, string label1, string value1) {
        // The single-pair overloads build the dictionary so callers can log up to three string
        // labels without allocating one themselves; a duplicate label throws on construction.
        LogEvent(action_name, action_type, new Dictionary<string, object>() { { label1, value1 } });
    }
	public static void LogEvent(string action_name, string action_type, string label1, string value1, string label2, string value2)
	{
		LogEvent(action_name, action_type, new Dictionary<string, object>() { { label1, value1 }, { label2, value2 } });
	}
    public static void LogEvent(string action_name, string action_type, string label1, string value1, string label2, string value2, string label3, string value3) {
        LogEvent(action_name, action_type, new Dictionary<string, object>() { { label1, value1 }, { label2, value2 }, { label3, value3 } });
    }

    //Purpose of function: to log the amount of time a session of the game has been played for; 
    //used as a metric for how long players are interacting with the game
    public static void LogGameSessionTime(float timeForSectionInSeconds, string sectionName) {
        //Total Play time across all sections is stored in player prefs, so we can track overall interaction with the game
        int totalPlayTime = PlayerPrefs.GetInt("TotalPlayTime", 0);
        // Fractions of a second are truncated on every call, so 0.9 s sessions add nothing to the
        // running total.
        totalPlayTime += (int)timeForSectionInSeconds;
        PlayerPrefs.SetInt("TotalPlayTime", totalPlayTime);
        //Log the event of how long the player has played this particular part of the game for, as well as their overall game time
        EchoInterface.Instance.LogCustomEvent("", totalPlayTime.ToString(), "game_session_time", new Dictionary<string, object>() { { "game_section", sectionName }, { "game_section_time", ((int)timeForSectionInSeconds).ToString() } });
    }
}
