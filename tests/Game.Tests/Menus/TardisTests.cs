using System.Linq;
using UnityEngine;
using Xunit;

namespace Menus;

public class TardisTests : MenuTest
{
	UITardisLevelDescriptionContainer description;
	UIPLayTardisLevelButton play;
	GameObject right;

	static UITardisLevelInformation Challenge(int i, string scene)
	{
		return new UITardisLevelInformation { levelThumbnailTitle = "" + i, levelName = "Name " + i, levelDescription = "About " + i, levelSceneName = scene, spriteName = "thumb" + i, levelPrefix = "Challenge " + i, buttonClick = Menu.Clip("challenge" + i) };
	}

	// A challenge button as the prefab holds it: a 150 wide button with its number, highlight, thumbnail and
	// focus-order child.
	static GameObject ButtonPrefab()
	{
		GameObject prefab = GameObject.CreatePrefab("TardisButton");
		prefab.AddComponent<UIWidget>().width = 150;
		prefab.AddComponent<UIButton>();
		UITardisChallengeButton button = prefab.AddComponent<UITardisChallengeButton>();
		button.challengeNumber = Menu.Label("Number", prefab.transform);
		button.selectedBackground = Menu.Obj("Selected", prefab.transform);
		button.selectedBackground.SetActive(false);
		button.levelThumbnail = Menu.Add<UISprite>("Thumbnail", prefab.transform);
		Menu.Add<InputChild>("Focus", prefab.transform);
		return prefab;
	}

	// The PuzzleSelect scene: the 800 x 400 challenges scroll view that builds its pages (none serialized: an empty
	// array, as the inspector keeps it), the page arrow, the description of the chosen challenge and the play
	// button with its loading screen.
	void Scene()
	{
		Menu.Scene("PuzzleSelect", () =>
		{
			UIPanel panel = Menu.ScrollView("ScrollView", 800);
			UILevelSelectionScrollView pages = panel.gameObject.AddComponent<UILevelSelectionScrollView>();
			pages.pages = new UIWidget[0];
			UITardisChallengesScrollView challenges = panel.gameObject.AddComponent<UITardisChallengesScrollView>();
			challenges.tardisTrainingButtonPrefab = ButtonPrefab();
			challenges.levelInformation = Enumerable.Range(1, 11).Select(i => Challenge(i, i == 11 ? "BurnSandBox" : "Junction" + i)).ToArray();
			UIScrollViewButton arrow = Menu.Arrow("Right", UIScrollViewButton.UIScrollViewButtonDirection.right, panel);
			arrow.levelSelection = pages;
			right = arrow.gameObject;
			description = Menu.Add<UITardisLevelDescriptionContainer>("Description");
			description.levelTitleLabel = Menu.Label("Title", description.transform);
			description.levelTitleLabel.fontSize = 20;
			description.levelDescriptionLabel = Menu.Label("About", description.transform);
			description.medalSprite = Menu.Add<UISprite>("Medal", description.transform);
			play = Menu.Add<UIPLayTardisLevelButton>("Play");
			play.buttonLabel = Menu.Label("Label", play.transform, "CHOOSE");
			play.click = Menu.Clip("click");
			play.loadingScreen = Menu.LoadingScreen();
		});
		Host.LoadScene("PuzzleSelect");
		Host.Run(0.2f);
	}

	static GameObject Button(int i)
	{
		return GameObject.Find("TardisButton" + i);
	}

	static bool Highlighted(int i)
	{
		return Button(i).transform.FindChild("Selected").gameObject.activeSelf;
	}

