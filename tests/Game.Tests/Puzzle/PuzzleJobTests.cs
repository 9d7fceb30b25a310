/*
 * Drives the coding puzzle scene through simulated UI input: palette setup and category trays,
 * dropping blocks into the program tree and its layout, conditions and drop-down parameters,
 * running, stopping, fast-forward and pause, timeline and page scrolling, the bin, My Command
 * functions, and loading and saving stored programs. Each test builds a junction through
 * PuzzleScene.Build with the commands to unlock, then acts with Drop, Drag and UICamera clicks,
 * presses, drags and choices. It reads the program back as text through Program or Play and the
 * Dalek's place through Pose, and ends with PuzzleScene.NoErrors.
 */
using System;
using UnityEngine;
using Xunit;
using C = CommandList.commands;

// Building a program in the coding puzzle and running it, each driven from the touch, button or
// hook that starts it.
public class PuzzleJobTests : GameTest
{
	/// <summary>
	/// Eleven commands, the action and control blocks plus the movement category button, unlocked
	/// by the tests that need a general palette.
	/// </summary>
	static readonly C[] actions = { C.MOVE, C.TURN_LEFT, C.TURN_RIGHT, C.WAIT, C.SHOOT, C.COLOR, C.IF, C.REPEAT, C.REPEAT_FOREVER, C.FACING, C.MOVEMENT_BUTTON };

	[Fact]
	public void StartUnlocksAndLaysOutThePaletteAndTheCategoryButtonsOpenTheirTray()
	{
		// A saved My_Command_1 makes its palette entry show the has-content sprite, as checked
		// below.
		PlayerPrefs.SetString("My_Command_1", "saved");
		PuzzleScene s = PuzzleScene.Build(typeof(Junction4), l =>
		{
			// HintButton is moved to x 900 so the dragger can be checked to lie between the last
			// category button and it.
			GameObject.Find("HintButton").transform.localPosition = new Vector3(900, 0, 0);
			// The glow is told to highlight Move and the logic button as new commands, and And is
			// widened to 120.
			Set(l.glow, "commandsToUnlock", new System.Collections.Generic.List<C> { C.MOVE, C.LOGIC_BUTTON });
			l.Palette("And").GetComponent<UIWidget>().width = 120;
		}, C.MOVE, C.WAIT, C.IF, C.REPEAT_UNTIL, C.FACING, C.AND, C.OR, C.NEXTTO, C.MY_COMMAND_1, C.MOVEMENT_BUTTON, C.LOGIC_BUTTON, C.SAVED_BUTTON);

		// Only the commands passed to Build are shown, so Turn_Left stays hidden.
		Assert.True(s.Palette("Move").activeSelf);
		Assert.False(s.Palette("Turn_Left").activeSelf);
		// Move at 545 and Wait at 630 are 85 apart on the row at y 255, the same 85 that each
		// block adds to the tray width below.
		Assert.Equal(new Vector3(545, 255, 0), s.Palette("Move").transform.localPosition);
		Assert.Equal(new Vector3(630, 255, 0), s.Palette("Wait").transform.localPosition);
		Assert.Equal(new Vector3(585, 255, 0), s.Palette("If").transform.localPosition);
		Assert.Equal(new Vector3(670, 241, 0), s.Palette("Repeat_Until").transform.localPosition);
		// And (120 wide) and Or share a column; the next condition is spaced from And's width.
		Assert.Equal(new Vector3(665, 175, 0), s.Palette("And").transform.localPosition);
		Assert.Equal(new Vector3(665, 318, 0), s.Palette("Or").transform.localPosition);
		// NextTo at 770 is 105 past And's column at 665, spaced by And's 120 width.
		Assert.Equal(new Vector3(770, 255, 0), s.Palette("NextTo").transform.localPosition);
		Assert.Null(s.Palette("And").transform.Find("ToolTip"));
		Assert.Same(s.Palette("My_Command_1").GetComponent<FunctionVisuals>().hasContentSprite, s.Palette("My_Command_1").GetComponent<UI2DSprite>().sprite2D);
		float dragger = GameObject.Find("Dragger").transform.position.x;
		Assert.InRange(dragger, s.Palette("Saved_Button").transform.position.x, GameObject.Find("HintButton").transform.position.x);
		// The timeline's collider is centred on the dragger's local x.
		Assert.Equal(GameObject.Find("Dragger").transform.localPosition.x, s.timeline.GetComponent<BoxCollider>().center.x);

		UICamera.Click(s.Palette("Movement_Button"));
		Host.Step();
		Assert.True(s.Palette("Move").transform.parent.gameObject.activeSelf);
		// The open tray is 40 plus 85 for each of its two blocks, 210 wide, and the clicked
		// category button rises 25 above its resting y of 400.
		Assert.Equal(40 + 2 * 85, s.commandTray.GetComponent<UI2DSprite>().width);
		Assert.Equal(400 + 25, s.Palette("Movement_Button").transform.localPosition.y);

		// Closing the opening pop-up lights up the new commands; using them puts the light out.
		s.CloseOpeningPopUp();
		// Half a second later the new Move block glows at partial alpha with a tutorial hand, and
		// the logic button glows too.
		Host.Run(0.5f);
		GameObject moveGlow = s.Palette("Move").GetComponent<SyntaxVisuals>().glow;
		Assert.True(moveGlow.activeSelf && moveGlow.GetComponent<UIWidget>().alpha < 1);
		Assert.NotNull(s.Palette("Move").transform.Find("TutorialHand(Clone)"));
		GameObject logicGlow = s.Palette("Logic_Button").transform.Find("Glow").gameObject;
		Assert.True(logicGlow.activeSelf);
		UICamera.Click(s.Palette("Logic_Button"));
		// Opening the logic tray and then using Move puts out both glows and removes the hand.
		s.Drop("Move", s.After(s.startPoint));
		Assert.False(logicGlow.activeSelf);
		Assert.False(moveGlow.activeSelf);
		Assert.Null(s.Palette("Move").transform.Find("TutorialHand(Clone)"));

		// Play closes the tray: the raised button comes down and the others stay at their height.
		UICamera.Click(s.playButton);
		// Only the raised Logic_Button comes back down to 400; Saved_Button was never raised.
		Host.Step();
		Assert.Equal(400, s.Palette("Logic_Button").transform.localPosition.y);
		Assert.Equal(400, s.Palette("Saved_Button").transform.localPosition.y);
		PuzzleScene.NoErrors();
	}

