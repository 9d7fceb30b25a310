/*
 * Drives the platformer through a simulated host to check death and respawn, the spawn-in pod,
 * hazard and fall deaths, collectible counting and the hand-over of artron to and from a puzzle
 * junction. Each test lays out a level in the lambda given to PlatformerScene.Build, placing
 * ground, enemies and volumes and filling private fields with Set. It then advances simulated time
 * with Host.Run, Host.Step or Host.RunUntil while holding keys through Input.SetKey. Results are
 * read back from the scene objects, static game state in GC_Data and TransitionController,
 * recorded audio and Android calls, and Host.Errors.
 */
using System.Collections.Generic;
using PRIROZA;
using UnityEngine;
using Xunit;

// Death and respawn, spawn-in, collectibles.
public class RespawnTests : GameTest
{
	[Fact]
	public void AnEnemyKillsTheDalekWhichComesBackAtTheCheckpointWithTheLevelReset()
	{
		// Assigned inside the build lambda so the test can reach the second enemy once the scene
		// exists.
		PlatformerScene.Rig stunned = null;
		// Not part of the level; it goes on the checkpoint's delete list so the respawn can be
		// seen deactivating it.
		GameObject key = new GameObject("Key");
		PlatformerScene s = PlatformerScene.Build(l =>
		{
			l.Ground(0f, 0f, 200f);
			// The checkpoint is at x -6 with facing -1 and section Section_B, so after the death
			// the Dalek is expected back at x -6 facing -1, and the failure event must carry that
			// section name.
			Set(l.Checkpoint(-6f, 0f, -1f, "Section_B"), "m_DeleteList", new[] { key });
			l.Enemy(4f, 0f);
			// This enemy at x 30 is put into its death sequence before the Dalek dies, so the
			// level reset has to bring it back alive with its collider enabled.
			stunned = l.Enemy(30f, 0f);
		}, -6f);
		SpriteRenderer fade = s.fade.GetComponent<SpriteRenderer>();
		// Lets the level settle before the far enemy is stunned.
		Host.Run(0.2f);
		stunned.brain.StartDeathSequence();
		Input.SetKey(KeyCode.RightArrow, true);
		// Holding right walks the Dalek into the enemy at x 4; RunUntil gives false if the Dalek
		// is not dying within 3 seconds, which fails the assert.
		Assert.True(Host.RunUntil(() => s.control.IsDying(), 3f));
		Input.SetKey(KeyCode.RightArrow, false);
		Assert.Single(PlatformerScene.Live("DalekDeathEffect"));
		// Full fade alpha is the hidden moment: the Dalek must still be at its death spot (x > 0)
		// then, and reach the checkpoint within the next 0.2 seconds.
		Assert.True(Host.RunUntil(() => fade.color.a == 1f, 2f));
		Assert.True(s.DalekPosition.x > 0f);
		Assert.True(Host.RunUntil(() => s.DalekPosition.x < 0f, 0.2f));
		Assert.Equal(-6f, s.DalekPosition.x, 2);
		Assert.Equal(-1f, s.Facing);
		Assert.False(key.activeSelf);
		Assert.False(stunned.brain.IsDying());
		Assert.True(stunned.go.GetComponent<Collider2D>().enabled);
		// The recorded Android failure call must name the checkpoint's section as the distance
		// completed.
		Assert.Contains(AndroidJavaObject.calls, c => c.Contains("failed") && c.Contains("\"game_distance_completed\":\"Section_B\""));
		// The fade sprite being switched off marks the end of the death, by which point the dying
		// state and the death effect are both gone.
		Assert.True(Host.RunUntil(() => !fade.enabled, 1f));
		Assert.False(s.control.IsDying());
		Assert.Empty(PlatformerScene.Live("DalekDeathEffect"));
		Assert.Empty(Host.Errors);
	}

