using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using C = CommandList.commands;
using P = PuzzleScene;

// The rules the level jobs rest on: the enemy demo and its skip, the timeline put back after a demo, the
// level-specific hands and hints, the enemies' resets, the bullet's hits and the way back to the platformer.
public class PuzzleLevelRuleTests : GameTest
{
	// The camera zooms to the enemies, they act (without firing) and it comes back; skip stops all that at once.
	[Fact]
	public void TheEnemyDemoShowsTheEnemiesAndSkipStopsIt()
	{
		GameObject skip = null;
		PuzzleScene s = PuzzleLevels.Build("Junction10", l =>
		{
			EnemyDemo demo = GameObject.Find("PuzzleMainCamera").AddComponent<EnemyDemo>();
			Set(demo, "enemy", new Enemy3D[] { GameObject.Find("EnemyDalek").GetComponent<Enemy3D>() });
			Set(demo, "camEndPos", new Vector3(3, 0, 0));
			Set(demo, "camEndSize", 2f);
			demo.GetComponent<Camera>().orthographicSize = 5;
			skip = P.Child(l.ui, "SkipDemo", typeof(BoxCollider), typeof(UIButton), typeof(SkipDemo));
			skip.GetComponent<UIButton>().onClick.Add(new EventDelegate(skip.GetComponent<SkipDemo>(), "StopDemo"));
			skip.SetActive(false);
			Set(l.openingPopUp.GetComponentInChildren<PopUpCloseButton>(), "skipButton", skip);
		});
		GameObject cam = GameObject.Find("PuzzleMainCamera"), enemy = GameObject.Find("EnemyDalek"), door = GameObject.Find("Door");
		s.CloseOpeningPopUp();
		Assert.True(skip.activeSelf);
		Host.Run(1.1f);
		Assert.Equal(new Vector3(3, 0, 0), cam.transform.localPosition);
		Assert.Equal(2, cam.GetComponent<Camera>().orthographicSize);
		Host.Run(1);
		Assert.True(enemy.transform.position.x > 3.5f);
		Assert.False(enemy.GetComponent<Enemy3D>().fire);

		UICamera.Click(skip);
		Assert.False(skip.activeSelf);
		Assert.Equal(Vector3.zero, cam.transform.localPosition);
		Assert.Equal(5, cam.GetComponent<Camera>().orthographicSize);
		Assert.Equal(new Vector3(3, 0, 0), enemy.transform.position);
		Assert.True(enemy.GetComponent<Enemy3D>().fire);
		Assert.True(GameObject.FindGameObjectWithTag("TimeLinePanel").GetComponent<TweenPosition>().enabled);
		Host.Run(6);
		Assert.Equal(new Vector3(2, 0.5f, 2), door.transform.position);
		Assert.Equal(new Vector3(3, 0, 0), enemy.transform.position);
		P.NoErrors();
	}

	// After the demo the timeline goes back to the snap it had, over a second, from below or above.
	[Theory]
	[InlineData(0)]
	[InlineData(3)]
	public void AfterTheDemoTheTimelineGoesBackToItsSnap(int snap)
	{
		PuzzleScene s = PuzzleLevels.Build("Junction4");
		s.timeline.snapPoint = snap;
		s.timeline.transform.localPosition = new Vector3(0, s.timeline.snapPositions[snap], 0);
		UICamera.Click(GameObject.Find("HintButton"));
		Host.Run(1.5f);
		Assert.Equal(-420, s.timeline.transform.localPosition.y);
		UICamera.Click((GameObject)Get(s.play, "skipNoCommandDemo"));
		Host.Run(1.1f);
		Assert.Equal(s.timeline.snapPositions[snap], s.timeline.transform.localPosition.y);
		Assert.Equal(snap, s.timeline.snapPoint);
		Assert.False(s.timeline.resetPanel);
		P.NoErrors();
	}