	[Fact]
	public void DroppedBlocksJoinTheTreeWhereTheyLandAndAreLaidOut()
	{
		PuzzleScene s = PuzzleScene.Build(typeof(Junction4), null, actions);
		// Wait dropped after Start goes ahead of the Move already there.
		GameObject move = s.Drop("Move", s.After(s.startPoint));
		GameObject wait = s.Drop("Wait", s.After(s.startPoint));
		GameObject iff = s.Drop("If", s.After(move));
		IfCommand ic = (IfCommand)PuzzleScene.Element(iff);
		s.Drop("Shoot", s.Box(ic.yesBranch, TargetBox.AddType.StartOfScope));
		s.Drop("Turn_Left", s.Box(ic.noBranch, TargetBox.AddType.StartOfScope));
		// Turn_Right dropped at the start of the yes branch goes before the Shoot already there,
		// giving (Right Shoot|Left).
		s.Drop("Turn_Right", s.Box(ic.yesBranch, TargetBox.AddType.StartOfScope));
		// Dropping Repeat on the Wait block wraps Wait in the repeat's body, giving
		// Repeat(1){Wait(1)}.
		GameObject repeat = s.Drop("Repeat", wait);
		Assert.Equal("Start Repeat(1){Wait(1)} Move(1) If[](Right Shoot|Left) End", s.Program());

		// No repeat inside a repeat: one dropped into the body is deleted.
		Assert.Null(s.Drop("Repeat_Forever", s.Box(PuzzleScene.Element(repeat), TargetBox.AddType.StartOfScope)));
		Assert.Equal("Start Repeat(1){Wait(1)} Move(1) If[](Right Shoot|Left) End", s.Program());

		// Each block sits in its cell: one cell per block, the no branch a row below, a repeat's body lower.
		Assert.Equal(new Vector3(192, 0, 0), move.transform.localPosition);
		Assert.Equal(new Vector3(288, 0, 0), iff.transform.localPosition);
		Assert.Equal(new Vector3(384, -64, 0), ((SyntaxVisuals)ic.noBranch.childElements.First.Value.attachedObject).transform.localPosition);
		Assert.Equal(new Vector3(96, -50, 0), wait.transform.localPosition);
		// The box after Start reparents dropped blocks into the root scope.
		Assert.Same(s.rootScope.transform, s.Box(PuzzleScene.Element(s.startPoint)).GetComponent<UIDragDropContainer>().reparentTarget);
		PuzzleScene.NoErrors();
	}

