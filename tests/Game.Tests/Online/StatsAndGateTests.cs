using System.Collections.Generic;
using System.Linq;
using AnimationOrTween;
using PRIROZA;
using SHH_GAPI;
using UnityEngine;
using Xunit;

public class StatsAndGateTests : OnlineTest
{
	UI_AgeGateScreen gate;
	TweenAlpha blocker;
	GameObject contact, moreGames, rate, cancel;

	// What reached the activity after the service's start (which logs the Key_finder unlock).
	static string[] Sent()
	{
		return AndroidJavaObject.calls.Where(c => !c.Contains("game_achievement")).ToArray();
	}

	[Fact]
	public void EventsReachTheActivity_TheToggleStopsThem_AndIStatsReachesTheServer()
	{
		StartService();
		GameObject toggle = null, pageButton = null;
		Host.Build(() =>
		{
			toggle = new GameObject("ShareStatistics");
			toggle.AddComponent<UIToggle>();
			toggle.AddComponent<UI_StatsToggle>();
			pageButton = new GameObject("SettingsButton");
			pageButton.AddComponent<StatPageViewButton>().pageName = "settings";
		});
		Host.Step();
		// The toggle comes up on, from the default sharing setting.
		Assert.True(toggle.GetComponent<UIToggle>().value);
		UICamera.Click(pageButton);
		StatLogger.LogEvent("game_click", "settings", "game_referring_page", "main");
		// The logged values are truncated to whole seconds. The event value is the running total:
		// 12, then 12 + 30 = 42. TotalPlayTime still counts the unsent 5 s: 12 + 30 + 5 = 47.
		StatLogger.LogGameSessionTime(12.7f, "Platformer1");
		StatLogger.LogGameSessionTime(30.2f, "Platformer2");
		// Switching off logs one app_share_stats "off" event, the last one sent, and saves
		// shareStatistics:0.
		UICamera.Click(toggle);
		// The same page click and event after the toggle is switched off must not reach the
		// activity.
		UICamera.Click(pageButton);
		StatLogger.LogEvent("game_click", "settings", "game_referring_page", "main");
		StatLogger.LogGameSessionTime(5f, "Platformer3");
		Assert.Equal(new[]
		{
			"viewEvent(settings, )",
			"sendCustomEvent(game_click, settings, {\"game_referring_page\":\"main\"})",
			"sendCustomEvent(game_session_time, 12, {\"game_section\":\"Platformer1\",\"game_section_time\":\"12\"})",
			"sendCustomEvent(game_session_time, 42, {\"game_section\":\"Platformer2\",\"game_section_time\":\"30\"})",
			"sendCustomEvent(app_share_stats, off, {\"counter_name\":\"statistics\"})",
		}, Sent());
		Assert.Equal(47, PlayerPrefs.GetInt("TotalPlayTime"));
		Assert.Equal("shareStatistics:0", PlayerPrefs.GetString("dataDictionary"));

		UICamera.Click(toggle);
		Assert.Equal("sendCustomEvent(app_share_stats, on, {\"counter_name\":\"statistics\"})", Sent().Last());
		Assert.True(GC_Data.GetShareStatistics());

		// The game name and version come from BuildService's settings, with the space encoded as
		// %20; the request has reached the server after two frames.
		GC_iStats.sendiStats("complete", "level", "game_level", "2");
		Host.Step(2);
		Assert.Equal(new[] { "sa.games.example/games/test/s?action_name=complete&action_type=level&game_name=coding%20game&game_version=1.0&game_level=2" },
			server.StatsRequests);
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData(false, "startEchoClient(App Name, appname.appstart.page)")]
	[InlineData(true, "startEchoClient(App Name, appname.appstart.page, 1, test, http://log.example/echo?)")]
	public void EchoClientInit_StartsTheClientAndSendsTheStartEvents(bool debugServer, string start)
	{
		// With useDebugServer the start call carries three more arguments; the three start events
		// follow it in order.
		Host.Build(() => new GameObject("Echo").AddComponent<EchoClientInit>().useDebugServer = debugServer);
		Assert.Equal(new[]
		{
			start,
			"viewEvent(name, )",
			"sendCustomEvent(game, start, {\"game_start\":\"main\"})",
			"sendCustomEvent(game, select_message_back, {\"device_hardware\":\"" + SystemInfo.deviceModel + "\",\"device_software\":\"" + SystemInfo.operatingSystem + "\"})",
		}, AndroidJavaObject.calls);
	}