	// The pointing hands of a level: NewCommandsGlow puts a hand on each new command and holds the doctor's
	// lines; the HandPointing object plays them; a short enemy demo starts it as it does on levels 2 and 3.
	static void Hands(PuzzleScene l, Type pointing, List<C> commands, params string[] lines)
	{
		if (pointing != null)
		{
			P.Child(null, "HandPointing", pointing);
			EnemyDemo demo = GameObject.Find("PuzzleMainCamera").AddComponent<EnemyDemo>();
			Set(demo, "enemy", new Enemy3D[0]);
			demo.camLerpTime = demo.pauseTime = 0.1f;
		}
		Set(l.glow, "commandsToUnlock", commands);
		l.glow.doctorChatMessages = new List<string>(lines);
	}

	static string Chat(PuzzleScene s)
	{
		return s.tardis.activeSelf ? s.tardis.GetComponentInChildren<UILabel>().text : "";
	}

	[Fact]
	public void OnLevel2TheHandsPointAtTheTraysThenAtTheNewCommands()
	{
		PuzzleScene s = PuzzleLevels.Build("Junction2", l => Hands(l, typeof(HandPointingJunction2), new List<C> { C.MOVEMENT_BUTTON, C.ACTION_BUTTON, C.MOVE, C.TURN_LEFT, C.SHOOT },
			"trays", "trays too", "move", "turn", "shoot"), C.MOVE, C.TURN_LEFT, C.SHOOT);
		List<GameObject> hands = s.glow.hands;
		GameObject.Find("ActionPalette").SetActive(false);
		s.CloseOpeningPopUp();
		Host.Run(0.5f);
		Assert.Equal("trays", Chat(s));
		Assert.True(hands[0].activeSelf && !hands[1].activeSelf);
		Host.Run(3);
		Assert.Equal("trays too", Chat(s));
		Assert.True(hands[1].activeSelf && !hands[0].activeSelf);
		// The motion lines follow, from the first.
		UICamera.Click(s.Palette("Movement_Button"));
		Assert.True(Host.RunUntil(() => Chat(s) == "move", 4));
		Assert.True(hands[2].activeSelf && !hands[1].activeSelf);
		s.Drop("Move", s.After(s.startPoint));
		Assert.True(hands.TrueForAll(h => h == null || !h.activeSelf));
		P.NoErrors();
	}

	// Level 5: with no end point set, the ghost of the condition to drag waits in the timeline and slides to the If
	// placed there once nothing is touched for a while; clearing the timeline on its way takes it away, and the game
	// goes on.
	[Fact]
	public void OnLevel5TheConditionGhostSlidesToTheIfAndClearAllTakesItAway()
	{
		PuzzleScene s = PuzzleLevels.Build("Junction5", l =>
		{
			Hands(l, null, new List<C>(), "Drag a condition into the if");
			Set(P.Child(l.ui, "DraggingTutorial", typeof(CommandDraggingTutorial)).GetComponent<CommandDraggingTutorial>(), "commandsToUnlock", new List<C> { C.FACING });
		}, C.IF, C.FACING, C.LOGIC_BUTTON, C.CONDITION_BUTTON);
		s.CloseOpeningPopUp();
		s.Drop("If", s.After(s.startPoint));
		GameObject ghost = s.rootScope.transform.Find("Facing(Clone)").gameObject;
		Vector3 from = ghost.transform.localPosition;
		Host.Run(4);
		Assert.True(ghost.GetComponent<UIWidget>().alpha == 0.5f && ghost.transform.localPosition != from);
		UICamera.Press(s.trashCan, true);
		UICamera.Press(s.trashCan, false);
		UICamera.Click(s.clearAllPopUp.transform.Find("YesButton").gameObject);
		Host.Run(6);
		Assert.True(ghost == null);
		P.NoErrors();
	}