	[Fact]
	public void ConditionBlocksDroppedOnAnIfFillItsCondition()
	{
		PuzzleScene s = PuzzleScene.Build(typeof(Junction4), null, C.IF, C.REPEAT_UNTIL, C.FACING, C.NEXTTO, C.TOUCHING, C.AND, C.OR, C.NOT);
		GameObject iff = s.Drop("If", s.After(s.startPoint));
		GameObject until = s.Drop("Repeat_Until", s.After(iff));
		s.Drop("Facing", iff);
		// Not dropped on an If that already holds Facing wraps it as NOT Facing:Enemy, Enemy being
		// Facing's starting value.
		s.Drop("Not", iff);
		Assert.Equal("Start If[NOT Facing:Enemy](|) Until[]{} End", s.Program());

		s.Drop("Touching", until);
		// With Or dropped at 0 and NextTo at 200, the Until's condition reads Touching:Wall OR
		// NextTo:red.
		s.DropAt("Or", until, 0);
		s.DropAt("NextTo", until, 200);
		Assert.Equal("Start If[NOT Facing:Enemy](|) Until[Touching:Wall OR NextTo:red]{} End", s.Program());
		// The Until then spans 3 cells.
		Assert.Equal(3, ((RepeatCommand)PuzzleScene.Element(until)).getWidthInCellsRecursive());

		// Dragging a condition out of its block empties its slot again.
		GameObject touching = until.transform.Find("Touching(Clone)").gameObject;
		// Dragging Touching out onto the 3D scene leaves its side of the OR empty.
		s.Drag(touching, s.scene3D);
		Assert.Equal("Start If[NOT Facing:Enemy](|) Until[ OR NextTo:red]{} End", s.Program());
		PuzzleScene.NoErrors();
	}

	[Fact]
	public void DropDownsSetTheBlocksParameters()
	{
		PuzzleScene s = PuzzleScene.Build(typeof(Junction4), null, C.MOVE, C.COLOR, C.REPEAT, C.IF, C.FACING);
		GameObject move = s.Drop("Move", s.After(s.startPoint));
		GameObject color = s.Drop("Color", s.After(move));
		GameObject repeat = s.Drop("Repeat", move);
		GameObject iff = s.Drop("If", s.After(repeat));
		GameObject facing = s.Drop("Facing", iff);
		// A new Color block starts unset, labelled CHOOSE.
		Assert.Equal("CHOOSE", color.transform.Find("DropDown/Label").GetComponent<UILabel>().text);

		UICamera.Choose(move.transform.Find("DropDownLeft").gameObject, "3");
		// The left and right drop-downs act as two digits, so 3 and 7 set Move's count to 37.
		UICamera.Choose(move.transform.Find("DropDownRight").gameObject, "7");
		// The Repeat wraps Move, so choosing 4 gives Repeat(4){Move(37)}.
		UICamera.Choose(repeat.transform.Find("DropDownRight").gameObject, "4");
		UICamera.Choose(color.transform.Find("DropDown").gameObject, "Blue");
		UICamera.Choose(facing.transform.Find("DropDown").gameObject, "Wall");
		Assert.Equal("Start Repeat(4){Move(37)} If[Facing:Wall](|) SetColor(Blue) End", s.Program());
		// The chosen Wall is stored in lower case as the Facing's face.
		Assert.Equal("wall", ((Facing)PuzzleScene.Element(facing)).face);

		// A drag that starts on a drop down closes it and hands the drag to the block.
		GameObject right = move.transform.Find("DropDownRight").gameObject, box = s.After(color);
		// The click opens the list; pressing and dragging from it closes the list and moves the
		// whole Move block to the box after Color, leaving the Repeat empty.
		UICamera.Click(right);
		UICamera.Press(right, true);
		UICamera.DragTo(right, new Vector2(5, 0));
		Host.Step();
		Assert.False(right.GetComponent<UIPopupList>().isOpen);
		UICamera.DragTo(box, new Vector2(5, 0));
		Host.Step();
		UICamera.Press(box, false);
		Host.Run(0.2f);
		Assert.Equal("Start Repeat(4){} If[Facing:Wall](|) SetColor(Blue) Move(37) End", s.Program());
		PuzzleScene.NoErrors();
	}

