/*
 * Builds a coding-puzzle scene for tests from plain GameObjects and components, wires each
 * script's fields by name, and gives the tests helpers to drive it. Build runs Make inside
 * Host.Build and then steps two frames; Make creates the UI, palette, Dalek and Winning in an
 * order later steps rely on, and calls the level callback last. The palette dictionary and the
 * function-button list are filled while blocks are made and read by the drag helpers and
 * MakeSaveArea. Play polls PlayButton's steppable and ended fields to record steps, and Finish
 * waits for the reset, so Play comes before Finish in a run. Load and the stored-program tests go
 * through LoadFunction, and Text renders the result as a string to compare.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;
using static GameTest;

// The coding puzzle's scene for tests, with what its scripts look up by name, tag and inspector field: the UI at
// y 5000 (palette blocks under PalettePanel, CommandUnlocking and CommandList, the timeline with RootScope and its
// Start/End markers, Play, Stop, FastForward, pause, HintButton, the bin and its clear-all pop-up, My Command
// pop-ups, PulseCommand, the opening pop-up with its LoadFunction, the winning pop-up, LevelSpecificData and
// PuzzleUIInformation, the Tardis speech box, the hint button's solve pop-up, BackToMenu and ReturnToPlat with its
// Yes/No pop-up; IncorrectConditionPopUp and Skip (NoCommandDemo) start inactive) above a 3D floor with the
// Dalek (tag Player, BulletControl, Dalek_01Space, HoverEffect) on the cell (0, 0) facing +z, and "Winning".
//   PuzzleScene s = PuzzleScene.Build(typeof(Junction4), level => level.Row(3), CommandList.commands.MOVE, ...);
// builds it with the level's Winning type and the commands it unlocks (a category button is added if none is
// given); the level callback runs inside the build (Tile, Row, Floor, Prop, EnemyDalek, Child, GameTest.Set) and the first
// frames run PlayButton.Start. Then Drop/DropAt/Drag move blocks as a finger does onto a target (Box, After, a
// block, trashCan, scene3D); Load puts a program made with Move/Turn/Act/If/Repeat/Function/Leaf/Named on the
// timeline through the XML writer and LoadFunction; Play presses Play and returns the steps taken, stopping
// before the run resets (Finish runs on); Pose, Program and NoErrors tell what came out.
public class PuzzleScene
{
	/// <summary>
	/// Handles to the scene objects made in Make, for tests to click, drag onto and check.
	/// </summary>
	public GameObject ui, rootScope, startPoint, endPoint, playButton, stopButton, fastForward, pauseButton, continueButton,
		trashCan, clearAllPopUp, scene3D, incorrectPopUp, winningPopUp, openingPopUp, saveButton, savePopUp,
		commandTray, dalekObject, leftArrow, rightArrow, prefabs, tardis, solvePopUp, returnButton;
	public RootSyntaxContainer root;
	public PlayButton play;
	public TimelinePanel timeline;
	public Dalek dalek;
	public BulletControl bullet;
	public Winning winning;
	public NewCommandsGlow glow;
	/// <summary>
	/// Block and CategoryButton add here by name; Drop, DropAt and Palette read it, and a repeated
	/// name replaces the earlier entry.
	/// </summary>
	public readonly Dictionary<string, GameObject> palette = new Dictionary<string, GameObject>();

	/// <summary>
	/// Also compared by reference in DropDown to tell digit drop downs from item lists.
	/// </summary>
	static readonly string[] digits = { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9" };
	/// <summary>
	/// Facing's items; the first, Enemy, is the default a dropped Facing shows.
	/// </summary>
	static readonly string[] facingItems = { "Enemy", "Wall", "Edge", "Switch" };

	/// <summary>
	/// The level callback runs at the end of Make, after the Dalek and Winning exist, and the two
	/// frames after the build let the scripts' Start methods run before the test begins.
	/// </summary>
	public static PuzzleScene Build(Type winningType, Action<PuzzleScene> level, params CommandList.commands[] unlock)
	{
		PuzzleScene s = new PuzzleScene();
		Host.Build(() => s.Make(winningType, level, unlock));
		Host.Step(2);
		return s;
	}

	void Make(Type winningType, Action<PuzzleScene> level, CommandList.commands[] unlock)
	{
		prefabs = GameObject.CreatePrefab("Prefabs");
		GameObject cam = Child(null, "PuzzleMainCamera", typeof(Camera));
		cam.tag = "MainCamera";
		ui = Child(null, "UI Root", typeof(UIRoot), typeof(UIPanel), typeof(SaveFunction));
		// Child copies the parent's layer, so setting 5 here before children are added puts every
		// UI and prefab object on layer 5.
		ui.layer = prefabs.layer = 5;
		// Far above the 3D floor, so UI colliders and the level's objects stay apart.
		ui.transform.position = new Vector3(0, 5000, 0);
		tardis = Child(ui, "Tardis", typeof(UISprite), typeof(TweenAlpha));

		// The timeline: the tween holder tagged TimeLinePanel, the panel, RootScope and its markers.
		GameObject holder = Child(ui, "TimeLine", typeof(UIPanel), typeof(TweenAlpha), typeof(TweenPosition));
		holder.tag = "TimeLinePanel";
		GameObject panel = Child(holder, "TimelinePanel", typeof(UIWidget), typeof(BoxCollider), typeof(TimelinePanel));
		panel.transform.localPosition = new Vector3(0, -420, 0);
		timeline = panel.GetComponent<TimelinePanel>();
		timeline.parent = holder;
		Set(timeline, "LowerDarkBand", Child(holder, "LowerDarkBand"));
		rootScope = Child(panel, "RootScope", typeof(UIPanel), typeof(UIScrollView), typeof(BoxCollider), typeof(UIDragDropContainer), typeof(RootSyntaxContainer), typeof(LoadFunction));
		root = rootScope.GetComponent<RootSyntaxContainer>();
		// Kept under the prefab holder; the root container clones it for the drop boxes Box
		// searches.
		GameObject boxPrefab = Child(prefabs, "TargetBox", typeof(UIWidget), typeof(BoxCollider), typeof(UIDragDropContainer), typeof(TargetBox));
		root.targetBoxPrefab = boxPrefab;
		Child(rootScope, "LineAnchor", typeof(UIWidget));
		GameObject ends = Child(rootScope, "PanelEnds");
		// Start sits at x 0 and End at 480 in the PanelEnds holder, which PlayButton also gets as
		// panelEnds.
		startPoint = Marker(ends, "StartPoint", true, 0);
		endPoint = Marker(ends, "EndPoint", false, 480);
		// Its allCommands list is filled near the end of Make, once every palette block exists.
		GameObject commandList = Child(ui, "CommandList", typeof(CommandUnlocking));
		Set(rootScope.GetComponent<LoadFunction>(), "rootScope", rootScope);
		Set(rootScope.GetComponent<LoadFunction>(), "cU", commandList.GetComponent<CommandUnlocking>());

		// Buttons and pop-ups around the timeline.
		playButton = Child(ui, "PlayButton", typeof(UIWidget), typeof(UIButton), typeof(BoxCollider), typeof(PlayButton));
		play = playButton.GetComponent<PlayButton>();
		stopButton = Child(ui, "StopButton", typeof(UIWidget), typeof(BoxCollider), typeof(StopButton));
		Set(stopButton.GetComponent<StopButton>(), "pB", play);
		fastForward = Child(ui, "FastForward", typeof(UIWidget), typeof(BoxCollider), typeof(FastForwardButton));
		// The fast-forward label starts at 1.
		Child(fastForward, "Label", typeof(UILabel)).GetComponent<UILabel>().text = "1";
		Set(fastForward.GetComponent<FastForwardButton>(), "pB", play);
		GameObject settings = Child(ui, "SettingPanel"), quit = Child(ui, "QuitPanel");
		settings.SetActive(false);
		quit.SetActive(false);
		// The two buttons differ only in the PauseButton method their click calls, SetTimeScale0
		// or SetTimeScale1.
		pauseButton = PauseButton("PauseButton", "SetTimeScale0", settings, quit);
		continueButton = PauseButton("ContinueButtonPauseContainer", "SetTimeScale1", settings, quit);
		GameObject dragger = Child(ui, "Dragger", typeof(UIWidget));
		GameObject hint = Child(ui, "HintButton", typeof(UI2DSprite), typeof(UIButton), typeof(BoxCollider), typeof(HintButton));
		Set(hint.GetComponent<HintButton>(), "playButton", play);
		Set(hint.GetComponent<HintButton>(), "timeLine", timeline);
		hint.GetComponent<UIWidget>().rightAnchor.target = Child(ui, "RightEdge", typeof(UIWidget)).transform;
		GameObject binPanel = Child(ui, "BinPanel", typeof(UIPanel));
		trashCan = Child(binPanel, "TrashCan", typeof(UI2DSprite), typeof(UIButton), typeof(BoxCollider), typeof(UIDragDropContainer), typeof(TrashCanButton));
		clearAllPopUp = Child(trashCan, "ClearAllPopUp", typeof(UI2DSprite));
		Child(clearAllPopUp, "Pointer", typeof(UI2DSprite));
		TrashCanButton tcb = trashCan.GetComponent<TrashCanButton>();
		Set(tcb, "pB", play);
		Set(tcb, "rsc", root);
		Set(tcb, "clearAllPopUp", clearAllPopUp);
		Set(tcb, "timeLine", panel);
		// Both answers get the same fields; which one they are is known only from their names.
		foreach (string answer in new[] { "YesButton", "NoButton" })
		{
			ClearAllButton cab = Child(clearAllPopUp, answer, typeof(BoxCollider), typeof(ClearAllButton)).GetComponent<ClearAllButton>();
			Set(cab, "rootScope", rootScope);
			Set(cab, "rsc", root);
			Set(cab, "pB", play);
			Set(cab, "trashCan", tcb);
			Set(cab, "buttons", new GameObject[] { playButton });
		}
		// Hidden until the bin is pressed.
		clearAllPopUp.SetActive(false);
		scene3D = Child(ui, "3DSceneSpace", typeof(BoxCollider), typeof(UIDragDropContainer));
		incorrectPopUp = Child(ui, "IncorrectConditionPopUp");
		incorrectPopUp.SetActive(false);
		winningPopUp = Child(ui, "WinningPopUp");
		winningPopUp.SetActive(false);
		GameObject skip = Child(ui, "Skip", typeof(NoCommandDemo));
		Set(skip.GetComponent<NoCommandDemo>(), "pb", play);
		Set(skip.GetComponent<NoCommandDemo>(), "timeLine", panel);
		skip.SetActive(false);
		// i 0 makes the left arrow and i 1 the right one; the bool field tells each script its
		// side.
		for (int i = 0; i < 2; i++)
		{
			GameObject arrow = Child(ui, i == 0 ? "LeftArrow" : "RightArrow", typeof(BoxCollider), typeof(Scroller));
			Set(arrow.GetComponent<Scroller>(), "scroll", rootScope.GetComponent<UIScrollView>());
			Set(arrow.GetComponent<Scroller>(), "RSC", root);
			Set(arrow.GetComponent<Scroller>(), "left", i == 0);
			if (i == 0) leftArrow = arrow; else rightArrow = arrow;
		}

		// The opening pop-up (its close button fills it in Start and loads the level's partial program).
		openingPopUp = Child(ui, "OpeningPopUp");
		// Carries a LoadFunction of its own besides the timeline's, wired to the same root scope
		// and unlocking.
		GameObject closeButton = Child(openingPopUp, "ContinueButton", typeof(BoxCollider), typeof(PopUpCloseButton), typeof(LoadFunction));
		Set(closeButton.GetComponent<PopUpCloseButton>(), "pb", play);
		Set(closeButton.GetComponent<LoadFunction>(), "rootScope", rootScope);
		Set(closeButton.GetComponent<LoadFunction>(), "cU", commandList.GetComponent<CommandUnlocking>());
		Child(openingPopUp, "MainTitle", typeof(UILabel));
		Child(Child(openingPopUp, "Mission", typeof(UI2DSprite)), "Label", typeof(UILabel));
		Child(Child(openingPopUp, "Reward"), "Label", typeof(UILabel));
		MakeLevelData();

		GameObject pulse = Child(ui, "PulseCommand", typeof(NewCommandsGlow));
		glow = pulse.GetComponent<NewCommandsGlow>();
		Set(glow, "commandsToUnlock", new List<CommandList.commands>());
		// The palette: each block is an inactive scene object, unlocked by CommandUnlocking and cloned on drag.
		GameObject palettePanel = Child(ui, "PalettePanel", typeof(UIPanel));
		commandTray = Child(palettePanel, "Command Tray", typeof(UI2DSprite));
		GameObject movement = Child(palettePanel, "MovementPalette"), action = Child(palettePanel, "ActionPalette"),
			logic = Child(palettePanel, "LogicPalette"), condition = Child(palettePanel, "ConditionPalette"),
			saved = Child(palettePanel, "SavedPalette"), buttons = Child(palettePanel, "Buttons");
		// A scene-root object whose material has its own texture, used to tell a burnt tile from
		// an unburnt one.
		GameObject burnObject = Child(null, "BurnObject", typeof(MeshRenderer));
		burnObject.renderer.material = new Material((Shader)null) { name = "Burnt", mainTexture = new Texture2D() };
		// Move and Wait are counted and get the two digit drop downs; Color and Speak get an item
		// drop down instead.
		Action(movement, "Move", ActionVisuals.commandValue.MOVE, true, null);
		Action(movement, "Turn_Left", ActionVisuals.commandValue.TURN_LEFT, false, null);
		Action(movement, "Turn_Right", ActionVisuals.commandValue.TURN_RIGHT, false, null);
		Action(movement, "Wait", ActionVisuals.commandValue.WAIT, true, null);
		Action(movement, "Hover", ActionVisuals.commandValue.HOVER, false, null);
		Action(movement, "Drop", ActionVisuals.commandValue.DROP, false, null);
		Action(action, "Shoot", ActionVisuals.commandValue.SHOOT, false, null);
		Action(action, "Burn", ActionVisuals.commandValue.BURN, false, null);
		Action(action, "Color", ActionVisuals.commandValue.SET_COLOR, false, new[] { "Red", "Yellow", "Black", "Green", "Blue", "White", "Bronze" });
		Action(action, "Speak", ActionVisuals.commandValue.SPEAK, false, new[] { "Exterminate", "Obey" });
		If(logic);
		Repeat(logic, "Repeat", true);
		Repeat(logic, "Repeat_Forever", false);
		RepeatUntil(logic);
		// One condition block for each value of the enum.
		foreach (ConditionVisuals.conditionValue cv in Enum.GetValues(typeof(ConditionVisuals.conditionValue)))
		{
			Condition(condition, cv);
		}
		List<GameObject> functions = new List<GameObject>();
		// Three saved-command blocks, My_Command_1 to 3, labelled 1 to 3.
		for (int i = 1; i <= 3; i++)
		{
			functions.Add(Function(saved, "My_Command_" + i, i));
		}
		// The part of each name before the underscore picks its palette, so Movement_Button opens
		// MovementPalette.
		foreach (string name in new[] { "Movement_Button", "Action_Button", "Logic_Button", "Condition_Button", "Saved_Button" })
		{
			CategoryButton(buttons, name, palettePanel);
		}
		// Only after every category button exists can each be given the full list of them.
		foreach (GameObject b in palette.Values)
		{
			if (b.GetComponent<CommandButtonAnimations>() != null) Set(b.GetComponent<CommandButtonAnimations>(), "commandButtons", Buttons(buttons));
		}
		// Must run after the function blocks, whose pop-up buttons are already in functionButtons,
		// and after the category buttons, since it reads Saved_Button from the palette.
		MakeSaveArea(functions.ToArray(), panel);
		GameObject hand = Child(ui, "TutorialHand", typeof(UI2DSprite), typeof(TweenAlpha));
		// Placed far below the view.
		hand.transform.localPosition = new Vector3(0, -3000, 0);
		Set(openingPopUp.GetComponentInChildren<PopUpCloseButton>(), "tutorialHand", hand);

		// CommandList holds every block LoadFunction may rebuild by name; CommandUnlocking the level's unlocks.
		List<GameObject> all = new List<GameObject>(palette.Values);
		all.Add(startPoint);
		all.Add(endPoint);
		commandList.GetComponent<CommandUnlocking>().allCommands = all;
		GameObject unlocking = Child(ui, "CommandUnlocking", typeof(CommandUnlocking));
		List<CommandList.commands> unlocks = new List<CommandList.commands>(unlock);
		// A level that unlocks no category button gets the movement one, so Build(..., MOVE)
		// unlocks MOVE and MOVEMENT_BUTTON.
		if (!unlocks.Exists(c => c.ToString().EndsWith("_BUTTON"))) unlocks.Add(CommandList.commands.MOVEMENT_BUTTON);
		Set(unlocking.GetComponent<CommandUnlocking>(), "commandsToUnlock", unlocks);

		// The 3D level: the Dalek on a tile at the origin, facing +z.
		dalekObject = Child(null, "Dalek", typeof(BoxCollider), typeof(Rigidbody), typeof(Dalek));
		dalekObject.tag = "Player";
		// Kinematic, so physics does not move it.
		dalekObject.rigidbody.isKinematic = true;
		// A 0.8 by 1 by 0.8 box centred 0.5 up, so its base is at the Dalek's feet at y 0.
		Box(dalekObject, new Vector3(0, 0.5f, 0), new Vector3(0.8f, 1, 0.8f));
		dalek = dalekObject.GetComponent<Dalek>();
		// Five materials, each named after the field it fills.
		foreach (string m in new[] { "upperBodyMaterial", "bodyMaterial", "ballsMaterial", "plateMaterial", "beltMaterial" })
		{
			Set(dalek, m, new Material((Shader)null) { name = m });
		}
		// Every public Color field gets its own red value, n / 64 with n counting from 1, so tests
		// can tell which field a colour came from.
		int n = 0;
		foreach (FieldInfo f in typeof(Dalek).GetFields())
		{
			if (f.FieldType == typeof(Color)) f.SetValue(dalek, new Color(++n / 64f, 0.5f, 1, 1));
		}
		// Half a unit up and ahead; its collider and renderer are off.
		GameObject bulletObject = Child(dalekObject, "BulletControl", typeof(MeshRenderer), typeof(BoxCollider), typeof(BulletControl));
		bulletObject.transform.localPosition = new Vector3(0, 0.5f, 0.5f);
		Box(bulletObject, Vector3.zero, new Vector3(0.2f, 0.2f, 0.2f)).enabled = false;
		bulletObject.GetComponent<MeshRenderer>().enabled = false;
		bullet = bulletObject.GetComponent<BulletControl>();
		Set(bullet, "target", dalekObject);
		// A 1.2 by 0.9 by 1.2 box, wider than the Dalek's own collider.
		GameObject space = Child(dalekObject, "Dalek_01Space", typeof(BoxCollider), typeof(DalekSpace));
		Box(space, new Vector3(0, 0.5f, 0), new Vector3(1.2f, 0.9f, 1.2f));
		// Starts hidden; Hover turns it on and the run turns it off again.
		Child(dalekObject, "HoverEffect").SetActive(false);
		// The origin tile is made here, so Floor skips (0, 0) and never doubles it.
		Tile(0, 0);

		// Built from the type the test passes, so each test can choose its Winning behaviour.
		GameObject win = Child(null, "Winning", winningType);
		winning = (Winning)win.GetComponent(winningType);
		Set(winning, "target", dalekObject);
		Set(bullet, "win", winning);
		Set(glow, "win", winning);

		PlayButton pb = play;
		Set(pb, "rsc", root);
		Set(pb, "commandTray", commandTray);
		Set(pb, "timeLine", panel);
		Set(pb, "timeLineGlow", Child(ui, "TimeLineGlow"));
		Set(pb, "tardis", tardis);
		Set(pb, "winningPopUp", winningPopUp);
		Set(pb, "fastForward", fastForward);
		Set(pb, "inputBlocker", Child(ui, "InputBlocker", typeof(BoxCollider)).GetComponent<BoxCollider>());
		((BoxCollider)Get(pb, "inputBlocker")).enabled = false;
		Set(pb, "bin", trashCan.GetComponent<BoxCollider>());
		Set(pb, "helpButton", hint.GetComponent<BoxCollider>());
		Set(pb, "NCD", skip.GetComponent<NoCommandDemo>());
		Set(pb, "OpeningPopUpContinueButton", closeButton);
		Set(pb, "skipNoCommandDemo", skip);
		Set(pb, "panelEnds", ends);
		// Inactive from the start.
		GameObject table = Child(null, "DalekTable");
		table.SetActive(false);
		Set(pb, "dalekTable", table);
		Set(skip.GetComponent<NoCommandDemo>(), "commandTray", commandTray);
		// Runs after PlayButton is wired; it also wires the opening pop-up's close button, made
		// earlier.
		MakeHelp(hint, skip, commandList);

		// Last, so the level can use the Dalek, the winning object and the palette.
		if (level != null) level(this);
	}

	// The Tardis speech box, the hint button's two hints and its solve pop-up (the CorrectInstructionDemo on the
	// button loads the answer, Yes and No on the pop-up), the back-to-menu button (inactive) and the
	// return-to-platform button with its Yes/No pop-up.
	void MakeHelp(GameObject hint, GameObject skip, GameObject commandList)
	{
		// The Tardis widget starts at alpha 0, hidden.
		Child(tardis, "HologramHead", typeof(UISprite));
		Child(tardis, "Label", typeof(UILabel), typeof(TweenAlpha));
		tardis.GetComponent<UIWidget>().alpha = 0;
		HintButton hb = hint.GetComponent<HintButton>();
		Set(hb, "hints", new List<string> { "Move to the rocket", "Turn at the wall" });
		Set(hb, "defaultSprite", new Sprite("hint", 80, 80));
		Set(hb, "tardis", tardis);
		Set(hb, "skipDalekdemoButton", skip);
		GameObject backButton = Child(ui, "BackToMenu", typeof(UIWidget));
		Child(backButton, "ReturnToMainMenuPopUp");
		backButton.SetActive(false);
		Set(hb, "backButton", backButton);
		solvePopUp = Child(hint, "SolvePopUp", typeof(UI2DSprite));
		Child(solvePopUp, "Pointer", typeof(UI2DSprite));
		// The hint button carries the demo and a LoadFunction wired like the timeline's.
		CorrectInstructionDemo solve = Demo(hint);
		Set(solve, "popUp", solvePopUp);
		Set(hint.AddComponent<LoadFunction>(), "rootScope", rootScope);
		Set(hint.GetComponent<LoadFunction>(), "cU", commandList.GetComponent<CommandUnlocking>());
		// Each answer button gets its own demo whose buttons list holds the Play button.
		foreach (string answer in new[] { "YesButton", "NoButton" })
		{
			Set(Demo(Child(solvePopUp, answer, typeof(UI2DSprite), typeof(BoxCollider))), "buttons", new[] { playButton });
		}
		solvePopUp.SetActive(false);
		Set(hb, "solvePopUp", solvePopUp);

		returnButton = Child(ui, "ReturnToPlat", typeof(UI2DSprite), typeof(BoxCollider), typeof(UIButton), typeof(TweenAlpha), typeof(ReturnToPlatform));
		returnButton.GetComponent<UI2DSprite>().sprite2D = new Sprite("return", 80, 80);
		GameObject confirm = Child(returnButton, "ReturnPopUp");
		// The main button and both confirm buttons share the same pop-up, main button and pressed
		// sprite.
		foreach (GameObject b in new[] { returnButton, Child(confirm, "YesButton", typeof(BoxCollider), typeof(ReturnToPlatform)), Child(confirm, "NoButton", typeof(BoxCollider), typeof(ReturnToPlatform)) })
		{
			Set(b.GetComponent<ReturnToPlatform>(), "popUp", confirm);
			Set(b.GetComponent<ReturnToPlatform>(), "mainButton", returnButton);
			Set(b.GetComponent<ReturnToPlatform>(), "pressedSprite", new Sprite("returnPressed", 80, 80));
		}
		confirm.SetActive(false);
		Set(hb, "returnToPlatformerButton", returnButton);
		// Found among the opening pop-up's children, where Make placed it.
		PopUpCloseButton close = openingPopUp.GetComponentInChildren<PopUpCloseButton>();
		Set(close, "hB", hb);
		Set(close, "returnToPlat", returnButton);
	}

	/// <summary>
	/// Wired to the play button and root container with an empty buttons list; callers may set
	/// buttons afterwards.
	/// </summary>
	CorrectInstructionDemo Demo(GameObject button)
	{
		CorrectInstructionDemo d = button.AddComponent<CorrectInstructionDemo>();
		Set(d, "pb", play);
		Set(d, "rsc", root);
		Set(d, "buttons", new GameObject[0]);
		return d;
	}

	/// <summary>
	/// Start and End markers share the root container, timeline and label; start tells them apart.
	/// </summary>
	GameObject Marker(GameObject ends, string name, bool start, float x)
	{
		GameObject m = Child(ends, name, typeof(UIWidget), typeof(BoxCollider), typeof(SyntaxContainer), typeof(StartEndVisuals));
		m.transform.localPosition = new Vector3(x, 0, 0);
		m.GetComponent<SyntaxContainer>().rootContainer = root;
		StartEndVisuals v = m.GetComponent<StartEndVisuals>();
		v.start = start;
		v.rootContainer = rootScope;
		v.timeLinePanel = timeline;
		v.label = Child(m, "Label", typeof(UILabel));
		Set(v, "heights", new float[] { 0, 10, 20 });
		return m;
	}

	/// <summary>
	/// The click calls the named method on this button's own PauseButton.
	/// </summary>
	GameObject PauseButton(string name, string method, GameObject settings, GameObject quit)
	{
		GameObject b = Child(ui, name, typeof(UIWidget), typeof(BoxCollider), typeof(UIButton), typeof(PauseButton));
		PauseButton p = b.GetComponent<PauseButton>();
		Set(p, "settingPanel", settings);
		Set(p, "quitPanel", quit);
		b.GetComponent<UIButton>().onClick.Add(new EventDelegate(p, method));
		return b;
	}

	/// <summary>
	/// Ten green and ten red digit sprites, three medals, seven sprite fields by name, two doctor
	/// statements per kind, and level data titled Test level with three moves.
	/// </summary>
	void MakeLevelData()
	{
		GameObject info = Child(ui, "PuzzleUIInformation", typeof(PuzzleUIInformation));
		PuzzleUIInformation pui = info.GetComponent<PuzzleUIInformation>();
		pui.greenNumbers = Sprites("green");
		pui.redNumbers = Sprites("red");
		pui.medals = new List<Sprite> { new Sprite("gold", 400, 440), new Sprite("silver", 400, 440), new Sprite("bronze", 400, 440) };
		foreach (string f in new[] { "leftWinningNumberGreen", "rightWinningNumberGreen", "leftOpeningNumberGreen", "rightOpeningNumberGreen", "leftNumberRed", "rightNumberRed", "achievement" })
		{
			Set(pui, f, Child(info, f, typeof(UI2DSprite)).GetComponent<UI2DSprite>());
		}
		pui.rewardText = Child(info, "RewardText", typeof(UILabel)).GetComponent<UILabel>();
		pui.rewardUnlockedText = Child(info, "RewardUnlockedText", typeof(UILabel)).GetComponent<UILabel>();
		pui.doctorStatementsAboveMoves = Statements("more");
		pui.doctorStatementsEqualMoves = Statements("equal");
		pui.doctorStatementsLessMoves = Statements("less");
		// Made at the scene root, not under the UI.
		JunctionInformation ji = Child(null, "LevelSpecificData", typeof(JunctionInformation)).GetComponent<JunctionInformation>();
		ji.levelTitle = "Test level";
		ji.numberOfMoves = 3;
	}

	/// <summary>
	/// Ten sprites named colour plus digit, "green0" to "green9".
	/// </summary>
	static List<Sprite> Sprites(string colour)
	{
		List<Sprite> list = new List<Sprite>();
		foreach (string d in digits) list.Add(new Sprite(colour + d, 40, 60));
		return list;
	}

	/// <summary>
	/// Two statements, with text such as "more 0" and a clip such as "more0".
	/// </summary>
	static PuzzleUIInformation.WinStatement[] Statements(string kind)
	{
		PuzzleUIInformation.WinStatement[] list = new PuzzleUIInformation.WinStatement[2];
		for (int i = 0; i < 2; i++)
		{
			list[i].statement = kind + " " + i;
			list[i].clip = new AudioClip(kind + i, 1);
		}
		return list;
	}

	// A palette block: its visuals script wired as the scene wires it, a drag item cloned on drag, a glow, a label
	// and a tool tip.
	GameObject Block(GameObject paletteObject, string name, Type visuals, Type sprite)
	{
		GameObject b = Child(paletteObject, name, sprite, typeof(BoxCollider), typeof(UIDragDropItem), visuals);
		b.GetComponent<UIWidget>().width = 80;
		b.GetComponent<UIWidget>().height = 80;
		b.GetComponent<UIWidget>().ResizeCollider();
		b.GetComponent<UIDragDropItem>().cloneOnDrag = true;
		SyntaxVisuals v = (SyntaxVisuals)b.GetComponent(visuals);
		v.rootContainer = rootScope;
		v.timeLinePanel = timeline;
		v.playButton = play;
		v.glow = Child(b, "Glow", typeof(UI2DSprite));
		v.glow.SetActive(false);
		Child(b, "Label", typeof(UILabel)).GetComponent<UILabel>().text = name;
		Child(Child(b, "ToolTip"), "Pointer");
		// Inactive until CommandUnlocking shows it.
		b.SetActive(false);
		palette[name] = b;
		return b;
	}

	GameObject Action(GameObject paletteObject, string name, ActionVisuals.commandValue cv, bool counted, string[] items)
	{
		GameObject b = Block(paletteObject, name, typeof(ActionVisuals), typeof(UI2DSprite));
		ActionVisuals v = b.GetComponent<ActionVisuals>();
		v.cv = cv;
		// The counted blocks get digit drop downs; an item list's first item is the default.
		if (counted) Digits(b);
		if (items != null)
		{
			DropDown(b, "DropDown", items, items[0], typeof(LeftConditionContainer));
			if (cv == ActionVisuals.commandValue.SPEAK)
			{
				v.speakSounds = new List<AudioClip>();
				// One clip per phrase, named in lower case, so "Obey" has the clip "obey".
				foreach (string phrase in items) v.speakSounds.Add(new AudioClip(phrase.ToLower(), 1));
			}
		}
		return b;
	}

	// The two drop downs of a counted block: tens on the left, ones on the right.
	void Digits(GameObject b)
	{
		// Tens start at 0 and ones at 1, so a new counted block counts 1.
		DropDown(b, "DropDownLeft", digits, "0", typeof(LeftConditionContainer));
		DropDown(b, "DropDownRight", digits, "1", typeof(RightConditionContainer));
	}

	GameObject DropDown(GameObject b, string name, string[] items, string value, Type container)
	{
		// The container component given here receives OnDropDownChanged from the list's onChange.
		GameObject d = Child(b, name, typeof(UI2DSprite), typeof(BoxCollider), typeof(UIPopupList), typeof(EnableDropDownMenu), container);
		UIPopupList list = d.GetComponent<UIPopupList>();
		list.items = new List<string>(items);
		Set(list, "selection", value);
		list.onChange.Add(new EventDelegate((MonoBehaviour)d.GetComponent(container), "OnDropDownChanged"));
		GameObject label = Child(d, "Label", typeof(UILabel));
		label.GetComponent<UILabel>().text = value;
		// Only a left drop down with an item list, as on Color and Speak, gets the label set-up;
		// digit drop downs are told apart by reference.
		if (container == typeof(LeftConditionContainer) && items != digits) label.AddComponent<DropDownLabelSetUP>();
		return d;
	}

	void If(GameObject logic)
	{
		GameObject b = Block(logic, "If", typeof(IfCommandVisuals), typeof(UI2DSprite));
		IfCommandVisuals v = b.GetComponent<IfCommandVisuals>();
		v.background = Child(b, "Background", typeof(UI2DSprite));
		v.highLight = Child(b, "HighLight", typeof(UI2DSprite));
		// The highlight starts off.
		v.highLight.SetActive(false);
		Set(v, "incorrectConditionObject", incorrectPopUp);
		Child(b, "Grid", typeof(UI2DSprite));
		GameObject lines = Child(b, "Lines");
		Child(lines, "LineHorizontal", typeof(UIWidget));
		Child(Child(lines, "YesLine"), "LineHorizontal", typeof(UIWidget));
		GameObject no = Child(lines, "NoLine");
		Child(no, "LineVertical", typeof(UIWidget));
		Child(no, "LineHorizontal", typeof(UIWidget));
	}

	void Repeat(GameObject logic, string name, bool counted)
	{
		GameObject b = Block(logic, name, typeof(RepeatCommandVisuals), typeof(UISprite));
		RepeatCommandVisuals v = b.GetComponent<RepeatCommandVisuals>();
		Set(v, "label", b.transform.Find("Label").gameObject);
		Set(v, "draggingSpriteBox", new Sprite("repeatDragging", 80, 80));
		Set(v, "newSpriteBox", new Sprite("repeatBox", 96, 128));
		Set(v, "incorrectConditionObject", incorrectPopUp);
		Child(b, "Grid", typeof(UI2DSprite));
		// Only the counted Repeat gets digits; Repeat_Forever has none.
		if (counted) Digits(b);
	}

	void RepeatUntil(GameObject logic)
	{
		GameObject b = Block(logic, "Repeat_Until", typeof(RepeatUntilVisuals), typeof(UISprite));
		RepeatUntilVisuals v = b.GetComponent<RepeatUntilVisuals>();
		// Marks this block as a repeat with a condition slot.
		v.hasConditionBlock = true;
		Set(v, "label", b.transform.Find("Label").gameObject);
		Set(v, "draggingSpriteBox", new Sprite("untilDragging", 80, 80));
		Set(v, "newSpriteBox", new Sprite("untilBox", 96, 128));
		Set(v, "incorrectConditionObject", incorrectPopUp);
		v.ifBlock = Child(b, "IfBlock", typeof(UI2DSprite));
		Set(v, "background", Child(b, "Background", typeof(UI2DSprite)));
		Set(v, "rightPanel", Child(b, "RightPanel", typeof(UISprite)));
		Set(v, "banner", Child(b, "Banner", typeof(UISprite)));
		v.highLight = Child(b, "HighLight", typeof(UI2DSprite));
		v.highLight.SetActive(false);
		Child(b, "Grid", typeof(UI2DSprite));
	}

	void Condition(GameObject conditionPalette, ConditionVisuals.conditionValue cv)
	{
		// NEXTTO becomes NextTo; any other value keeps its first letter and lower-cases the rest,
		// so FACING becomes Facing and AND And.
		string name = cv == ConditionVisuals.conditionValue.NEXTTO ? "NextTo" : cv.ToString().Substring(0, 1) + cv.ToString().Substring(1).ToLower();
		GameObject b = Block(conditionPalette, name, typeof(ConditionVisuals), typeof(UI2DSprite));
		ConditionVisuals v = b.GetComponent<ConditionVisuals>();
		v.cv = cv;
		Set(v, "newSprite", new Sprite("andOrIf", 200, 80));
		Set(v, "newNotHighlight", new Sprite("notHighlight", 90, 90));
		v.newNotSprite = new Sprite("not", 80, 40);
		Set(v, "AndOrHighlight", Child(prefabs, "AndOrGlow", typeof(UI2DSprite)));
		// AND and OR share one block type with both labels; NOT gets its own label.
		if (cv == ConditionVisuals.conditionValue.AND || cv == ConditionVisuals.conditionValue.OR)
		{
			Child(b, "AndLabel", typeof(UILabel));
			Child(b, "OrLabel", typeof(UILabel));
		}
		else if (cv == ConditionVisuals.conditionValue.NOT)
		{
			Child(b, "NotLabel", typeof(UILabel));
		}
		else
		{
			// A sensing condition: tagged, with a drop down whose first item is the default, such
			// as red for NextTo.
			b.tag = "ConditionWithParam";
			string[] items = cv == ConditionVisuals.conditionValue.THREAT ? new[] { "True", "False" }
				: cv == ConditionVisuals.conditionValue.NEXTTO ? new[] { "red", "blue", "gold" }
				: cv == ConditionVisuals.conditionValue.TOUCHING ? new[] { "Wall", "Switch" } : facingItems;
			DropDown(b, "DropDown", items, items[0], typeof(ConditionContainer));
		}
	}

	// A My Command block with its two pop-ups: empty (create or cancel) and has content (use or edit).
	GameObject Function(GameObject saved, string name, int number)
	{
		GameObject b = Block(saved, name, typeof(FunctionVisuals), typeof(UI2DSprite));
		FunctionVisuals v = b.GetComponent<FunctionVisuals>();
		v.hasContentSprite = new Sprite("hasContent", 80, 80);
		b.transform.Find("Label").GetComponent<UILabel>().text = number.ToString();
		GameObject popUps = Child(b, "PopUps");
		// The two pop-up holders are FunctionBehaviourButtons themselves, of type TURNOFF, each
		// holding two buttons.
		GameObject empty = FunctionButton(popUps, "EmptyFunctionPopUp", FunctionBehaviourButtons.FunctionType.TURNOFF);
		FunctionButton(empty, "Create", FunctionBehaviourButtons.FunctionType.START_EDITING_FROM_NEW);
		FunctionButton(empty, "Cancel", FunctionBehaviourButtons.FunctionType.CANCEL_NEW_FUNCTION);
		GameObject full = FunctionButton(popUps, "HasContentPopUp", FunctionBehaviourButtons.FunctionType.TURNOFF);
		FunctionButton(full, "Use", FunctionBehaviourButtons.FunctionType.USE);
		FunctionButton(full, "Edit", FunctionBehaviourButtons.FunctionType.EDIT);
		empty.SetActive(false);
		full.SetActive(false);
		Set(v, "emptyPopUp", empty);
		Set(v, "hasContentPopUp", full);
		return b;
	}

	/// <summary>
	/// Every pop-up and save button FunctionButton makes, so MakeSaveArea can wire all of them.
	/// </summary>
	readonly List<FunctionBehaviourButtons> functionButtons = new List<FunctionBehaviourButtons>();

	GameObject FunctionButton(GameObject parent, string name, FunctionBehaviourButtons.FunctionType ft)
	{
		GameObject b = Child(parent, name, typeof(UI2DSprite), typeof(BoxCollider), typeof(FunctionBehaviourButtons));
		b.GetComponent<FunctionBehaviourButtons>().ft = ft;
		// Recorded here so MakeSaveArea wires it later.
		functionButtons.Add(b.GetComponent<FunctionBehaviourButtons>());
		return b;
	}

	void MakeSaveArea(GameObject[] functions, GameObject panel)
	{
		GameObject area = Child(ui, "SaveArea");
		saveButton = FunctionButton(area, "SaveButton", FunctionBehaviourButtons.FunctionType.OPEN_SAVE_POPUP);
		Child(saveButton, "SaveNumber", typeof(UILabel));
		savePopUp = Child(saveButton, "SavePopUp", typeof(UI2DSprite));
		Child(savePopUp, "Label", typeof(UILabel));
		Child(savePopUp, "Pointer", typeof(UI2DSprite));
		FunctionButton(savePopUp, "Yes", FunctionBehaviourButtons.FunctionType.SAVE);
		FunctionButton(savePopUp, "No", FunctionBehaviourButtons.FunctionType.CANCEL_SAVE);
		GameObject saveInfoPopUp = Child(saveButton, "SaveInfoPopUp", typeof(UI2DSprite));
		Child(saveInfoPopUp, "Pointer", typeof(UI2DSprite));
		FunctionButton(saveInfoPopUp, "Close", FunctionBehaviourButtons.FunctionType.INFORMATION_POPUP_CLOSE);
		savePopUp.SetActive(false);
		saveInfoPopUp.SetActive(false);
		// The save button and its pop-ups all start inactive.
		saveButton.SetActive(false);
		foreach (FunctionBehaviourButtons fbb in functionButtons)
		{
			Set(fbb, "rsc", root);
			// GameObject.Find finds only active objects; the hint button stays active.
			Set(fbb, "hintButton", GameObject.Find("HintButton"));
			Set(fbb, "saveButton", saveButton);
			Set(fbb, "saveButtonInformationPopUp", saveInfoPopUp);
			Set(fbb, "savePopUp", savePopUp);
			Set(fbb, "myCommandButton", palette["Saved_Button"].GetComponent<UI2DSprite>());
			Set(fbb, "functions", functions);
			Set(fbb, "timeLine", panel);
			Set(fbb, "pb", play);
		}
		// My_Command_1 becomes the static function command shared by every button.
		FunctionBehaviourButtons.functionCommand = functions[0];
	}

	void CategoryButton(GameObject buttons, string name, GameObject palettePanel)
	{
		GameObject b = Child(buttons, name, typeof(UI2DSprite), typeof(BoxCollider), typeof(UIButton), typeof(CommandButtonAnimations), typeof(CommandTray));
		b.GetComponent<UIWidget>().width = 120;
		CommandButtonAnimations cba = b.GetComponent<CommandButtonAnimations>();
		Set(cba, "underLine", Child(b, "UnderLine"));
		Set(cba, "highLight", new Sprite("highlight", 120, 80));
		Set(cba, "playButton", play);
		cba.commandTray = commandTray;
		// Text before the first underscore, so Logic_Button becomes Logic and its tray
		// LogicPalette.
		string category = name.Substring(0, name.IndexOf('_'));
		cba.tray = palettePanel.transform.Find(category + "Palette").gameObject;
		Set(b.GetComponent<CommandTray>(), "commandTray", commandTray);
		Child(b, "Glow", typeof(UI2DSprite)).SetActive(false);
		// One click resizes the tray, moves the button and stops the new-command glow, in that
		// order.
		b.GetComponent<UIButton>().onClick.Add(new EventDelegate(b.GetComponent<CommandTray>(), "ChangeSize"));
		b.GetComponent<UIButton>().onClick.Add(new EventDelegate(cba, "MoveButton"));
		b.GetComponent<UIButton>().onClick.Add(new EventDelegate(glow, "StopGlow"));
		Child(Child(b, "ToolTip"), "Pointer");
		// Hidden until unlocked, and registered in the palette like a block.
		b.SetActive(false);
		palette[name] = b;
	}

	static List<GameObject> Buttons(GameObject buttons)
	{
		List<GameObject> list = new List<GameObject>();
		// Children in transform order.
		foreach (Transform t in buttons.transform) list.Add(t.gameObject);
		return list;
	}

	// ---- the 3D level ----

	// A floor tile (1 x 1, its top just under the Dalek's feet) at the grid cell x, z.
	public GameObject Tile(int x, int z, string tag = "Untagged")
	{
		GameObject t = Child(null, "Tile" + x + "_" + z, typeof(BoxCollider), typeof(MeshRenderer));
		t.tag = tag;
		// Centred at y -0.55, so a unit-high box has its top at -0.05.
		t.transform.position = new Vector3(x, -0.55f, z);
		// Each tile has its own material, so a change to one tile shows on that tile alone.
		t.renderer.material = new Material((Shader)null) { name = "Floor", mainTexture = new Texture2D() };
		return t;
	}

	// Tiles from (0, 0) along +z up to (0, length - 1).
	public void Row(int length)
	{
		// Row(3) is Floor(0, 0, 2): tiles at (0, 1) and (0, 2), plus the origin tile from Make.
		Floor(0, 0, length - 1);
	}

	// Tiles on the cells minX..maxX, 0..maxZ.
	public void Floor(int minX, int maxX, int maxZ)
	{
		for (int x = minX; x <= maxX; x++)
			for (int z = 0; z <= maxZ; z++)
				if (x != 0 || z != 0) Tile(x, z);
	}

	// A cube standing on the cell x, z (a wall, a switch...).
	public GameObject Prop(string name, int x, int z, string tag)
	{
		GameObject p = Child(null, name, typeof(BoxCollider), typeof(MeshRenderer));
		p.tag = tag;
		// Centred half a unit up, so it stands on the floor.
		p.transform.position = new Vector3(x, 0.5f, z);
		return p;
	}

	// An enemy Dalek of the given colour on the cell x, z (tag Enemy, named EnemyDalek as NextTo and Facing ask),
	// under a new spot, or under the given one (a prefab's root).
	public GameObject EnemyDalek(int x, int z, string colour, GameObject spot = null)
	{
		// Without a given spot a new EnemySpot is made at the scene root; the spot is moved to the
		// cell and the enemy sits at its origin.
		if (spot == null) spot = Child(null, "EnemySpot");
		spot.transform.position = new Vector3(x, 0, z);
		GameObject e = Child(spot, "EnemyDalek", typeof(BoxCollider), typeof(Dalek3DEnemy));
		e.tag = "Enemy";
		Box(e, new Vector3(0, 0.5f, 0), new Vector3(0.8f, 1, 0.8f));
		Dalek3DEnemy d = e.GetComponent<Dalek3DEnemy>();
		d.color = colour;
		Set(d, "dalekGun", Child(e, "Gun"));
		Set(d, "dalekManipulator", Child(e, "Manipulator"));
		Set(d, "win", winning);
		Child(e, "CenterOfSpin").SetActive(false);
		GameObject gun = Child(e, "Bullet", typeof(MeshRenderer), typeof(BoxCollider));
		// The enemy's bullet starts with its collider off and is handed to the enemy's script.
		gun.collider.enabled = false;
		d.bullet = gun;
		return e;
	}

	// ---- driving ----

	// Where the Dalek stands and which way it faces: "x,y,z yaw", rounded.
	public string Pose()
	{
		Vector3 p = dalekObject.transform.position;
		// Adding 0f turns -0 into 0, so the string never shows "-0"; positions keep up to two
		// decimals and the yaw is whole, as in "0,0,2 270".
		return string.Format("{0:0.##},{1:0.##},{2:0.##} {3:0}", p.x + 0f, p.y + 0f, p.z + 0f, dalekObject.transform.eulerAngles.y % 360);
	}

	public GameObject Palette(string name)
	{
		// Throws for a name no block or button was made under.
		return palette[name];
	}

	// Presses the opening pop-up's Continue, as the player closes it.
	public void CloseOpeningPopUp()
	{
		UICamera.Click(openingPopUp.transform.Find("ContinueButton").gameObject);
	}

	// Drags the palette block (or a placed block) onto a drop target, as a finger does, and returns the block
	// that was dropped (for a palette block, its clone), or null when the drop left nothing.
	public GameObject Drop(string block, GameObject onto)
	{
		// Moves by a small fixed offset, (10, -10), from the target.
		return Drag(palette[block], onto);
	}

	public GameObject Drag(GameObject block, GameObject onto)
	{
		return Drag(block, onto, new Vector2(10, -10));
	}

	// Drops the palette block so that its centre lands x units right of the centre of what it is dropped on.
	public GameObject DropAt(string block, GameObject onto, float x)
	{
		// Offset from the block's centre to a point x right of the target's centre; with 200 the
		// block lands in the If's right-hand slot.
		Vector3 d = onto.collider.bounds.center + Vector3.right * x - palette[block].collider.bounds.center;
		return Drag(palette[block], onto, new Vector2(d.x, d.y));
	}

	GameObject Drag(GameObject block, GameObject onto, Vector2 delta)
	{
		// The blocks that exist before the drag, so the clone can be told from them afterwards.
		List<SyntaxVisuals> before = new List<SyntaxVisuals>(UnityEngine.Object.FindObjectsOfType<SyntaxVisuals>());
		UICamera.Drag(block, onto, delta);
		// Runs 0.2 s so the drop settles before the result is looked for.
		Host.Run(0.2f);
		// A destroyed block reads as false and gives null; a block not cloned on drag is itself
		// the result.
		if (!block || !block.GetComponent<UIDragDropItem>().cloneOnDrag) return block ? block : null;
		foreach (SyntaxVisuals v in UnityEngine.Object.FindObjectsOfType<SyntaxVisuals>())
		{
			// The new block is the one not seen before whose name is the palette name plus
			// "(Clone)".
			if (!before.Contains(v) && v.name == block.name + "(Clone)") return v.gameObject;
		}
		return null;
	}

	// The drop box a target-box drop uses: the one that adds after (or at the start of) the element.
	public GameObject Box(SyntaxElement addTo, TargetBox.AddType type = TargetBox.AddType.After)
	{
		// Inactive boxes are searched too; the first match of element and add type wins, and none
		// throws.
		foreach (TargetBox b in rootScope.GetComponentsInChildren<TargetBox>(true))
		{
			if (b.addTo == addTo && b.addType == type) return b.gameObject;
		}
		throw new InvalidOperationException("no " + type + " box for " + addTo);
	}

	public GameObject After(GameObject block)
	{
		return Box(Element(block));
	}

	public static SyntaxElement Element(GameObject block)
	{
		return block.GetComponent<SyntaxVisuals>().syntaxElement;
	}

	// Presses Play and runs until the last step is over, before the run resets; returns the steps taken, a block
	// stepped several times in a row once ("Start Move Left Repeat Move End").
	public string Play(System.Action eachFrame = null, float maxSeconds = 120)
	{
		List<string> steps = new List<string>();
		SyntaxElement last = null;
		UICamera.Click(playButton);
		// Each frame reads PlayButton's steppable and ended fields; a step equal to the one before
		// is not added again, so a block running over several frames shows once.
		bool ended = Host.RunUntil(() =>
		{
			SyntaxElement step = (SyntaxElement)Get(play, "steppable");
			if (step != null && step != last) steps.Add(Name(step));
			last = step;
			if (eachFrame != null) eachFrame();
			return (bool)Get(play, "ended");
		}, maxSeconds);
		// If the run does not end in maxSeconds, the steps so far go into the exception message.
		if (!ended) throw new TimeoutException("the run did not end: " + string.Join(" ", steps));
		return string.Join(" ", steps);
	}

	public void Finish(float maxSeconds = 120)
	{
		// Waits for PlayButton's coroutine to stop, which is when the run has reset.
		if (!Host.RunUntil(() => !play.runningCoroutine, maxSeconds)) throw new TimeoutException("the run did not reset");
	}

	static string Name(SyntaxElement e)
	{
		string text = Text(e);
		// Cuts at the first bracket, so "Repeat(2){Move(1)}" gives Repeat, "If[...]" If and
		// "Until[...]" Until.
		int cut = text.IndexOfAny(new[] { '(', '[', '{' });
		return cut < 0 ? text : text.Substring(0, cut);
	}

	// Loads a program made in code (Start and End are added) through the project's own XML writer and loader.
	public void Load(params SyntaxElement[] blocks)
	{
		ScopeBlock program = new ScopeBlock();
		List<SyntaxElement> all = new List<SyntaxElement>(blocks);
		// Start and End take the markers' names so LoadFunction matches them to the timeline's
		// markers.
		all.Insert(0, Named(new StartEndCommand(true), "StartPoint"));
		all.Add(Named(new StartEndCommand(false), "EndPoint"));
		foreach (SyntaxElement b in all) b.addToEndOfParentList(program, program.childElements);
		// Each Load registers the same resource name, "TestProgram", again.
		Host.RegisterResource("TestProgram", new TextAsset(program.toXmlString()));
		rootScope.GetComponent<LoadFunction>().LoadInFunction("TestProgram");
		// One frame for the loaded blocks to appear.
		Host.Step();
	}

	public static SyntaxElement[] Do(params SyntaxElement[] blocks)
	{
		return blocks;
	}

	public static T Named<T>(T e, string name, string parameter = null) where T : SyntaxElement
	{
		e.NameOfObject = name;
		// The parameter is set even when null, so it replaces any earlier one.
		e.Parameter = parameter;
		return e;
	}

	public static SyntaxElement Act<T>(string name, string parameter = null) where T : SyntaxElement, new()
	{
		return Named(new T(), name, parameter);
	}

	public static MoveAction Move(int tiles)
	{
		return Named(new MoveAction(), "Move", tiles.ToString());
	}

	public static TurnAction Turn(int degrees)
	{
		// A negative angle is a left turn, any other a right turn.
		return Named(new TurnAction(degrees), degrees < 0 ? "Turn_Left" : "Turn_Right");
	}

	public static IfCommand If(Condition leaf, SyntaxElement[] yes, params SyntaxElement[] no)
	{
		IfCommand i = Named(new IfCommand(), "If");
		// Without a leaf the condition stays empty, which a test or an added leaf fills later.
		if (leaf != null) i.condition.AddCondition(leaf);
		foreach (SyntaxElement e in yes) i.insertIntoYes(e);
		foreach (SyntaxElement e in no) i.insertIntoNo(e);
		return i;
	}

	public static RepeatCommand Repeat(string times, params SyntaxElement[] body)
	{
		// "until" makes a condition repeat named Repeat_Until with no condition yet; "2147483647"
		// names Repeat_Forever; any other text a counted Repeat. The text is kept as the
		// parameter.
		RepeatCommand r = Named(new RepeatCommand(times == "until", null), times == "until" ? "Repeat_Until" : times == "2147483647" ? "Repeat_Forever" : "Repeat", times);
		foreach (SyntaxElement e in body) e.addToEndOfParentList(r, r.childElements);
		return r;
	}

	public static FunctionCommand Function(string name, params SyntaxElement[] body)
	{
		FunctionCommand f = Named(new FunctionCommand(), name);
		foreach (SyntaxElement e in body) e.addToEndOfParentList(f, f.childElements);
		return f;
	}

	// A leaf condition as its block sets it up: Parameter the chosen item, the sensing field its lower case.
	public static Condition Leaf(string kind, string item, bool not = false)
	{
		// The kind names a Condition subclass in the same assembly, such as Facing; an unknown
		// kind gives a null type and the call throws.
		Condition c = (Condition)Activator.CreateInstance(typeof(Condition).Assembly.GetType(kind));
		Named(c, kind, item);
		// Only the first of these fields that exists is set, to the lower-cased item, so Wall
		// becomes "wall".
		FieldInfo f = c.GetType().GetField("face") ?? c.GetType().GetField("touch") ?? c.GetType().GetField("enemyName");
		if (f != null) f.SetValue(c, item.ToLower());
		if (kind == "Threat") ((Threat)c).threatBool = item.ToLower() == "true";
		if (not) c.conditionType = global::Condition.ConditionType.NOT;
		return c;
	}

	// The program as text: blocks in order, a count in (), an If's condition in [] and branches in (yes|no), a
	// repeat's or function's blocks in {}.
	public string Program()
	{
		return Text(root.syntaxElement);
	}

	public static string Text(SyntaxElement e)
	{
		StringBuilder sb = new StringBuilder();
		if (e is StartEndCommand) return ((StartEndCommand)e).start ? "Start" : "End";
		if (e is IfCommand)
		{
			IfCommand i = (IfCommand)e;
			// Built as "If[condition](yes|no)", branches rendered by the same method.
			return "If[" + Text(i.condition) + "](" + Text(i.yesBranch) + "|" + Text(i.noBranch) + ")";
		}
		if (e is Condition)
		{
			Condition c = (Condition)e;
			// The plain Condition class gives no leaf text; a subclass gives "Type:Parameter", as
			// in "Facing:Enemy".
			string leaf = e.GetType() == typeof(Condition) ? "" : e.GetType().Name + ":" + e.Parameter;
			if (c.conditionType == global::Condition.ConditionType.NOT && leaf != "") leaf = "NOT " + leaf;
			List<string> parts = new List<string>();
			for (int n = 0; n < c.GetNumberOfConditions(); n++) parts.Add(Text(c.GetCondition(n)));
			// With AND or OR the parts are joined around the enum name, so an empty second part
			// leaves "Facing:Enemy AND ".
			if (c.CheckForAndOr()) return string.Join(" " + c.conditionType + " ", parts);
			return leaf + string.Join(",", parts);
		}
		if (e is RepeatCommand)
		{
			RepeatCommand r = (RepeatCommand)e;
			// A condition repeat shows "Until[condition]", a counted one "Repeat(n)", and either
			// is followed by its blocks in braces.
			sb.Append(r.hasConditionBlock ? "Until[" + Text(r.condition) + "]" : "Repeat(" + r.Parameter + ")");
			return sb.Append("{").Append(Children((ScopeBlock)e)).Append("}").ToString();
		}
		// These come after If, Condition and the repeats, since those may also be scope blocks; a
		// plain scope block shows only its children.
		if (e is FunctionCommand) return e.NameOfObject + "{" + Children((ScopeBlock)e) + "}";
		if (e is ScopeBlock) return Children((ScopeBlock)e);
		// Turns show as Left or Right; other actions drop "Action" from their type name, so
		// SetColorAction shows as SetColor.
		string name = e is TurnAction ? (((TurnAction)e).degrees < 0 ? "Left" : "Right") : e.GetType().Name.Replace("Action", "");
		// Only Move, Wait, SetColor and Speak show a parameter, and only when it is set.
		return e.Parameter != null && (e is MoveAction || e is WaitAction || e is SetColorAction || e is SpeakAction) ? name + "(" + e.Parameter + ")" : name;
	}

	static string Children(ScopeBlock s)
	{
		List<string> parts = new List<string>();
		foreach (SyntaxElement c in s.childElements) parts.Add(Text(c));
		return string.Join(" ", parts);
	}

	// Fails with the logged exceptions when a callback threw.
	public static void NoErrors()
	{
		// The message lists every logged error, one per line.
		Xunit.Assert.True(Host.Errors.Count == 0, string.Join("\n", Host.Errors));
	}

	// ---- building ----

	public static GameObject Child(GameObject parent, string name, params Type[] components)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			// A child starts at its parent's origin on its parent's layer.
			go.transform.parent = parent.transform;
			go.transform.localPosition = Vector3.zero;
			go.layer = parent.layer;
		}
		// Components are added in the order given.
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	static BoxCollider Box(GameObject go, Vector3 center, Vector3 size)
	{
		// The object must already have a BoxCollider; its centre and size are set and it is
		// returned.
		BoxCollider b = go.GetComponent<BoxCollider>();
		b.center = center;
		b.size = size;
		return b;
	}
}