	// Level 3: the movement tray, then pointing at the wait command, then at the numbers of the wait block the
	// level holds with a hand on it, until they are changed.
	[Fact]
	public void OnLevel3TheHintsGoFromTheTrayToTheWaitCommandToItsNumbers()
	{
		GameObject wait = null;
		PuzzleScene s = PuzzleLevels.Build("Junction3", l =>
		{
			Hands(l, typeof(HandPointingJunction3), new List<C> { C.WAIT, C.MOVEMENT_BUTTON }, "open the tray", "point at wait", "set the wait");
			wait = P.Child(l.ui, "Wait(Clone)");
			foreach (string d in new[] { "DropDownLeft", "DropDownRight" }) P.Child(P.Child(wait, d), "Label", typeof(UILabel)).GetComponent<UILabel>().text = d == "DropDownLeft" ? "0" : "1";
			P.Child(wait, "TutorialHand(Clone)");
		}, C.MOVE, C.WAIT);
		GameObject hand = wait.transform.Find("TutorialHand(Clone)").gameObject;
		s.CloseOpeningPopUp();
		Host.Run(0.5f);
		Assert.Equal("open the tray", Chat(s));
		Assert.True(s.glow.hands[1].activeSelf);
		UICamera.Click(s.Palette("Movement_Button"));
		Host.Run(0.2f);
		Assert.Equal("point at wait", Chat(s));
		UICamera.Hover(s.Palette("Wait"), true);
		Host.Run(0.2f);
		Assert.Equal("set the wait", Chat(s));
		Vector3 at = hand.transform.localPosition;
		Host.Run(0.5f);
		Assert.True(hand.transform.localPosition.y > at.y);
		wait.transform.Find("DropDownRight").GetComponentInChildren<UILabel>().text = "3";
		Host.Step(2);
		Assert.False(hand.activeSelf);
		P.NoErrors();
	}

	[Fact]
	public void OnLevel8AHandShowsTheDraggerUntilTheTimelineMoves()
	{
		PuzzleScene s = PuzzleLevels.Build("Junction8", l => { ((Junction8)l.winning).startPos = Vector3.zero; ((Junction8)l.winning).endPos = new Vector3(0, 200, 0); });
		GameObject hand = GameObject.Find("TutorialHand");
		s.CloseOpeningPopUp();
		Assert.Same(GameObject.Find("Dragger").transform, hand.transform.parent);
		Host.Run(0.5f);
		float y = hand.transform.localPosition.y;
		Host.Run(0.5f);
		Assert.True(hand.transform.localPosition.y > y && y > 0);
		UICamera.Click(s.timeline.gameObject);
		Host.Run(0.1f);
		Assert.Equal(new Vector3(10000, 10000, 0), hand.transform.localPosition);
		P.NoErrors();
	}

	// Level 9: a hand points at the If the level starts with; after the doctor's first line the second comes,
	// and a Facing block in the If, placed early or late, sends the hand away (and the line when it has come).
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void OnLevel9TheHandPointsAtTheIfUntilAFacingBlockIsInIt(bool early)
	{
		PuzzleScene s = PuzzleLevels.Build("Junction9", l =>
		{
			Hands(l, null, new List<C>(), "an if asks");
			l.glow.ShowDoctorChatOnStart = true;
			((Junction9)l.winning).secondMessage = "facing what?";
		}, C.MOVE, C.IF, C.FACING);
		s.CloseOpeningPopUp();
		GameObject iff = GameObject.Find("If(Clone)"), hand = iff.transform.Find("TutorialHand(Clone)").gameObject;
		Assert.True(GameObject.Find("DalekTable").activeSelf);
		Host.Run(1.5f);
		Assert.Equal("an if asks", Chat(s));
		Assert.True(hand.transform.localPosition.y > 190);
		if (!early)
		{
			Host.Run(10);
			Assert.Equal("facing what?", Chat(s));
		}
		s.Drop("Facing", iff);
		Host.Run(1.5f);
		Assert.False(hand.activeSelf);
		Assert.Equal(!early, s.tardis.GetComponent<TweenAlpha>().direction == AnimationOrTween.Direction.Reverse);
		P.NoErrors();
	}