	// A drop of more than 20 hitting the ground faster than 45 kills, unless the Dalek has upward thrust.
	[Theory]
	[InlineData(DalekControl.AirControlType.None, 60f, true)]
	[InlineData(DalekControl.AirControlType.AirCushion, 60f, true)]
	[InlineData(DalekControl.AirControlType.Jetpack, 60f, false)]
	[InlineData(DalekControl.AirControlType.None, 15f, false)]
	public void ALongFastFallKillsADalekWithoutThrust(DalekControl.AirControlType type, float height, bool dies)
	{
		// The Dalek starts at x 0 on a 20-wide ledge at the given height and runs off onto ground
		// at y 0; a height of 60 gives a drop above 20, a height of 15 does not, so only the 60
		// rows can kill.
		PlatformerScene s = PlatformerScene.Build(l =>
		{
			l.Ground(0f, height, 20f);
			l.Ground(100f, 0f, 200f);
			l.control.airControlType = type;
		}, 0f, height);
		Input.SetKey(KeyCode.RightArrow, true);
		Assert.True(Host.RunUntil(() => s.DalekPosition.y < 1f && s.control.isGrounded(), 6f));
		// One further step is taken after grounding is first seen, before the dying state is read.
		Host.Step();
		Assert.Equal(dies, s.control.IsDying());
	}

