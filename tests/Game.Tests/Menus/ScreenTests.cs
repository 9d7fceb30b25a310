using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Menus;

public class LoadingTests : MenuTest
{
	// The ExitJunction scene's loading screen loads the level it was given, showing the load's progress in
	// its label and its 400 wide bar until the level replaces it.
	[Fact]
	public void TheLoadingScreenShowsTheProgressAndLoadsTheLevel()
	{
		ExitJunction.levelToLoad = "Platformer3";
		Menu.ExitJunctionScene();
		Menu.Scenes("Platformer3");
		Host.LoadScene("ExitJunction");
		UIPreloaderScreen screen = Object.FindObjectOfType<UIPreloaderScreen>();
		List<string> shown = new List<string>();
		List<float> bar = new List<float>();
		while (Application.loadedLevelName == "ExitJunction" && shown.Count < 10)
		{
			Host.Step();
			if (screen == null) break;
			shown.Add(screen.progressLabel.text);
			bar.Add(Menu.ClipWidth(screen));
		}
		Assert.Equal("Platformer3", Application.loadedLevelName);
		Assert.Equal(new[] { "0%", "30%", "60%" }, shown);
		Assert.Equal(new[] { 0f, 120f, 240f }, bar.Select(w => (float)System.Math.Round(w)));
		Assert.Empty(Host.Errors);
	}

	// A level still streaming shows its download as 0-90% and waits; once there it loads, shown as 90-100%.
	[Fact]
	public void AStreamingLevelShowsItsDownloadThenItsLoad()
	{
		UIPreloaderScreen screen = null;
		Host.Build(() => screen = Menu.LoadingScreen(null, true));
		screen.loadLevelWithName("Platformer9");
		Host.Run(1);
		Assert.Equal("0%", screen.progressLabel.text);
		Assert.Empty(Host.LevelRequests);
		Menu.Scenes("Platformer9");
		Host.Step(3);
		Assert.Equal(new[] { "Platformer9" }, Host.LevelRequests);
		Assert.Equal("96%", screen.progressLabel.text);
		Assert.Equal(384f, Menu.ClipWidth(screen), 0);
	}

	// A puzzle scene opened without the puzzle UI loads PuzzleUI beside it once PuzzleUI can be loaded, once.
	[Fact]
	public void APuzzleSceneWithoutItsUiLoadsPuzzleUiWhenItCan()
	{
		Menu.Scene("Junction4", () => Menu.Add<LoadUi>("LoadUi"));
		Host.LoadScene("Junction4");
		Host.Run(0.5f);
		Assert.Empty(Host.LevelRequests);
		Menu.Scene("PuzzleUI", () => Menu.Obj("UI Root"));
		Host.Run(0.5f);
		Assert.Equal(new[] { "PuzzleUI" }, Host.LevelRequests);
		Assert.NotNull(GameObject.Find("UI Root"));
	}

	// The puzzle UI opened alone (a UI Root, no player) loads the default level Junction11 beside it, another
	// scene with a UI Root and no player does not; in the Transition scene the UI scene's LoadUi removes the
	// transition monitor.
	[Fact]
	public void ThePuzzleUiAloneLoadsJunction11AndTheTransitionDropsItsMonitor()
	{
		Menu.Scene("PuzzleUI", () =>
		{
			Menu.Obj("UI Root");
			Menu.Add<LoadUi>("LoadUi");
		});
		Menu.Scene("Junction11", () => Menu.Obj("Player").tag = "Player");
		Menu.Scene("Transition", () =>
		{
			Menu.Obj("Transition Monitor UI");
			Menu.Add<LoadUi>("LoadUi").inUIScene = true;
		});
		Host.LoadScene("PuzzleUI");
		Host.Run(0.2f);
		Assert.Equal(new[] { "Junction11" }, Host.LevelRequests);
		Assert.NotNull(GameObject.Find("Player"));
		Menu.Scene("LevelSelect", () =>
		{
			Menu.Obj("UI Root");
			Menu.Add<LoadUi>("LoadUi");
		});
		Host.LoadScene("LevelSelect");
		Host.Step();
		Assert.Equal(new[] { "Junction11" }, Host.LevelRequests);
		Host.LoadScene("Transition");
		Host.Step();
		Assert.Null(GameObject.Find("Transition Monitor UI"));
	}
}

