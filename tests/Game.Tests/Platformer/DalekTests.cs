/*
 * Exercises the Dalek through PlatformerScene. Each test builds a small level and feeds keys,
 * touch presses or mouse state into Input and UICamera. It advances simulated time with Host, then
 * checks position, velocity, facing, objects found by PlatformerScene.Live, level counters and
 * played sounds. Several tests end by requiring Host.Errors to be empty, so any error raised
 * during the run also fails them.
 */
using PRIROZA;
using UnityEngine;
using Xunit;

// Drive, shoot, shield: the Dalek run by its own Update/FixedUpdate from fed input.
public class DalekTests : GameTest
{
	/// <summary>
	/// Builds one ground piece and then runs the optional callback inside the same Build. Anything
	/// a test adds or configures is therefore in place before the first frame. A null callback
	/// leaves just the ground.
	/// </summary>
	static PlatformerScene Flat(System.Action<PlatformerScene> level = null)
	{
		return PlatformerScene.Build(l =>
		{
			l.Ground(0f, 0f, 200f);
			if (level != null) level(l);
		});
	}

	[Fact]
	public void KeysDriveTheDalekAlongTheGroundFacingItsWay()
	{
		PlatformerScene s = Flat();
		// Hold keeps the key down for 1.5 s of simulated time. Position and velocity are checked
		// as bands rather than exact figures, with the speed settling between 7.5 and 8.6.
		PlatformerScene.Hold(KeyCode.RightArrow, 1.5f);
		Assert.InRange(s.DalekPosition.x, 6f, 12f);
		Assert.InRange(s.body.velocity.x, 7.5f, 8.6f);
		Assert.True(s.control.isGrounded());
		Assert.Equal(1f, s.Facing);
		// Reversing straight out of the right-hand drive, the velocity must pass -7.5 within the
		// same 1.5 s, so the turn-around completes inside that time and facing flips to -1.
		PlatformerScene.Hold(KeyCode.LeftArrow, 1.5f);
		Assert.True(s.body.velocity.x < -7.5f);
		Assert.Equal(-1f, s.Facing);
		Assert.Empty(Host.Errors);
	}

	// Off a ledge 20 high with Up held: no lift, a cushioned fall, a flap about the ledge height, a climb.
	[Theory]
	[InlineData(DalekControl.AirControlType.None, 0f, 0.2f)]
	[InlineData(DalekControl.AirControlType.AirCushion, 2f, 18f)]
	[InlineData(DalekControl.AirControlType.FlappyJump, 19f, 23f)]
	[InlineData(DalekControl.AirControlType.Jetpack, 28f, 200f)]
	public void UpHoversFlapsOrJetsByTheAirControlType(DalekControl.AirControlType type, float minY, float maxY)
	{
		// Two grounds are built: a short piece at height 20 and a long one at 0 further right.
		// Holding Right with Up for 2.6 s carries the Dalek off the short one.
		PlatformerScene s = PlatformerScene.Build(l =>
		{
			l.Ground(20f, 20f, 10f);
			l.Ground(100f, 0f, 200f);
			l.control.airControlType = type;
		}, 20f, 20f);
		Input.SetKey(KeyCode.RightArrow, true);
		Input.SetKey(KeyCode.UpArrow, true);
		Host.Run(2.6f);
		Assert.InRange(s.DalekPosition.y, minY, maxY);
		// Every type except None plays the cushion effect. The Shadow bone's alpha is 1 only for
		// None, so each air-control type hides that shadow.
		Assert.Equal(type != DalekControl.AirControlType.None, s.cushion.isPlaying);
		Assert.Equal(type == DalekControl.AirControlType.None ? 1f : 0f, s.flipNode.GetComponent<SmoothMoves.BoneAnimation>().GetBoneColor("Shadow").a);
	}