	[Fact]
	public void AHazardPlatformKillsAfterItsDelayAndCountsAFall()
	{
		PlatformCondition plate = null;
		PlatformerScene s = PlatformerScene.Build(l =>
		{
			l.Ground(0f, 0f, 200f);
			// An 8 by 2 plate at x 6 on the Dalek's path; the ResetPlayerPlatform on the same
			// object uses it as its only trigger with a 0.3 second delay.
			plate = l.Volume<PlatformCondition>(6f, 0f, 8f, 2f);
			ResetPlayerPlatform hazard = plate.gameObject.AddComponent<ResetPlayerPlatform>();
			hazard.actionDelay = 0.3f;
			hazard.triggers = new List<PlatformCondition> { plate };
		});
		Input.SetKey(KeyCode.RightArrow, true);
		Assert.True(Host.RunUntil(() => plate.IsTriggering(), 2f));
		Input.SetKey(KeyCode.RightArrow, false);
		// Standing on the plate is not fatal at once: 0.35 seconds later, past the 0.3 second
		// delay, the Dalek is dying and one fall to death has been counted.
		Assert.False(s.control.IsDying());
		Host.Run(0.35f);
		Assert.True(s.control.IsDying());
		Assert.Equal(1, GC_Data.GetFallToDeathCound());
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void AnEnemyShotKillsOnlyWhenNoShieldProtects(bool shielded)
	{
		PlatformerScene s = PlatformerScene.Build(l =>
		{
			l.Ground(0f, 0f, 200f);
			// The shield's active state is the only difference between the two cases.
			l.shield.gameObject.SetActive(shielded);
		});
		Host.Run(0.6f);
		// After 0.6 seconds of settling, a shot is fired from (8, 1.5) at a point 1.5 above the
		// Dalek.
		s.FireEnemyShot(new Vector3(8f, 1.5f, 0f), s.DalekPosition + Vector3.up * 1.5f);
		Host.Run(0.6f);
		Assert.Equal(!shielded, s.control.IsDying());
		// The shot-by-enemy counter and the dalekShot sound change only when the shot lands
		// unshielded.
		Assert.Equal(shielded ? 0 : 1, PlatformerScene.Counter("m_shotByEnemy"));
		Assert.Equal(!shielded, AudioSource.played.Contains("dalekShot"));
	}

	[Fact]
	public void TheSpawnerBringsTheDalekInAndSetsTheFirstCheckpoint()
	{
		PlayerSpawner spawner = null;
		SpriteRenderer pod = null;
		GameObject open = null;
		PlatformerScene s = PlatformerScene.Build(l =>
		{
			l.Ground(0f, 0f, 200f);
			// The spawner at x -10 is given the Dalek, the pod graphic, its open state, the camera
			// and a total time of 1 second; although 30 is passed to Build, the Dalek is found at
			// the spawner's x half a second in.
			spawner = new GameObject("SpawnPoint").AddComponent<PlayerSpawner>();
			spawner.transform.position = new Vector3(-10f, 0.1f, 0f);
			pod = PlatformerScene.Child(spawner.gameObject, "Pod", Vector3.zero).AddComponent<SpriteRenderer>();
			open = PlatformerScene.Child(spawner.gameObject, "Open", Vector3.zero);
			Set(spawner, "m_Dalek", l.control);
			Set(spawner, "m_Graphic", pod);
			Set(spawner, "m_OpenGraphic", open);
			Set(spawner, "m_GameCamera", l.camera.gameObject);
			Set(spawner, "m_TotalTime", 1f);
		}, 30f);
		// Halfway through the 1 second spawn the Dalek is held at the pod with its controls and
		// flip node off, and the pod is part faded.
		Host.Run(0.5f);
		Assert.Equal(-10f, s.DalekPosition.x, 1);
		Assert.False(s.control.enabled);
		Assert.False(s.flipNode.activeSelf);
		Assert.InRange(pod.color.a, 0.1f, 0.9f);
		// By 1.25 seconds the pod has opened, control is back and the Dalek leaves to the right at
		// 6 units a second.
		Host.Run(0.75f);
		Assert.True(open.activeSelf);
		Assert.True(s.control.enabled);
		Assert.True(s.flipNode.activeSelf);
		Assert.Equal(6f, s.body.velocity.x, 1);
		// The spawner then switches itself off, the Dalek stops between x -4 and 0 and a start
		// event has been sent.
		Assert.True(Host.RunUntil(() => !spawner.gameObject.activeSelf, 4f));
		Assert.InRange(s.DalekPosition.x, -4f, 0f);
		Assert.Contains(AndroidJavaObject.calls, c => c.Contains("started"));
		// Dying now brings the Dalek back to x -10, so the spawner's own place serves as the first
		// checkpoint.
		s.control.StartDeathSequence();
		Host.Run(2f);
		Assert.Equal(-10f, s.DalekPosition.x, 1);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void CollectiblesAddToTheCounterOnceEach()
	{
		Dalek_CollectibleCounter counter = null;
		Collectible first = null, hidden = null;
		PlatformerScene.Build(l =>
		{
			l.Ground(0f, 0f, 200f);
			counter = new GameObject("Counter").AddComponent<Dalek_CollectibleCounter>();
			// Collectibles at x 5 and 8 lie on the path; the one at x 12 is marked postJunction
			// and is expected inactive, so only two are picked up.
			first = l.Collectible(5f, 0f);
			l.Collectible(8f, 1f);
			hidden = l.Collectible(12f, 1f);
			hidden.postJunction = true;
		});
		Input.SetKey(KeyCode.RightArrow, true);
		Host.Run(1.2f);
		Assert.Equal(2, counter.collected);
		// totalArtron is 3, one for each collectible placed, while collected counts only the two
		// picked up.
		Assert.Equal(3, counter.totalArtron);
		Assert.False(hidden.gameObject.activeSelf);
		// A picked-up collectible plays its animator and is destroyed within the next second;
		// Unity's overloaded == makes the destroyed reference compare equal to null.
		Assert.True(first.GetComponent<Animator>().enabled);
		Assert.Equal(2, AudioSource.played.FindAll(n => n == "collect").Count);
		Host.Run(1f);
		Assert.True(first == null);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ADyingDalekCollectsNothing()
	{
		Dalek_CollectibleCounter counter = null;
		Collectible artron = null;
		PlatformerScene s = PlatformerScene.Build(l =>
		{
			l.Ground(0f, 0f, 200f);
			counter = new GameObject("Counter").AddComponent<Dalek_CollectibleCounter>();
			artron = l.Collectible(0f, 1f);
			// Inactive at build time, the collectible at the Dalek's x 0 is only switched on after
			// the death sequence has started, so it overlaps a Dalek that is already dying.
			artron.gameObject.SetActive(false);
		});
		Host.Run(0.2f);
		s.control.StartDeathSequence();
		artron.gameObject.SetActive(true);
		Host.Run(0.2f);
		Assert.Equal(0, counter.collected);
		// It stays uncollected, its collider still enabled.
		Assert.True(artron.collider2D.enabled);
	}

	[Fact]
	public void EnteringAJunctionHandsTheArtronCountToTheTransition()
	{
		Dalek_CollectibleCounter counter = null;
		PlatformerScene.Build(l =>
		{
			l.Ground(0f, 0f, 200f);
			counter = new GameObject("Counter").AddComponent<Dalek_CollectibleCounter>();
			l.Collectible(3f, 0f);
			// A junction volume at x 8 past a collectible at x 3; holding right for 1.2 seconds
			// reaches both.
			Set(l.Volume<PuzzleJunction>(8f, 0f), "m_Dalek", l.control);
		});
		PlatformerScene.Hold(KeyCode.RightArrow, 1.2f);
		Assert.Equal(1, counter.collected);
		// The static TransitionController field carries the count out of the platformer.
		Assert.Equal(1, TransitionController.artronCollectedInPlatformer);
	}

	// Back from the junction (ReturnToPlatform sets the flags): the Dalek starts at the junction with its count.
	[Fact]
	public void BackFromItsJunctionTheLevelRestoresTheCountAndPlace()
	{
		// These statics are set before Build so the level finds them when it starts.
		TransitionController.completedJunction = true;
		TransitionController.completedJunctionName = "Junction2";
		TransitionController.artronCollectedInPlatformer = 4;
		Dalek_CollectibleCounter counter = null;
		Collectible before = null;
		PuzzleJunction junction = null;
		PlatformerScene s = PlatformerScene.Build(l =>
		{
			l.Ground(0f, 0f, 200f);
			counter = new GameObject("Counter").AddComponent<Dalek_CollectibleCounter>();
			before = l.Collectible(20f, 0f);
			before.preJunction = true;
			junction = l.Volume<PuzzleJunction>(40f, 0f);
			Set(junction, "m_Dalek", l.control);
			Set(junction, "m_DisableList", new GameObject[0]);
			Set(junction, "m_EnableList", new GameObject[0]);
		});
		Host.Run(0.1f);
		Assert.Equal(4, counter.collected);
		// On return the preJunction collectible is hidden, the count of 4 is restored, the Dalek
		// stands at the junction's x 40 inside it, and completedJunction has been cleared.
		Assert.False(before.gameObject.activeSelf);
		Assert.Equal(40f, s.DalekPosition.x, 1);
		Assert.True(junction.IsTriggering());
		Assert.False(TransitionController.completedJunction);
	}

	[Fact]
	public void ARelicRisesAboveTheCameraPulsesAndFadesAway()
	{
		RelicCollectEffect relic = null;
		GameObject item = null, stand = null;
		PlatformerScene s = PlatformerScene.Build(l =>
		{
			l.Ground(0f, 0f, 200f);
			// The relic effect at x 5 owns a hidden Relic sprite and a Stand; walking into it
			// shows the one, hides the other and plays the relic clip.
			relic = l.Volume<RelicCollectEffect>(5f, 0f);
			item = PlatformerScene.Child(relic.gameObject, "Relic", Vector3.zero);
			item.SetActive(false);
			stand = PlatformerScene.Child(relic.gameObject, "Stand", Vector3.zero);
			Set(relic, "m_CollectObject", item.AddComponent<SpriteRenderer>());
			Set(relic, "m_HideObject", stand);
			relic.collectionSound = PlatformerScene.Clip("relic");
		});
		PlatformerScene.Hold(KeyCode.RightArrow, 0.6f);
		Assert.True(item.activeSelf);
		Assert.False(stand.activeSelf);
		Assert.Contains("relic", AudioSource.played);
		Host.Run(1.5f);
		// After 1.5 seconds the relic sits 5 above the camera's y.
		Assert.Equal(s.camera.transform.position.y + 5f, item.transform.position.y, 2);
		Assert.True(Host.RunUntil(() => item == null, 6f));
		// No stray unnamed objects are left once the relic has been destroyed.
		Assert.Empty(PlatformerScene.Live("New Game Object"));
	}
}
