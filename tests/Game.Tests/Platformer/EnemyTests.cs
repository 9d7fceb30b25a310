/*
 * Builds enemies with PlatformerScene helpers and checks what they do over simulated time. The
 * helpers set up patrols, chase-and-shoot, patrol-and-shoot, the awareness variants and trigger
 * volumes. Checks cover x position, facing sign, awareness targets, live projectiles, played
 * sounds and component states. Most waits use Host.RunUntil with a time limit and assert its
 * result, so a behaviour that never happens within the limit fails the test.
 */
using UnityEngine;
using Xunit;

// Enemy AI: EnemyBrain with its behaviours and awareness variants, the spawner, stunner and lose-target areas.
public class EnemyTests : GameTest
{
	/// <summary>
	/// Reads x from the enemy's go transform, which is the object the patrols move.
	/// </summary>
	static float X(PlatformerScene.Rig enemy)
	{
		return enemy.go.transform.position.x;
	}

	[Fact]
	public void AnEnemyPatrolsThenNoticesChasesAndShootsTheDalek()
	{
		PlatformerScene.Rig enemy = null;
		EnemyAwarenessCollider eyes = null;
		PlatformerScene s = PlatformerScene.Build(l =>
		{
			l.Ground(0f, 0f, 400f);
			enemy = l.Enemy(20f, 0f);
			// With a patrol between 15 and 25, the first wait sees the enemy reach the left end
			// and the second the right end, where it faces +1.
			l.Patrol(enemy, 15f, 25f);
			l.ChaseAndShoot(enemy, 7f);
			eyes = l.AwarenessBox(enemy, 20f);
		});
		Assert.True(Host.RunUntil(() => X(enemy) < 15.2f, 2f));
		Assert.True(Host.RunUntil(() => X(enemy) > 24.8f, 3f));
		Assert.Equal(1f, enemy.anim.GetFacingSign());
		// The Dalek drives right toward the enemy until the awareness box reports a target, which
		// must be the Dalek's body; a warning sound plays.
		Input.SetKey(KeyCode.RightArrow, true);
		Assert.True(Host.RunUntil(() => eyes.GetTarget() != null, 5f));
		Input.SetKey(KeyCode.RightArrow, false);
		Assert.Same(s.dalekBody, eyes.GetTarget());
		Assert.Contains("warning", AudioSource.played);
		// Once it notices the Dalek, the enemy moves more than 1 to the left of that spot before
		// its first projectile appears. It turns to face -1, and its shot lands on the shield
		// rather than killing the Dalek.
		float noticedAt = X(enemy);
		Assert.True(Host.RunUntil(() => PlatformerScene.Live("EnemyProjectile").Length > 0, 3f));
		Assert.True(X(enemy) < noticedAt - 1f);
		Assert.False(s.control.IsDying());
		Assert.Equal(-1f, enemy.anim.GetFacingSign());
		Assert.True(Host.RunUntil(() => AudioSource.played.Contains("shieldHit"), 1f));
		Assert.Empty(Host.Errors);
	}

	// A shooting patrol turns its arm bone toward the Dalek and fires from its fire bone.
	[Fact]
	public void AShootingPatrolLosesTheDalekInALoseTargetArea()
	{
		PlatformerScene.Rig enemy = null;
		EnemyAwarenessCollider eyes = null;
		PlatformerScene s = PlatformerScene.Build(l =>
		{
			l.Ground(0f, 0f, 400f);
			enemy = l.Enemy(8f, 0f);
			// The fire bone is set to Muzzle, a child at (1, 2) under the flip node. The first
			// projectile's height is checked in a band from 4.5 to 5.5, and the Arm bone must have
			// turned away from zero.
			Set(l.PatrolAndShoot(enemy, 10f, 8f, 12f), "m_FireBone", "Muzzle");
			PlatformerScene.Child(enemy.anim.GetFlipNode(), "Muzzle", new Vector3(1f, 2f, 0f));
			eyes = l.AwarenessBox(enemy, 30f);
			// A LoseTargetArea sits at -5. Driving left clears the target while the Dalek is still
			// right of -5, and the target stays cleared a second later.
			l.Volume<LoseTargetArea>(-5f, 0f);
		});
		Assert.True(Host.RunUntil(() => PlatformerScene.Live("EnemyProjectile").Length > 0, 2f));
		Assert.InRange(PlatformerScene.Live("EnemyProjectile")[0].transform.position.y, 4.5f, 5.5f);
		Assert.NotEqual(0f, enemy.anim.GetFlipNode().transform.Find("Arm").eulerAngles.z);
		Assert.True(Host.RunUntil(() => X(enemy) > 11.8f, 3f));
		Assert.Same(s.dalekBody, eyes.GetTarget());
		Input.SetKey(KeyCode.LeftArrow, true);
		Assert.True(Host.RunUntil(() => eyes.GetTarget() == null, 2f));
		Input.SetKey(KeyCode.LeftArrow, false);
		Assert.True(s.DalekPosition.x > -5f);
		Host.Run(1f);
		Assert.Null(eyes.GetTarget());
	}