	// The jetpack's ramp counts only time the Dalek is steered: not a stun before the thrust, nor a pause.
	[Fact]
	public void TheJetpackRampSkipsTimeTheDalekIsNotSteered()
	{
		PlatformerScene s = Flat(l => l.control.airControlType = DalekControl.AirControlType.Jetpack);
		Host.Run(0.2f);
		// DisableDalek(2f) stuns the Dalek while Up is held. Of the following 2.1 s only about the
		// last 0.1 s is steered, so m_jetpackTime must sit between 0.01 and 0.2 rather than near
		// 2.1.
		s.control.DisableDalek(2f);
		Input.SetKey(KeyCode.UpArrow, true);
		Host.Run(2.1f);
		Assert.InRange((float)Get(s.control, "m_jetpackTime"), 0.01f, 0.2f);
		// With timeScale at 0, two seconds of host time pass with no scaled time, so the ramp must
		// barely move. After 0.1 s more at normal scale it is still under 0.3.
		Time.timeScale = 0f;
		Host.Run(2f);
		// timeScale is restored before the last run; left at 0, the final 0.1 s would not advance
		// scaled time.
		Time.timeScale = 1f;
		Host.Run(0.1f);
		Assert.InRange((float)Get(s.control, "m_jetpackTime"), 0.01f, 0.3f);
	}

	[Fact]
	public void AMovingCoordinatedPlatformCarriesTheDalek()
	{
		GameObject platform = null;
		// The lambda captures the platform object so the test can move it by hand, one step at a
		// time.
		PlatformerScene s = PlatformerScene.Build(l => (platform = l.Ground(0f, 0f, 6f)).AddComponent<CoordinatedPlatform>());
		Host.Run(0.2f);
		// Thirty moves of 0.05 shift the platform 1.5 in x. DalekPosition and dalekRoot must both
		// follow by 1.5 to one decimal place, showing the whole rig was carried and not just part
		// of it.
		for (int i = 0; i < 30; i++)
		{
			platform.transform.position += new Vector3(0.05f, 0f, 0f);
			Host.Step();
		}
		Assert.Equal(1.5f, s.DalekPosition.x, 1);
		Assert.Equal(1.5f, s.dalekRoot.transform.position.x, 1);
	}

