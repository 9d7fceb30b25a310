using UnityEngine;
using Xunit;

namespace Menus;

public class DebugTests : MenuTest
{
	static void Hold(KeyCode key)
	{
		Input.SetKey(key, true);
		Host.Step();
		Input.SetKey(key, false);
	}

	// Tapping the menu's cheat buttons in the manager's order (after a wrong start) opens the debug panel,
	// whose slider then sets the level progress it names; the debug GUI the scene switches on loads a level.
	[Fact]
	public void TheCheatSequenceOpensTheDebugPanelWhoseSliderSetsTheProgress()
	{
		Menu.Gapi();
		Menu.Scenes("Platformer3");
		GameObject[] buttons = new GameObject[3];
		GameObject debugPanel = null;
		UISlider slider = null;
		UILabel level = null;
		Host.Build(() =>
		{
			debugPanel = Menu.Obj("DebugPanel");
			level = Menu.Add<UILabel>("Level", debugPanel.transform);
			slider = Menu.Add<UISlider>("Slider", debugPanel.transform);
			level.gameObject.AddComponent<UI_DebugLevelSetter>().slider = slider;
			debugPanel.SetActive(false);
			UIMainMenuCheatSequenceManager manager = Menu.Add<UIMainMenuCheatSequenceManager>("Cheat");
			manager.sequence = new[] { 1, 3, 3, 2 };
			manager.objectsToActivate = new[] { debugPanel };
			for (int i = 0; i < 3; i++)
			{
				UIMainMenuCheatButtonSequence b = Menu.Add<UIMainMenuCheatButtonSequence>("Button" + (i + 1));
				b.sequenceNumber = i + 1;
				b.sequenceManagers = new[] { manager };
				buttons[i] = b.gameObject;
			}
			// The debug GUI as a scene loads it: the fields its inspector keeps, set.
			GameObject debugGui = GameObject.CreatePrefab("DebugGUI");
			Set(debugGui.AddComponent<DebugGUI>(), "showUI", true);
			UnityEngine.Object.Instantiate(debugGui);
		});
		foreach (int b in new[] { 1, 3, 1, 3, 3 }) UICamera.Click(buttons[b - 1]);
		Assert.False(debugPanel.activeSelf);
		UICamera.Click(buttons[1]);
		Assert.True(debugPanel.activeSelf);
		slider.value = 0.5f;
		Host.Step();
		Assert.Equal("Current Level :4", level.text);
		Assert.Equal(4, PRIROZA.GC_Data.GetCurrentLevelProgress());
		GUI.Click("Level3");
		Host.Step();
		Assert.Equal(new[] { "Platformer3" }, Host.LevelRequests);
	}

	// The keyboard cheats: X opens every level (8), R resets to 1, A switches accessibility (telling the game
	// and saving), C wipes the saved preferences.
	[Fact]
	public void TheCheatKeysUnlockResetSwitchAccessibilityAndWipe()
	{
		Menu.Gapi("currentLevelProgress:3");
		UILabel label = null;
		Host.Build(() =>
		{
			label = Menu.Add<UILabel>("Cheat");
			label.alpha = 0;
			label.gameObject.AddComponent<UI_UnlockAllLevelsCheatCode>();
		});
		bool accessibility = false;
		Messenger.AddListener(UIMessages.ACCESSIBILITY_ON, () => accessibility = true);
		Hold(KeyCode.X);
		Assert.Equal(new object[] { "ALL LEVELS UNLOCKED", 1f, 8 }, new object[] { label.text, label.alpha, PRIROZA.GC_Data.GetCurrentLevelProgress() });
		Hold(KeyCode.R);
		Assert.Equal(new object[] { "PROGRESS RESET", 1 }, new object[] { label.text, PRIROZA.GC_Data.GetCurrentLevelProgress() });
		Hold(KeyCode.A);
		Assert.Equal("ACCESSIBILITY : ON", label.text);
		Assert.True(accessibility && PRIROZA.GC_Data.GetAccessibilitySetting());
		Assert.Equal(1, Menu.Saved()["accessibilityMode"]);
		Hold(KeyCode.C);
		Assert.False(PlayerPrefs.HasKey("dataDictionary"));
	}

	// The frame meter shows the average rate each half second, yellow under 30; a second meter goes at once and
	// the first is kept across scenes.
	[Fact]
	public void TheFrameMeterShowsTheRateAndOnlyOneIsKept()
	{
		Menu.Scenes("MainMenu");
		Host.frameDeltaTime = 0.05f;
		GUIText meter = null;
		Host.Build(() =>
		{
			meter = Menu.Add<GUIText>("FPS");
			meter.gameObject.AddComponent<HUDFPS>();
			Menu.Add<GUIText>("FPS2").gameObject.AddComponent<HUDFPS>();
		});
		Host.Run(0.6f);
		Assert.Equal("20.00 FPS", meter.text);
		Assert.Equal(Color.yellow, meter.material.color);
		Assert.Equal(60, Application.targetFrameRate);
		Assert.Null(GameObject.Find("FPS2"));
		Application.LoadLevel("MainMenu");
		Host.Step();
		Assert.NotNull(GameObject.Find("FPS"));
	}

	// The message tester's buttons show test chats: the double message shows its two parts in turn.
	[Fact]
	public void TheMessageTesterShowsADoubleMessageInTurn()
	{
		UITardisHologramController hologram = null;
		Host.Build(() =>
		{
			hologram = Menu.Hologram();
			Menu.Add<Debug_MessageTester>("Tester");
		});
		Host.Step();
		GUI.Click("Show double message");
		Host.Step();
		Assert.Equal("This is the first of 2 messages.", hologram.messageLabel.text);
		Host.Run(5);
		Assert.Equal("This is the second part of the message.", hologram.messageLabel.text);
	}

	// The chaos monkey reserves memory by its factor and churns through part of it every frame.
	[Fact]
	public void TheChaosMonkeyReservesAndChurnsMemory()
	{
		ChaosMonkey monkey = null;
		Host.Build(() => monkey = Menu.Add<ChaosMonkey>("ChaosMonkey"));
		Host.Step();
		int[] memory = (int[])Get(monkey, "MemoryWaste");
		Assert.Equal(512 * 1024, memory.Length);
		Assert.Equal(9, memory[0]);
	}
}