	// Level 11: once the opening line is over the doctor's subtitles run, the hint button greyed meanwhile.
	[Fact]
	public void OnLevel11TheSubtitlesFollowTheOpeningLine()
	{
		PuzzleScene s = PuzzleLevels.Build("Junction11", l =>
		{
			Junction11 j = (Junction11)l.winning;
			j.subtitles = new[] { "one", "two", "three", "four", "five" };
			j.waits = new[] { 1f, 1f, 1f, 1f, 1f };
			JunctionInformation ji = UnityEngine.Object.FindObjectOfType<JunctionInformation>();
			ji.upgradeSound = new AudioClip("upgrade", 2);
			ji.startingSounds = new[] { new AudioClip("letsGo", 1) };
		});
		GameObject hint = GameObject.Find("HintButton");
		UISprite head = s.tardis.transform.Find("HologramHead").GetComponent<UISprite>();
		s.CloseOpeningPopUp();
		Host.Run(0.5f);
		Assert.Equal("", Chat(s));
		Host.Run(2);
		Assert.Equal("one", Chat(s));
		Assert.Equal(0.5f, hint.GetComponent<UIWidget>().alpha);
		Host.Run(7);
		Assert.Equal("five", Chat(s));
		Assert.Equal("doctor chat_kane", head.spriteName);
		Host.Run(2.5f);
		Assert.True(hint.collider.enabled);
		Assert.Equal(1, hint.GetComponent<UIWidget>().alpha);
		P.NoErrors();
	}

	// A swipe right turns the toggle on, a swipe left off; a shorter drag or a click flips it.
	[Theory]
	[InlineData(40f, false, true)]
	[InlineData(-40f, true, false)]
	[InlineData(2f, true, false)]
	[InlineData(0f, false, true)]
	public void ASwipeSetsTheToggleAndATapFlipsIt(float swipe, bool before, bool after)
	{
		GameObject slider = null;
		UIToggle toggle = null;
		Host.Build(() =>
		{
			toggle = new GameObject("Toggle").AddComponent<UIToggle>();
			toggle.value = before;
			slider = P.Child(null, "Slider", typeof(BoxCollider), typeof(ToggleSlideDetection));
			slider.GetComponent<ToggleSlideDetection>().toggle = toggle;
		});
		Host.Step();
		if (swipe == 0f) UICamera.Click(slider);
		else UICamera.Drag(slider, slider, new Vector2(swipe, 0));
		Assert.Equal(after, toggle.value);
		P.NoErrors();
	}

	// The explore sandbox starts the Dalek on one of its spawn points, and a run starts and resets there.
	[Fact]
	public void TheExploreSandboxStartsTheDalekOnASpawnPoint()
	{
		Vector3[] points = { new Vector3(0, 0, 5), new Vector3(0, 0, 8) };
		PuzzleScene s = PuzzleScene.Build(typeof(ExploreSandBox), l =>
		{
			l.Floor(0, 0, 10);
			P.Child(l.dalekObject, "Dalek_01");
			Set(l.winning, "spawnPositions", points);
			Set(l.winning, "rotations", new[] { 0f, 1f });
		}, C.MOVE);
		Vector3 start = s.dalekObject.transform.position;
		Assert.Contains(start, points);
		s.Load(P.Move(2));
		s.Play();
		Assert.Equal(start + new Vector3(0, 0, 2), s.dalekObject.transform.position);
		s.Finish();
		Assert.Equal(start, s.dalekObject.transform.position);
		Assert.False(s.winningPopUp.activeSelf);
		P.NoErrors();
	}

	// The Dalek's bullet: an enemy hit spins, topples and goes, a switch hit turns green and lowers its bridge;
	// the reset stands the enemy up again where it was and raises the bridge.
	[Fact]
	public void TheBulletTopplesAnEnemyAndFlipsASwitch()
	{
		GameObject bridge = null, sw = null;
		PuzzleScene s = PuzzleScene.Build(typeof(Junction4), l =>
		{
			l.EnemyDalek(0, 3, "red");
			sw = PuzzleLevels.Switch(l, 2, 0, 0);
			bridge = P.Child(null, "Bridge", typeof(BoxCollider), typeof(Animation));
			bridge.tag = "bridge";
			sw.AddComponent<SwitchControls>();
			Set(sw.GetComponent<SwitchControls>(), "objectToChange", bridge);
		}, C.MOVE);
		GameObject enemy = GameObject.Find("EnemyDalek");
		s.Load(P.Act<ShootAction>("Shoot"), P.Turn(90), P.Act<ShootAction>("Shoot"));
		bool spun = false, toppled = false;
		s.Play(() =>
		{
			spun |= enemy.transform.Find("CenterOfSpin").gameObject.activeSelf;
			toppled |= enemy.activeSelf && enemy.transform.localRotation.eulerAngles.z > 200;
		});
		Host.Run(0.5f);
		Assert.True(spun && toppled && !enemy.activeSelf);
		Assert.Equal(Color.green, sw.renderer.materials[4].color);
		Assert.True(bridge.tag == "Untagged" && !bridge.collider.enabled);
		s.Finish();
		Assert.True(enemy.activeSelf);
		Assert.Equal(new Vector3(0, 0, 3), enemy.transform.position);
		Assert.True(bridge.tag == "bridge" && bridge.collider.enabled);
		P.NoErrors();
	}