	[Fact]
	public void TimedAwarenessTurnsItsTargetOnAndOff()
	{
		EnemyAwarenessFixedTimed eyes = null;
		PlatformerScene.Build(l =>
		{
			l.Ground(0f, 0f, 200f);
			eyes = l.Awareness<EnemyAwarenessFixedTimed>(l.Enemy(20f, 0f));
			Set(eyes, "m_FixedTarget", l.dalek);
			Set(eyes, "m_OffTime", 0.5f);
			Set(eyes, "m_OnTime", 0.5f);
		});
		// With 0.5 s off and 0.5 s on, sampling at 0.25, 0.75 and 1.25 s falls mid-phase each
		// time, starting in the off phase.
		Host.Run(0.25f);
		Assert.Null(eyes.GetTarget());
		Host.Run(0.5f);
		Assert.NotNull(eyes.GetTarget());
		Host.Run(0.5f);
		Assert.Null(eyes.GetTarget());
	}

	// The Dalek stands inside the awareness box from the start and then walks into the condition's plate.
	[Theory]
	[InlineData(typeof(EnemyAwarenessFixedConditional), false)]
	[InlineData(typeof(EnemyAwarenessFixedConditional), true)]
	[InlineData(typeof(EnemyAwarenessTriggerFixedTarget), false)]
	public void ConditionalAwarenessFollowsItsPlatformCondition(System.Type kind, bool inverted)
	{
		EnemyAwareness eyes = null;
		PlatformerScene s = PlatformerScene.Build(l =>
		{
			l.Ground(0f, 0f, 200f);
			PlatformerScene.Rig enemy = l.Enemy(20f, 0f);
			GameObject area = PlatformerScene.Box("Awareness", 0, 20f, 8f, 60f, 8f, true);
			eyes = (EnemyAwareness)area.AddComponent(kind);
			Set(enemy.brain, "m_Awareness", eyes);
			Set(eyes, "m_FixedTarget", l.dalek);
			// The condition is a PlatformCondition volume at 6. Without inversion there is no
			// target at the start, and the target becomes the Dalek once it drives onto the plate;
			// inverted swaps the two.
			Set(eyes, "m_Condition", l.Volume<PlatformCondition>(6f, 0f, 6f));
			if (inverted) Set(eyes, "m_InvertTrigger", true);
		});
		Host.Run(0.2f);
		Assert.Equal(inverted ? s.dalek : null, eyes.GetTarget());
		PlatformerScene.Hold(KeyCode.RightArrow, 1f);
		Assert.Equal(inverted ? null : s.dalek, eyes.GetTarget());
	}