	[Fact]
	public void PlayRunsTheProgramAndAWinShowsTheResultsAndSavesTheMedal()
	{
		PuzzleScene s = PuzzleScene.Build(typeof(Junction4), l =>
		{
			// A three-tile row with a finish tile at (1, 2) and a move count of 4 for the level.
			l.Row(3);
			l.Tile(1, 2, "Finish");
			PlatformerScene.Gapi();
			UnityEngine.Object.FindObjectOfType<JunctionInformation>().numberOfMoves = 4;
		}, actions);
		GameObject move = s.Drop("Move", s.After(s.startPoint));
		// Move 2, then Right, then Move reach the finish; Play lists the blocks in the order they
		// ran.
		UICamera.Choose(move.transform.Find("DropDownRight").gameObject, "2");
		GameObject turn = s.Drop("Turn_Right", s.After(move));
		s.Drop("Move", s.After(turn));

		Assert.Equal("Start Move Right Move End", s.Play());
		// After the run the pose is 1,0,2 with 90; after Finish it is back to 0,0,0 0.
		Assert.Equal("1,0,2 90", s.Pose());
		s.Finish();
		Assert.True(s.winningPopUp.activeSelf);
		PuzzleUIInformation ui = UnityEngine.Object.FindObjectOfType<PuzzleUIInformation>();
		// The result shows the digits 0 and 3 and medal index 0, and the best medal saved for
		// Junction4 is 3.
		Assert.Equal("red0", ui.leftNumberRed.sprite2D.name);
		Assert.Equal("red3", ui.rightNumberRed.sprite2D.name);
		Assert.Same(ui.medals[0], ui.achievement.sprite2D);
		Assert.Equal(3, PRIROZA.GC_Data.GetBestMedalForLevel("Junction4"));
		// The junction's name is handed to TransitionController for the platformer to read on
		// return.
		Assert.Equal("Junction4", TransitionController.completedJunctionName);
		Assert.Equal("0,0,0 0", s.Pose());
		PuzzleScene.NoErrors();
	}

