using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Menus;

public class EndOfLevelTests : MenuTest
{
	DalekControl dalek;
	Dalek_CollectibleCounter counter;
	UIStarContainer stars;
	UI_EnergyContainer energy;
	UISprite[] medals = new UISprite[3];
	GameObject panel, puzzles, pauseButton;
	UILabel orbs;

	// The level: the platformer Dalek on the ground, the finish line 6 units ahead, and the end-of-level panel
	// (artron count, stars, medals, puzzle container, and the orbs label the panel's slide-in updates) with a pause
	// button that goes at the end.
	void Level(string name)
	{
		Menu.Scene(name, () =>
		{
			dalek = PlatformerScene.Build(l => l.Ground(0, 0, 20)).control;
			counter = Menu.Add<Dalek_CollectibleCounter>("Counter");
			Menu.Trigger<FinishLineController>("FinishLine", new Vector2(6, 0), new Vector2(1, 4));
			panel = Menu.Obj("EndOfLevelPanel");
			panel.AddComponent<TweenPosition>().enabled = false;
			panel.AddComponent<UIEndOfLevelPanel>();
			orbs = Menu.Add<UILabel>("Orbs", panel.transform);
			panel.GetComponent<TweenPosition>().onFinished.Add(new EventDelegate(orbs.gameObject.AddComponent<UI_EndOfLevelOrbs>(), "UpdateText"));
			stars = Menu.Stars(panel.transform);
			energy = Menu.Add<UI_EnergyContainer>("Energy", panel.transform);
			energy.m_starContainer = stars;
			energy.m_artronLabel = Menu.Label("Artron", energy.transform);
			energy.m_artronLabel.gameObject.AddComponent<TweenScale>().enabled = false;
			energy.m_availableArtronLabel = Menu.Label("LeftOver", energy.transform);
			energy.m_animationTime = 1;
			energy.energyCountSound = Menu.Clip("count", 0.05f);
			UI_MedalContainer medalRow = Menu.Add<UI_MedalContainer>("Medals", panel.transform);
			medalRow.gameObject.AddComponent<UIWidget>().width = 400;
			medalRow.m_starContainer = stars;
			for (int i = 0; i < 3; i++) medals[i] = Menu.Add<UISprite>("Medal" + i, medalRow.transform);
			medalRow.m_medals = medals;
			medalRow.m_smallWidth = 60;
			medalRow.m_bigWidth = 100;
			medalRow.m_medalSpacing = 10;
			medalRow.m_delay = medalRow.m_transitionTime = medalRow.m_animationTime = medalRow.m_showingTime = 0.2f;
			medalRow.medalSound = Menu.Clip("medal", 0.1f);
			puzzles = Menu.Obj("Puzzles", panel.transform);
			puzzles.AddComponent<UIWidget>().alpha = 0;
			TweenAlpha fade = puzzles.AddComponent<TweenAlpha>();
			fade.from = 0;
			fade.enabled = false;
			puzzles.AddComponent<UI_EndOfLevelPuzzleContainer>();
			pauseButton = Menu.Obj("PauseButton");
			pauseButton.AddComponent<HideOnLevelEnd>();
		});
		Host.LoadScene(name);
	}

	// Drives the Dalek into the finish of the level with the given artron collected.
	void Finish(string level, int total, int collected)
	{
		Level(level);
		PRIROZA.GAPI_Center.achievements.StartedLevel(level);
		Host.Step();
		counter.totalArtron = total;
		counter.collected = collected;
		Input.SetAxis("Horizontal", 1);
		Assert.True(Host.RunUntil(() => !dalek.enabled, 5));
	}

