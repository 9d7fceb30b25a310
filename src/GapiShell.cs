/*
 * Test panel that draws buttons for sign-in, achievements, iStats and private data calls on the
 * EvreNex GAPI, and logs every result to the Unity console. Start builds all callback delegates
 * before it registers the sign-in listener, because the listener is given signInCallback. OnGUI
 * runs on every GUI event. Each helper draws its 150x30 button at the given position and, on the
 * frame that button is clicked, sends the request with the matching success handler and the shared
 * errorHandler. setData and getData both use the private "config" field, so a Get after a Set
 * should report the values just written.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GapiShell : MonoBehaviour {

	// Success handlers
	GAPI.GAPIAchievementsHandler getUnlockablesSuccessHandler;
	GAPI.GAPIAchievementsHandler getAchievementsSuccessHandler;
	GAPI.GAPIDataCompleteHandler getDataSuccessHandler;
	GAPI.GAPICompleteHandler signInCallback;
	GAPI.GAPICompleteHandler successHandler;

	// Error handler
	GAPI.GAPICompleteHandler errorHandler;

	/// <summary>
	/// createHandlers must run first; otherwise initAuthentication would register a null callback.
	/// </summary>
	void Start () {
		createHandlers();
		this.initAuthentication();
	}

	/// <summary>
	/// Buttons sit in columns at x 10, 170, 330 and 490, with rows 40 pixels apart, so the 30-pixel
	/// buttons leave a 10-pixel gap.
	/// </summary>
	void OnGUI() {
		this.checkSignIn(10, 10);
		this.getUnlockables(170, 10);
		this.setAchievement(170, 50);
		this.getAchievements(170, 90);
		this.fireIstatsEvent(330, 10);
		this.setData(490, 10);
		this.getData(490, 50);
	}

	void createHandlers() {

		this.signInCallback = delegate() {
			// Called once the sign-in process has finished. Regardless of whether successful or not.
			this.displayUserInfo(GAPI.EvreNex.userDetails.GetUserId(),
			                     GAPI.EvreNex.userDetails.GetDisplayName(),
			                     GAPI.EvreNex.userDetails.IsUserSignedIn(),
			                     GAPI.EvreNex.userDetails.IsUserAuth());
		};

		this.getDataSuccessHandler = delegate(Dictionary<string, object> data ) {
			string summary = "Data retrieved.\n";
			// Both keys come from the dictionary written by setData; if either is missing, the
			// summary says so and neither value is read.
			if (data.ContainsKey("private") && data.ContainsKey("foo")){
				string privStr = (string)data["private"];
				string fooStr = (string)data["foo"];
				summary += "Found private data containing '" + privStr + "' and '" + fooStr + "'";
			}else{
				summary += "Did not find expected data.";
			}

			this.logMsg(summary);
		};

		// The handler type passes the list as object, so it is cast to the concrete list type
		// before it is counted.
		this.getUnlockablesSuccessHandler = delegate(object list) {
			List<GAPI.Unlockable> unlockables = (List<GAPI.Unlockable>)list;
			string summary = "Found " + unlockables.Count + " unlockable(s):\n";
			foreach (GAPI.Unlockable unlockable in unlockables) {
				summary += unlockable.description + "\n";
			}
			this.logMsg(summary);
		};

		this.getAchievementsSuccessHandler = delegate(object list) {
			List<GAPI.Achievement> achievements = (List<GAPI.Achievement>)list;
			string summary = "Found " + achievements.Count + " achievement(s):\n";
			foreach (GAPI.Achievement ach in achievements) {
				summary += ach.description + " has a progress of " + ach.progress + ". Is it unlocked? " + ach.unlocked + "\n";
			}
			this.logMsg(summary);
		};

		this.successHandler = delegate() {
			this.logMsg("Success!");
		};

		this.errorHandler = delegate() {
			this.logMsg("Error.");
		};
	}

	void initAuthentication() {
		GAPI.EvreNex.userDetails.InitSignInListener(this.signInCallback);
	}

	void checkSignIn(int x, int y) {
		if (GUI.Button(new Rect(x, y, 150, 30), "Check Sign-in")) {
			this.logMsg("Checking if user is signed in...");
			bool isSignedIn = GAPI.EvreNex.userDetails.IsUserSignedIn();
			if (!isSignedIn) {
				// Only a user who is not signed in is redirected; the result arrives later through
				// signInCallback.
				GAPI.EvreNex.userDetails.RedirectToIdentitySignin();
			}else{
				this.logMsg("User is signed in.");
			}
		}
	}
	
	void getUnlockables(int x, int y) {
		if (GUI.Button(new Rect(x, y, 150, 30), "Get Unlockables")) {
			this.logMsg("Retrieving unlockables for " + GAPI.EvreNex.service.name + "...");
			GAPI.EvreNex.achievements.GetUnlockables(this.getUnlockablesSuccessHandler, this.errorHandler);
		}
	}
	
	void setAchievement(int x, int y) {
		if (GUI.Button(new Rect(x, y, 150, 30), "Set Ach. Progress")) {
			string achName = "52103";
			// With int arguments, Random.Range excludes the upper bound, so progress is a whole
			// number from 1 to 98 held in a float.
			float progress = UnityEngine.Random.Range(1, 99);
			this.logMsg("Setting progress of " + achName + " to " + progress.ToString() + "...");
			GAPI.EvreNex.achievements.SetAchievement(this.successHandler, this.errorHandler, achName, progress, false);
		}
	}
	
	void getAchievements(int x, int y) {
		if (GUI.Button(new Rect(x, y, 150, 30), "Get Achievements")) {
			this.logMsg("Retrieving achievements...");
			GAPI.EvreNex.achievements.GetAchievements(this.getAchievementsSuccessHandler, this.errorHandler, string.Empty);
		}
	}

	void fireIstatsEvent(int x, int y){
		if (GUI.Button(new Rect(x, y, 150, 30), "Send Statistics")) {
			this.logMsg("Firing iStats event, a GET to stats.example in the Console signifies success.");
			Dictionary<string,object> dic = new Dictionary<string,object>();
			dic.Add("game_score","10");
			dic.Add("game_level","2");
			// Score and level are sent as strings inside the event's value dictionary.
			GAPI.EvreNex.iStats.ActionEvent("complete", "level", dic);
		}
	}

	void getData(int x, int y) {
		if (GUI.Button(new Rect(x, y, 150, 30), "Get Data")) {
			this.logMsg("Retrieving user data...");
			// getData will get all your fields.
			// If a field name is not specified, getData will just fetch your 'private' & 'public' fields.
			GAPI.EvreNex.dataModule.GetData(this.getDataSuccessHandler, this.errorHandler, "private","config");
		}
	}

	void setData(int x, int y) {
		if (GUI.Button(new Rect(x, y, 150, 30), "Set Data")) {
			// The same random value tags both entries. For example, 42 gives "priv_data 42" and
			// "bar 42", so a later Get can be matched to this Set.
			float rand = UnityEngine.Random.Range(1, 99);
			// setDataDictionary & dataDictionary are only required if you wish to use more than just the private & public fields.
			Dictionary<string, object> dataDictionary = new Dictionary<string, object> {
				{ "private", "priv_data " + rand },
				{ "foo", "bar " + rand }
			};
			this.logMsg("Setting user data with '" + dataDictionary["private"] + "' and '" + dataDictionary["foo"] + "'...");
			GAPI.EvreNex.dataModule.SetData(this.successHandler, this.errorHandler, "private", "config", dataDictionary);
		}
	}

	void displayUserInfo(string id, string name, bool signedIn, bool isAuth) {
		this.logMsg("User " + name + " (" + id + ") : Signed in? " + signedIn + ". Authenticated? " + isAuth + ".");
	}


	void logMsg(string msg) {
		Debug.Log(msg);
	}
}
