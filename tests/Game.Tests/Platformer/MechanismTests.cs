/*
 * Exercises level mechanisms end to end by building a small scene with PlatformerScene.Build, then
 * driving time with Host.Run, Host.RunUntil and Host.Step, moving the Dalek by arrow keys or by
 * setting its transform, and broadcasting RESET through Messenger. The Door, Acting, Marker and
 * Plate helpers wire each mechanism to the PlatformCondition trigger volumes it listens to, with a
 * shared action delay of 0.2 s. Assertions read transforms, rigidbody state, sprites, the clip
 * names recorded in AudioSource.played and Host.Errors. Several tests set static state first
 * (Input keys, Time.timeScale, TransitionController.completedJunction, Messenger listeners), so
 * each test sets the values it depends on.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Level mechanisms: plates and switches driving doors, bridges, moving and collapsing platforms; RESET;
// sections; the gravity flipper; the puzzle's door sensor and breakpoints panel.
public class MechanismTests : GameTest
{
	// A door sliding up from (x, 3) to (x, 9), a solid 1 x 4 box on a body without gravity.
	static SlidingDoor Door(float x, PlatformCondition plate)
	{
		// Box takes the top edge, so top 5 and height 4 put the centre at (x, 3), exactly the
		// closed marker below; the door starts closed.
		GameObject go = PlatformerScene.Box("Door", PlatformerScene.GroundLayer, x, 5f, 1f, 4f);
		// Without gravity the body stays wherever the door drives it, and fixedAngle keeps it from
		// tipping while it slides.
		Rigidbody2D body = go.AddComponent<Rigidbody2D>();
		body.gravityScale = 0f;
		body.fixedAngle = true;
		// Ten times the Dalek's mass of 100.
		body.mass = 1000f;
		// Acting leaves the given plate as the door's only trigger and sets the 0.2 s action
		// delay.
		SlidingDoor door = Acting<SlidingDoor>(go, plate);
		// The two ends are 6 units apart on the same x, so the door slides straight up.
		door.closePosition = Marker(x, 3f);
		door.openPosition = Marker(x, 9f);
		door.speed = 10f;
		door.waypointRadius = 0.3f;
		door.movingSound = PlatformerScene.Clip("doorMoving");
		door.openSound = PlatformerScene.Clip("doorOpen");
		return door;
	}

	/// <summary>
	/// Copies the plates into a new trigger list; calling it with no plates gives an empty list, as
	/// the free platform in the first test uses.
	/// </summary>
	static T Acting<T>(GameObject go, params PlatformCondition[] plates) where T : PlatformWithAction
	{
		T action = go.AddComponent<T>();
		action.actionDelay = 0.2f;
		action.triggers = new List<PlatformCondition>(plates);
		return action;
	}

	/// <summary>
	/// A bare object used only for its position: door ends, patrol nodes, the prefab creator's
	/// spawn point and section centres.
	/// </summary>
	static GameObject Marker(float x, float y)
	{
		GameObject go = new GameObject("Marker");
		go.transform.position = new Vector3(x, y, 0f);
		return go;
	}

	static PlatformCondition Plate(PlatformerScene l, float x)
	{
		// Volume passes top = 0 + 1 to Box, so the plate spans x - 2 to x + 2 with its centre at y
		// 0.5; a plate at 6 covers 4 to 8.
		return l.Volume<PlatformCondition>(x, 0f, 4f, 1f);
	}

	static float Y(Component c)
	{
		return c.transform.position.y;
	}

	[Fact]
	public void APlateOpensTheDoorTurnsTheBridgeMovesThePlatformAndDropsTheOtherUntilReset()
	{
		SlidingDoor door = null;
		RotatingBridge bridge = null;
		PlatformWithPath path = null, free = null;
		CollapsingPlatform collapsing = null;
		PlatformCondition plate = null;
		// The Dalek starts at the default x 0, two units left of the plate's edge, and must drive
		// onto it.
		PlatformerScene s = PlatformerScene.Build(l =>
		{
			l.Ground(0f, 0f, 200f);
			plate = Plate(l, 6f);
			door = Door(30f, plate);
			bridge = Acting<RotatingBridge>(PlatformerScene.Box("Bridge", PlatformerScene.GroundLayer, 40f, 6f, 8f, 1f), plate);
			bridge.targetRotation = 90f;
			bridge.rotationSpeed = 180f;
			GameObject moving = PlatformerScene.Box("Moving", PlatformerScene.GroundLayer, 50f, 4f, 4f, 1f);
			Rigidbody2D body = moving.AddComponent<Rigidbody2D>();
			body.gravityScale = 0f;
			path = Acting<PlatformWithPath>(moving, plate);
			Set(path, "m_Acceleration", 5f);
			Set(path, "m_ArriveThresh", 0.2f);
			// Box put the platform's centre at y 3.5 (top 4, height 1), so both nodes lie level
			// with it and the path is purely horizontal.
			Set(path, "m_NodeList", new[] { Node(56f, 3.5f), Node(50f, 3.5f) });
			GameObject alone = PlatformerScene.Box("Free", PlatformerScene.GroundLayer, 90f, 4f, 4f, 1f);
			alone.AddComponent<Rigidbody2D>().gravityScale = 0f;
			// No plates are passed, so this platform is expected to move on its own; the test
			// checks it keeps moving even after RESET.
			free = Acting<PlatformWithPath>(alone);
			Set(free, "m_Acceleration", 5f);
			Set(free, "m_NodeList", new[] { Node(96f, 3.5f), Node(90f, 3.5f) });
			GameObject loose = PlatformerScene.Box("Loose", PlatformerScene.GroundLayer, 70f, 4f, 4f, 1f);
			// Kinematic holds it in place until it collapses; the test later expects it to turn
			// dynamic and drop its collider.
			loose.AddComponent<Rigidbody2D>().isKinematic = true;
			collapsing = Acting<CollapsingPlatform>(loose, plate);
			// Overrides the 0.2 s from Acting, so the collapse comes well after the door and
			// bridge start.
			collapsing.actionDelay = 0.5f;
			collapsing.gravityScale = 2f;
			collapsing.spriteAnimator = loose.AddComponent<Animator>();
			collapsing.spriteAnimator.enabled = false;
			collapsing.comingLooseSound = PlatformerScene.Clip("comingLoose");
		});
		Host.Run(0.2f);
		Input.SetKey(KeyCode.RightArrow, true);
		// The key is held only until the plate triggers, so the Dalek stops near the plate.
		Assert.True(Host.RunUntil(() => plate.IsTriggering(), 2f));
		Input.SetKey(KeyCode.RightArrow, false);
		// The animator and the loose sound start the moment the plate triggers, before any action
		// delay runs.
		Assert.True(collapsing.spriteAnimator.enabled);
		Assert.Contains("comingLoose", AudioSource.played);
		// 0.1 s is still inside the 0.2 s delay, so door and bridge must not have moved yet.
		Host.Run(0.1f);
		Assert.Equal(3f, Y(door), 2);
		Assert.Equal(0f, bridge.transform.eulerAngles.z);
		// At most 0.3 s more carries the time past the delay, so the door must be rising by then.
		Assert.True(Host.RunUntil(() => Y(door) > 3.5f, 0.3f));
		Assert.True(bridge.transform.eulerAngles.z > 10f);
		Assert.True(path.transform.position.x > 50.1f);
		Assert.True(free.transform.position.x > 90.5f);
		Assert.True(collapsing.rigidbody2D.isKinematic);
		Host.Run(0.3f);
		// By now the 0.5 s delay has passed: the platform is dynamic with its collider off, which
		// lets it fall through the ground below y 0.
		Assert.False(collapsing.rigidbody2D.isKinematic);
		Assert.False(collapsing.collider2D.enabled);
		Host.Run(1f);
		// Precision 0 compares rounded whole numbers, so the door only has to be within about half
		// a unit of 9.
		Assert.Equal(9f, Y(door), 0);
		Assert.Contains("doorOpen", AudioSource.played);
		Assert.Equal(90f, bridge.transform.eulerAngles.z, 2);
		Assert.True(Y(collapsing) < 0f);
		Assert.True(plate.IsTriggering());

		// RESET is checked before any further step, so each mechanism must restore itself inside
		// the broadcast.
		Messenger.Broadcast("RESET");
		Assert.Equal(3f, Y(door), 2);
		Assert.Equal(0f, bridge.transform.eulerAngles.z, 2);
		// The loose platform's start position, derived from Box: x 70, top 4 minus half of height
		// 1.
		Assert.Equal(new Vector3(70f, 3.5f, 0f), collapsing.transform.position);
		Assert.True(collapsing.rigidbody2D.isKinematic && collapsing.collider2D.enabled && !collapsing.spriteAnimator.enabled);
		Assert.False(plate.IsTriggering());
		// After RESET the triggered platform must hold still for a second while the plate-less one
		// keeps patrolling.
		float pathX = path.transform.position.x, freeX = free.transform.position.x;
		Host.Run(1f);
		Assert.NotEqual(freeX, free.transform.position.x, 1);
		Assert.Equal(3f, Y(door), 2);
		Assert.Equal(70f, collapsing.transform.position.x);
		Assert.Equal(3.5f, Y(collapsing), 3);
		Assert.Equal(pathX, path.transform.position.x, 3);
		Assert.Empty(Host.Errors);
	}

	static PlatformWithPath.PatrolNode Node(float x, float y)
	{
		// Each node is a fresh marker with a 0.2 s pause.
		return new PlatformWithPath.PatrolNode { m_Node = Marker(x, y).transform, m_StopTime = 0.2f };
	}

	[Fact]
	public void ABoulderPushedOntoAPlateOpensItsDoorAndResetPutsTheBoulderBack()
	{
		Boulder boulder = null;
		SlidingDoor door = null;
		PlatformCondition plate = null;
		PlatformerScene s = PlatformerScene.Build(l =>
		{
			l.Ground(0f, 0f, 200f);
			// Top 2 and height 2 centre the boulder at (4, 1), the position RESET has to restore.
			GameObject go = PlatformerScene.Box("Boulder", PlatformerScene.ObjectsLayer, 4f, 2f, 2f, 2f);
			go.AddComponent<Rigidbody2D>().mass = 20f;
			// Friction 1 on the boulder.
			go.GetComponent<Collider2D>().sharedMaterial = new PhysicsMaterial2D { friction = 1f };
			boulder = go.AddComponent<Boulder>();
			boulder.pushingSound = PlatformerScene.Clip("pushing");
			boulder.landInGooSound = PlatformerScene.Clip("goo");
			// A 12 wide plate from x 10 to 22, under a goo trigger of the same span.
			plate = l.Volume<PlatformCondition>(16f, 0f, 12f, 1f);
			// Layer 0 and trigger set, so it detects the boulder without blocking it.
			PlatformerScene.Box("GoopHazard", 0, 16f, 1f, 12f, 1f, true);
			door = Door(30f, plate);
		});
		Host.Run(0.2f);
		Input.SetKey(KeyCode.RightArrow, true);
		Assert.True(Host.RunUntil(() => plate.IsTriggering(), 3f));
		Input.SetKey(KeyCode.RightArrow, false);
		// The Dalek stays behind x 8, so the boulder, not the Dalek, reached the plate.
		Assert.True(s.DalekPosition.x < 8f);
		Assert.Contains("pushing", AudioSource.played);
		Host.Step();
		// The goo sound comes one step after the plate triggers.
		Assert.Contains("goo", AudioSource.played);
		Assert.True(Host.RunUntil(() => Y(door) > 8.5f, 2f));
		Messenger.Broadcast("RESET");
		Assert.Equal(new Vector3(4f, 1f, 0f), boulder.transform.position);
		// Velocity is cleared too, not only the position.
		Assert.Equal(Vector2.zero, boulder.rigidbody2D.velocity);
		Assert.Equal(3f, Y(door), 2);
	}

	// What a door does when the Dalek leaves its plate, fully open or half way: closes at once (snaps shut
	// when it resets to close), after its delay, or stays open; then it is still and silent.
	[Theory]
	[InlineData(false, false, 0f, false, true, true, false)]
	[InlineData(false, false, 1f, false, false, true, false)]
	[InlineData(true, false, 0f, false, false, false, false)]
	[InlineData(false, true, 0f, false, false, false, false)]
	[InlineData(false, true, 0f, true, true, true, false)]
	[InlineData(false, false, 0f, true, true, true, true)]
	public void ADoorClosesWhenItsPlateIsLeftByItsRules(bool staysOpen, bool staysOpenOnceDone, float closeDelay, bool halfOpen, bool closingSoon, bool closedLater, bool resetToClose)
	{
		SlidingDoor door = null;
		PlatformerScene s = PlatformerScene.Build(l =>
		{
			l.Ground(0f, 0f, 200f);
			door = Door(30f, Plate(l, 6f));
			door.staysOpen = staysOpen;
			door.staysOpenOnceDone = staysOpenOnceDone;
			door.closeDelay = closeDelay;
			door.resetToClose = resetToClose;
		}, 6f);
		// 0.6 s leaves the door between 4 and 8; 1.5 s leaves it between 8.5 and 9.
		Host.Run(halfOpen ? 0.6f : 1.5f);
		float open = Y(door);
		Assert.InRange(open, halfOpen ? 4f : 8.5f, halfOpen ? 8f : 9f);
		// At -10 the Dalek is far from the plate's span of 4 to 8.
		s.dalek.transform.position = new Vector3(-10f, 0f, 0f);
		Host.Run(0.4f);
		// For example, the row with a 1 s close delay expects no drop of over a unit within 0.4 s
		// but a closed door after 2.4 s.
		Assert.Equal(closingSoon, Y(door) < open - 1f);
		Host.Run(2f);
		Assert.Equal(closedLater, Y(door) < 3.5f);
		// In every row the door ends with no sound playing and zero velocity.
		Assert.False(door.audio.isPlaying);
		Assert.Equal(Vector2.zero, door.rigidbody2D.velocity);
	}

	// With requiresAllTriggers a plate plays its action only while the Dalek stands on both plates; the
	// button shows on until the plates are left, or for good.
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void AButtonNeedingAllPlatesLightsOnlyOnBoth(bool staysOn)
	{
		ButtonPlateform button = null;
		Sprite on = new Sprite("on", 64f, 64f), off = new Sprite("off", 64f, 64f);
		PlatformerScene s = PlatformerScene.Build(l =>
		{
			l.Ground(0f, 0f, 200f);
			// A trigger box on layer 0, so it does not block the Dalek; it only carries the
			// sprite.
			GameObject go = PlatformerScene.Box("Button", 0, 6f, 3f, 4f, 1f, true);
			go.AddComponent<SpriteRenderer>().sprite = off;
			// Plates span 4 to 6 and 6 to 8.
			button = Acting<ButtonPlateform>(go, l.Volume<PlatformCondition>(5f, 0f, 2f, 1f), l.Volume<PlatformCondition>(7f, 0f, 2f, 1f));
			button.requiresAllTriggers = true;
			button.onSprite = on;
			button.offSprite = off;
			button.staysOn = staysOn;
		}, 3.5f);
		SpriteRenderer sprite = button.GetComponent<SpriteRenderer>();
		Host.Run(0.5f);
		Assert.Equal(off, sprite.sprite);
		// At 6 the Dalek spans 5 to 7, standing on both plates.
		s.dalek.transform.position = new Vector3(6f, 0f, 0f);
		Host.Run(0.5f);
		Assert.Equal(on, sprite.sprite);
		s.dalek.transform.position = new Vector3(-10f, 0f, 0f);
		Host.Run(0.2f);
		Assert.Equal(staysOn ? on : off, sprite.sprite);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void ABridgeTurnsBackWhenItsPlateIsLeftUnlessItStays(bool stays)
	{
		RotatingBridge bridge = null;
		PlatformerScene s = PlatformerScene.Build(l =>
		{
			l.Ground(0f, 0f, 200f);
			bridge = Acting<RotatingBridge>(PlatformerScene.Box("Bridge", PlatformerScene.GroundLayer, 40f, 6f, 8f, 1f), Plate(l, 6f));
			// Turning to 270 is asserted after one second at a precision of two decimals.
			bridge.targetRotation = 270f;
			bridge.staysOnFinalRotation = stays;
		}, 6f);
		Host.Run(1f);
		Assert.Equal(270f, bridge.transform.eulerAngles.z, 2);
		s.dalek.transform.position = new Vector3(-10f, 0f, 0f);
		// Without staysOnFinalRotation the bridge turns back to 0 once the Dalek leaves.
		Host.Run(1f);
		Assert.Equal(stays ? 270f : 0f, bridge.transform.eulerAngles.z, 2);
	}

	[Fact]
	public void APrefabCreatorMakesACopyAtItsPlaceEachTimeItsPlateIsTaken()
	{
		PlatformerScene s = PlatformerScene.Build(l =>
		{
			l.Ground(0f, 0f, 200f);
			PlatformPrefabCreator creator = Acting<PlatformPrefabCreator>(Marker(20f, 8f), Plate(l, 6f));
			creator.m_objectToInstantiate = GameObject.CreatePrefab("Crate");
		}, -10f);
		// Two full visits to the plate must give two crates, one per visit, each at the creator's
		// marker.
		for (int i = 1; i <= 2; i++)
		{
			s.dalek.transform.position = new Vector3(6f, 0f, 0f);
			Host.Run(0.5f);
			s.dalek.transform.position = new Vector3(-10f, 0f, 0f);
			Host.Run(0.2f);
			GameObject[] crates = PlatformerScene.Live("Crate");
			Assert.Equal(i, crates.Length);
			Assert.Equal(new Vector3(20f, 8f, 0f), crates[i - 1].transform.position);
		}
	}

	static SectionHider Section(float x, bool active)
	{
		SectionHider section = Marker(x, 0f).AddComponent<SectionHider>();
		// A 10 x 10 rectangle centred on the marker.
		Set(section, "m_SectionRect", new Rect(-5f, -5f, 10f, 10f));
		// The active flag sets the section's starting state, which matters for sections the
		// manager leaves alone.
		section.gameObject.SetActive(active);
		return section;
	}

	// Around the camera's widest view (53 x 40 here) sections show within 1.10 of it and hide beyond 1.25 of it;
	// a section disabler's section shows while the Dalek is in its zone.
	[Fact]
	public void SectionsShowNearTheCameraAndHideFarFromIt()
	{
		SectionHider near = null, band = null, bandOff = null, far = null, ahead = null;
		GameObject zoned = null;
		PlatformerScene s = PlatformerScene.Build(l =>
		{
			l.Ground(0f, 0f, 400f);
			l.Follow();
			near = Section(20f, true);
			band = Section(38f, true);
			bandOff = Section(38f, false);
			far = Section(60f, true);
			ahead = Section(120f, false);
			SectionHiderManager manager = new GameObject("Sections").AddComponent<SectionHiderManager>();
			Set(manager, "m_SectionList", new[] { near, band, bandOff, far, ahead });
			zoned = new GameObject("Zoned");
			zoned.SetActive(false);
			l.Volume<SectionDisabler>(100f, 0f, 10f).sectionObject = zoned;
		});
		Host.Run(0.2f);
		// band and bandOff keep their starting states, so a section between the show and hide
		// distances is left as it was.
		Assert.Equal(new[] { true, true, false, false, false }, Active(near, band, bandOff, far, ahead));
		Assert.False(zoned.activeSelf);
		s.dalek.transform.position = new Vector3(100f, 0f, 0f);
		Host.Run(0.2f);
		// With the Dalek at 100 the followed camera moves there: the sections near the start hide,
		// the one at 120 shows and the disabler's zone activates.
		Assert.Equal(new[] { false, false, false, false, true }, Active(near, band, bandOff, far, ahead));
		Assert.True(zoned.activeSelf);
		s.dalek.transform.position = Vector3.zero;
		Host.Run(0.2f);
		// Back at 0, band stays hidden because its last state was hidden.
		Assert.Equal(new[] { true, false, false, false, false }, Active(near, band, bandOff, far, ahead));
		Assert.False(zoned.activeSelf);
	}

	static bool[] Active(params SectionHider[] sections)
	{
		return System.Array.ConvertAll(sections, x => x.gameObject.activeSelf);
	}

	[Fact]
	public void TheGravityFlipperTurnsTheDalekAndTheCameraUpsideDownOnce()
	{
		GravityFlipper flipper = null;
		PlatformerScene s = PlatformerScene.Build(l =>
		{
			l.Ground(0f, 0f, 200f);
			// A ceiling whose box spans y 10 to 12.
			l.Ground(0f, 12f, 200f);
			// The Dalek starts at 6, inside this 4 wide volume.
			flipper = l.Volume<GravityFlipper>(6f, 0f, 4f);
			Set(flipper, "m_Dalek", l.control);
			Set(flipper, "m_GameCamera", l.camera.gameObject);
		}, 6f);
		HingeJoint2D hinge = s.dalek.GetComponent<HingeJoint2D>();
		Host.Run(0.1f);
		// Shortly after entering, gravity has passed near zero, with the hinge and the controls
		// off during the flip.
		Assert.InRange(s.body.gravityScale, -0.2f, 0f);
		Assert.False(hinge.enabled);
		Assert.True(s.control.CheckControlsDisabled());
		Host.Run(2f);
		Assert.Equal(180f, s.dalek.transform.eulerAngles.z, 2);
		// The final gravity scale is the Dalek's starting 2 turned negative.
		Assert.Equal(-2f, s.body.gravityScale);
		Assert.True(hinge.enabled);
		Assert.Equal(5f, hinge.limits.max);
		// The flipper switches itself off, so it can act only once.
		Assert.True(Host.RunUntil(() => !flipper.gameObject.activeSelf, 1.5f));
		Assert.Equal(180f, s.camera.transform.eulerAngles.z, 0);
		Assert.True(s.control.m_cameraFlipped && s.anim.m_cameraFlipped);
		// With gravity reversed the Dalek rises toward the ceiling.
		Assert.True(Host.RunUntil(() => s.DalekPosition.y > 9f, 3f));
	}

	// A section hides at the start unless the Dalek comes back from a junction, or only then.
	[Theory]
	[InlineData(false, true, false, false)]
	[InlineData(true, true, false, true)]
	[InlineData(true, false, true, false)]
	[InlineData(false, false, true, true)]
	public void ALevelSectionHidesByTheJunctionState(bool completedJunction, bool onStart, bool onJunctionExit, bool active)
	{
		// The flag is static and is read by the section, so each row sets it before Build.
		TransitionController.completedJunction = completedJunction;
		LevelSection section = null;
		Host.Build(() =>
		{
			section = new GameObject("Section").AddComponent<LevelSection>();
			section.m_deactivateOnStart = onStart;
			section.m_deactivateOnJunctionExit = onJunctionExit;
		});
		// Rows show m_deactivateOnStart hides the section only when no junction was completed, and
		// m_deactivateOnJunctionExit only when one was.
		Host.Step();
		Assert.Equal(active, section.gameObject.activeSelf);
	}

	// The puzzle's door sensor: open unless a Door is within one unit the way it looks; NOT turns it round.
	[Theory]
	[InlineData("in front", 0.9f, false, false)]
	[InlineData("in front", 1.6f, false, true)]
	[InlineData("behind", 0.9f, false, true)]
	[InlineData("behind", -0.9f, false, false)]
	[InlineData("in front", 0.9f, true, true)]
	public void TheDoorSensorSeesADoorWithinOneUnit(string face, float doorZ, bool not, bool open)
	{
		GameObject dalek = null;
		Host.Build(() =>
		{
			dalek = new GameObject("Dalek");
			dalek.AddComponent<BoxCollider>();
			GameObject door = new GameObject("Door");
			door.tag = "Door";
			// The door sits 0.5 up at depth doorZ; rows show "in front" looks toward positive z
			// and "behind" toward negative z.
			door.transform.position = new Vector3(0f, 0.5f, doorZ);
			door.AddComponent<BoxCollider>().size = new Vector3(1f, 1f, 0.2f);
		});
		OpenDoor sensor = new OpenDoor { Parameter = face, conditionType = not ? Condition.ConditionType.NOT : Condition.ConditionType.NONE };
		// NOT inverts the answer: the door at 0.9 in front reads open only with NOT.
		Assert.Equal(open, sensor.GetAnswer(dalek));
		// The query leaves the Dalek's layer at 0.
		Assert.Equal(0, dalek.layer);
	}

	[Fact]
	public void AClickedBreakpointMovesItsPanelAwayUntilEnabled()
	{
		BreakPoints point = null;
		Host.Build(() => point = PlatformerScene.Child(new GameObject("Panel"), "BreakPoint", Vector3.zero).AddComponent<BreakPoints>());
		int hidden = 0;
		Messenger.AddListener("HIDE_ADD_CONDITION", () => hidden++);
		// Time is frozen before the click; Enable must restore it to 1.
		Time.timeScale = 0f;
		UICamera.Click(point.gameObject);
		// Clicking moves the breakpoint's parent panel to (1000, 1000, 1000) and sends one
		// HIDE_ADD_CONDITION.
		Assert.Equal(new Vector3(1000f, 1000f, 1000f), point.transform.parent.localPosition);
		Assert.Equal(1, hidden);
		point.Enable();
		Assert.Equal(Vector3.zero, point.transform.parent.localPosition);
		Assert.Equal(1f, Time.timeScale);
	}
}