	// Driving into the finish of Platformer1 with 20 of 30 artron saves 2 stars, the artron and the next
	// level, tells the achievements (first level done) and starts the panel: the count runs up to 20 filling a
	// half star at each third reached, then each medal won in the level's junction (2) adds the other half; stars
	// shown again fill to their full width.
	[Fact]
	public void TheFinishSavesTheResultAndThePanelCountsArtronAndShowsStarsAndMedals()
	{
		Menu.Gapi();
		PRIROZA.GC_Data.ReceivedMedalForLevel("Junction1", 2);
		Finish("Platformer1", 30, 20);
		Dictionary<string, int> saved = Menu.Saved();
		Assert.Equal(new[] { 20, 20, 20, 2 }, new[] { saved["bestScoreFor_Platformer1"], saved["orbsForLevel_1"], saved["TotalArtronCollected"], saved["currentLevelProgress"] });
		Assert.Equal("Platformer1", PRIROZA.GAPI_Center.data.previousScene);
		Assert.Equal(100f, PlayerPrefs.GetFloat("52139_progress"));
		Assert.True(panel.GetComponent<TweenPosition>().enabled);
		Assert.False(pauseButton.activeSelf);
		Host.Run(0.55f);
		Assert.Equal(new[] { "16", "LEFT OVER: 14" }, new[] { energy.m_artronLabel.text, energy.m_availableArtronLabel.text });
		Assert.Equal(new[] { 0.5f, 0f, 0f }, Menu.Fill(stars));
		Host.Run(0.5f);
		Assert.Equal(new[] { "20", "20" }, new[] { energy.m_artronLabel.text, orbs.text });
		Assert.Equal(new[] { 1f, 0f, 0f }, Menu.Fill(stars));
		Host.Run(2);
		Assert.Equal(new[] { 1f, 1f, 0f }, Menu.Fill(stars));
		Assert.Equal(1f, puzzles.GetComponent<UIWidget>().alpha);
		Assert.Equal(new[] { 60, 100, 60 }, new[] { medals[0].width, medals[1].width, medals[2].width });
		stars.gameObject.SetActive(false);
		stars.gameObject.SetActive(true);
		stars.SetValue(3, false);
		Assert.Equal(new[] { 1f, 1f, 1f }, Menu.Fill(stars));
		Assert.Empty(Host.Errors);
	}

	// Stars saved: 3 for every artron, 2 from two thirds, 1 from a third, none below.
	[Theory]
	[InlineData(30, 3f)]
	[InlineData(10, 1f)]
	[InlineData(9, 0f)]
	public void TheFinishScoresStarsByTheShareOfArtron(int collected, float stars)
	{
		Menu.Gapi();
		Finish("Platformer4", 30, collected);
		Assert.Equal(stars, PRIROZA.GC_Data.GetBestScoreForLevel("Platformer4"));
	}

	// Replaying an earlier level worse keeps its best stars, its best artron and the progress, while the total
	// artron still grows.
	[Fact]
	public void AWorseReplayKeepsTheBestsAndTheProgress()
	{
		Menu.Gapi("bestScoreFor_Platformer1:30,orbsForLevel_1:25,currentLevelProgress:5,TotalArtronCollected:100");
		Finish("Platformer1", 30, 5);
		Dictionary<string, int> saved = Menu.Saved();
		Assert.Equal(new[] { 30, 25, 5, 105 }, new[] { saved["bestScoreFor_Platformer1"], saved["orbsForLevel_1"], saved["currentLevelProgress"], saved["TotalArtronCollected"] });
	}

	// The count fills a half star for each third of the level's artron the collected count reaches, and no more:
	// 13 of 40 is short of a third however the frames fall.
	[Theory]
	[InlineData(30, 30, 1.5f)]
	[InlineData(40, 13, 0f)]
	[InlineData(40, 14, 0.5f)]
	public void TheCountFillsAHalfStarForEachThirdReached(int total, int collected, float filled)
	{
		Level("Platformer1");
		Host.Step();
		counter.totalArtron = total;
		counter.collected = collected;
		Messenger.Broadcast(UIMessages.UI_SHOW_LEVELCOMPLETESCREEN);
		Host.Run(2);
		Assert.Equal(collected.ToString(), energy.m_artronLabel.text);
		Assert.Equal(filled, Menu.Fill(stars)[0] + Menu.Fill(stars)[1]);
	}
}