	// The screen builds three pages holding the 11 challenges four to a page with even gaps (once, though it
	// is shut and opened again); a pressed challenge is highlighted alone and described with its best medal (2:
	// amber); Play starts it behind the loading screen, remembering that it came from the TARDIS menu.
	[Fact]
	public void TheChallengesScreenBuildsItsButtonsShowsTheChosenOneAndPlaysIt()
	{
		Menu.Gapi("bestMedalFor_Junction3:2");
		Menu.Scenes("Junction3");
		Scene();
		GameObject view = GameObject.Find("ScrollView");
		view.SetActive(false);
		view.SetActive(true);
		Host.Run(0.2f);
		Assert.Equal(3, GameObject.FindObjectsOfType<UIWidget>().Count(w => w.name == "PageWidget"));
		Assert.Null(Button(12));
		Assert.Equal(new[] { -285f, -95f, 95f, 285f }, Enumerable.Range(5, 4).Select(i => Button(i).transform.localPosition.x));
		Assert.Equal(new[] { 6, 7, 8, 9 }, Enumerable.Range(5, 4).Select(i => Button(i).GetComponentInChildren<InputChild>().TabIndex));
		Assert.Equal(new[] { "3", "thumb3" }, new[] { Button(3).GetComponent<UITardisChallengeButton>().challengeNumber.text, Button(3).GetComponent<UITardisChallengeButton>().levelThumbnail.spriteName });
		UICamera.Click(Button(1).gameObject);
		UICamera.Click(Button(3).gameObject);
		Assert.Equal(new[] { false, false, true }, new[] { Highlighted(1), Highlighted(2), Highlighted(3) });
		Assert.Equal(new[] { "Challenge 3 Name 3", "About 3", "medal-amber", "PLAY LEVEL" }, new[] { description.levelTitleLabel.text, description.levelDescriptionLabel.text, description.medalSprite.spriteName, play.buttonLabel.text });
		Assert.Equal(1f, description.medalSprite.alpha);
		Assert.Equal(180, description.levelTitleLabel.width);
		Host.Run(1.1f);
		Assert.Equal(new[] { "challenge1", "challenge3" }, Played);
		UICamera.Click(play.gameObject);
		Assert.Equal("PuzzleSelect", TransitionController.platformerLevel);
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "Junction3", 1));
		Assert.Empty(Host.Errors);
	}

	// The best medal shows green, amber or red, and none is shown for a challenge never won.
	[Theory]
	[InlineData(3, "medal-green", 1f)]
	[InlineData(1, "medal-red", 1f)]
	[InlineData(0, "", 0f)]
	public void TheBestMedalShowsItsColour(int medal, string sprite, float alpha)
	{
		Menu.Gapi("bestMedalFor_Junction5:" + medal);
		Scene();
		UICamera.Click(Button(5).gameObject);
		Assert.Equal(alpha, description.medalSprite.alpha);
		Assert.Equal(sprite, description.medalSprite.spriteName ?? "");
	}

	// The arrow pages through the built pages; the play button names a sandbox challenge's click after what it
	// teaches ("burn" is logged as "draw").
	[Fact]
	public void TheArrowPagesToTheLastChallengeAndItsClickIsLoggedByWhatItTeaches()
	{
		Menu.Gapi();
		Scene();
		UICamera.Click(right);
		UICamera.Click(right);
		Host.Run(1.5f);
		Assert.Equal(-1600f, GameObject.Find("ScrollView").transform.localPosition.x, 0);
		UICamera.Click(Button(11).gameObject);
		UICamera.Click(play.gameObject);
		Assert.Contains("sendCustomEvent(game_click, draw, {\"game_referring_page\":\"tardis_menu\"})", AndroidJavaObject.calls);
	}
}

public class HologramTests : MenuTest
{
	UITardisHologramController hologram;

	static T Chat<T>(float hangAround = 0.5f) where T : UITardisHologramTrigger
	{
		T chat = Menu.Trigger<T>("Chat", Vector2.zero, new Vector2(4, 4));
		chat.hangAroundTime = hangAround;
		chat.triggerSound = Menu.Clip("doctorVO", 2);
		chat.messageList = new[]
		{
			new UITardisHologramMessage { textMessage = "Hello", face = UITardisHologramMessage.e_hologramHead.doctor, duration = 2 },
			new UITardisHologramMessage { textMessage = "Grr", face = UITardisHologramMessage.e_hologramHead.sontaran, duration = 1 }
		};
		return chat;
	}

	float Alpha
	{
		get { return hologram.GetComponent<UIWidget>().alpha; }
	}