	[Fact]
	public void APuzzleJunctionUpgradesEngineAirControlShieldAndGunAndRepairs()
	{
		PuzzleJunction junction = null;
		// The Dalek starts damaged with its shield inactive, and a junction sits 6 to the right.
		// The junction's fields are set by name to engine 1, Jetpack, shield on, gun 2 and repair.
		PlatformerScene s = Flat(l =>
		{
			l.shield.gameObject.SetActive(false);
			l.Damaged();
			junction = l.Volume<PuzzleJunction>(6f, 0f);
			Set(junction, "m_Dalek", l.control);
			Set(junction, "m_EngineIndex", 1);
			Set(junction, "m_AirControlType", DalekControl.AirControlType.Jetpack);
			Set(junction, "m_EnableShield", true);
			Set(junction, "m_ShootIndex", 2);
			Set(junction, "m_RepairDamaged", true);
		});
		Host.Run(0.2f);
		// While the Dalek is still damaged and before it reaches the junction, Bubbles objects are
		// live and the gun cannot stun.
		Assert.NotEmpty(PlatformerScene.Live("Bubbles"));
		Assert.False(s.shooting.CanStun());
		// Driving right for 1 s reaches the junction, and the extra 0.1 s lets it trigger. After
		// that, all five configured changes are checked together.
		PlatformerScene.Hold(KeyCode.RightArrow, 1f);
		Host.Run(0.1f);
		Assert.True(junction.IsTriggering());
		Assert.Equal(DalekControl.AirControlType.Jetpack, s.control.airControlType);
		Assert.True(s.shield.gameObject.activeSelf);
		Assert.True(s.shooting.CanStun());
		Assert.False(s.control.isDamaged);
		// The engine upgrade shows as speed: past 12 after 2 s, above the 7.5 to 8.6 band of the
		// default drive.
		PlatformerScene.Hold(KeyCode.RightArrow, 2f);
		Assert.True(s.body.velocity.x > 12f);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TouchButtonsSteerHoverAndFireAndWhatCannotBeUsedIsDimmed()
	{
		PlatformerScene s = Flat(l =>
		{
			l.TouchControls();
			l.control.airControlType = DalekControl.AirControlType.Jetpack;
		});
		Host.Run(0.6f);
		// Before any press, the fire button is dimmed to 0.5 alpha with its UIButton disabled. The
		// hover button stays at full alpha with the Jetpack selected.
		Assert.Equal(0.5f, s.fireButton.GetComponent<UISprite>().alpha);
		Assert.False(s.fireButton.GetComponent<UIButton>().enabled);
		Assert.Equal(1f, s.hoverButton.GetComponent<UISprite>().alpha);
		// Each button is pressed, held for a run and released, mirroring the key tests. Left moves
		// the Dalek past -3, hover lifts it above 1, and a 0.1 s fire press leaves exactly one
		// projectile.
		UICamera.Press(s.leftButton, true);
		Host.Run(1f);
		UICamera.Press(s.leftButton, false);
		Assert.True(s.DalekPosition.x < -3f);
		Assert.Equal(-1f, s.Facing);
		UICamera.Press(s.hoverButton, true);
		Host.Run(1f);
		UICamera.Press(s.hoverButton, false);
		Assert.True(s.DalekPosition.y > 1f);
		UICamera.Press(s.fireButton, true);
		Host.Run(0.1f);
		UICamera.Press(s.fireButton, false);
		Assert.Single(PlatformerScene.Live("PlayerProjectile"));
	}

	[Fact]
	public void TheAccessibilityMouseSteersHoversAndFiresUntilTurnedOff()
	{
		PlatformerScene s = Flat(l => l.control.airControlType = DalekControl.AirControlType.Jetpack);
		Host.Run(0.2f);
		// With the accessibility setting on, a mouse x at a tenth of the screen width steers left.
		// Mouse button 1 then hovers and button 0 fires, counted by m_shotsFiredInLevel.
		GC_Data.SetAccessibilitySetting(true);
		Input.mousePosition = new Vector3(Screen.width * 0.1f, 0f, 0f);
		Host.Run(1f);
		Assert.True(s.DalekPosition.x < -3f);
		Input.mousePosition = new Vector3(Screen.width * 0.5f, 0f, 0f);
		Input.SetMouseButton(1, true);
		Host.Run(1f);
		Input.SetMouseButton(1, false);
		Assert.True(s.DalekPosition.y > 1f);
		Input.SetMouseButton(0, true);
		Host.Run(0.1f);
		Input.SetMouseButton(0, false);
		Assert.Equal(1, PlatformerScene.Counter("m_shotsFiredInLevel"));
		// After the setting is turned off, a full second of button 0 fires nothing more, so the
		// counter stays at 1.
		GC_Data.SetAccessibilitySetting(false);
		Input.SetMouseButton(0, true);
		Host.Run(1f);
		Assert.Equal(1, PlatformerScene.Counter("m_shotsFiredInLevel"));
	}

	[Fact]
	public void SpaceFiresAfterTheCooldownAndTheShotStunsAnEnemy()
	{
		PlatformerScene.Rig enemy = null;
		PlatformerScene s = Flat(l => enemy = l.Enemy(12f, 0f));
		Host.Run(0.2f);
		Input.SetKey(KeyCode.Space, true);
		// One step with Space held fires straight away: the shot starts at y 2.1 and one muzzle
		// flash is live.
		Host.Step();
		GameObject shot = PlatformerScene.Live("PlayerProjectile")[0];
		Assert.Equal(2.1f, shot.transform.position.y, 2);
		Assert.Single(PlatformerScene.Live("MuzzleFlash"));
		// The flash is gone within 0.3 s. With Space still held, the second shot arrives only
		// between 0.3 and 0.6 s, which bounds the cooldown.
		Host.Run(0.3f);
		Assert.Empty(PlatformerScene.Live("MuzzleFlash"));
		Assert.Equal(1, PlatformerScene.Counter("m_shotsFiredInLevel"));
		Host.Run(0.3f);
		Input.SetKey(KeyCode.Space, false);
		Assert.Equal(2, PlatformerScene.Counter("m_shotsFiredInLevel"));
		// The shots reach the enemy 12 away. The hit puts it in its dying state, disables its
		// collider, counts one stun and plays enemyPain.
		Host.Run(0.5f);
		Assert.True(enemy.brain.IsDying());
		Assert.False(enemy.go.GetComponent<Collider2D>().enabled);
		Assert.Equal(1, PlatformerScene.Counter("m_enemiesStunnedInLevel"));
		Assert.Contains("enemyPain", AudioSource.played);
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData(1, true)]
	[InlineData(2, false)]
	public void AShotBreaksAnEnemyShieldOnlyWithEnoughPowerUntilReset(int gun, bool holds)
	{
		PlatformerScene.Rig enemy = null;
		GameObject guard = null;
		Flat(l =>
		{
			enemy = l.Enemy(12f, 0f);
			// The guard box at x 10 stands between the Dalek and the enemy at 12. Gun 1 leaves it
			// standing and gun 2 breaks it, but in both cases the enemy is not hit and one shot-at
			// is counted.
			guard = PlatformerScene.Box("EnemyShield", PlatformerScene.EnemyLayer, 10f, 4f, 0.5f, 4f);
			guard.AddComponent<EnemyShield>();
			Set(l.shooting, "m_ActiveShootIndex", gun);
		});
		Host.Run(0.2f);
		PlatformerScene.Hold(KeyCode.Space, 0.1f);
		Host.Run(0.5f);
		Assert.Equal(holds, guard.activeSelf);
		Assert.False(enemy.brain.IsDying());
		Assert.Equal(1, PlatformerScene.Counter("m_shieldsShotAtInLevel"));
		// RESET reactivates a broken guard, so it is back in place for the next life.
		Messenger.Broadcast("RESET");
		Assert.True(guard.activeSelf);
	}

	[Theory]
	[InlineData(0f, true)]
	[InlineData(40f, false)]
	public void AShotFlipsASwitchOnScreenForItsTriggerTime(float cameraY, bool flips)
	{
		PlatformProjectileSwitch flip = null;
		Sprite on = new Sprite("on", 64f, 64f), off = new Sprite("off", 64f, 64f);
		Flat(l =>
		{
			// The switch sits at y 3 with the off sprite showing. m_TriggerForever is false, so it
			// turns itself back off, which the last two checks rely on after a further second.
			flip = PlatformerScene.Box("Switch", PlatformerScene.ObjectsLayer, 12f, 3f, 1f, 2f, true).AddComponent<PlatformProjectileSwitch>();
			flip.gameObject.AddComponent<SpriteRenderer>().sprite = off;
			Set(flip, "m_OnGraphic", on);
			Set(flip, "m_OffGraphic", off);
			Set(flip, "m_TriggerForever", false);
			l.camera.transform.position = new Vector3(0f, cameraY, -10f);
		});
		Host.Run(0.2f);
		PlatformerScene.Hold(KeyCode.Space, 0.1f);
		Host.Run(0.4f);
		// With the camera at y 40 the same shot neither flips the switch nor counts. At y 0 it
		// flips, swaps to the on sprite and counts once.
		Assert.Equal(flips, flip.IsTriggering());
		Assert.Equal(flips ? on : off, flip.GetComponent<SpriteRenderer>().sprite);
		Assert.Equal(flips ? 1 : 0, PlatformerScene.Counter("m_switchFired"));
		Host.Run(1f);
		Assert.False(flip.IsTriggering());
		Assert.Equal(off, flip.GetComponent<SpriteRenderer>().sprite);
	}

	[Fact]
	public void AShotFadesPastItsDistanceAndARespawnClearsShots()
	{
		Flat();
		Host.Run(0.2f);
		PlatformerScene.Hold(KeyCode.Space, 0.05f);
		GameObject shot = PlatformerScene.Live("PlayerProjectile")[0];
		SpriteRenderer sprite = shot.GetComponentInChildren<SpriteRenderer>();
		// The shot stays fully opaque for 0.8 s, starts fading within the next 0.3 s and is
		// destroyed within 0.1 s after that.
		Host.Run(0.8f);
		Assert.Equal(1f, sprite.color.a);
		Assert.True(Host.RunUntil(() => sprite.color.a < 1f, 0.3f));
		Assert.True(Host.RunUntil(() => shot == null, 0.1f));
		PlatformerScene.Hold(KeyCode.Space, 0.05f);
		shot = PlatformerScene.Live("PlayerProjectile")[0];
		// A second shot, still in flight, is gone one step after RESET.
		Messenger.Broadcast("RESET");
		Host.Step();
		Assert.True(shot == null);
	}

	[Fact]
	public void EnemyShotsWearTheShieldDownToCriticalThenKillAndTheRespawnRestoresIt()
	{
		PlatformerScene s = Flat(l =>
		{
			// The shield gets a 3 s recharge delay. The enemy 8 away chases and shoots, with fixed
			// awareness aimed at the Dalek from the start.
			Set(l.shield, "m_RechargeDelay", 3f);
			PlatformerScene.Rig enemy = l.Enemy(8f, 0f);
			l.ChaseAndShoot(enemy);
			Set(l.Awareness<EnemyAwarenessFixed>(enemy), "m_FixedTarget", l.dalek);
		});
		CircleCollider2D collider = s.shield.GetComponent<CircleCollider2D>();
		Assert.True(Host.RunUntil(() => !s.shield.IsProtecting(), 6f));
		// Five shieldHit sounds play before the shield stops protecting. At that point its
		// collider is off, its sprite's green equals red's and shieldDown has played, yet the
		// Dalek is not dying.
		Assert.Equal(5, AudioSource.played.FindAll(n => n == "shieldHit").Count);
		Assert.False(collider.enabled);
		Assert.Equal(Color.red.g, s.shield.GetComponentInChildren<SpriteRenderer>().color.g);
		Assert.Contains("shieldDown", AudioSource.played);
		Assert.False(s.control.IsDying());
		// The next hit kills within 2 s and counts one m_shotByEnemy. The respawn within 2 s more
		// brings back a protecting shield with its collider on.
		Assert.True(Host.RunUntil(() => s.control.IsDying(), 2f));
		Assert.Equal(1, PlatformerScene.Counter("m_shotByEnemy"));
		Assert.True(Host.RunUntil(() => !s.control.IsDying(), 2f));
		Assert.True(s.shield.IsProtecting());
		Assert.True(collider.enabled);
		Assert.Empty(Host.Errors);
	}

	// A shot that meets the shield while it grows leaves it whole; later shots dim it until it recharges.
	[Fact]
	public void ADamagedShieldRechargesAfterItsDelay()
	{
		PlatformerScene s = Flat();
		// The first enemy shot starts only 3 away, so it arrives early in the run. Afterwards the
		// sprite is at full scale and alpha 0.75.
		s.FireEnemyShot(new Vector3(3f, 1.5f, 0f), s.DalekPosition + Vector3.up * 1.5f);
		Host.Run(0.6f);
		SpriteRenderer sprite = s.shield.transform.Find("ShieldSprite").GetComponent<SpriteRenderer>();
		SpriteRenderer recharge = s.shield.transform.Find("Recharge").GetComponent<SpriteRenderer>();
		Assert.Contains("shieldHit", AudioSource.played);
		Assert.Equal(Vector3.one, sprite.transform.localScale);
		Assert.Equal(0.75f, sprite.color.a);
		// Two shots from 8 away bring alpha below 0.5. The Recharge sprite appears only after a
		// further 0.5 s, then hides within 2.2 s with alpha back at 0.75.
		s.FireEnemyShot(new Vector3(8f, 1.5f, 0f), s.DalekPosition + Vector3.up * 1.5f);
		s.FireEnemyShot(new Vector3(8f, 1.5f, 0f), s.DalekPosition + Vector3.up * 1.5f);
		Host.Run(0.45f);
		Assert.True(sprite.color.a < 0.5f);
		Assert.False(recharge.enabled);
		Host.Run(0.5f);
		Assert.True(recharge.enabled);
		Host.Run(2.2f);
		Assert.False(recharge.enabled);
		Assert.Equal(0.75f, sprite.color.a);
	}
}
