using System.Collections.Generic;
using GAPI;
using PRIROZA;
using UnityEngine;
using Xunit;

public class OnlineServiceTests : OnlineTest
{
	/// <summary>
	/// Assigned inside BuildSignInBar's build callback and null until it runs; the tests read
	/// offlineContent and onlineContent through activeSelf to see which view the bar shows.
	/// </summary>
	GameObject offlineContent, onlineContent;
	UILabel userName;
	GameObject signInButton;

	// The main menu's sign-in row: the button, the bottom bar with its two contents, the user name label.
	void BuildSignInBar(string buttonName = "SignInButton")
	{
		Host.Build(() =>
		{
			signInButton = new GameObject(buttonName);
			signInButton.AddComponent<UI_GapiSignIn>();
			UI_GAPIBottomBar bar = new GameObject("BottomBar").AddComponent<UI_GAPIBottomBar>();
			// The chained assignment hands the same object to the bar and to the test's field, so
			// the test sees exactly what the bar toggles.
			bar.offlineContent = offlineContent = new GameObject("Offline");
			bar.onlineContent = onlineContent = new GameObject("Online");
			userName = new GameObject("UserName").AddComponent<UILabel>();
			UI_GAPIUserNameLabel nameLabel = userName.gameObject.AddComponent<UI_GAPIUserNameLabel>();
			nameLabel.prefixLabel = new GameObject("Prefix").AddComponent<UILabel>();
			// The widths 80 and 60 are what the underline check at the end of the sign-in test
			// adds up: 80 + 60 + the name label's width.
			nameLabel.prefixLabel.width = 80;
			nameLabel.signOutLabel = new GameObject("SignOut").AddComponent<UILabel>();
			nameLabel.signOutLabel.width = 60;
			nameLabel.underline = new GameObject("Underline").AddComponent<UISprite>();
		});
	}