	[Fact]
	public void StopResetsTheRunFastForwardCyclesAndPauseStopsTime()
	{
		PuzzleScene s = PuzzleScene.Build(typeof(Junction4), l => l.Row(11), actions);
		GameObject move = s.Drop("Move", s.After(s.startPoint));
		// Move 5 inside Repeat 2, on an 11-tile row.
		UICamera.Choose(move.transform.Find("DropDownRight").gameObject, "5");
		GameObject repeat = s.Drop("Repeat", move);
		UICamera.Choose(repeat.transform.Find("DropDownRight").gameObject, "2");
		UICamera.Click(s.playButton);
		// 3.5 seconds in, the Dalek is past z 1, the running block's collider is off and its label
		// reads 3.
		Host.Run(3.5f);
		Assert.True(s.dalekObject.transform.position.z > 1);
		Assert.False(move.collider.enabled);
		Assert.Equal("3", move.transform.Find("DropDownRight").GetComponentInChildren<UILabel>().text);

		// Stop ends the coroutine, resets the pose, turns the collider back on and restores the
		// label to 5.
		UICamera.Click(s.stopButton);
		Host.Step();
		Assert.False(s.play.runningCoroutine);
		Assert.Equal("0,0,0 0", s.Pose());
		Assert.True(move.collider.enabled);
		Assert.Equal("5", move.transform.Find("DropDownRight").GetComponentInChildren<UILabel>().text);
		// A full run ends 10 along z, two repeats of Move 5.
		Assert.Equal("Start Repeat Move Repeat Move End", s.Play());
		Assert.Equal("0,0,10 0", s.Pose());
		s.Finish();

		UILabel speed = s.fastForward.GetComponentInChildren<UILabel>();
		string seen = "";
		// Four clicks cycle through labels 2, 4, 8 and 1 while the time scale goes 2, 3, 4 and
		// back to 1.
		for (int i = 0; i < 4; i++)
		{
			UICamera.Click(s.fastForward);
			seen += speed.text + "x" + Time.timeScale + " ";
		}
		Assert.Equal("2x2 4x3 8x4 1x1 ", seen);

		// One more click sets 2x; pause then stops time, shows the settings panel and makes Play
		// move nothing, and continue restores the scale of 2.
		UICamera.Click(s.fastForward);
		UICamera.Click(s.pauseButton);
		Assert.Equal(0, Time.timeScale);
		Assert.True(GameObject.Find("SettingPanel").activeSelf);
		Vector3 before = s.dalekObject.transform.position;
		UICamera.Click(s.playButton);
		Host.Run(2);
		Assert.Equal(before, s.dalekObject.transform.position);
		UICamera.Click(s.continueButton);
		Assert.Equal(2, Time.timeScale);
		PuzzleScene.NoErrors();
	}

	[Fact]
	public void TheTimelineSnapsAndTheArrowsScrollALongProgram()
	{
		GameObject pages = null;
		PuzzleScene s = PuzzleScene.Build(typeof(Junction4), l => pages = PageButtons(), actions);
		UICamera.Click(s.timeline.gameObject);
		Host.Run(0.6f);
		// A click alone leaves the timeline at 0.
		Assert.Equal(0, s.timeline.transform.localPosition.y);
		// Let go where the finger took it, 200 up, the panel snaps to the nearest snap point.
		UICamera.Press(s.timeline.gameObject, true);
		UICamera.DragTo(s.timeline.gameObject, new Vector2(0, 10));
		s.timeline.transform.localPosition = new Vector3(0, 200, 0);
		UICamera.Press(s.timeline.gameObject, false);
		// Released at 200, it snaps to 370, snap point 3.
		Assert.Equal(370, s.timeline.transform.localPosition.y);
		Assert.Equal(3, s.timeline.snapPoint);

		// Page buttons spring a panel from page to page and hide at either end.
		GameObject left = GameObject.Find("PageLeft"), right = GameObject.Find("PageRight");
		// Two clicks right reach the last of the three targets, -1000, and hide the right button;
		// one click left shows it again.
		UICamera.Click(right);
		UICamera.Click(right);
		Host.Run(1);
		Assert.Equal(new Vector3(-1000, 0, 0), pages.transform.localPosition);
		Assert.False(right.activeSelf);
		UICamera.Click(left);
		Assert.True(right.activeSelf);

		GameObject last = s.startPoint;
		// Eight Shoots after Start push End to the ninth cell, 9 × 96 = 864.
		for (int i = 0; i < 8; i++) last = s.Drop("Shoot", s.After(last));
		Assert.Equal(new Vector3(864, 0, 0), s.endPoint.transform.localPosition);
		// The view has followed the last block dropped, as far as the end of the program.
		Host.Run(1);
		// The view ends at -384, four 96 cells back.
		Assert.Equal(-384, s.rootScope.transform.localPosition.x);
		UICamera.Hover(s.leftArrow, true);
		Host.Run(0.2f);
		// Hovering the left arrow scrolls about 100 in 0.2 seconds and stops at 0; the right arrow
		// scrolls back and stops at -384.
		Assert.InRange(s.rootScope.transform.localPosition.x, -290, -270);
		Host.Run(1);
		UICamera.Hover(s.leftArrow, false);
		Host.Run(1);
		Assert.Equal(0, s.rootScope.transform.localPosition.x);
		UICamera.Hover(s.rightArrow, true);
		Host.Run(1);
		UICamera.Hover(s.rightArrow, false);
		Host.Run(1);
		Assert.Equal(-384, s.rootScope.transform.localPosition.x);
		PuzzleScene.NoErrors();
	}