	// The menu's link buttons, the gate (kept active off-screen, as it only hears the show messages while enabled)
	// with its cancel button, and the blocker behind it.
	void BuildGate()
	{
		StartService();
		Host.Build(() =>
		{
			gate = new GameObject("AgeGate").AddComponent<UI_AgeGateScreen>();
			gate.gameObject.AddComponent<TweenPosition>().enabled = false;
			gate.instructions = new GameObject("Instructions").AddComponent<UILabel>();
			blocker = new GameObject("Blocker").AddComponent<TweenAlpha>();
			blocker.enabled = false;
			blocker.gameObject.AddComponent<UI_BlockerPanel>();
			cancel = new GameObject("Cancel");
			cancel.AddComponent<UIButton>().onClick.Add(new EventDelegate(gate, "UserCancelled"));
			(contact = new GameObject("Contact")).AddComponent<UI_ContactButton>();
			(moreGames = new GameObject("MoreGames")).AddComponent<UI_MoreGamesButton>();
			(rate = new GameObject("Rate")).AddComponent<UI_RateThisAppButton>();
		});
		Host.Step();
	}

	static Touch Finger(int id, TouchPhase phase, float x, float y)
	{
		return new Touch { fingerId = id, phase = phase, position = new Vector2(x, y) };
	}

	// Fingers down, then moved up by `distance`, then lifted.
	static void Swipe(int fingers, float distance)
	{
		foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Moved, TouchPhase.Ended })
		{
			// Began is at y = 100, Moved and Ended at 100 + distance; the fingers sit 80 px apart
			// on x.
			float y = phase == TouchPhase.Began ? 100 : 100 + distance;
			Input.SetTouches(Enumerable.Range(0, fingers).Select(i => Finger(i, phase, 100 + 80 * i, y)).ToArray());
			Host.Step();
		}
		// Clearing the touches stops the last Ended phase from being read again on later frames.
		Input.SetTouches();
	}

	[Fact]
	public void ALinkButtonRaisesTheGate_ATwoFingerSwipeOpensTheUrl()
	{
		BuildGate();
		UICamera.Click(contact);
		Assert.Equal("Swipe up with 2 fingers", gate.instructions.text);
		Swipe(2, 150);
		Assert.Equal(new[] { "http://www.broadcaster.example" }, Host.OpenedURLs);
		// The gate's and blocker's tweens run in reverse, taking both off screen once the URL is
		// opened.
		Assert.Equal(Direction.Reverse, gate.GetComponent<TweenPosition>().direction);
		Assert.Equal(Direction.Reverse, blocker.direction);
		Assert.Equal(new[] { "viewEvent(parental_gate, )", "sendCustomEvent(app_parental_gate, complete, {\"counter_name\":\"parental_gate\"})" }, Sent());

		// Pause then resume logs an empty page view. The later swipe opens nothing, as the gate is
		// already down.
		Host.Pause(true);
		Host.Pause(false);
		Assert.Equal("viewEvent(, )", Sent().Last());
		Swipe(2, 150);
		Assert.Single(Host.OpenedURLs);
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// Cases: 1 finger never opens, 90 px and a downward 150 px don't, while 101 px with 2 fingers
	/// and 120 px with 3 do.
	/// </summary>
	[Theory]
	[InlineData(1, 300, false)]
	[InlineData(2, 90, false)]
	[InlineData(2, 101, true)]
	[InlineData(3, 120, true)]
	[InlineData(2, -150, false)]
	public void TheGateOpensOnlyForTwoOrMoreFingersMovedUpOverAHundredPixels(int fingers, float distance, bool opens)
	{
		BuildGate();
		UICamera.Click(contact);
		Swipe(fingers, distance);
		Assert.Equal(opens, Host.OpenedURLs.Count == 1);
	}

	[Fact]
	public void CancelClosesTheGate_AndTheLaterSwipeOpensNothing()
	{
		BuildGate();
		UICamera.Click(contact);
		// Cancel logs "close" and reverses the blocker; the gate then ignores a valid swipe.
		UICamera.Click(cancel);
		Assert.Equal("sendCustomEvent(app_parental_gate, close, {\"counter_name\":\"parental_gate\"})", Sent().Last());
		Assert.Equal(Direction.Reverse, blocker.direction);
		Swipe(2, 200);
		Assert.Empty(Host.OpenedURLs);
	}

	[Fact]
	public void MoreGamesOpensTheInAppBrowser_RateOpensTheStore()
	{
		BuildGate();
		UICamera.Click(moreGames);
		Swipe(2, 150);
		// More games goes to an in-app web view on the activity, so no URL is opened by the host.
		Assert.Contains("showWebView(http://content.example/MoreAppsPage/more-apps.html?platform=android&product=kids)", AndroidJavaObject.calls);
		// The page name the more-games button logs (UI_MoreGamesButton.cs), without spelling the maker out here.
		Assert.Matches(@"^viewEvent\(other_[a-z]+_apps, \)$", Sent().Last());
		Assert.Empty(Host.OpenedURLs);

		UICamera.Click(rate);
		// Rate raises the gate again, and only the swipe then opens the store page and logs the
		// rate click.
		Assert.Equal("viewEvent(parental_gate, )", Sent().Last());
		Swipe(2, 150);
		Assert.StartsWith("market://details?id=", Assert.Single(Host.OpenedURLs));
		Assert.Equal("sendCustomEvent(app_rate, click, {\"counter_name\":\"rate\"})", Sent().Last());
	}
}