	[Fact]
	public void GapiInitStartsThePersistentServiceOffline_WithTheSavedData()
	{
		// Seeded before the service exists, in the saved comma-separated key:value form, so
		// start-up must read it: level progress 4, and music 0 reads back as off.
		PlayerPrefs.SetString("dataDictionary", "currentLevelProgress:4,music_setting:0");
		int offlineBroadcasts = 0;
		// Counted while BuildService runs; exactly one offline broadcast is expected, since no
		// user is signed in on the server.
		Messenger.AddListener(UIMessages.GAPI_CENTER_INITIALISED_OFFLINE, () => offlineBroadcasts++);
		GameObject evreNex = BuildService();
		Assert.Equal(1, offlineBroadcasts);
		Assert.Equal(4, GC_Data.GetCurrentLevelProgress());
		Assert.False(GC_Data.GetSoundSetting(GC_Data.soundSetting.music));
		// 2.5 s carries the service past its first connect attempt at 2 s, after which the
		// environment and user details are in place.
		Host.Run(2.5f);
		Assert.Equal(ServiceName, EvreNex.service.name);
		Assert.Equal("https://www.test.games.example/id//signin?ptrt=", EvreNex.environment.GetSigninUrl());
		Assert.Same(evreNex.GetComponent<UserDetails>(), EvreNex.userDetails);
		Assert.False(GAPI_Center.GAPI_isUserSignedIn());

		// The next scene holds GAPI_Init again: the same service object lives on, no second one is made.
		GC_Data data = GAPI_Center.data;
		Host.RegisterScene(1, "MainMenu", () => new GameObject("GAPI_Init").AddComponent<GAPI_Init>());
		Application.LoadLevel(1);
		Host.Step(2);
		// Unity's overloaded == is true for a destroyed object, so this proves the service object
		// survived the scene load.
		Assert.False(evreNex == null);
		// A single EvreNex means the second GAPI_Init found the first and made no new prefab
		// instance; the same data object confirms it.
		Assert.Single(Object.FindObjectsOfType<EvreNex>());
		Assert.Same(data, GAPI_Center.data);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TryToConnect_RetriesEveryFiveSecondsUntilTheServiceHasStarted()
	{
		server.SignIn();
		int connected = 0;
		Messenger.AddListener(UIMessages.GAPI_DID_CONNECT, () => connected++);
		EvreNex evreNex = BuildService().GetComponent<EvreNex>();
		// Timing trace: the first attempt at 2 s fails with the component disabled. After 3 s (t =
		// 3) it is enabled again, the next try comes at 2 + 5 = 7 s, so t = 6.8 still shows 0
		// connects and t = 7.3 shows 1.
		evreNex.enabled = false;
		Host.Run(3);
		Assert.Null(EvreNex.userDetails);
		evreNex.enabled = true;
		Host.Run(3.8f);
		Assert.Equal(0, connected);
		Host.Run(0.5f);
		Assert.Equal(1, connected);
	}

	[Fact]
	public void TheMapIsSavedToPlayerPrefsRestoredAtTheNextStartAndUploadedWhenSignedIn()
	{
		StartService();
		GC_Data.ReceivedMedalForLevel("Junction2", 2);
		GC_Data.SetBestScoreForLevel("Platformer1", 2.35f);
		GC_Data.SetAccessibilitySetting(true);
		// Keys appear in order of first write. 2.35 is saved in tenths with the fraction dropped
		// (23.5 → "23"), so it reads back as 2.3 after the relaunch. Nothing is uploaded while
		// signed out.
		Assert.Equal("bestMedalFor_Junction2:2,bestScoreFor_Platformer1:23,accessibilityMode:1", PlayerPrefs.GetString("dataDictionary"));
		Assert.Null(server.Data("private", "gameData"));

		// Relaunch drops the objects and the static GC_Data and EvreNex state but keeps
		// PlayerPrefs, so the values below can only come from the saved string.
		Relaunch();
		StartService();
		Assert.Equal(2, GC_Data.GetBestMedalForLevel("Junction2"));
		Assert.Equal(2.3f, GC_Data.GetBestScoreForLevel("Platformer1"));
		// After sign-in the local map, including the restored score "23", is what reaches the
		// server, along with the new play count once two frames have run.
		SignIn();
		GC_Data.IncreasePlayCountForLevel("Platformer1");
		Host.Step(2);
		Dictionary<string, string> stored = server.Data("private", "gameData");
		Assert.Equal("1", stored["PlayCountFor_Platformer1"]);
		Assert.Equal("23", stored["bestScoreFor_Platformer1"]);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void StoreRules_BestMedalOnlyRises_DefaultsApplyToAbsentKeys_UnsavedChangesWaitForTheNextSave()
	{
		// Asked before StartService: the default of 1 passed in is not what comes back. After the
		// start, absent keys give their defaults: sfx on, sharing on, level 1.
		Assert.Equal(0, GC_Data.valueForKey("music_setting", 1));
		StartService();
		Assert.True(GC_Data.GetSoundSetting(GC_Data.soundSetting.sfx));
		Assert.True(GC_Data.GetShareStatistics());
		Assert.Equal(1, GC_Data.GetCurrentLevelProgress());
		GC_Data.ReceivedMedalForLevel("Junction1", 3);
		// A lower medal leaves the best at 3, while lastMedalObtained still records the latest
		// one, 1.
		GC_Data.ReceivedMedalForLevel("Junction1", 1);
		Assert.Equal(3, GC_Data.GetBestMedalForLevel("Junction1"));
		Assert.Equal(1, GC_Data.lastMedalObtained);
		// With the last argument false the setting change is not written out, and the fall count
		// isn't either; only the medal is saved at once, and saveGameData writes the rest.
		GC_Data.SetSoundSetting(GC_Data.soundSetting.music, false, false);
		GC_Data.IncreaseFallToDeathCount();
		Assert.Equal("bestMedalFor_Junction1:3", PlayerPrefs.GetString("dataDictionary"));
		GAPI_Center.data.saveGameData();
		Assert.Equal("bestMedalFor_Junction1:3,music_setting:0,FallToDeath:1", PlayerPrefs.GetString("dataDictionary"));
		// A reset of the game data keeps the player's settings.
		GC_Data.SetSoundSetting(GC_Data.soundSetting.sfx, true, true);
		GC_Data.SetAccessibilitySetting(true);
		GC_Data.SetShareStatistics(true);
		// The reset zeroes the game values but keeps their keys in place, and leaves the three
		// settings set just above intact.
		GC_Data.ResetAllGameData();
		Assert.Equal("bestMedalFor_Junction1:0,music_setting:0,FallToDeath:0,sfx_setting:1,accessibilityMode:1,shareStatistics:1", PlayerPrefs.GetString("dataDictionary"));
	}

	[Fact]
	public void SignInFromTheButton_FirstUploadOfTheLocalDataAndTheBarAndNameShowTheUser()
	{
		StartService();
		BuildSignInBar();
		GC_Data.SetShareStatistics(true);
		// No user is signed in on the server, so after 3.5 s the bar still shows its offline
		// content and no slot exists.
		Host.Run(3.5f);
		Assert.True(offlineContent.activeSelf);
		Assert.Null(server.Data("private", "gameData"));

		// The button named "SignInButton" logs sign_in; the same component on "RegisterButton"
		// logs register, as the signed-out test shows.
		UICamera.Click(signInButton);
		Assert.StartsWith("https://www.test.games.example/id//signin?ptrt=", Host.OpenedURLs[0]);
		Assert.Contains("sendCustomEvent(game_click, sign_in, {\"game_referring_page\":\"main\"})", AndroidJavaObject.calls);
		VisitSignInPage();
		Host.RunUntil(() => GAPI_Center.achievements.status == GAPI_status.connected, 10);

		// The first upload is the local map as it stands (only the saved sharing setting) plus the
		// hasGAPIData marker; achievement 52136's progress is set to 100 alongside it.
		Assert.Equal(new Dictionary<string, string> { { "shareStatistics", "1" }, { "hasGAPIData", "1" } }, server.Data("private", "gameData"));
		Assert.Equal(100f, server.Progress("52136"));
		Assert.Equal("Test User", userName.text);
		Assert.Equal(80 + 60 + userName.width, userName.GetComponent<UI_GAPIUserNameLabel>().underline.width);
		Assert.True(onlineContent.activeSelf);
		Assert.False(offlineContent.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void DataFoundOnTheServer_ReplacesTheLocalMapAndTheAchievementListComesFromTheServer()
	{
		// Local progress 2 against the server's 9: the server's map, marked by hasGAPIData,
		// replaces the local one, and "orbsForLevel_3" is what GetArtronForLevel(3) reads.
		PlayerPrefs.SetString("dataDictionary", "currentLevelProgress:2");
		server.SignIn();
		StoreOnServer("gameData", "{\"hasGAPIData\":\"1\",\"currentLevelProgress\":\"9\",\"orbsForLevel_3\":\"12\"}");
		StartService();
		Host.RunUntil(() => GAPI_Center.data.status == GAPI_status.connected, 5);
		Assert.Equal(9, GC_Data.GetCurrentLevelProgress());
		Assert.Equal(12, GC_Data.GetArtronForLevel(3));
		Assert.Equal("Achievement 52103", GAPI_Center.achievements.achievementList[0].title);
		Assert.Equal("Description of achievement 52122", GAPI_Center.achievements.achievementWithID("52122").description.Trim());
		Assert.Equal(GAPI_status.connected, GAPI_Center.achievements.status);
		Assert.Empty(Host.Errors);
	}

	// With the asynchronous connect, Update runs the steps: the first upload when the server has no data, else the download.
	[Theory]
	[InlineData(false, 1)]
	[InlineData(true, 9)]
	public void AsyncConnect_UpdateUploadsOrDownloads_AndFinishes(bool dataOnServer, int level)
	{
		GAPI_Center.GC_USE_ASYNC_CONNECT = true;
		int online = 0;
		Messenger.AddListener(UIMessages.GAPI_CENTER_INITIALISED_ONLINE, () => online++);
		server.SignIn();
		// Without server data the local level 1 is uploaded, achievement 52136 gets progress 100
		// and there is no online broadcast. With it, level 9 is downloaded, no progress is posted
		// and one online broadcast comes; hasGAPIData is "1" on the server either way.
		if (dataOnServer) StoreOnServer("gameData", "{\"hasGAPIData\":\"1\",\"currentLevelProgress\":\"9\"}");
		StartService();
		Host.Run(5);
		Assert.Equal(level, GC_Data.GetCurrentLevelProgress());
		Assert.Equal("1", server.Data("private", "gameData")["hasGAPIData"]);
		Assert.Equal(dataOnServer ? null : 100f, server.Progress("52136"));
		Assert.Equal(GAPI_status.connected, GAPI_Center.achievements.status);
		Assert.Equal(GAPI_status.connected, GAPI_Center.data.status);
		Assert.Equal(dataOnServer ? 1 : 0, online);
	}

	[Fact]
	public void SignedOut_TheGameStaysLocal_AndTheRegisterButtonIsLoggedAsRegister()
	{
		StartService();
		BuildSignInBar("RegisterButton");
		GC_Data.SetShareStatistics(true);
		GC_Data.IncreasePlayCountForLevel("Platformer2");
		GAPI_Center.achievements.FellToDeath();
		Host.Run(4);
		Assert.True(offlineContent.activeSelf);
		// ?? "" accepts a label text that was never set as well as an empty one.
		Assert.Equal("", userName.text ?? "");
		Assert.Null(server.Data("private", "gameData"));
		Assert.Null(server.Progress("52146"));
		// Signed out, achievement progress is kept in PlayerPrefs under "<id>_progress" (5 here)
		// instead of on the server.
		Assert.Equal(5f, PlayerPrefs.GetFloat("52146_progress"));
		UICamera.Click(signInButton);
		Assert.Contains("sendCustomEvent(game_click, register, {\"game_referring_page\":\"main\"})", AndroidJavaObject.calls);
	}

	[Theory]
	[InlineData(true, false)]
	[InlineData(false, true)]
	public void QuittingWhileSignedIn_DeletesTheLocalPlayerPrefs(bool signedIn, bool kept)
	{
		// Signed in, quitting deletes "dataDictionary" (kept is false); signed out, the saved map
		// stays.
		if (signedIn) server.SignIn();
		StartService();
		GC_Data.SetCurrentLevelProgress(3);
		GAPI_Center.data.saveGameData();
		Host.Quit();
		Assert.Equal(kept, PlayerPrefs.HasKey("dataDictionary"));
	}
}
