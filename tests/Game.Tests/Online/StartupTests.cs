using System;
using System.IO;
using UnityEngine;
using Xunit;

public class StartupTests : OnlineTest
{
	/// <summary>
	/// The kill bit is ORed with the cache time in minutes in "killSwitchData"; a server cache time
	/// of 500 is expected to be saved as 240 in the low bits.
	/// </summary>
	const int KillFlag = 0x1000000;
	GameObject failedMessage, unavailableMessage;

	/// <summary>
	/// Local time in whole minutes since DateTime.MinValue, the unit "lastKillSwitchUpdate" is
	/// compared in.
	/// </summary>
	static int MinutesNow()
	{
		return (int)(DateTime.Now - DateTime.MinValue).TotalMinutes;
	}

	static void CacheFlag(bool kill, int minutesAgo)
	{
		// Writes a cache with a 60-minute lifetime, stamped minutesAgo minutes in the past.
		PlayerPrefs.SetInt("killSwitchData", 60 | (kill ? KillFlag : 0));
		PlayerPrefs.SetInt("lastKillSwitchUpdate", MinutesNow() - minutesAgo);
	}

	// The start-up scene (Bootstrap with its two hidden messages) and an empty next scene, run until one outcome.
	string StartUp(float seconds = 8)
	{
		Host.RegisterScene(0, "Bootstrap", () =>
		{
			Bootstrap bootstrap = new GameObject("Bootstrap").AddComponent<Bootstrap>();
			bootstrap.failedMessage = failedMessage = new GameObject("failedMessage");
			bootstrap.unavailableMessage = unavailableMessage = new GameObject("unavailableMessage");
			failedMessage.SetActive(false);
			unavailableMessage.SetActive(false);
		});
		Host.RegisterScene(1, "MainMenu", () => { });
		Host.LoadScene(0);
		Host.RunUntil(() => Outcome() != null, seconds);
		Assert.Empty(Host.Errors);
		return Outcome();
	}

	string Outcome()
	{
		// A level request wins over the messages; a null result keeps RunUntil stepping until the
		// time limit.
		if (Host.LevelRequests.Count > 0) return "next " + Application.loadedLevel;
		if (unavailableMessage.activeSelf) return "unavailable";
		return failedMessage.activeSelf ? "failed" : null;
	}

	[Fact]
	public void SwitchOffOnTheServer_IsCachedAndTheNextLevelLoads()
	{
		Assert.Equal("next 1", StartUp());
		Assert.Equal(60, PlayerPrefs.GetInt("killSwitchData"));
		// The stamp lies within the last minute, so the answer was fetched and cached just now.
		Assert.InRange(PlayerPrefs.GetInt("lastKillSwitchUpdate"), MinutesNow() - 1, MinutesNow());
	}

	[Fact]
	public void KillSwitchOn_ShowsTheUnavailableMessageAndLoadsNothing()
	{
		server.KillSwitch = true;
		server.KillCacheTime = 500;
		Assert.Equal("unavailable", StartUp());
		Host.Run(2);
		Assert.Empty(Host.LevelRequests);
		Assert.Equal(240 | KillFlag, PlayerPrefs.GetInt("killSwitchData"));
	}

	[Theory]
	[InlineData(false, 10, "next 1")]
	[InlineData(true, 10, "unavailable")]
	[InlineData(true, 61, "next 1")]
	public void AFreshCacheIsUsedWithoutADownload_AStaleOneIsRenewed(bool cachedKill, int minutesAgo, string outcome)
	{
		// The server answers the opposite of the cache, so the outcome tells which was used. 10
		// minutes old is fresh against the 60-minute lifetime, so the cache is used and the stamp
		// stays old. 61 minutes is stale, so the server's no-kill answer is fetched and the stamp
		// renewed.
		server.KillSwitch = !cachedKill;
		CacheFlag(cachedKill, minutesAgo);
		Assert.Equal(outcome, StartUp());
		Assert.Equal(minutesAgo > 60, PlayerPrefs.GetInt("lastKillSwitchUpdate") > MinutesNow() - 2);
	}

