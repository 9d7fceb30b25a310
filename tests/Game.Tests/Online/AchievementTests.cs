/*
 * Drives the achievement rules through their gameplay hooks (level start and finish, shots, stuns,
 * deaths, medals, scores, play time) and checks the progress saved in PlayerPrefs under
 * "<id>_progress", the analytics events recorded on AndroidJavaObject.calls, and what reaches the
 * test server. Saved and Logged read these two records back. Some tests sign in first to exercise
 * posting, and one changes the service secret so that a post is refused.
 */
using System.Collections.Generic;
using System.Linq;
using GAPI;
using PRIROZA;
using UnityEngine;
using Xunit;

public class AchievementTests : OnlineTest
{
	static GC_Achievements Rules
	{
		get { return GAPI_Center.achievements; }
	}

	// Saved progress, to two decimals.
	static double Saved(string id)
	{
		// Rounding to two decimals lets fractional progress compare exactly against whole or short
		// values.
		return System.Math.Round(PlayerPrefs.GetFloat(id + "_progress"), 2);
	}

	static int Logged(string id)
	{
		// The trailing comma in the prefix keeps one id from also matching a longer id that begins
		// with it.
		return AndroidJavaObject.calls.Count(c => c.StartsWith("sendCustomEvent(game_achievement, " + id + ","));
	}

	[Fact]
	public void LevelHooksMoveProgress_SavedLoggedOnceAndPostedWhenSignedIn()
	{
		StartService();
		Rules.StartedLevel("Platformer4");
		for (int i = 0; i < 3; i++)
		{
			Rules.FiredAShot();
			Rules.StunAnEnemy();
		}
		Rules.FinishedLevel(true);
		Rules.FinishedLevel(true);
		Assert.Equal(100f, PlayerPrefs.GetFloat("52137_progress"));
		Assert.Equal(100f, PlayerPrefs.GetFloat("52119_progress"));
		// Three stuns give 15 here and four give 20 in the next test; both fit 5 per stun.
		Assert.Equal(15, Saved("52115"));
		Assert.Equal(1, Logged("52137"));
		Assert.Contains("sendCustomEvent(game_achievement, 52137, {\"game_level_name\":\"\"})", AndroidJavaObject.calls);
		// The achievements screen runs the checks on each visit; a play is counted once a finished level.
		Rules.CheckAchievementsProgress();
		Rules.CheckAchievementsProgress();
		Assert.Equal(2, GC_Data.GetPlayCountForLevel("Platformer4"));
		Assert.Equal(20, Saved("52145"));

		SignIn();
		Rules.FellToDeath();
		Host.Step(2);
		Assert.Equal(5f, server.Progress("52146"));
		Assert.Equal(5f, PlayerPrefs.GetFloat("52146_progress"));
		Assert.Equal(5f, Rules.achievementWithID("52146").progress);
		Assert.Empty(Host.Errors);
	}

	// The start-up checks see the stored data (they ran before the store existed and zeroed these).
	[Fact]
	public void StartUpChecks_ReadTheStoredData_AndDoNotRelogWhatWasUnlocked()
	{
		// With 30 stuns stored, the expected 100, 60 and 30 fit targets of 20 (clamped at 100), 50
		// and 100. Four stored plays give 40.
		PlayerPrefs.SetString("dataDictionary", "PlayCountFor_Platformer3:4,enemiesStunned:30,TotalArtronCollected:120");
		StartService();
		Assert.Equal(40, Saved("52145"));
		Assert.Equal(new double[] { 100, 60, 30 }, new[] { "52115", "52116", "52117" }.Select(Saved));
		Assert.Equal(new double[] { 100, 100, 60 }, new[] { "52123", "52124", "52125" }.Select(Saved));
		Assert.True(Rules.achievementWithID("52124").unlocked);
		Assert.Equal(1, Logged("52115"));

		// After a relaunch the unlock and the 60 progress are read back, and no second event is
		// expected for 52115.
		Relaunch();
		StartService();
		Assert.True(Rules.achievementWithID("52115").unlocked);
		Assert.Equal(60, Rules.achievementWithID("52116").progress, 3);
		Assert.Equal(0, Logged("52115"));
	}

