/*
 * Tests for the puzzle junction levels. Each test builds a scene through PuzzleLevels.Build or
 * PuzzleScene.Build, which takes the level's Winning type, a builder and the commands to unlock.
 * It then drives the scene with UICamera clicks, loaded programs and simulated time (Host.Run,
 * RunUntil, Step) and asserts on what the scene shows. Static game state such as
 * TransitionController.completedJunctionName carries across checks, so Won clears it after reading
 * it. Every test ends with P.NoErrors.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using C = CommandList.commands;
using P = PuzzleScene;

// The puzzle levels, their set-up, hints, demos and tutorials, the sandboxes, the 3D enemies and the
// hand-over back to the platformer, each driven from the button, hook or frame that starts it.
public class PuzzleLevelTests : GameTest
{
	/// <summary>
	/// Each level name maps to a builder for a program that must not win that level. The keys must
	/// match the InlineData names, or the lookup throws. Because each entry is a Func, every Load
	/// gets the result of a fresh call, so the same program can be loaded again after a win.
	/// </summary>
	static readonly Dictionary<string, Func<SyntaxElement[]>> wrong = new Dictionary<string, Func<SyntaxElement[]>>
	{
		{ "Junction1", () => P.Do(P.Act<SetColorAction>("Color", "Red"), P.Act<WaitAction>("Wait", "1")) },
		{ "Junction2", () => P.Do(P.Move(1), P.Turn(-90), P.Act<WaitAction>("Wait", "3")) },
		{ "Junction3", () => P.Do(P.Move(5), P.Turn(-90), P.Move(2)) },
		{ "Junction4", () => P.Do(P.Move(6), P.Turn(-90), P.Move(6)) },
		{ "Junction5", () => P.Do(P.Repeat("4", P.Move(2)), P.Turn(-90), P.Move(1)) },
		{ "Junction6", () => P.Do(P.Move(2), P.Turn(90), P.Repeat("5", P.Act<BurnAction>("Burn"), P.Move(2))) },
		{ "Junction7", () => P.Do(P.Repeat("100", P.Act<ShootAction>("Shoot"))) },
		{ "Junction8", () => P.Do(P.Repeat("10", P.Move(1), P.Turn(-90), P.If(P.Leaf("Facing", "Switch"), new[] { P.Act<ShootAction>("Shoot") }), P.Turn(90))) },
		{ "Junction9", () => P.Do(P.Move(2), P.Turn(90), P.Move(3)) },
		{ "Junction10", () => P.Do(P.Move(3)) },
		{ "Junction11", () => P.Do(P.Move(3), P.Turn(-90), P.Move(2)) },
		{ "SandBox", () => P.Do(P.Move(1)) },
		{ "BurnSandBox", () => P.Do(P.Move(1)) },
	};

	/// <summary>
	/// Returns whether the last run won, then clears the win state so that a later call in the same
	/// test judges only its own run.
	/// </summary>
	static bool Won(PuzzleScene s)
	{
		s.Finish();
		// A win needs both the pop-up and a completed-junction name equal to the Winning type's
		// name. For example, after solving Junction3 the name must read "Junction3".
		bool won = s.winningPopUp.activeSelf && TransitionController.completedJunctionName == s.winning.GetType().Name;
		// Without these two resets, the "after a win" check would still see the earlier pop-up and
		// name and report a win.
		s.winningPopUp.SetActive(false);
		TransitionController.completedJunctionName = null;
		return won;
	}

	// Each level wins with the answer "solve" plays, which is the program its WinningSolution builds, and not
	// with a program that misses what its rule checks, before or after a win; the sandboxes win with nothing.
	[Theory]
	[InlineData("Junction1")]
	[InlineData("Junction2")]
	[InlineData("Junction3")]
	[InlineData("Junction4")]
	[InlineData("Junction5")]
	[InlineData("Junction6")]
	[InlineData("Junction7")]
	[InlineData("Junction8")]
	[InlineData("Junction9")]
	[InlineData("Junction10")]
	[InlineData("Junction11")]
	[InlineData("SandBox")]
	[InlineData("BurnSandBox")]
	public void EachLevelWinsWithItsSolutionAndNotWithAWrongProgram(string name)
	{
		PuzzleScene s = PuzzleLevels.Build(name);
		// A wrong program is tried first, so a level that accepts anything fails before its answer
		// is loaded.
		s.Load(wrong[name]());
		s.Play();
		Assert.False(Won(s), name + " accepted " + s.Program());
		// Only the Junction levels go on to load an answer; the sandboxes stop after the first
		// check.
		if (name.StartsWith("Junction"))
		{
			// The answer asset path is built from the level name, for example
			// "PuzzleJunctionAnswers/Junction3_FullAnswer".
			s.rootScope.GetComponent<LoadFunction>().LoadInFunction("PuzzleJunctionAnswers/" + name + "_FullAnswer");
			// Junction1 skips the comparison with WinningSolution and only has to win with its
			// loaded answer.
			if (name != "Junction1")
			{
				ScopeBlock solution = new ScopeBlock();
				s.winning.WinningSolution(solution);
				// For most levels the loaded answer must read "Start", then the solution's text,
				// then "End". For Junction9 and Junction10 it must equal the solution's text as it
				// stands.
				Assert.Equal(s.Program(), name == "Junction9" || name == "Junction10" ? P.Text(solution) : "Start " + P.Text(solution) + " End");
			}
			s.Play();
			Assert.True(Won(s), name + " refused " + s.Program());
			// The wrong program must still fail after a real win, which shows that the win state
			// does not stick between runs.
			s.Load(wrong[name]());
			s.Play();
			Assert.False(Won(s), name + " accepted " + s.Program() + " after a win");
		}
		P.NoErrors();
	}

	// The level's information as the scene sets it: title, mission and reward, the target moves, a reward
	// animation, the doctor's first line and a starting voice line.
	static JunctionInformation Information(PuzzleScene l, int moves)
	{
		// Fills in the JunctionInformation that the scene already holds, rather than a new one, so
		// the opening pop-up reads these values.
		JunctionInformation ji = UnityEngine.Object.FindObjectOfType<JunctionInformation>();
		ji.levelTitle = "Hover";
		ji.missionText = "Cross the gap";
		ji.rewardText = "Hover upgrade";
		ji.missionImage = new Sprite("gap", 100, 100);
		ji.numberOfMoves = moves;
		// The reward gets a Model child with an Animation that holds a 3-second "Hover" clip. The
		// opening test checks that this clip is enabled and plays at animationSpeed 2.
		ji.reward = P.Child(null, "Reward");
		P.Child(ji.reward, "Model", typeof(Animation)).GetComponent<Animation>().AddClip(new AnimationClip("Hover", 3), "Hover");
		ji.animationName = "Hover";
		ji.animationSpeed = 2;
		ji.startingSounds = new[] { new AudioClip("letsGo", 1) };
		ji.upgradeSound = new AudioClip("upgrade", 1);
		// The first chat line, which the opening test expects in the Tardis chat 1.5 s after the
		// pop-up closes.
		l.glow.doctorChatMessages = new List<string> { "Hover over the gap" };
		return ji;
	}

	[Fact]
	public void TheOpeningScreenShowsTheLevelAndClosingItSetsTheLevelUp()
	{
		JunctionInformation ji = null;
		// Uses Junction5's Winning type, but the Information builder replaces the level's own
		// builder, and 12 moves is the target shown on the opening screen.
		PuzzleScene s = PuzzleScene.Build(typeof(Junction5), l => ji = Information(l, 12), C.MOVE, C.HOVER, C.REPEAT);
		Transform popUp = s.openingPopUp.transform;
		Assert.Equal("Hover", popUp.Find("MainTitle").GetComponent<UILabel>().text);
		Assert.Equal("Cross the gap", popUp.Find("Mission/Label").GetComponent<UILabel>().text);
		Assert.Same(ji.missionImage, popUp.Find("Mission").GetComponent<UI2DSprite>().sprite2D);
		Assert.Equal("Hover upgrade", popUp.Find("Reward/Label").GetComponent<UILabel>().text);
		PuzzleUIInformation ui = UnityEngine.Object.FindObjectOfType<PuzzleUIInformation>();
		// With 12 moves, the left and right number sprites must be named green1 and green2.
		Assert.Equal("green1 green2", ui.leftOpeningNumberGreen.sprite2D.name + " " + ui.rightOpeningNumberGreen.sprite2D.name);
		AnimationState hover = ji.reward.GetComponentInChildren<Animation>()["Hover"];
		Assert.True(hover.enabled && hover.speed == 2);
		// The upgrade sound is played while the opening pop-up is still up, before it is closed.
		Assert.Contains("upgrade", AudioSource.played);

		s.CloseOpeningPopUp();
		Assert.False(s.openingPopUp.activeSelf);
		Assert.False(ji.reward.activeSelf);
		// Closing the pop-up loads the starting program: an empty Repeat(1) between Start and End.
		Assert.Equal("Start Repeat(1){} End", s.Program());
		Assert.True(GameObject.FindGameObjectWithTag("TimeLinePanel").GetComponent<TweenPosition>().enabled);
		// After 1.5 s the doctor's line is shown, and by 4.5 s in total the starting voice line
		// "letsGo" has played.
		Host.Run(1.5f);
		GameObject chat = GameObject.Find("Tardis");
		Assert.Equal("Hover over the gap", chat.GetComponentInChildren<UILabel>().text);
		Host.Run(3);
		Assert.Contains("letsGo", AudioSource.played);
		P.NoErrors();
	}

	[Fact]
	public void HintsComeOneByOneWithTheDemoAndSolvePlaysTheAnswer()
	{
		PuzzleScene s = PuzzleLevels.Build("Junction3");
		// The skip button is read from a private field of s.play.
		GameObject hint = GameObject.Find("HintButton"), skip = (GameObject)Get(s.play, "skipNoCommandDemo");
		UICamera.Click(hint);
		Assert.Equal("Move to the rocket", s.tardis.GetComponentInChildren<UILabel>().text);
		// The first hint starts the demo: the skip button shows, the hint button can't be clicked,
		// and the solve pop-up stays hidden.
		Assert.True(skip.activeSelf && !hint.collider.enabled && !s.solvePopUp.activeSelf);
		// The demo acts out the solution on the Dalek (move 3, wait, move 2, left...), then puts it back.
		string end = null;
		// Polls for up to 60 s. While skip is showing, it records the pose each frame, so `end`
		// holds the demo's last pose.
		Assert.True(Host.RunUntil(() => { if (skip.activeSelf) end = s.Pose(); return !skip.activeSelf; }, 60));
		// "-3,0,5 270" is the Finish tile at x = -3, z = 5 that PuzzleLevels puts on Junction3,
		// with the Dalek facing 270.
		Assert.Equal("-3,0,5 270", end);
		// After the demo, both the Dalek's pose and the program are back at their start.
		Assert.Equal("0,0,0 0", s.Pose());
		Assert.Equal("Start End", s.Program());
		// The hint button is enabled again only one frame after the demo ends.
		Host.Step();
		Assert.True(hint.collider.enabled);

		UICamera.Click(hint);
		Assert.Equal("Turn at the wall", s.tardis.GetComponentInChildren<UILabel>().text);
		Assert.True(s.solvePopUp.activeSelf);
		// The second hint offers the solve pop-up and blocks Play while the pop-up is open.
		Assert.False(s.playButton.collider.enabled);
		UICamera.Click(s.solvePopUp.transform.Find("YesButton").gameObject);
		Assert.True(s.winning.userPressedSolve);
		Assert.False(s.solvePopUp.activeSelf);
		// Yes loads the full answer into the command line as a program of the level's commands.
		Assert.Equal("Start Move(3) Wait(2) Move(2) Left Wait(3) Move(3) Wait(3) End", s.Program());
		// Waits up to 120 s for the answer to play through to the win pop-up.
		Assert.True(Host.RunUntil(() => s.winningPopUp.activeSelf, 120));
		Assert.False(skip.activeSelf);
		P.NoErrors();
	}

	// The first level's guided tutorial: the hand pointing over five places, the command line glowing, a ghost
	// of the next block to drag, and the steps to go through.
	static Tutorial Tutorial(PuzzleScene l)
	{
		TutorialHand hand = GameObject.Find("TutorialHand").AddComponent<TutorialHand>();
		List<Vector3> points = new List<Vector3>();
		// Five pointing places at x = 0, 100, 200, 300 and 400.
		for (int i = 0; i < 5; i++) points.Add(new Vector3(100 * i, 0, 0));
		Set(hand, "startPos", points);
		// endPos gets its own copy of the list, so the two lists are not the same object.
		Set(hand, "endPos", new List<Vector3>(points));
		hand.playButton = l.playButton;
		GameObject.Find("TimeLineGlow").AddComponent<TweenAlpha>();
		P.Child(l.playButton, "Glow").SetActive(false);
		// Adds the play button to the commands that unlocking controls, so the tutorial can keep
		// it off until its last step.
		l.ui.GetComponentInChildren<CommandUnlocking>().allCommands.Add(l.playButton);
		CommandDraggingTutorial drag = P.Child(l.ui, "DraggingTutorial", typeof(CommandDraggingTutorial)).GetComponent<CommandDraggingTutorial>();
		Set(drag, "commandsToUnlock", new List<C> { C.COLOR, C.SPEAK });
		// The ghost block's target. The test expects the ghost's x between -300 and -280 after 1
		// s.
		drag.endPos = new Vector3(-300, -200, 0);
		Tutorial t = P.Child(null, "Tutorial", typeof(Tutorial)).GetComponent<Tutorial>();
		Set(t, "buttonsToGlow", new List<CommandList.Buttons> { CommandList.Buttons.PLAYBUTTON });
		Set(t, "commandsToGlow", new List<C> { C.ACTION_BUTTON, C.COLOR, C.SPEAK });
		// Seven instructions. The test checks them in this order as each step is completed.
		Set(t, "instructions", new List<string> { "command line", "actions", "drag colour", "pick colour", "drag speak", "pick words", "press play" });
		Set(t, "numOfExtraCommandsPastActions", 1);
		return t;
	}

	[Fact]
	public void TheTutorialGoesOnAsTheBlocksArePlacedAndEndsWithPlay()
	{
		Tutorial t = null;
		// Junction1 with the tutorial; only Color, Speak and the action button are unlocked.
		PuzzleScene s = PuzzleScene.Build(typeof(Junction1), l => t = Tutorial(l), C.COLOR, C.SPEAK, C.ACTION_BUTTON);
		UILabel chat = s.tardis.GetComponentInChildren<UILabel>();
		GameObject hand = GameObject.Find("TutorialHand"), actions = s.Palette("Action_Button"), color = s.Palette("Color");
		s.CloseOpeningPopUp();
		// The colour block can't be picked up until the actions button has been pressed.
		Assert.False(color.collider.enabled);
		Host.Run(3.5f);
		Assert.Equal("command line", chat.text);
		// After 3.5 s the first instruction is up and the hand has reached index 3 of its five
		// places.
		Assert.Equal(3, hand.GetComponent<TutorialHand>().currentPosIndex);
		Host.Run(6);
		Assert.Equal("actions", chat.text);
		Assert.True(actions.transform.Find("Glow").gameObject.activeSelf);
		Host.Run(5);
		// Five more seconds without a click leave the instruction on "actions": the tutorial waits
		// for the click.
		Assert.Equal("actions", chat.text);

		UICamera.Click(actions);
		Host.Run(1);
		Assert.Equal("drag colour", chat.text);
		Assert.True(color.collider.enabled && s.commandTray.activeSelf);
		// The ghost of the colour block slides to the command line, and again after 3 s without a touch.
		GameObject ghost = null;
		// The ghost is the "Color(Clone)" sibling of the palette's colour button.
		foreach (Transform c in color.transform.parent) if (c.name == "Color(Clone)") ghost = c.gameObject;
		Host.Run(1);
		Assert.InRange(ghost.transform.localPosition.x, -300, -280);
		Host.Run(1.3f);
		// 1.3 s later the ghost is back on the right of x = 0.
		Assert.True(ghost.transform.localPosition.x > 0);

		// Each step only moves on once its block has been dropped, or its drop-down has been
		// chosen, and a second has passed.
		GameObject placed = s.Drop("Color", s.After(s.startPoint));
		Host.Run(1);
		Assert.Equal("pick colour", chat.text);
		UICamera.Choose(placed.transform.Find("DropDown").gameObject, "Red");
		Host.Run(1);
		Assert.Equal("drag speak", chat.text);
		placed = s.Drop("Speak", s.After(placed));
		Host.Run(1);
		Assert.Equal("pick words", chat.text);
		UICamera.Choose(placed.transform.Find("DropDown").gameObject, "Obey");
		Host.Run(1);
		Assert.Equal("press play", chat.text);
		Assert.True(s.playButton.collider.enabled && s.playButton.transform.Find("Glow").gameObject.activeSelf);

		// Play returns the program text, and pressing Play at the last step ends the tutorial: `t`
		// then compares equal to null and the hand is hidden.
		Assert.Equal("Start SetColor Speak End", s.Play());
		Assert.True(t == null);
		Assert.False(hand.activeSelf);
		s.Finish();
		Assert.True(s.winningPopUp.activeSelf);
		P.NoErrors();
	}

	// Play pressed before the tutorial gets to it (the bin's pop-up, closed, turns the button back on) ends it there.
	[Fact]
	public void PlayPressedEarlyEndsTheTutorial()
	{
		Tutorial t = null;
		PuzzleScene s = PuzzleScene.Build(typeof(Junction1), l => t = Tutorial(l), C.COLOR, C.SPEAK, C.ACTION_BUTTON);
		GameObject hand = GameObject.Find("TutorialHand");
		s.CloseOpeningPopUp();
		Host.Run(3.5f);
		// While the tutorial runs and hasn't reached its last step, Play is off.
		Assert.False(s.playButton.collider.enabled);
		UICamera.Press(s.trashCan, true);
		UICamera.Click(s.clearAllPopUp.transform.Find("NoButton").gameObject);
		// Answering No on the trash can's clear-all pop-up turns Play back on, so Play can be
		// pressed early.
		Assert.True(s.playButton.collider.enabled);
		UICamera.Click(s.playButton);
		Host.Step();
		// One frame after the click, the tutorial is ended and the program is running.
		Assert.True(t == null && !hand.activeSelf && s.play.runningCoroutine);
		P.NoErrors();
	}

	// The glossary: three pages laid out in a clipped scroll view, arrows that page through it and hide at the ends.
	static GameObject[] Glossary()
	{
		GameObject glossary = P.Child(null, "Glossary");
		GameObject view = P.Child(glossary, "Dictionary", typeof(UIPanel), typeof(UIScrollView), typeof(Dictionary));
		// An 800 by 600 clip region. The pages are expected to take its width: 800 each.
		view.GetComponent<UIPanel>().baseClipRegion = new Vector4(0, 0, 800, 600);
		view.GetComponent<UIPanel>().clipping = UIDrawCall.Clipping.SoftClip;
		GameObject grid = P.Child(view, "Grid", typeof(UIGrid), typeof(UICenterOnChild));
		Dictionary d = view.GetComponent<Dictionary>();
		d.pages = new UIWidget[3];
		// The pages are made at the root, not under the grid; the Dictionary is left to lay them
		// out.
		for (int i = 0; i < 3; i++) d.pages[i] = P.Child(null, "Page" + i, typeof(UIWidget)).GetComponent<UIWidget>();
		GameObject[] arrows = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			arrows[i] = P.Child(glossary, i == 0 ? "Left" : "Right", typeof(UISprite), typeof(UIButton), typeof(BoxCollider), typeof(DictionaryButtons));
			DictionaryButtons b = arrows[i].GetComponent<DictionaryButtons>();
			b.levelSelection = d;
			b.centerOnChild = grid.GetComponent<UICenterOnChild>();
			b.direction = i == 0 ? DictionaryButtons.UIScrollViewButtonDirection.left : DictionaryButtons.UIScrollViewButtonDirection.right;
		}
		// The order is glossary, view, left arrow, right arrow, which the test reads as g[0] to
		// g[3].
		return new[] { glossary, view, arrows[0], arrows[1] };
	}

	[Fact]
	public void TheGlossaryPagesThePaletteTogglesAndASceneClickClosesTheTray()
	{
		GameObject[] g = null;
		GameObject accessibility = null;
		PuzzleScene s = PuzzleScene.Build(typeof(Junction4), l =>
		{
			// Besides the glossary, this adds scene clicks that close the command tray, an
			// accessibility panel, and the Motion and Logic palettes, which start hidden.
			g = Glossary();
			l.scene3D.AddComponent<SceneClicks3D>();
			Set(l.scene3D.GetComponent<SceneClicks3D>(), "commandTray", l.commandTray);
			accessibility = P.Child(l.ui, "Accessibility");
			P.Child(l.ui, "Controls", typeof(PuzzleMobileControls)).GetComponent<PuzzleMobileControls>().accessibility = accessibility;
			foreach (string name in new[] { "Motion", "Logic" })
			{
				GameObject palette = P.Child(l.ui, name + "Palette");
				P.Child(l.ui, name, typeof(BoxCollider), typeof(PaletteSelectorButton)).GetComponent<PaletteSelectorButton>().palette = palette;
				palette.SetActive(false);
			}
		}, C.MOVE);
		Host.Run(0.1f);
		// The glossary is hidden by 0.1 s, so it is shown again to test it.
		Assert.False(g[0].activeSelf);
		g[0].SetActive(true);
		Dictionary d = g[1].GetComponent<Dictionary>();
		Assert.Equal(800, d.pages[2].width);
		// Page 2 sits at x = 2 × 800 = 1600.
		Assert.Equal(new Vector3(1600, 0, 0), d.pages[2].transform.localPosition);
		Host.Step();
		// On the first page the left arrow is transparent.
		Assert.Equal(0, g[2].GetComponent<UISprite>().alpha);
		UICamera.Click(g[3]);
		UICamera.Click(g[3]);
		Host.Run(2);
		Assert.Equal(2, d.currentlyDisplayed);
		// Two clicks on the right arrow reach page 2, which moves the view to x = -1600 (the check
		// rounds to a whole number).
		Assert.Equal(-1600, g[1].transform.localPosition.x, 0);
		// At the last page the right arrow is disabled and the left arrow is enabled.
		Assert.False(g[3].GetComponent<UIButton>().enabled);
		Assert.True(g[2].GetComponent<UIButton>().enabled);

		GameObject motion = GameObject.Find("Motion"), logic = GameObject.Find("Logic");
		UICamera.Click(motion);
		UICamera.Click(logic);
		// The palettes open independently of each other; a second click on Logic closes only
		// Logic.
		Assert.True(motion.GetComponent<PaletteSelectorButton>().palette.activeSelf && logic.GetComponent<PaletteSelectorButton>().palette.activeSelf);
		UICamera.Click(logic);
		Assert.False(logic.GetComponent<PaletteSelectorButton>().palette.activeSelf);

		UICamera.Click(s.Palette("Movement_Button"));
		Assert.True(s.commandTray.activeSelf && CommandButtonAnimations.motion);
		UICamera.Click(s.scene3D);
		// A click on the 3D scene closes the tray and clears the motion flag.
		Assert.False(s.commandTray.activeSelf || CommandButtonAnimations.motion);
		Assert.Equal("empty", PaletteSelectorButton.previousObject);
		Assert.False(accessibility.activeSelf);
		// It also resets previousObject to "empty", hides accessibility, and leaves Controls at y
		// = 45.
		Assert.Equal(45, GameObject.Find("Controls").transform.localPosition.y);
		P.NoErrors();
	}

	// The monsters sandbox: 3 to 7 of its enemy prefabs on as many of its 8 spawn points, no prefab or turn twice
	// in a row; the nearest, shot, only sees stars as sandbox enemies do; the level never ends in a win.
	[Fact]
	public void TheMonstersSandboxSpawnsItsEnemiesAndRunsWithoutAWin()
	{
		Vector3[] points = new Vector3[8];
		// Eight spawn points at x = 0, with z running from 2 to 9.
		for (int i = 0; i < 8; i++) points[i] = new Vector3(0, 0, i + 2);
		PuzzleScene s = PuzzleScene.Build(typeof(MonstersSandBox), l =>
		{
			l.Row(3);
			GameObject[] prefabs = new GameObject[3];
			for (int i = 0; i < 3; i++)
			{
				prefabs[i] = l.EnemyDalek(0, 0, "red" + i, GameObject.CreatePrefab("Monster" + i));
				prefabs[i].GetComponent<Enemy3D>().sandBox = true;
				// The prefab kept is the enemy's parent, so a spawned monster's parent is its
				// spot.
				prefabs[i] = prefabs[i].transform.parent.gameObject;
			}
			Set(l.winning, "enemies", prefabs);
			Set(l.winning, "spawnPositions", points);
			Set(l.winning, "rotations", new[] { 0f, 0.7f, 1f });
		}, C.MOVE);
		Assert.False(s.openingPopUp.activeSelf);
		// A sandbox has no opening pop-up, and its hint button is dimmed to 0.2 alpha.
		Assert.Equal(0.2f, GameObject.Find("HintButton").GetComponent<UIWidget>().alpha);
		List<GameObject> monsters = new List<GameObject>(GameObject.FindGameObjectsWithTag("Enemy"));
		Assert.InRange(monsters.Count, 3, 7);
		List<Vector3> taken = new List<Vector3>();
		string previous = null;
		// The starting turn, (9, 9, 9, 9), and the null colour match no spawned monster, so the
		// first monster passes the no-repeat checks.
		Quaternion turn = new Quaternion(9, 9, 9, 9);
		foreach (GameObject m in monsters)
		{
			Transform spot = m.transform.parent;
			Assert.Contains(spot.position, points);
			Assert.DoesNotContain(spot.position, taken);
			taken.Add(spot.position);
			// Neither the colour nor the spot's rotation may repeat from one monster to the next,
			// in the order the search returns them.
			Assert.NotEqual(previous, m.GetComponent<Dalek3DEnemy>().color);
			Assert.NotEqual(turn, spot.rotation);
			previous = m.GetComponent<Dalek3DEnemy>().color;
			turn = spot.rotation;
		}

		GameObject ahead = monsters[0];
		// The monster with the smallest z is the first one along +z, the way the Dalek faces.
		foreach (GameObject m in monsters) if (m.transform.position.z < ahead.transform.position.z) ahead = m;
		s.Load(P.Act<ShootAction>("Shoot"));
		bool stars = false;
		// The callback runs during play and records whether the monster's stars (CenterOfSpin)
		// were ever shown.
		Assert.Equal("Start Shoot End", s.Play(() => stars |= ahead.transform.Find("CenterOfSpin").gameObject.activeSelf));
		// The shot monster showed stars and is still active.
		Assert.True(stars && ahead.activeSelf);
		s.Finish();
		Assert.False(s.winningPopUp.activeSelf);
		P.NoErrors();
	}

	// Level 10 with a CyberMan up the Dalek's path, facing it, and a CyberMat beside it: while a program runs the
	// Dalek patrols, the door opens, the CyberMat goes through its moves and the CyberMan raises its arm and fires;
	// the shot Dalek dies and the run resets, and every enemy with it.
	[Fact]
	public void TheEnemiesActWhileAProgramRunsAndResetWithIt()
	{
		GameObject cyberMan = null, arm = null, shot = null, cyberMat = null;
		PuzzleScene s = PuzzleScene.Build(typeof(Junction10), l =>
		{
			// Runs Junction10's own builder first, then adds the CyberMan and the CyberMat.
			PuzzleLevels.Level("Junction10")(l);
			GameObject spot = P.Child(null, "CyberManSpot");
			spot.transform.position = new Vector3(0, 0, 8);
			cyberMan = P.Child(spot, "CyberMan", typeof(BoxCollider), typeof(CyberMan));
			// A spot at z = 8 turned 180°, so the CyberMan faces -z, toward the Dalek at the
			// origin.
			spot.transform.rotation = Quaternion.Euler(0, 180, 0);
			cyberMan.tag = "Enemy";
			cyberMan.GetComponent<BoxCollider>().center = new Vector3(0, 1, 0);
			cyberMan.GetComponent<BoxCollider>().size = new Vector3(0.8f, 2, 0.8f);
			CyberMan c = cyberMan.GetComponent<CyberMan>();
			arm = P.Child(cyberMan, "Arm");
			Set(c, "arm", arm.transform);
			Set(c, "armRotation", new Vector3(-90, 0, 0));
			c.killSound = new[] { new AudioClip("deleted", 1) };
			shot = P.Child(cyberMan, "Bullet", typeof(MeshRenderer), typeof(BoxCollider), typeof(BulletControl));
			// The bullet starts at bulletStart, (0, 0.5, 0.5). The end of the test expects it back
			// there after the reset.
			shot.transform.localPosition = c.bulletStart = new Vector3(0, 0.5f, 0.5f);
			shot.GetComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 0.2f);
			shot.GetComponent<BoxCollider>().enabled = shot.renderer.enabled = false;
			c.bullet = shot;
			GameObject matSpot = P.Child(null, "CyberMatSpot", typeof(Animation));
			foreach (string clip in new[] { "CyberMatIdol", "CyberMatMove", "CyberMatFrozen" }) matSpot.GetComponent<Animation>().AddClip(new AnimationClip(clip, 1), clip);
			cyberMat = P.Child(matSpot, "Cybermat_final", typeof(BoxCollider), typeof(CyberMat));
			cyberMat.tag = "Enemy";
			// The CyberMat is given a waitInterval of 2.
			cyberMat.GetComponent<CyberMat>().waitInterval = 2;
			cyberMat.GetComponent<CyberMat>().bullet = P.Child(cyberMat, "Bullet", typeof(MeshRenderer));
			matSpot.transform.position = new Vector3(-3, 0, 3);
		}, C.MOVE);
		// The Door builder puts the patrolling Dalek at (3, 0, 0) and the door at (2, 0.5, 2). The
		// final checks expect both back there.
		GameObject patrol = GameObject.Find("EnemyDalek"), door = GameObject.Find("Door");
		Animation mat = cyberMat.GetComponentInParent<Animation>();
		// A 20-second wait keeps the program running while the enemies act.
		s.Load(P.Act<WaitAction>("Wait", "20"));
		// A first run is stopped while the CyberMan raises its arm: in the next one the arm rises again before it fires.
		UICamera.Click(s.playButton);
		// The first run is stopped after 3.5 s, and a second run starts 1.5 s later.
		Host.Run(3.5f);
		UICamera.Click(s.stopButton);
		Host.Run(1.5f);
		UICamera.Click(s.playButton);
		Host.Run(2.5f);
		// 2.5 s into the second run, the patrol has passed x = 3.5 and the CyberMat is moving.
		Assert.True(patrol.transform.position.x > 3.5f);
		Assert.True(mat.IsPlaying("CyberMatMove"));
		Host.Run(1);
		// At 3.5 s there is no shot yet, as the arm is being raised again.
		Assert.False(shot.renderer.enabled);
		Host.Run(1.5f);
		Assert.True(door.transform.position.y > 1);
		Assert.NotEqual(Quaternion.identity, arm.transform.localRotation);
		// By 5 s the door is above y = 1, the arm is turned, and the shot is visible and has moved
		// below z = 8, toward the Dalek.
		Assert.True(shot.renderer.enabled && shot.transform.position.z < 8);
		// The Dalek counts as dying once it tips over (its z angle stops being 0) within 3 s.
		Assert.True(Host.RunUntil(() => s.dalekObject.transform.eulerAngles.z != 0, 3));
		Assert.Contains("deleted", AudioSource.played);
		// After the death the run stops on its own within 3 s, and everything is back as it began.
		Assert.True(Host.RunUntil(() => !s.play.runningCoroutine, 3));
		Assert.Equal("0,0,0 0", s.Pose());
		Assert.Equal(new Vector3(3, 0, 0), patrol.transform.position);
		Assert.Equal(new Vector3(2, 0.5f, 2), door.transform.position);
		Assert.True(mat.IsPlaying("CyberMatFrozen"));
		Assert.False(shot.renderer.enabled);
		Assert.Equal(new Vector3(0, 0.5f, 0.5f), shot.transform.localPosition);
		P.NoErrors();
	}

	// Back to the platformer level the junction was in: after a win (Continue), skipping the junction, or
	// returning to the platform (Yes), the ExitJunction scene loads the level and its junction completes there:
	// the Dalek at its return point, the upgrade and the checkpoint.
	[Theory]
	[InlineData("ContinueButton")]
	[InlineData("Skip")]
	[InlineData("ReturnToPlat")]
	public void FromTheJunctionBackToItsPlatformerLevel(string button)
	{
		PuzzleJunction junction = null;
		PlatformerScene level = null;
		Menus.Menu.ExitJunctionScene();
		// Scene 20, "Platformer2", is built on load and assigns `level` and `junction`, which the
		// test waits for.
		Host.RegisterScene(20, "Platformer2", () => level = PlatformerScene.Build(l =>
		{
			l.Ground(0f, 0f, 200f);
			// A junction at x = 20 that loads Junction4.
			junction = l.Volume<PuzzleJunction>(20f, 0f);
			junction.levelToLoad = "Junction4";
			Set(junction, "m_Dalek", l.control);
			GameObject back = new GameObject("ReturnPoint");
			// Return point at x = 30. The Dalek is expected there within 1 decimal place.
			back.transform.position = new Vector3(30f, 0f, 0f);
			Set(junction, "m_ReturnPosition", back.transform);
			Set(junction, "m_EnableShield", true);
			Set(junction, "m_DisableList", new GameObject[0]);
			Set(junction, "m_EnableList", new GameObject[0]);
			// The shield starts inactive, so an active shield at the end shows that the junction
			// turned it on.
			l.shield.gameObject.SetActive(false);
		}));
		TransitionController.platformerLevel = "Platformer2";
		PuzzleScene s = PuzzleLevels.Build("Junction4");
		if (button == "ContinueButton")
		{
			s.rootScope.GetComponent<LoadFunction>().LoadInFunction("PuzzleJunctionAnswers/Junction4_FullAnswer");
			s.Play();
			s.Finish();
			// Continue is clicked only after a real win with the level's full answer.
			UICamera.Click(P.Child(s.winningPopUp, button, typeof(BoxCollider), typeof(ContinueToPlatformer)));
		}
		else if (button == "Skip")
		{
			UICamera.Click(P.Child(s.ui, button, typeof(BoxCollider), typeof(ContinueToPlatformer)));
		}
		else
		{
			UICamera.Click(s.returnButton);
			// The first press swaps in the pressed sprite and shows the return pop-up; Yes then
			// leaves.
			Assert.Same(((Sprite)Get(s.returnButton.GetComponent<ReturnToPlatform>(), "pressedSprite")), s.returnButton.GetComponent<UI2DSprite>().sprite2D);
			UICamera.Click(s.returnButton.transform.Find("ReturnPopUp/YesButton").gameObject);
		}
		Assert.True(UITardisHologramTrigger.PostPuzzleJunction);
		Assert.Equal("Platformer2", ExitJunction.levelToLoad);
		// Waits up to 5 s for Platformer2 to load and its builder to run.
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "Platformer2" && junction != null, 5));
		Host.Run(0.2f);
		// Once the level has loaded, the completed-junction flag has been used and cleared, and
		// the junction is triggering.
		Assert.False(TransitionController.completedJunction);
		Assert.True(junction.IsTriggering());
		Assert.Equal(30f, level.DalekPosition.x, 1);
		Assert.True(level.shield.gameObject.activeSelf);
		// The junction's name becomes the last checkpoint.
		Assert.Equal("Junction4", Get(level.dalek.GetComponent<DalekCheckpointController>(), "lastCheckpointName"));
		// In a junction again later, the first press on the return button asks again.
		s = PuzzleLevels.Build("Junction5");
		UICamera.Click(s.returnButton);
		Assert.True(s.returnButton.transform.Find("ReturnPopUp").gameObject.activeSelf);
		P.NoErrors();
	}
}
