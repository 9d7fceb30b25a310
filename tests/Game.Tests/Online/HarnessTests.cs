/*
 * Exercises the GapiShell debug buttons, the G-key debug panel and GC_score's score sync against
 * the test server. Press clicks a button, steps three frames and returns only the log lines
 * written since the click, joined with "|". The tests compare those lines and the server's stored
 * data, both signed in and signed out.
 */
using System.Collections.Generic;
using System.Linq;
using PRIROZA;
using UnityEngine;
using Xunit;

public class HarnessTests : OnlineTest
{
	static string Press(string button)
	{
		// Counting the logs first lets Skip drop everything logged before this press.
		int before = Host.Logs.Count;
		GUI.Click(button);
		Host.Step(3);
		return string.Join("|", Host.Logs.Skip(before));
	}

	[Fact]
	public void EveryShellButtonRoundTripsThroughTheServer()
	{
		StartService();
		Host.Build(() => new GameObject("Shell").AddComponent<GapiShell>());
		Host.Step();
		Assert.Contains("User  () : Signed in? False. Authenticated? False.", Host.Logs);

		Assert.StartsWith("Checking if user is signed in...", Press("Check Sign-in"));
		VisitSignInPage();
		// Sign-in completes asynchronously after the sign-in page is visited, so the test waits up
		// to 5 s for the signed-in log line.
		Host.RunUntil(() => Host.Logs.Contains("User Test User (test-user-1) : Signed in? True. Authenticated? True."), 5);
		Assert.Equal("Checking if user is signed in...|User is signed in.", Press("Check Sign-in"));

		string unlockables = Press("Get Unlockables");
		Assert.StartsWith("Retrieving unlockables for stubgame...|Found 49 unlockable(s):\nDescription of achievement 52103\n", unlockables);
		Assert.Contains("\nDescription of achievement 52122\n", unlockables);

		string set = Press("Set Ach. Progress");
		float progress = server.Progress("52103").Value;
		Assert.Equal("Setting progress of 52103 to " + progress + "...|Success!", set);
		// The stored progress value is read back from the server rather than fixed, and is only
		// bounded to 1-98.
		Assert.InRange(progress, 1, 98);
		Assert.Contains("Found 49 achievement(s):\nDescription of achievement 52103 has a progress of " + progress + ". Is it unlocked? False\n", Press("Get Achievements"));

		Assert.Equal("Firing iStats event, a GET to stats.example in the Console signifies success.", Press("Send Statistics"));
		Assert.Contains("sa.games.example/games/test/s?action_name=complete&action_type=level&game_name=coding%20game&game_version=1.0&game_score=10&game_level=2", server.StatsRequests);

		string stored = Press("Set Data");
		string value = server.Data("private", "config")["private"];
		// Both reported strings are built from the stored private value, the second from its text
		// after index 10.
		Assert.Equal("Setting user data with '" + value + "' and 'bar " + value.Substring(10) + "'...|Success!", stored);
		Assert.Equal("Retrieving user data...|Data retrieved.\nFound private data containing '" + value + "' and 'bar " + value.Substring(10) + "'", Press("Get Data"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void SignedOut_TheShellsAchievementAndDataButtonsReportAnError()
	{
		StartService();
		Host.Build(() => new GameObject("Shell").AddComponent<GapiShell>());
		Host.Step();
		Assert.EndsWith("...|Error.", Press("Set Ach. Progress"));
		Assert.Equal("Retrieving user data...|Error.", Press("Get Data"));
		Assert.Null(server.Progress("52103"));
	}

	[Fact]
	public void KeyGTogglesTheDebugPanelWithTheStoredData()
	{
		StartService();
		GC_Data.SetCurrentLevelProgress(5);
		GC_Data.ReceivedMedalForLevel("Junction1", 2);
		UI2DSprite panel = null;
		Host.Build(() =>
		{
			panel = new GameObject("DebugPanel").AddComponent<UI2DSprite>();
			panel.alpha = 0;
			panel.gameObject.AddComponent<UI_GAPIDebugPanel>();
			new GameObject("Text").AddComponent<UILabel>().transform.parent = panel.transform;
		});
		// Each pass presses G and releases it on separate steps; the first pass shows the panel
		// (alpha 1) and the second hides it (alpha 0).
		foreach (float alpha in new[] { 1f, 0f })
		{
			Input.SetKey(KeyCode.G, true);
			Host.Step();
			Input.SetKey(KeyCode.G, false);
			Host.Step();
			Assert.Equal(alpha, panel.alpha);
		}
		Assert.Equal("currentLevelProgress :     5\nbestMedalFor_Junction1 :     2", panel.GetComponentInChildren<UILabel>().text);
	}

	[Fact]
	public void ScoresComeFromTheServerIntoPlayerPrefsAndGoBack()
	{
		server.SignIn();
		StartService();
		// The downloaded "note" is expected to stay out of PlayerPrefs, but it comes back with
		// "label" in the later upload.
		StoreOnServer("scores", "{\"best_Platformer1\":\"120\",\"best_Platformer2\":\"80\",\"note\":\"fast\"}");
		GC_score scores = new GC_score();
		scores.onlineInitialisation();
		Assert.Equal(GAPI_status.connecting, scores.status);
		Host.Step(2);
		Assert.Equal(GAPI_status.connected, scores.status);
		Assert.Equal(120, PlayerPrefs.GetInt("best_Platformer1"));
		Assert.Equal(80, PlayerPrefs.GetInt("best_Platformer2"));
		Assert.False(PlayerPrefs.HasKey("note"));

		// The reset clears the server, so the data checked afterwards can only have come from
		// uploadGAPIscores.
		server.Reset();
		server.SignIn();
		scores.uploadGAPIscores();
		Host.Step(2);
		Assert.Equal(new Dictionary<string, string> { { "best_Platformer1", "120" }, { "best_Platformer2", "80" }, { "note", "fast" }, { "label", "scores" } },
			server.Data("private", "scores"));
	}

	[Fact]
	public void SignedOut_ScoresStayLocal()
	{
		StartService();
		GC_score scores = new GC_score();
		scores.onlineInitialisation();
		scores.firstUpload();
		Host.Step(2);
		// Signed out, the status stays firstUpload and nothing is stored on the server.
		Assert.Equal(GAPI_status.firstUpload, scores.status);
		Assert.Null(server.Data("private", "scores"));
	}
}
