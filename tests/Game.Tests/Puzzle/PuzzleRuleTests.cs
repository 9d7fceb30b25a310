/*
 * Builds the puzzle scene through PuzzleScene, puts a program on the timeline either in code
 * (Load) or by dragging palette blocks, presses Play and checks the recorded step names, the
 * Dalek's final pose and the scene state before and after the run resets. Play stops when the run
 * reports it has ended, so effects such as colours, bullets and burnt tiles can be checked first;
 * Finish then waits for the reset, and the reset state is checked after it. The theories take
 * their cases from inline data, from Orders and from the stored program files, and each test ends
 * with NoErrors so an exception inside any scene script fails it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using C = CommandList.commands;
using P = PuzzleScene;

// The rules the puzzle jobs rest on: what each block does to the Dalek, the order of steps through repeats, ifs and
// functions, sensed conditions, parameters from the drop downs, and stored programs.
public class PuzzleRuleTests : GameTest
{
	/// <summary>
	/// An empty branch, used as the yes side of an If that should do nothing.
	/// </summary>
	static readonly SyntaxElement[] none = new SyntaxElement[0];

	[Fact]
	public void EveryActionBlockActsOnTheDalekAndTheResetUndoesIt()
	{
		GameObject tile = null, wall = null;
		// Three tiles at z 0 to 2; the tile at (0, 2) is kept because the Dalek ends there and
		// burns it, and the wall stands off the row at (-3, 2).
		PuzzleScene s = PuzzleScene.Build(typeof(SandBox), l => { l.Row(3); tile = GameObject.Find("Tile0_2"); wall = l.Prop("Wall", -3, 2, "wall"); }, C.MOVE);
		Material floor = tile.renderer.material;
		// Move 2 takes the Dalek from (0, 0) to (0, 2) and the -90 turn faces it from yaw 0 to
		// 270, which is the pose checked below.
		s.Load(P.Move(2), P.Turn(-90), P.Act<WaitAction>("Wait", "2"), P.Act<ShootAction>("Shoot"), P.Act<BurnAction>("Burn"),
			P.Act<HoverAction>("Hover"), P.Act<DropAction>("Drop"), P.Act<SpeakAction>("Speak", "Obey"), P.Act<SetColorAction>("Color", "Green"));
		// Hover lifts the Dalek only for a while and then drops it, so the peak height and whether
		// the effect was ever on are gathered every frame during the run.
		float highest = 0;
		bool effectShown = false;
		string steps = s.Play(() =>
		{
			highest = Mathf.Max(highest, s.dalekObject.transform.position.y);
			effectShown |= s.dalekObject.transform.Find("HoverEffect").gameObject.activeSelf;
		});

		// Each block shows once, under the name Text gives it: the left turn as Left and
		// SetColorAction as SetColor.
		Assert.Equal("Start Move Left Wait Shoot Burn Hover Drop Speak SetColor End", steps);
		Assert.Equal("0,0,2 270", s.Pose());
		Assert.Equal(1, s.bullet.bulletCount);
		// Burn gives the tile under the Dalek the texture of the BurnObject material made in Make.
		Assert.Same(GameObject.Find("BurnObject").renderer.material.mainTexture, tile.renderer.material.mainTexture);
		Assert.True(highest == 1 && effectShown);
		Assert.False(s.dalekObject.transform.Find("HoverEffect").gameObject.activeSelf);
		// The Speak clips are named after the lower-cased phrases, so Obey plays the clip "obey".
		Assert.Contains("obey", AudioSource.played);
		Assert.Equal(s.dalek.greenCol, s.dalek.bodyMaterial.color);
		Assert.Equal(s.dalek.greenBeltCol, s.dalek.beltMaterial.color);

		// After the reset the tile has its own Floor material back, the belt has its first colour
		// and no bullets are left.
		s.Finish();
		Assert.Same(floor, tile.renderer.material);
		Assert.Equal(s.dalek.beltOriginalColor, s.dalek.beltMaterial.color);
		Assert.Equal(0, s.bullet.bulletCount);
		P.NoErrors();
	}

	/// <summary>
	/// Each case gives a name, the Floor bounds (minX, maxX, maxZ), the program, the expected steps
	/// and the end pose. For the counted repeat: Move 1 to (0, 1), left to yaw 270 facing -x, Move
	/// 1 to (-1, 1), left again to 180.
	/// </summary>
	public static IEnumerable<object[]> Orders()
	{
		yield return new object[] { "counted repeat", new[] { -1, 0, 1 }, P.Do(P.Repeat("2", P.Move(1), P.Turn(-90))), "Start Repeat Move Left Repeat Move Left End", "-1,0,1 180" };
		// On two tiles: first pass not at the edge, so Move to (0, 1); second pass at the edge,
		// turn left to 270; third pass still at the edge, turn left to 180.
		yield return new object[] { "if in a repeat, sensing as it goes", new[] { 0, 0, 1 }, P.Do(P.Repeat("3", P.If(P.Leaf("Facing", "Edge"), P.Do(P.Turn(-90)), P.Move(1)))),
			"Start Repeat If Move Repeat If Left Repeat If Left End", "0,0,1 180" };
		// The until condition is added in the test body; it is checked before each pass, so Until
		// shows three times: two moves, then at (0, 2) facing the edge the loop stops and the
		// right turn gives yaw 90.
		yield return new object[] { "repeat until", new[] { 0, 0, 2 }, P.Do(P.Repeat("until", P.Move(1)), P.Turn(90)), "Start Until Move Until Move Until Right End", "0,0,2 90" };
		// Not at the edge and no wall ahead, so both no branches run: Move 2, then the left turn
		// gives 270.
		yield return new object[] { "nested ifs", new[] { 0, 0, 2 }, P.Do(P.If(P.Leaf("Facing", "Edge"), none, P.If(P.Leaf("Facing", "Wall"), P.Do(P.Turn(90)), P.Move(2))), P.Turn(-90)),
			"Start If If Move Left End", "0,0,2 270" };
		// Four right turns in all make 360, which Pose prints as 0, before the last move to (0,
		// 1).
		yield return new object[] { "a function with a repeat, in a repeat", new[] { 0, 0, 1 }, P.Do(P.Repeat("2", P.Function("My_Command_1", P.Repeat("2", P.Turn(90)))), P.Move(1)),
			"Start Repeat My_Command_1 Repeat Right Repeat Right Repeat My_Command_1 Repeat Right Repeat Right Move End", "0,0,1 0" };
	}

	[Theory]
	[MemberData(nameof(Orders))]
	public void StepsFollowRepeatsIfsAndFunctions(string what, int[] floor, SyntaxElement[] program, string steps, string pose)
	{
		PuzzleScene s = PuzzleScene.Build(typeof(SandBox), l => l.Floor(floor[0], floor[1], floor[2]), C.MOVE);
		// Repeat("until") makes a repeat with a condition block but no condition, so a Facing Edge
		// leaf is added here when the first block is such a repeat.
		if (program[0] is RepeatCommand && ((RepeatCommand)program[0]).hasConditionBlock) ((RepeatCommand)program[0]).condition.AddCondition(P.Leaf("Facing", "Edge"));
		s.Load(program);
		// On a mismatch the message names the case and prints the loaded program.
		Assert.True(steps == s.Play(), what + ": " + s.Program());
		Assert.Equal(pose, s.Pose());
		s.Finish();
		P.NoErrors();
	}

	[Fact]
	public void RepeatForeverWalksOnUntilTheDalekFallsAndTheRunResets()
	{
		PuzzleScene s = PuzzleScene.Build(typeof(SandBox), l => l.Row(2), C.MOVE);
		// 2147483647 makes the Repeat helper name the block Repeat_Forever; on a row of two tiles
		// the Dalek walks past the last tile at z 1.
		s.Load(P.Repeat("2147483647", P.Move(1)));
		UICamera.Click(s.playButton);
		Assert.True(Host.RunUntil(() => s.dalekObject.transform.position.y < -19, 30));
		// The fall happens at z 2, one cell past the row, checked to one decimal place.
		Assert.Equal(2, s.dalekObject.transform.position.z, 1);
		// Once the coroutine stops, the run has reset the Dalek to the origin.
		Assert.True(Host.RunUntil(() => !s.play.runningCoroutine, 10));
		Assert.Equal("0,0,0 0", s.Pose());
		P.NoErrors();
	}

	// The world around the Dalek at (0, 0) facing +z on a row of three tiles.
	static void World(PuzzleScene l, string world)
	{
		// Each item is "what where": "wall" adds a wall, "nothing" adds nothing and any other word
		// is an enemy colour.
		l.Row(3);
		foreach (string thing in world.Split(','))
		{
			string[] w = thing.Trim().Split(' ');
			// left is (-1, 0), right (1, 0), ahead (0, 2), behind (0, -1), next (0, 1) and any
			// other word such as "here" the Dalek's own cell; "red left" puts a red enemy at (-1,
			// 0).
			int x = w[1] == "left" ? -1 : w[1] == "right" ? 1 : 0, z = w[1] == "ahead" ? 2 : w[1] == "behind" ? -1 : w[1] == "next" ? 1 : 0;
			if (w[0] == "wall") l.Prop("Wall", x, z, "wall");
			else if (w[0] != "nothing") l.EnemyDalek(x, z, w[0]);
		}
	}

	[Theory]
	[InlineData("Facing Wall", "wall ahead", true)]
	[InlineData("Facing Wall", "nothing here", false)]
	[InlineData("Facing Enemy", "red ahead", true)]
	[InlineData("Facing red", "red ahead", true)]
	[InlineData("Facing red", "blue ahead", false)]
	[InlineData("NOT Facing Wall", "nothing here", true)]
	[InlineData("NextTo red", "red left", true)]
	[InlineData("NextTo red", "red behind", true)]
	[InlineData("NextTo red", "red ahead", false)]
	[InlineData("NOT NextTo blue", "red next", true)]
	[InlineData("Touching Wall", "wall right", true)]
	[InlineData("Touching Wall", "wall ahead", false)]
	[InlineData("Threat True", "red ahead", true)]
	[InlineData("Floor behind", "nothing here", false)]
	[InlineData("Facing Wall AND NextTo blue", "wall ahead, blue right", true)]
	[InlineData("Facing Wall AND NextTo blue", "wall ahead, red right", false)]
	[InlineData("Facing Edge OR Touching Wall", "wall left", true)]
	public void ConditionsAreSensedFromTheDalekWhereItStands(string condition, string world, bool yes)
	{
		PuzzleScene s = PuzzleScene.Build(typeof(SandBox), l => World(l, world), C.MOVE);
		// A layer the scene does not use, so the check after the run shows sensing put the Dalek
		// back on it.
		s.dalekObject.layer = 11;
		// No leaf yet: the yes branch waits and the no branch shoots, so the steps show which way
		// the condition went.
		IfCommand test = P.If(null, P.Do(P.Act<WaitAction>("Wait", "1")), P.Act<ShootAction>("Shoot"));
		// "Facing Wall AND NextTo blue" gives two leaves, Facing/Wall and NextTo/blue; a part
		// starting with NOT makes a negated leaf from its next two words.
		foreach (string part in condition.Split(new[] { " AND ", " OR " }, StringSplitOptions.None))
		{
			string[] w = part.Split(' ');
			test.condition.AddCondition(w[0] == "NOT" ? P.Leaf(w[1], w[2], true) : P.Leaf(w[0], w[1]));
		}
		if (condition.Contains(" AND ")) test.condition.conditionType = Condition.ConditionType.AND;
		if (condition.Contains(" OR ")) test.condition.conditionType = Condition.ConditionType.OR;
		// Checked last, so a condition that starts with NOT gets the NOT type on the outer
		// condition even after AND or OR.
		if (condition.StartsWith("NOT")) test.condition.conditionType = Condition.ConditionType.NOT;
		// Asked twice in a run, the question gets the same answer.
		IfCommand again = P.If(null, P.Do(P.Act<WaitAction>("Wait", "1")), P.Act<ShootAction>("Shoot"));
		// The copy goes through the XML writer and reader, so the second If also tests that a
		// saved condition answers the same.
		again.condition = (Condition)SyntaxElement.createFromXml(test.condition.toXmlString());
		s.Load(test, again);
		Assert.Equal(yes ? "Start If Wait If Wait End" : "Start If Shoot If Shoot End", s.Play());
		// The Dalek is back on its own layer after each question.
		Assert.Equal(11, s.dalekObject.layer);
		s.Finish();
		P.NoErrors();
	}

	// A repeat's two drop downs give tens and ones (an action's are in DropDownsSetTheBlocksParameters).
	[Fact]
	public void ARepeatsTwoDropDownsGiveTensAndOnes()
	{
		// No level callback, so only the origin tile from Make exists; the drop downs need no
		// floor.
		PuzzleScene s = PuzzleScene.Build(typeof(SandBox), null, C.MOVE, C.WAIT, C.REPEAT);
		GameObject b = s.Drop("Repeat", s.After(s.startPoint));
		// Right 5, then left 1, then right 2: the later right choice replaces the 5, giving tens 1
		// and ones 2.
		UICamera.Choose(b.transform.Find("DropDownRight").gameObject, "5");
		UICamera.Choose(b.transform.Find("DropDownLeft").gameObject, "1");
		UICamera.Choose(b.transform.Find("DropDownRight").gameObject, "2");
		Assert.Equal("12", P.Element(b).Parameter);
		P.NoErrors();
	}

	[Fact]
	public void AnIfWithoutAWholeConditionShowsThePopUpAndEndsTheRun()
	{
		PuzzleScene s = PuzzleScene.Build(typeof(SandBox), l => l.Row(3), C.MOVE, C.IF, C.AND, C.FACING);
		GameObject iff = s.Drop("If", s.After(s.startPoint));
		s.Drop("Move", s.After(iff));
		// An If with no condition stops the run at its own step, so Move is never reached.
		Assert.Equal("Start If", s.Play());
		Assert.True(s.incorrectPopUp.activeSelf);
		s.Finish();
		// Hidden again so the second try shows the pop-up has opened anew.
		s.incorrectPopUp.SetActive(false);

		s.Drop("Facing", iff);
		s.Drop("And", iff);
		// Facing defaults to its first item, Enemy, and the AND has an empty second side; Move
		// shows 1 from its default ones digit.
		Assert.Equal("Start If[Facing:Enemy AND ](|) Move(1) End", s.Program());
		Assert.Equal("Start If", s.Play());
		Assert.True(s.incorrectPopUp.activeSelf);
		s.Finish();
		P.NoErrors();
	}

	[Fact]
	public void ASavedProgramLoadsBackWithEveryBlockAndCondition()
	{
		PuzzleScene s = PuzzleScene.Build(typeof(SandBox), null, C.MOVE, C.COLOR, C.IF, C.REPEAT, C.AND, C.OR, C.NOT, C.FACING, C.NEXTTO, C.TOUCHING, C.THREAT);
		GameObject first = s.Drop("If", s.After(s.startPoint));
		s.Drop("Facing", first);
		s.Drop("And", first);
		// 200 units right of the If's centre, which lands NextTo in the condition's second slot.
		s.DropAt("NextTo", first, 200);
		GameObject second = s.Drop("If", s.After(first));
		s.Drop("Touching", second);
		s.Drop("Or", second);
		s.DropAt("Threat", second, 200);
		s.Drop("Not", second);
		// Into the start of the second If's no branch; the Repeat dropped on that Move then holds
		// it, as the expected text shows.
		GameObject move = s.Drop("Move", s.Box(((IfCommand)P.Element(second)).noBranch, TargetBox.AddType.StartOfScope));
		s.Drop("Repeat", move);
		GameObject color = s.Drop("Color", s.After(second));
		UICamera.Choose(color.transform.Find("DropDown").gameObject, "Red");
		string program = s.Program();
		Assert.Equal("Start If[Facing:Enemy AND NextTo:red](|) If[Touching:Wall OR NOT Threat:True](|Repeat(1){Move(1)}) SetColor(Red) End", program);

		// Saved under the key "program", then the bin's clear-all Yes empties the timeline before
		// it is loaded back.
		s.ui.GetComponent<SaveFunction>().SaveCommandsToPlayerPref("program");
		UICamera.Press(s.trashCan, true);
		UICamera.Click(s.clearAllPopUp.transform.Find("YesButton").gameObject);
		Host.Step();
		Assert.Equal("Start End", s.Program());
		s.rootScope.GetComponent<LoadFunction>().LoadInFunctionFromPref("program");
		Host.Step();
		Assert.Equal(program, s.Program());
		// Every named element must have its block back, and every condition's block must sit
		// directly under an If block.
		s.root.syntaxElement.Visit((e, x, y, c) =>
		{
			if (e.NameOfObject == null) return;
			Assert.True(e.attachedObject != null, e.NameOfObject + " has no block");
			if (e is Condition) Assert.Equal("If(Clone)", ((SyntaxVisuals)e.attachedObject).transform.parent.name);
		}, 0, 0);
		// The NextTo drop down shows its saved item after the reload, not only the syntax element.
		Assert.Equal("red", s.rootScope.transform.Find("If(Clone)/NextTo(Clone)/DropDown").GetComponent<UIPopupList>().value);
		P.NoErrors();
	}

	// Each stored program once: files with the same text (the empty partials) load the same way.
	public static IEnumerable<object[]> StoredPrograms()
	{
		// HashSet.Add returns false for a text already seen, so files with the same content give
		// one case.
		HashSet<string> texts = new HashSet<string>();
		foreach (string folder in new[] { "PuzzleJunctionPartials", "PuzzleJunctionAnswers" })
			foreach (string file in System.IO.Directory.GetFiles(System.IO.Path.Combine(Resources.folder, folder)))
				if (texts.Add(System.IO.File.ReadAllText(file))) yield return new object[] { folder + "/" + System.IO.Path.GetFileNameWithoutExtension(file) };
	}

	[Theory]
	[MemberData(nameof(StoredPrograms))]
	public void EveryStoredProgramLoadsWithItsBlocksBetweenStartAndEnd(string path)
	{
		PuzzleScene s = PuzzleScene.Build(typeof(SandBox), null, C.MOVE);
		// Loads by "folder/name", the same path form as the cases.
		s.rootScope.GetComponent<LoadFunction>().LoadInFunction(path);
		Host.Step();
		Assert.StartsWith("Start ", s.Program());
		Assert.EndsWith(" End", s.Program());
		// Visit walks every element; any element with a name must have a block.
		s.root.syntaxElement.Visit((e, x, y, c) => Assert.True(e.NameOfObject == null || e.attachedObject != null, e.NameOfObject), 0, 0);
		P.NoErrors();
	}
}