	// The player staying half a second in a chat trigger brings the hologram up with the first message and
	// the doctor's head, the voice 1.2 s later; the first message stays its time plus those 1.2 s, then the
	// next one (a Sontaran) shows for its time and the hologram fades out.
	[Fact]
	public void AChatTriggerShowsItsTimedMessagesWithTheVoice()
	{
		Host.Build(() =>
		{
			hologram = Menu.Hologram();
			Chat<UITardisHologramTrigger>();
			Menu.PlayerBody(Vector2.zero, Vector2.zero);
		});
		Host.Run(0.4f);
		Assert.Equal("", hologram.messageLabel.text);
		Host.Run(0.2f);
		Assert.Equal(new[] { "Hello", "doctor chat_doctor" }, new[] { hologram.messageLabel.text, hologram.headSprite.spriteName });
		Assert.Equal(new[] { "tardis" }, Played);
		Host.Run(1.2f);
		Assert.Equal(new[] { "tardis", "doctorVO" }, Played);
		Assert.True(AudioManager.IsChannelPlaying(AudioManager.Channel.PlayerVO));
		Assert.Equal(1f, Alpha);
		Host.Run(1.8f);
		Assert.Equal("Hello", hologram.messageLabel.text);
		Host.Run(0.4f);
		Assert.Equal(new[] { "Grr", "doctor chat_sontaran" }, new[] { hologram.messageLabel.text, hologram.headSprite.spriteName });
		Host.Run(1.4f);
		Assert.Equal(0f, Alpha);
		Assert.Empty(Host.Errors);
	}

	// A chat played at the start of a level is a pre-puzzle chat before the junction is done and a post-puzzle
	// chat after it.
	[Theory]
	[InlineData(true, false, true)]
	[InlineData(true, true, false)]
	[InlineData(false, true, true)]
	[InlineData(false, false, false)]
	public void AStartChatPlaysOnItsSideOfTheJunction(bool prePuzzle, bool afterJunction, bool plays)
	{
		UITardisHologramTrigger.PostPuzzleJunction = afterJunction;
		Host.Build(() =>
		{
			hologram = Menu.Hologram();
			UITardisHologramTrigger chat = Chat<UITardisHologramTrigger>();
			chat.PlayOnStart = true;
			chat.PrePuzzle = prePuzzle;
		});
		Host.Run(1.1f);
		Assert.Equal("", hologram.messageLabel.text);
		Host.Run(0.2f);
		Assert.Equal(plays ? "Hello" : "", hologram.messageLabel.text);
	}

	// While the player's voice is busy, a queuing chat waits for it to end and then plays (voice 0.8 s later); a
	// chat that does not queue is dropped.
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void AChatWaitsForTheVoiceOnlyIfItQueues(bool queue)
	{
		Host.Build(() =>
		{
			hologram = Menu.Hologram();
			Chat<UITardisHologramTrigger>(0).QueueOnCurrentChat = queue;
			Menu.PlayerBody(Vector2.zero, Vector2.zero);
		});
		AudioManager.PlayQueuedOneShot(Menu.Clip("busy", 1), AudioManager.Channel.PlayerVO);
		Host.Run(0.5f);
		Assert.Equal("", hologram.messageLabel.text);
		Host.Run(1.4f);
		Assert.Equal(queue ? "Hello" : "", hologram.messageLabel.text);
		Assert.Equal(queue ? new[] { "busy", "tardis", "doctorVO" } : new[] { "busy" }, Played);
	}

	// A shields-down chat waits, after the player's time in it, until the player's shield breaks.
	[Fact]
	public void AShieldsDownChatWaitsForTheShieldToBreak()
	{
		DalekShield shield = null;
		Host.Build(() =>
		{
			hologram = Menu.Hologram();
			Chat<UITardisHologramTriggerShieldsDown>();
			shield = Menu.Shield(Menu.PlayerBody(Vector2.zero, Vector2.zero).transform);
		});
		Host.Run(1);
		Assert.Equal("", hologram.messageLabel.text);
		for (int i = 0; i < 5; i++) shield.OnProjectileHit(null);
		Host.Step(2);
		Assert.Equal("Hello", hologram.messageLabel.text);
	}
}