	[Fact]
	public void TheSpawnerKeepsOneLiveSpawnUpToItsMaximumAndStartsOverOnReset()
	{
		EnemySpawner spawner = null;
		PlatformerScene.Build(l =>
		{
			l.Ground(0f, 0f, 400f);
			PlatformerScene.Rig prefab = l.Enemy(0f, 0f, true);
			spawner = l.Volume<EnemySpawner>(20f, 0f, 50f, 6f);
			Set(spawner, "m_EnemyPrefab", prefab.root);
			Set(spawner, "m_MaxSpawnEver", 2);
			Set(spawner, "m_MaxSimultaneousSpawn", 3);
		});
		// Nothing spawns in the first 0.9 s; by 1.1 s one spawn is live at the spawner's x of 20.
		Host.Run(0.9f);
		Assert.Empty(PlatformerScene.Live("EnemyRoot"));
		Host.Run(0.2f);
		GameObject first = PlatformerScene.Live("EnemyRoot")[0];
		Assert.Equal(20f, first.transform.position.x, 1);
		// Although m_MaxSimultaneousSpawn is 3, only one spawn is live for three seconds. The
		// count rises to 2 between 1.9 and 2.1 s after the first starts its death sequence.
		Host.Run(3f);
		Assert.Single(PlatformerScene.Live("EnemyRoot"));
		first.GetComponentInChildren<EnemyBrain>().StartDeathSequence();
		Host.Run(1.9f);
		Assert.Single(PlatformerScene.Live("EnemyRoot"));
		Host.Run(0.2f);
		Assert.Equal(2, PlatformerScene.Live("EnemyRoot").Length);
		// With m_MaxSpawnEver at 2 and both spawns dying, four seconds later the count is still 2.
		// After RESET and four more seconds none are found.
		foreach (GameObject spawn in PlatformerScene.Live("EnemyRoot")) spawn.GetComponentInChildren<EnemyBrain>().StartDeathSequence();
		Host.Run(4f);
		Assert.Equal(2, PlatformerScene.Live("EnemyRoot").Length);
		Messenger.Broadcast("RESET");
		Host.Run(4f);
		Assert.Empty(PlatformerScene.Live("EnemyRoot"));
	}

	[Fact]
	public void AnEnemyWalkingIntoAStunnerStopsItsPatrolBehaviour()
	{
		PlatformerScene.Rig enemy = null;
		PlatformerScene.Build(l =>
		{
			l.Ground(0f, 0f, 200f);
			enemy = l.Enemy(20f, 0f);
			l.Patrol(enemy, 30f);
			// A stunner at 26 lies on the way to the patrol point at 30. The patrol is still
			// enabled at 0.5 s, then is disabled within 3 s with the enemy between 24 and 28.
			l.Volume<EnemyStunner>(26f, 0f);
		});
		EnemyPassivePatrol patrol = enemy.go.GetComponent<EnemyPassivePatrol>();
		Host.Run(0.5f);
		Assert.True(patrol.enabled);
		Assert.True(Host.RunUntil(() => !patrol.enabled, 3f));
		Assert.InRange(X(enemy), 24f, 28f);
	}

	[Fact]
	public void AnEnemyOffTheGroundFallsAndIsPassiveAgainOnLanding()
	{
		PlatformerScene.Rig enemy = null;
		PlatformerScene.Build(l =>
		{
			// The enemy starts on a short piece at height 10 and patrols toward 40, so it walks
			// off the edge. m_FallAnimation names the clip the test adds to the bone animation.
			l.Ground(20f, 10f, 6f);
			l.Ground(0f, 0f, 200f);
			enemy = l.Enemy(20f, 10f);
			l.Patrol(enemy, 40f);
			Set(enemy.brain, "m_FallAnimation", "fall");
			enemy.brain.fallingSounds = new AudioClip[] { PlatformerScene.Clip("scream") };
		});
		SmoothMoves.BoneAnimation bones = enemy.anim.GetFlipNode().GetComponent<SmoothMoves.BoneAnimation>();
		bones.AddClip("fall", 1f, true);
		// Past 24 the fall clip's time advances and the scream plays. After landing at ground
		// level the clip time is back to 0, and the patrol carries the enemy on past 30.
		Assert.True(Host.RunUntil(() => X(enemy) > 24f, 3f));
		Assert.True(Host.RunUntil(() => bones["fall"].time > 0f, 1f));
		Host.Run(0.6f);
		Assert.Contains("scream", AudioSource.played);
		Assert.True(Host.RunUntil(() => enemy.go.transform.position.y < 0.1f, 3f));
		Host.Run(0.3f);
		Assert.Equal(0f, bones["fall"].time);
		Assert.True(X(enemy) > 30f);
	}
}