	// Level 7's spawner brings the next Sontaran when the one out falls; a reset leaves only the first one out.
	[Fact]
	public void TheSontaranSpawnerBringsTheNextOneAndTheResetPutsThemBack()
	{
		PuzzleScene s = PuzzleLevels.Build("Junction7");
		GameObject[] sontarans = (GameObject[])Get(GameObject.Find("SpawnController").GetComponent<SontaranSpawnController>(), "sontaran");
		SontaranSpawnController spawner = GameObject.Find("SpawnController").GetComponent<SontaranSpawnController>();
		s.Load(P.Act<ShootAction>("Shoot"), P.Act<WaitAction>("Wait", "3"));
		int spawned = 0;
		Vector3 first = sontarans[0].transform.position;
		s.Play(() => spawned = Math.Max(spawned, spawner.check));
		Assert.Equal(1, spawned);
		Assert.False(sontarans[0].activeSelf);
		Assert.Single(Array.FindAll(sontarans, o => o.activeSelf));
		s.Finish();
		Assert.Equal(0, spawner.check);
		Assert.True(sontarans[0].activeSelf && Array.TrueForAll(sontarans, o => o == sontarans[0] || !o.activeSelf));
		Assert.Equal(first, sontarans[0].transform.position);
		// The reset a tray button makes also passes over Sontarans set not to fire that never came out.
		foreach (GameObject o in sontarans) o.GetComponent<Sontaran>().fire = false;
		UICamera.Click(s.Palette("Movement_Button"));
		P.NoErrors();
	}

	// Level 9's enemy Dalek, given a head and moved by its flag, turns its head, then its body, left, steps, and
	// turns back the same way: it ends facing the way it did, its head straight.
	[Fact]
	public void OnLevel9TheEnemyDalekTurnsBackToFaceTheWayItDid()
	{
		GameObject head = null;
		PuzzleLevels.Build("Junction9", l =>
		{
			head = P.Child(GameObject.Find("EnemyDalek"), "Head");
			Set(head.transform.parent.GetComponent<Dalek3DEnemy>(), "dalekHead", head).move = true;
		});
		Host.Run(1);
		Assert.Equal(Quaternion.identity, head.transform.localRotation);
		Host.Run(2);
		Assert.Equal(0, Mathf.RoundToInt(head.transform.parent.eulerAngles.y) % 360);
		Assert.Equal(Quaternion.identity, head.transform.localRotation);
		P.NoErrors();
	}

	// Level 10's enemy Dalek turns about after its four steps with its head straight, and a reset leaves it so.
	[Fact]
	public void OnLevel10TheEnemyDalekTurnsAboutWithItsHeadStraight()
	{
		PuzzleScene s = PuzzleLevels.Build("Junction10");
		GameObject head = GameObject.Find("Head");
		s.Load(P.Act<WaitAction>("Wait", "20"));
		UICamera.Click(s.playButton);
		Host.Run(17.5f);
		Assert.Equal(180, Mathf.RoundToInt(head.transform.parent.eulerAngles.y));
		Assert.Equal(Quaternion.identity, head.transform.localRotation);
		UICamera.Click(s.stopButton);
		Assert.Equal(Quaternion.identity, head.transform.localRotation);
		P.NoErrors();
	}