	/// <summary>
	/// Builds a disabled SpringPanel named Pages and two ScrollerButtons that drive it with targets
	/// 0, -500 and -1000; each button is given the other as otherButton.
	/// </summary>
	static GameObject PageButtons()
	{
		GameObject pages = PuzzleScene.Child(null, "Pages", typeof(SpringPanel));
		pages.GetComponent<SpringPanel>().enabled = false;
		GameObject left = null, right = null;
		foreach (string name in new[] { "PageLeft", "PageRight" })
		{
			GameObject b = PuzzleScene.Child(null, name, typeof(BoxCollider), typeof(ScrollerButtons));
			Set(b.GetComponent<ScrollerButtons>(), "scrollTargets", new[] { Vector3.zero, new Vector3(-500, 0, 0), new Vector3(-1000, 0, 0) });
			Set(b.GetComponent<ScrollerButtons>(), "scroller", pages.GetComponent<SpringPanel>());
			Set(b.GetComponent<ScrollerButtons>(), "left", name == "PageLeft");
			// The first pass of the loop yields the left button, the second the right.
			if (left == null) left = b; else right = b;
		}
		Set(left.GetComponent<ScrollerButtons>(), "otherButton", right);
		Set(right.GetComponent<ScrollerButtons>(), "otherButton", left);
		return pages;
	}

	[Fact]
	public void TheBinDeletesABlockWithWhatItHoldsAndClearAllLeavesStartAndEnd()
	{
		PuzzleScene s = PuzzleScene.Build(typeof(Junction4), null, actions);
		GameObject move = s.Drop("Move", s.After(s.startPoint));
		GameObject iff = s.Drop("If", s.After(move));
		IfCommand ic = (IfCommand)PuzzleScene.Element(iff);
		GameObject shoot = s.Drop("Shoot", s.Box(ic.yesBranch, TargetBox.AddType.StartOfScope));
		s.Drop("Wait", s.After(iff));

		// Binning the If also deletes the Shoot in its branch; Unity's == reports both destroyed
		// objects as null.
		s.Drag(iff, s.trashCan);
		Assert.Equal("Start Move(1) Wait(1) End", s.Program());
		Assert.True(iff == null && shoot == null);

		// A press and release on the bin opens the clear-all pop-up; Yes leaves only Start and
		// End, two visuals, and blocks can still be dropped after.
		UICamera.Press(s.trashCan, true);
		UICamera.Press(s.trashCan, false);
		Assert.True(s.clearAllPopUp.activeSelf);
		UICamera.Click(s.clearAllPopUp.transform.Find("YesButton").gameObject);
		Host.Step();
		Assert.Equal("Start End", s.Program());
		Assert.Equal(2, s.rootScope.GetComponentsInChildren<SyntaxVisuals>().Length);
		Assert.False(s.clearAllPopUp.activeSelf);
		s.Drop("Move", s.After(s.startPoint));
		Assert.Equal("Start Move(1) End", s.Program());

		// After either answer the next press on the bin opens the pop-up again.
		foreach (string answer in new[] { "NoButton", "YesButton" })
		{
			UICamera.Press(s.trashCan, true);
			Assert.True(s.clearAllPopUp.activeSelf);
			UICamera.Click(s.clearAllPopUp.transform.Find(answer).gameObject);
			Assert.False(s.clearAllPopUp.activeSelf);
		}
		PuzzleScene.NoErrors();
	}

