/*
 * Tests the menu navigation scripts by building small scenes or object sets with the Menu helpers,
 * clicking them through UICamera and running the Host clock. The assertions cover time scale,
 * which objects are active, saved values, the level requests made and the Android calls logged.
 * Button<T> gives each clickable object the widget and UIButton the scripts work with, plus the
 * script under test. Scenes are registered before Host.LoadScene loads one. Host.LevelRequests
 * holds only the requests made after that load.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Menus;

public class NavigationTests : MenuTest
{
	/// <summary>
	/// Tests read UIButton.enabled on these objects to see whether a script has switched its button
	/// off.
	/// </summary>
	static GameObject Button<T>(string name, Transform parent = null) where T : Component
	{
		GameObject go = Menu.Obj(name, parent);
		go.AddComponent<UIWidget>();
		go.AddComponent<UIButton>();
		go.AddComponent<T>();
		return go;
	}

	/// <summary>
	/// Matches by substring, so any logged call that contains the text counts.
	/// </summary>
	static bool Logged(string what)
	{
		return AndroidJavaObject.calls.Any(c => c.Contains(what));
	}

	// The main menu button leaves a level through the ExitJunction loading scene (ending the paused state,
	// telling the achievements and saving) and goes straight back from a select screen.
	[Fact]
	public void TheMainMenuButtonLeavesALevelThroughExitJunctionAndASelectScreenDirectly()
	{
		Menu.Gapi();
		Menu.ExitJunctionScene();
		Menu.Scenes("MainMenu");
		Menu.Scene("Platformer2", () => Menu.Add<UIMainMenuButton>("MainMenuButton").click = Menu.Clip("click"));
		Menu.Scene("LevelSelect", () => Menu.Add<UIMainMenuButton>("MainMenuButton"));
		Host.LoadScene("Platformer2");
		// Starting the level's achievement timing is what lets the 3.5 s run afterwards be saved
		// as a TotalPLayTime of 3.
		PRIROZA.GAPI_Center.achievements.StartedLevel("Platformer2");
		Host.Run(3.5f);
		// A time scale of 0 stands for the paused state, and the button must put it back to 1 when
		// leaving.
		Time.timeScale = 0;
		UICamera.Click(GameObject.Find("MainMenuButton"));
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(3, Menu.Saved()["TotalPLayTime"]);
		Assert.True(Logged("return_to_main_menu"));
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "MainMenu", 2));
		// Loading directly puts "LevelSelect" into the request list between the two MainMenu
		// entries.
		Application.LoadLevel("LevelSelect");
		Host.Step();
		UICamera.Click(GameObject.Find("MainMenuButton"));
		Host.Step();
		// From Platformer2 the button asks for ExitJunction, whose loading screen then asks for
		// MainMenu. From LevelSelect the button asks for MainMenu straight away.
		Assert.Equal(new[] { "ExitJunction", "MainMenu", "LevelSelect", "MainMenu" }, Host.LevelRequests);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		// Only the Platformer2 button was given a click clip, so the LevelSelect press plays
		// nothing.
		Assert.Equal(new[] { "click" }, Played);
		Assert.Empty(Host.Errors);
	}

	// PuzzleSelect's buttons: BackToMenu opens its pop-up, NoButton shuts it, another back button returns through
	// ExitJunction to the level it names (PuzzleSelect); the back button hides while the TARDIS shows.
	[Fact]
	public void TheTardisMenuBackButtonsOpenThePopUpShutItAndGoBack()
	{
		// ExitJunction loads this level once the back button is used.
		TransitionController.platformerLevel = "PuzzleSelect";
		Menu.ExitJunctionScene();
		GameObject menu = null, popUp = null, no = null, back = null;
		UIWidget tardis = null;
		Menu.Scene("PuzzleSelect", () =>
		{
			menu = Button<BackButton>("BackToMenu");
			popUp = Menu.Obj("ReturnToMainMenuPopUp", menu.transform);
			no = Button<BackButton>("NoButton", popUp.transform);
			popUp.SetActive(false);
			back = Button<BackButton>("Back");
			tardis = Menu.Add<UIWidget>("Tardis");
			Set(back.GetComponent<BackButton>(), "tardis", tardis);
			Set(back.GetComponent<BackButton>(), "skipButton", Menu.Obj("Skip"));
			GameObject.Find("Skip").SetActive(false);
		});
		Host.LoadScene("PuzzleSelect");
		// The Tardis widget starts visible, so the back button is off. It comes back on one step
		// after the widget's alpha drops to 0.
		Host.Step();
		Assert.False(back.GetComponent<UIButton>().enabled);
		tardis.alpha = 0;
		Host.Step();
		Assert.True(back.GetComponent<UIButton>().enabled);
		UICamera.Click(menu);
		Assert.True(popUp.activeSelf);
		UICamera.Click(no);
		Assert.False(popUp.activeSelf);
		UICamera.Click(back);
		// Waits up to 2 s for the ExitJunction loading screen to make the second request.
		Assert.True(Host.RunUntil(() => Host.LevelRequests.Count == 2, 2));
		Assert.Equal(new[] { "ExitJunction", "PuzzleSelect" }, Host.LevelRequests);
	}

	[Fact]
	public void BackButtonsOutsideTheTardisMenuSwitchThemselvesOff()
	{
		// Any other platformer level makes the back button deactivate its own object as soon as it
		// is built.
		TransitionController.platformerLevel = "Platformer3";
		GameObject back = null;
		Host.Build(() => back = Button<BackButton>("Back"));
		Assert.False(back.activeSelf);
	}

	// The pause button stops time and opens the settings and quit panels, hiding the back button; Continue
	// restores the time scale it had and shuts them, also after the settings button was pressed while paused.
	[Fact]
	public void PauseStopsTimeAndContinueRestoresIt()
	{
		GameObject pause = null, cont = null, settings = null, quit = null, backToMenu = null, settingsButton = null;
		Host.Build(() =>
		{
			Menu.Add<Winning>("Winning");
			backToMenu = Menu.Obj("BackToMenu");
			settings = Menu.Obj("SettingsPanel");
			quit = Menu.Obj("QuitPanel");
			settings.SetActive(false);
			quit.SetActive(false);
			pause = Button<PauseButton>("PauseButton");
			cont = Button<PauseButton>("ContinueButtonPauseContainer");
			settingsButton = Button<PauseButton>("Settings");
			foreach (GameObject b in new[] { pause, cont, settingsButton })
			{
				// All three buttons share the same two panels, so any of them can open or shut
				// both.
				foreach (string field in new[] { "settingPanel", "quitPanel" })
					Set(b.GetComponent<PauseButton>(), field, field == "quitPanel" ? quit : settings);
			}
			// Each onClick delegate names the PauseButton method to call.
			pause.GetComponent<UIButton>().onClick.Add(new EventDelegate(pause.GetComponent<PauseButton>(), "SetTimeScale0"));
			settingsButton.GetComponent<UIButton>().onClick.Add(new EventDelegate(settingsButton.GetComponent<PauseButton>(), "SetTimeScale0"));
			cont.GetComponent<UIButton>().onClick.Add(new EventDelegate(cont.GetComponent<PauseButton>(), "SetTimeScale1"));
		});
		Host.Step();
		// A scale other than 1 shows that Continue restores the earlier scale rather than a fixed
		// 1.
		Time.timeScale = 0.5f;
		UICamera.Click(pause);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(settings.activeSelf && quit.activeSelf && !backToMenu.activeSelf);
		UICamera.Click(cont);
		Assert.Equal(0.5f, Time.timeScale);
		Assert.False(settings.activeSelf || quit.activeSelf);
		Assert.True(backToMenu.activeSelf);
		UICamera.Click(pause);
		// Pressing Settings while already paused calls SetTimeScale0 a second time. Continue still
		// returns to 0.5, so that second call does not replace the stored scale with 0.
		UICamera.Click(settingsButton);
		UICamera.Click(cont);
		Assert.Equal(0.5f, Time.timeScale);
	}

	[Fact]
	public void TheTimeScaleButtonPausesAndResumes()
	{
		Menu.Gapi();
		UI_TimeScaleSetter pause = null, play = null;
		Host.Build(() =>
		{
			pause = Menu.Add<UI_TimeScaleSetter>("Pause");
			play = Menu.Add<UI_TimeScaleSetter>("Play");
			// Pause keeps its default m_timeScale, which the test expects to give 0.
			play.m_timeScale = 1;
		});
		UICamera.Click(pause.gameObject);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Logged("paused"));
		UICamera.Click(play.gameObject);
		Assert.Equal(1f, Time.timeScale);
	}

	// More info opens its screen on top of the menu, and the screen's close button destroys its root.
	[Fact]
	public void MoreInfoOpensOnTopAndItsCloseButtonRemovesIt()
	{
		Menu.Scene("MainMenu", () => Menu.Add<UI_MoreInfoButton>("MoreInfoButton"));
		Menu.Scene("MoreInfo", () =>
		{
			GameObject root = Menu.Obj("MoreInfoRoot");
			Menu.Add<UI_DestroyRootButton>("Close", root.transform).rootObject = root;
		});
		Host.LoadScene("MainMenu");
		UICamera.Click(GameObject.Find("MoreInfoButton"));
		// The menu button must still exist after the step, which shows More info was added on top
		// rather than replacing the menu.
		Host.Step();
		Assert.NotNull(GameObject.Find("MoreInfoRoot"));
		Assert.NotNull(GameObject.Find("MoreInfoButton"));
		UICamera.Click(GameObject.Find("Close"));
		Host.Step();
		Assert.Null(GameObject.Find("MoreInfoRoot"));
	}

	// A placeholder button shows "Streaming ..." and stays off until its level and the level it depends on can
	// be loaded, then loads its level.
	[Fact]
	public void APlaceholderButtonWaitsForItsLevelsToStream()
	{
		Menu.Scenes("Platformer1");
		GameObject button = null;
		Host.Build(() =>
		{
			button = Menu.Obj("Play");
			button.AddComponent<UIWidget>();
			Set(button.AddComponent<PlaceholderLoadLevelButton>(), "loadLevelName", "Platformer1");
			Set(button.GetComponent<PlaceholderLoadLevelButton>(), "dependentLevelName", "PuzzleUI");
			Menu.Label("Label", button.transform, "PLAY");
		});
		Host.Step();
		UILabel label = button.transform.FindChild("Label").GetComponent<UILabel>();
		Assert.Equal("Streaming ...", label.text);
		Assert.False(button.GetComponent<UIWidget>().enabled);
		// While the levels are still streaming, a click requests nothing.
		UICamera.Click(button);
		Assert.Empty(Host.LevelRequests);
		// Registering the dependent level makes both levels loadable, and the next step restores
		// the label.
		Menu.Scenes("PuzzleUI");
		Host.Step();
		Assert.Equal("PLAY", label.text);
		// The level is requested on press, not on click.
		UICamera.Press(button, true);
		Assert.Equal(new[] { "Platformer1" }, Host.LevelRequests);
	}

	[Fact]
	public void MobileOnlyObjectsStayAndTheBlockerFadesWhenTheAgeGateCloses()
	{
		GameObject desktopOnly = null;
		TweenAlpha blocker = null;
		Host.Build(() =>
		{
			desktopOnly = Menu.Add<UI_ToggleForMobile>("DesktopOnly").gameObject;
			desktopOnly.GetComponent<UI_ToggleForMobile>().m_visibleOnDesktop = true;
			Menu.Add<UI_ToggleForMobile>("MobileOnly").m_visibleOnMobile = true;
			blocker = Menu.Add<TweenAlpha>("Blocker");
			blocker.gameObject.AddComponent<UI_BlockerPanel>();
			blocker.gameObject.AddComponent<UIWidget>();
			blocker.from = 0;
			blocker.to = 1;
			blocker.enabled = false;
		});
		Host.Step();
		// Here the desktop-only object ends up inactive while the mobile-only one stays, so
		// UI_ToggleForMobile treats this host as mobile.
		Assert.False(desktopOnly.activeSelf);
		Assert.NotNull(GameObject.Find("MobileOnly"));
		// Setting the factor to 1 puts the blocker at full strength first. Closing the age gate
		// must then fade it to alpha 0 within 1.1 s.
		blocker.tweenFactor = 1;
		Messenger.Broadcast(UIMessages.UI_CLOSE_AGEGATE);
		Host.Run(1.1f);
		Assert.Equal(0f, blocker.GetComponent<UIWidget>().alpha);
	}
}