	[Fact]
	public void StunsCountOnce_HoweverOftenTheChecksRun()
	{
		StartService();
		Rules.StartedLevel("Platformer2");
		for (int i = 0; i < 4; i++) Rules.StunAnEnemy();
		Rules.FinishedLevel(true);
		Rules.CheckAchievementsProgress();
		Rules.FinishedLevel(false);
		Assert.Equal(4, GC_Data.GetTotalEnemiesStunned());
		Assert.Equal(20, Saved("52115"));
	}

	[Theory]
	[InlineData(3, 1, 1, 1, true, true)]
	[InlineData(3, 2, 0, 0, true, false)]
	[InlineData(3, 3, 0, 0, false, false)]
	[InlineData(0, 0, 0, 0, true, false)]
	public void EagleEyestalk_EveryShotHitAnEnemyASwitchOrAShield(int shots, int stuns, int switches, int shields, bool succeeded, bool unlocked)
	{
		StartService();
		Rules.StartedLevel("Platformer2");
		for (int i = 0; i < shots; i++) Rules.FiredAShot();
		for (int i = 0; i < stuns; i++) Rules.StunAnEnemy();
		for (int i = 0; i < switches; i++) Rules.FiredASwitch();
		for (int i = 0; i < shields; i++) Rules.ShotAShield();
		Rules.FinishedLevel(succeeded);
		Assert.Equal(unlocked, Rules.achievementWithID("52119").unlocked);
	}

	[Fact]
	public void LevelResults_MedalsScoresDeathsAndPlayTime()
	{
		StartService();
		for (int i = 1; i <= 4; i++) GC_Data.ReceivedMedalForLevel("Junction" + i, 3);
		GC_Data.ReceivedMedalForLevel("Junction5", 2);
		for (int i = 1; i <= 3; i++) GC_Data.SetBestScoreForLevel("Platformer" + i, 3);
		GC_Data.SetBestScoreForLevel("Platformer9", 3);
		GC_Data.IncreaseTotalPlayTime(1790);
		Rules.StartedLevel("Platformer8");
		Host.Run(10.5f);
		Rules.ShotByEnemy();
		Rules.FinishedLevel(true);
		Dictionary<string, float> expected = new Dictionary<string, float>
		{
			{ "52135", 400f / 11 }, { "52134", 50 }, { "52133", 100 }, { "52132", 100 },
			{ "52128", 75 }, { "52129", 0 }, { "52130", 25 }, { "52131", 100f / 3 },
			{ "52143", 50 }, { "52144", 25 }, { "52121", 0 }, { "52107", 100 }, { "52108", 0 },
		};
		// Each achievement is compared within three decimals, so values such as 400/11 match.
		foreach (KeyValuePair<string, float> e in expected) Assert.Equal(e.Value, Rules.achievementWithID(e.Key).progress, 3);
	}

	// The web API module: a parent achievement sent as unlocked is unlocked; the parents can be fetched again.
	[Fact]
	public void AParentUnlockIsSentAsAnUnlock_AndParentsCanBeFetchedTwice()
	{
		server.SignIn();
		StartService();
		int fetched = 0;
		// The parent is sent with progress 50 and the unlocked flag, and the server is expected to
		// hold 100.
		EvreNex.achievements.SetParentAchievement(() => { }, () => { }, "52103", 50, true, EvreNex.service);
		EvreNex.achievements.GetAchievements(list => fetched++, () => { }, "parent");
		Host.Step(2);
		EvreNex.achievements.GetAchievements(list => fetched++, () => { }, "parent");
		Host.Step(2);
		Assert.Equal(100f, server.Progress("52103"));
		Assert.Equal(2, fetched);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AHookFromAGameScript_ClampsAt100_AndARejectedPostKeepsTheLocalProgress()
	{
		// With the wrong secret the post is refused; local progress is still clamped from 250 to
		// 100 and the server keeps nothing. Restoring the secret lets the same call post 100.
		server.ServiceSecret = "another-secret-0123456789";
		server.SignIn();
		StartService();
		Rules.UpdateAchievementProgress(GC_Achievements.e_Achievement.Stunslinger, 250);
		Host.Step(2);
		Assert.Equal(100f, PlayerPrefs.GetFloat("52118_progress"));
		Assert.Null(server.Progress("52118"));
		server.ServiceSecret = ServiceSecret;
		Rules.UpdateAchievementProgress(GC_Achievements.e_Achievement.Stunslinger, 250);
		Host.Step(2);
		Assert.Equal(100f, server.Progress("52118"));
	}
}