	[Theory]
	[InlineData("<html>busy</html>", true, "unavailable")]
	[InlineData("<html>busy</html>", false, "next 1")]
	[InlineData("<killswitch><kill>false</kill><kill>false</kill></killswitch>", true, "unavailable")]
	[InlineData(null, true, "unavailable")]
	[InlineData(null, false, "next 1")]
	public void ABadAnswerOrNoServer_KeepsTheCachedOrDefaultFlag(string answer, bool cached, string outcome)
	{
		// A freshly freed port has nothing listening on it, so the request fails outright.
		if (answer == null) SetPort(FreePort());
		server.KillSwitchBody = answer;
		if (cached) CacheFlag(true, 61);
		int before = PlayerPrefs.GetInt("lastKillSwitchUpdate");
		Assert.Equal(outcome, StartUp());
		// A rejected answer, including a kill list with two entries, writes nothing: the cached
		// kill flag, or the default that lets the game go on, decides.
		Assert.Equal(before, PlayerPrefs.GetInt("lastKillSwitchUpdate"));
	}

	[Theory]
	[InlineData("com.android.vending", false, "failed", 1)]
	[InlineData("com.android.vending", true, "next 1", 1)]
	[InlineData("com.amazon.venezia", false, "next 1", 0)]
	public void AStoreInstallWithoutTheExpansionFile_FetchesItAndWaitsForIt(string installer, bool fileComes, string outcome, int fetches)
	{
		// GetTempFileName creates the download file, so it is there unless the test deletes it.
		// Play Store installs fetch once and fail without the file; the Amazon installer fetches
		// nothing and goes on.
		string dir = Path.Combine(Path.GetTempPath(), "obb-" + Guid.NewGuid().ToString("N"));
		GooglePlayDownloader.obbDir = dir;
		GooglePlayDownloader.obbDownload = Path.GetTempFileName();
		if (!fileComes) File.Delete(GooglePlayDownloader.obbDownload);
		AndroidJavaObject.installerPackage = installer;
		try
		{
			Assert.Equal(outcome, StartUp());
			Assert.Equal(fetches, GooglePlayDownloader.fetchCount);
			Assert.Equal(outcome == "failed", Host.Logs.Contains("Failed to load OBB"));
			Host.Run(2);
			Assert.Equal(fileComes || fetches == 0, Host.LevelRequests.Count > 0);
		}
		finally
		{
			if (Directory.Exists(dir)) Directory.Delete(dir, true);
			File.Delete(GooglePlayDownloader.obbDownload);
		}
	}

	// The digit buttons as the scene wires them (UIButton.onClick -> PasswordProtection.Click1..6, Reset).
	[Fact]
	public void LabelShowsTheDigitsAndResetClearsThem_NoDigitsOpenTheGate()
	{
		Host.RegisterScene(1, "MainMenu", () => { });
		GameObject[] buttons = new GameObject[7];
		UILabel label = null;
		Host.Build(() =>
		{
			PasswordProtection gate = new GameObject("Password").AddComponent<PasswordProtection>();
			label = new GameObject("Digits").AddComponent<UILabel>();
			Set(gate, "label", label);
			// Buttons 0 to 5 call Click1 to Click6, button 6 calls Reset, so digit d is buttons[d
			// - 1].
			for (int i = 0; i < 7; i++)
			{
				buttons[i] = new GameObject("Button" + i);
				buttons[i].AddComponent<UIButton>().onClick.Add(new EventDelegate(gate, i < 6 ? "Click" + (i + 1) : "Reset"));
			}
		});
		foreach (int digit in new[] { 3, 1, 6 }) UICamera.Click(buttons[digit - 1]);
		Host.Step();
		Assert.Equal("316", label.text);
		UICamera.Click(buttons[6]);
		Host.Step();
		Assert.Equal("", label.text);
		Assert.Empty(Host.LevelRequests);
		Assert.Empty(Host.Errors);
	}
}