	[Fact]
	public void AMyCommandIsSavedUnderItsNameAndRunsItsBodyWhereItIsPlaced()
	{
		PuzzleScene s = PuzzleScene.Build(typeof(Junction4), l => { l.Row(3); l.Tile(1, 2); }, C.MOVE, C.TURN_RIGHT, C.MY_COMMAND_1, C.MY_COMMAND_2, C.SAVED_BUTTON);
		// An empty My_Command_1 shows its empty pop-up; Create switches to editing it, with Save
		// shown and a bare Start End program.
		GameObject fn = s.Drop("My_Command_1", s.After(s.startPoint));
		GameObject empty = fn.transform.Find("PopUps/EmptyFunctionPopUp").gameObject;
		Assert.True(empty.activeSelf);
		UICamera.Click(empty.transform.Find("Create").gameObject);
		Host.Step();
		Assert.True(s.saveButton.activeSelf);
		Assert.Equal("Start End", s.Program());

		GameObject move = s.Drop("Move", s.After(s.startPoint));
		UICamera.Choose(move.transform.Find("DropDownRight").gameObject, "2");
		s.Drop("Turn_Right", s.After(move));
		// Save then Yes stores the edited body in PlayerPrefs under My_Command_1, including
		// MoveAction, and returns to the main program with the placed block still empty.
		UICamera.Click(s.saveButton);
		UICamera.Click(s.savePopUp.transform.Find("Yes").gameObject);
		Host.Step();
		Assert.Contains("MoveAction", PlayerPrefs.GetString("My_Command_1"));
		Assert.Equal("Start My_Command_1{} End", s.Program());

		GameObject placed = GameObject.Find("My_Command_1(Clone)");
		// Use fills the placed block with the saved body, so the run executes Move, Right and then
		// the Move after it.
		UICamera.Click(placed.transform.Find("PopUps/HasContentPopUp/Use").gameObject);
		Host.Step();
		Assert.Equal("Start My_Command_1{Move(2) Right} End", s.Program());
		s.Drop("Move", s.After(placed));
		Assert.Equal("Start My_Command_1 Move Right Move End", s.Play());
		Assert.Equal("1,0,2 90", s.Pose());
		s.Finish();

		// With another My Command dropped last and the saved tray closed, Edit opens this one at the first click.
		s.Drop("My_Command_2", s.After(placed));
		// The saved tray is closed before Edit is clicked.
		s.Palette("My_Command_1").transform.parent.gameObject.SetActive(false);
		UICamera.Click(placed);
		UICamera.Click(placed.transform.Find("PopUps/HasContentPopUp/Edit").gameObject);
		Host.Step();
		Assert.True(s.saveButton.activeSelf);
		Assert.Equal("Start Move(2) Right End", s.Program());
		PuzzleScene.NoErrors();
	}

	[Fact]
	public void StoredProgramsLoadWithTheirBlocksAndSaveBackTheSame()
	{
		// Junction6 starts with its own stored program of Move, an empty Repeat and Burn, and the
		// Repeat is given a visual.
		PuzzleScene s = PuzzleScene.Build(typeof(Junction6), null, C.MOVE);
		s.CloseOpeningPopUp();
		Assert.Equal("Start Move(1) Repeat(1){} Burn End", s.Program());
		Assert.NotNull(GameObject.Find("Repeat(Clone)"));

		// Loading a stored answer replaces the program; Visit then checks that every named element
		// has an attached visual.
		s.rootScope.GetComponent<LoadFunction>().LoadInFunction("PuzzleJunctionAnswers/Junction11_FullAnswer");
		string answer = s.Program();
		Assert.Equal("Start Repeat(1000){If[NOT Floor:in front](Left|If[Facing:Enemy](Shoot|Move(1)))} Wait(3) End", answer);
		s.root.syntaxElement.Visit((e, x, y, c) => Assert.True(e.NameOfObject == null || e.attachedObject != null, e.NameOfObject), 0, 0);

		// Saving under copy and loading it back gives the same program text.
		s.ui.GetComponent<SaveFunction>().SaveCommandsToPlayerPref("copy");
		s.rootScope.GetComponent<LoadFunction>().LoadInFunctionFromPref("copy");
		Assert.Equal(answer, s.Program());
		PuzzleScene.NoErrors();
	}
}