	// Level 8's solution with its loop one round short turns every switch green but the last, and does not win.
	[Fact]
	public void OnLevel8TheLastSwitchCountsToo()
	{
		PuzzleScene s = PuzzleLevels.Build("Junction8");
		s.Load(P.Repeat("9", P.Move(1), P.Turn(-90), P.If(P.Leaf("Facing", "Switch"), new[] { P.Act<ShootAction>("Shoot") }, P.Act<DropAction>("Drop"), P.Act<ShootAction>("Shoot"), P.Act<HoverAction>("Hover")), P.Turn(90)));
		s.Play();
		Transform switches = GameObject.Find("Switches").transform;
		for (int i = 0; i < switches.childCount; i++) Assert.Equal(i < 3, switches.GetChild(i).renderer.materials[4].color == Color.green);
		s.Finish();
		Assert.False(s.winningPopUp.activeSelf);
		P.NoErrors();
	}

	// Closing a hint's pop-up brings in the return-to-platform button; it asks first, and No keeps the puzzle.
	[Fact]
	public void AfterAHintTheReturnButtonComesAndNoKeepsThePuzzle()
	{
		GameObject close = null;
		PuzzleScene s = PuzzleLevels.Build("Junction4", l =>
		{
			close = P.Child(P.Child(l.ui, "HintPopUp"), "Close", typeof(BoxCollider), typeof(PopUpCloseButton));
			Set(close.GetComponent<PopUpCloseButton>(), "hB", GameObject.Find("HintButton").GetComponent<HintButton>());
			Set(close.GetComponent<PopUpCloseButton>(), "returnToPlat", l.returnButton);
		});
		Sprite normal = s.returnButton.GetComponent<UI2DSprite>().sprite2D;
		GameObject no = s.returnButton.transform.Find("ReturnPopUp/NoButton").gameObject;
		no.GetComponent<ReturnToPlatform>().originalSprite = normal;
		UICamera.Click(GameObject.Find("HintButton"));
		UICamera.Click(close);
		Assert.False(close.transform.parent.gameObject.activeSelf);
		Assert.True(GameObject.Find("HintButton").GetComponent<HintButton>().secondRound);
		Assert.Equal(AnimationOrTween.Direction.Forward, s.returnButton.GetComponent<TweenAlpha>().direction);

		UICamera.Click(s.returnButton);
		Assert.True(no.transform.parent.gameObject.activeSelf);
		Assert.False(s.returnButton.GetComponent<UIButton>().enabled);
		UICamera.Click(no);
		Assert.False(no.transform.parent.gameObject.activeSelf);
		Assert.Same(normal, s.returnButton.GetComponent<UI2DSprite>().sprite2D);
		Assert.True(s.returnButton.GetComponent<UIButton>().enabled);
		Assert.Empty(Host.LevelRequests);
		P.NoErrors();
	}

	// Level 9 starts with an If loaded without a condition: run as it is, it shows the pop-up that says so, though
	// the pop-up is inactive until then.
	[Fact]
	public void ALoadedIfWithoutAConditionShowsThePopUp()
	{
		PuzzleScene s = PuzzleLevels.Build("Junction9", null, C.MOVE, C.IF);
		s.CloseOpeningPopUp();
		Assert.Equal("Start If[](|) End", s.Program());
		Assert.Equal("Start If", s.Play());
		Assert.True(s.incorrectPopUp.activeSelf);
		s.Finish();
		P.NoErrors();
	}

	// Levels 10 and 11 stop the run as soon as the Dalek is on the Finish; the win is then counted once.
	[Fact]
	public void OnLevel10TheRunStopsOnTheFinishAndTheWinCountsOnce()
	{
		PuzzleScene s = PuzzleLevels.Build("Junction10", l => l.winning.WinSound = new AudioClip("won", 0.5f));
		s.rootScope.GetComponent<LoadFunction>().LoadInFunction("PuzzleJunctionAnswers/Junction10_FullAnswer");
		Assert.Equal("Start Wait Move Wait", s.Play());
		s.Finish();
		Assert.True(s.winningPopUp.activeSelf);
		Assert.Single(AudioSource.played.FindAll(c => c == "won"));
		P.NoErrors();
	}
}