public class LayoutTests : MenuTest
{
	// A screen's helpers do what their inputs say: a widget hidden at Awake, a label from a text asset, a
	// too wide widget brought back to its maximum (left edge kept on its anchor) after 0.1 s, and a marker
	// placed along its range by a slider.
	[Fact]
	public void LayoutHelpersFollowTheirInputs()
	{
		UISprite hidden = null;
		UILabel credits = null;
		UIWidget box = null;
		UISlider slider = null;
		GameObject marker = null;
		Host.Build(() =>
		{
			hidden = Menu.Add<UISprite>("Hidden");
			hidden.gameObject.AddComponent<UIZeroAlphaOnAwake>();
			credits = Menu.Add<UILabel>("Credits");
			SetTextFromAsset text = credits.gameObject.AddComponent<SetTextFromAsset>();
			text.asset = new TextAsset("Made by a team");
			text.prefix = "v1: ";
			UIWidget frame = Menu.Add<UIWidget>("Frame");
			frame.width = 700;
			box = Menu.Add<UIWidget>("Box", frame.transform);
			box.leftAnchor.target = box.rightAnchor.target = frame.transform;
			box.leftAnchor.absolute = 100;
			box.rightAnchor.absolute = -100;
			box.gameObject.AddComponent<UI_WidgetWithMaxWidth>().maxWidth = 300;
			slider = Menu.Add<UISlider>("Slider");
			slider.value = 0.25f;
			UI_PositionConstaint constraint = Menu.Add<UI_PositionConstaint>("Marker");
			constraint.minPosition = new Vector2(0, 0);
			constraint.maxPosition = new Vector2(400, 100);
			constraint.slider = slider;
			marker = constraint.gameObject;
		});
		Assert.Equal(0f, hidden.alpha);
		Assert.Equal("v1: Made by a team", credits.text);
		Host.Step();
		Assert.Equal(500, box.width);
		Host.Run(0.2f);
		Assert.Equal(300, box.width);
		Assert.Equal(-350f, box.GetSides(box.transform.parent)[0].x, 0);
		Assert.Equal(new Vector3(300, 75, 0), marker.transform.localPosition);
	}

	// Hovering a pulsing button holds it at 1.07 and leaving restarts the pulse.
	[Fact]
	public void HoverHoldsAPulsingButtonAndLeavingRestartsIt()
	{
		TweenScale pulse = null;
		Host.Build(() =>
		{
			pulse = Menu.Add<TweenScale>("Button");
			pulse.to = new Vector3(1.2f, 1.2f, 1.2f);
			pulse.style = UITweener.Style.PingPong;
			pulse.gameObject.AddComponent<UI_ScaleAnimationWithPauseOnHover>();
		});
		Host.Run(0.5f);
		UICamera.Hover(pulse.gameObject, true);
		Host.Run(0.5f);
		Assert.False(pulse.enabled);
		Assert.Equal(new Vector3(1.07f, 1.07f, 1.07f), pulse.transform.localScale);
		UICamera.Hover(pulse.gameObject, false);
		Assert.True(pulse.enabled);
		Assert.Equal(Vector3.one, pulse.transform.localScale);
	}

	// The reward camera's viewport is the tablet box at a 1536 high reference, placed for the screen's aspect.
	[Fact]
	public void TheRewardCameraFramesTheBoxForTheAspect()
	{
		Screen.width = 1920;
		Screen.height = 1080;
		Camera camera = null;
		Host.Build(() =>
		{
			camera = Menu.Add<Camera>("RewardCamera");
			camera.gameObject.AddComponent<RewardAnimationCameraSize>();
		});
		Host.Step();
		Rect r = camera.rect;
		Assert.Equal(new[] { 0.6025f, 0.4401f, 0.1611f, 0.2266f }, new[] { r.x, r.y, r.width, r.height }.Select(v => (float)System.Math.Round(v, 4)));
	}
}
