/*
 * Plays through three scripted level endings, the power core explosion in Platformer12, the
 * Platformer8 end sequence and the Platformer11 drive, checking the effects they switch on, the
 * camera, saved scores and stars, analytics calls and the next scene requested. Level registers
 * the level as scene 0 under its real name and a Cutscene scene as 1, then loads scene 0 so Build
 * runs inside the host. PowerCore and FinishLine build the shared props, and Vec compares vectors
 * within a distance for one assert.
 */
using System.Collections.Generic;
using PRIROZA;
using UnityEngine;
using Xunit;

// Scripted sequences: the final level's power core explosion, the level 8 end and the level 11 drive.
public class SequenceTests : GameTest
{
	// Loads the level as a scene of that name (so the level's name is known), with "Cutscene" to go on to.
	static PlatformerScene Level(string name, System.Action<PlatformerScene> level, float dalekX = 0f)
	{
		PlatformerScene s = null;
		// s is assigned inside the factory the host runs for scene 0, and is returned after
		// LoadScene(0).
		Host.RegisterScene(0, name, () => s = PlatformerScene.Build(level, dalekX));
		Host.RegisterScene(1, "Cutscene", () => { });
		Host.LoadScene(0);
		return s;
	}

	/// <summary>
	/// Holds what PowerCore builds so the tests can assert on it after the build lambda has run.
	/// </summary>
	sealed class Core
	{
		public StarbanePowerCore core;
		public GameObject relic, arcs, pieces;
		public TweenAlpha overlay;
		public SpriteRenderer rays, halo;
	}

	// The power core at x 20, its relic's spot at (25, 0); three artron pieces on the way, the Dalek picks up
	// the first `collected`.
	static Core PowerCore(PlatformerScene l, int collected)
	{
		Core c = new Core();
		new GameObject("Counter").AddComponent<Dalek_CollectibleCounter>();
		// Pieces with i below collected go at x 5, 6 and 7 on the Dalek's path, the rest at x -50,
		// -51 and -52 out of its way; with collected 2, the pieces at 5 and 6 are picked up and
		// the one at -52 is not.
		for (int i = 0; i < 3; i++) l.Collectible(i < collected ? 5f + i : -50f - i, 0f);
		l.Follow();
		CameraShakeControl shake = l.camera.gameObject.AddComponent<CameraShakeControl>();
		// The shake component is handed to the core disabled.
		shake.enabled = false;
		c.core = l.Volume<StarbanePowerCore>(20f, 0f, 4f);
		c.relic = new GameObject("Relic");
		c.relic.transform.position = new Vector3(25f, 0f, 0f);
		c.relic.SetActive(false);
		c.arcs = new GameObject("Arcs");
		c.arcs.SetActive(false);
		c.pieces = new GameObject("Pieces");
		// Four inactive, zero-gravity pieces under an inactive container whose explosion length is
		// 2 seconds.
		c.pieces.AddComponent<StarbaneExplosionObjectsContainer>().m_explosionLength = 2f;
		for (int i = 0; i < 4; i++)
		{
			GameObject piece = PlatformerScene.Child(c.pieces, "Piece", Vector3.zero);
			piece.AddComponent<Rigidbody2D>().gravityScale = 0f;
			piece.AddComponent<StarbaneObjectForExplosion>();
			piece.SetActive(false);
		}
		c.pieces.SetActive(false);
		c.overlay = new GameObject("White").AddComponent<TweenAlpha>();
		c.overlay.enabled = false;
		c.rays = new GameObject("Rays").AddComponent<SpriteRenderer>();
		c.halo = new GameObject("Halo").AddComponent<SpriteRenderer>();
		// m_relic and m_electricArcs are public fields; the remaining references are private and
		// filled through Set.
		c.core.m_relic = c.relic;
		c.core.m_electricArcs = c.arcs;
		c.core.explosionSound = PlatformerScene.Clip("explosion");
		Set(c.core, "m_Dalek", l.control);
		Set(c.core, "m_cameraShakeControl", shake);
		Set(c.core, "m_explosionContainer", c.pieces);
		Set(c.core, "m_whiteOverlay", c.overlay);
		Set(c.core, "m_bottomRays", c.rays);
		Set(c.core, "m_topRays", new GameObject("TopRays").AddComponent<SpriteRenderer>());
		Set(c.core, "m_backHalo", c.halo);
		return c;
	}

	[Fact]
	public void ThePowerCoreExplodesThenTheStarsAndBestScoreAreSavedAndTheLastCutsceneLoads()
	{
		Core c = null;
		PlatformerScene s = Level("Platformer12", l => { l.Ground(0f, 0f, 200f); c = PowerCore(l, 2); });
		Input.SetKey(KeyCode.RightArrow, true);
		// Walking right reaches the core at x 20; the relic then shows 5 right of and 6 below the
		// Dalek, with controls disabled and the explosion clip played.
		Assert.True(Host.RunUntil(() => c.relic.activeSelf, 5f));
		Input.SetKey(KeyCode.RightArrow, false);
		Assert.Equal(s.DalekPosition + new Vector3(5f, -6f, 0f), c.relic.transform.position);
		Assert.True(s.control.CheckControlsDisabled());
		Assert.Contains("explosion", AudioSource.played);
		// After 2.9 seconds the pieces are still hidden; they appear within 3 seconds more, by
		// which time the relic has reached its spot at (25, 0) within 0.1.
		Host.Run(2.9f);
		Assert.False(c.pieces.activeSelf);
		Assert.True(Host.RunUntil(() => c.pieces.activeSelf, 3f));
		Assert.Equal(new Vector3(25f, 0f, 0f), c.relic.transform.position, new Vec(0.1f));
		Assert.True(c.arcs.activeSelf && c.overlay.enabled);
		// Music is at 0.15 during the explosion and back to 0.3 once the cutscene is requested.
		Assert.Equal(0.15f, AudioManager.MusicVolume);
		Host.Run(1f);
		Assert.Equal(1f, c.rays.color.a);
		Assert.NotEqual(0f, s.camera.transform.eulerAngles.z);
		Assert.Equal(2, PlatformerScene.Live("Piece").Length - 1);
		Assert.InRange(System.Math.Abs(c.pieces.transform.GetChild(0).GetComponent<Rigidbody2D>().angularVelocity), 100f, 300f);
		Assert.Empty(Host.LevelRequests);
		// Within 10 seconds one load is requested: the Cutscene scene with cutscene name 4, a best
		// score of 2 for the two pieces collected, and a completed event rated 2 stars.
		Assert.True(Host.RunUntil(() => Host.LevelRequests.Count > 0, 10f));
		Assert.Equal("Cutscene", Host.LevelRequests[0]);
		Assert.Equal("4", CutsceneController.cutsceneNameToPlay);
		Assert.Equal(2f, GC_Data.GetBestScoreForLevel("Platformer12"));
		Assert.Equal("Platformer12", GAPI_Center.data.previousScene);
		Assert.Contains(AndroidJavaObject.calls, x => x.Contains("completed") && x.Contains("2_stars"));
		Assert.Equal(0.3f, AudioManager.MusicVolume);
		Assert.Empty(Host.Errors);
	}

	// Stars: all artron 3, two thirds 2, a third 1; a better earlier score stays.
	[Theory]
	[InlineData(0, 0f, 0f, "1_star")]
	[InlineData(1, 0f, 1f, "1_star")]
	[InlineData(3, 0f, 3f, "3_stars")]
	[InlineData(1, 3f, 3f, "1_star")]
	public void TheFinalLevelsStarsComeFromTheArtronCollected(int collected, float before, float best, string rating)
	{
		// The earlier best score is set after the build but before walking; the rating follows
		// this run's pieces while the best score keeps the higher value, as the last row shows
		// with 1 collected, 3 kept and a 1 star rating.
		Level("Platformer12", l => { l.Ground(0f, 0f, 200f); PowerCore(l, collected); });
		GC_Data.SetBestScoreForLevel("Platformer12", before);
		Input.SetKey(KeyCode.RightArrow, true);
		Assert.True(Host.RunUntil(() => Host.LevelRequests.Count > 0, 20f));
		Assert.Equal(best, GC_Data.GetBestScoreForLevel("Platformer12"));
		Assert.Contains(AndroidJavaObject.calls, x => x.Contains("completed") && x.Contains(rating));
	}

	// A finish line the Dalek is in when it appears (the end TARDIS), or drives into.
	static GameObject FinishLine(string name, float x, float width)
	{
		// Makes a named box at x of the given width and adds a FinishLineController to it.
		GameObject go = PlatformerScene.Box(name, 0, x, 6f, width, 6f, true);
		go.AddComponent<FinishLineController>();
		return go;
	}

	[Fact]
	public void TheLevel8EndSpinsTheDalekMovesTheCameraSwapsTheTardisAndFinishes()
	{
		Platformer8EndSequence end = null;
		GameObject frozenEffect = null, finish = null;
		SpriteRenderer frozen = null, finishSprite = null;
		int shown = 0;
		PlatformerScene s = Level("Platformer8", l =>
		{
			l.Ground(0f, 0f, 200f);
			new GameObject("Counter").AddComponent<Dalek_CollectibleCounter>();
			l.Collectible(5f, 0f);
			// The plate at x 12, 4 by 1, is the end sequence's condition; the finish TARDIS at the
			// same x is expected hidden after the first step.
			PlatformCondition plate = l.Volume<PlatformCondition>(12f, 0f, 4f, 1f);
			end = new GameObject("End").AddComponent<Platformer8EndSequence>();
			frozenEffect = new GameObject("FrozenEffect");
			frozen = new GameObject("FrozenTardis").AddComponent<SpriteRenderer>();
			finish = FinishLine("FinishTardis", 12f, 12f);
			finishSprite = PlatformerScene.Child(finish, "Sprite", Vector3.zero).AddComponent<SpriteRenderer>();
			Set(end, "m_Dalek", l.control);
			Set(end, "m_Camera", l.Follow());
			Set(end, "m_Condition", plate);
			Set(end, "m_FrozenEffect", frozenEffect);
			Set(end, "m_FrozenTardis", frozen);
			Set(end, "m_FinishTardis", finish);
			// The camera is to move from (12, 5) to (20, 8) and end at zoom 8; Get returns the
			// transforms so their positions can be set.
			Set(end, "m_CameraStartPos", new GameObject("From").transform);
			Set(end, "m_CameraEndPos", new GameObject("To").transform);
			((Transform)Get(end, "m_CameraStartPos")).position = new Vector3(12f, 5f, 0f);
			((Transform)Get(end, "m_CameraEndPos")).position = new Vector3(20f, 8f, 0f);
			Set(end, "m_CameraEndZoom", 8f);
		});
		// Counts level complete screen messages; exactly one is expected.
		Messenger.AddListener(UIMessages.UI_SHOW_LEVELCOMPLETESCREEN, () => shown++);
		Host.Step();
		Assert.False(finish.activeSelf);
		Input.SetKey(KeyCode.RightArrow, true);
		// Stepping on the plate slows time to 0.5, stops control, sets gravity to 0.5, disables
		// the hinge and, a step later, spins the Dalek at 90 degrees a second.
		Assert.True(Host.RunUntil(() => Time.timeScale == 0.5f, 3f));
		Input.SetKey(KeyCode.RightArrow, false);
		Assert.False(s.control.enabled);
		Assert.Equal(0.5f, s.body.gravityScale);
		Assert.False(s.dalek.GetComponent<HingeJoint2D>().enabled);
		Host.Step();
		Assert.Equal(90f, s.body.angularVelocity);
		Host.Run(0.6f);
		Assert.False(frozenEffect.activeSelf);
		Assert.InRange(frozen.color.a, 0f, 0.99f);
		Assert.False(end.IsTriggering());
		// IsTriggering turns true once the camera sits at (20, 8, -10) at zoom 8 and the frozen
		// TARDIS has faded to alpha 0.
		Assert.True(Host.RunUntil(() => end.IsTriggering(), 4f));
		Assert.Equal(new Vector3(20f, 8f, -10f), s.camera.transform.position);
		Assert.Equal(8f, s.camera.orthographicSize);
		Assert.Equal(0f, frozen.color.a);
		// The finish TARDIS then fades in, and the level completes with a best score of 3 for its
		// one collectible and progress set to 9.
		Assert.True(Host.RunUntil(() => finish.activeSelf, 2f));
		Host.Step();
		Assert.InRange(finishSprite.color.a, 0.01f, 0.99f);
		Assert.True(Host.RunUntil(() => finishSprite.color.a == 1f, 1f));
		Assert.Equal(1, shown);
		Assert.Equal(3f, GC_Data.GetBestScoreForLevel("Platformer8"));
		Assert.Equal(9, GC_Data.GetCurrentLevelProgress());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheLevel11DriveMovesTheDalekAndCutsBetweenCamerasToTheFinish()
	{
		GameObject first = null, second = null;
		Platformer11Cutscene drive = null;
		PlatformerScene s = Level("Platformer11", l =>
		{
			l.Ground(0f, 0f, 200f);
			new GameObject("Counter").AddComponent<Dalek_CollectibleCounter>();
			drive = l.Volume<Platformer11Cutscene>(12f, 0f, 4f);
			first = new GameObject("CameraA");
			second = new GameObject("CameraB");
			first.SetActive(false);
			second.SetActive(false);
			// The Dalek moves at 8 units a second for 1 second from 0.5 seconds and for 2 seconds
			// from 2 seconds; camera A runs from 0 to 2 seconds and camera B from 2 to 4.
			drive.movements = new[]
			{
				new Platformer11Cutscene.DalekMovement { startTime = 0.5f, velocity = 8f, duration = 1f },
				new Platformer11Cutscene.DalekMovement { startTime = 2f, velocity = 8f, duration = 2f }
			};
			drive.cameras = new[]
			{
				new Platformer11Cutscene.CameraAngles { cameraObject = first, startTime = 0f, duration = 2f },
				new Platformer11Cutscene.CameraAngles { cameraObject = second, startTime = 2f, duration = 2f }
			};
			Set(drive, "m_Dalek", l.control);
			FinishLine("Finish", 36f, 8f);
		}, 11f);
		Host.Run(0.3f);
		Assert.True(s.control.CheckControlsDisabled());
		Assert.True(first.activeSelf);
		Assert.Equal(0f, s.body.velocity.x);
		// At 0.8 seconds the first movement is running, at 1.8 seconds it has ended, and at 2.3
		// seconds camera B has replaced A.
		Host.Run(0.5f);
		Assert.Equal(8f, s.body.velocity.x);
		Host.Run(1f);
		Assert.Equal(0f, s.body.velocity.x);
		Host.Run(0.5f);
		Assert.True(second.activeSelf && !first.activeSelf);
		// The second movement carries the Dalek to the finish at x 36, which saves a best score of
		// 3; a second later both cameras are off and the Dalek stands still between x 32 and 40.
		Assert.True(Host.RunUntil(() => GC_Data.GetBestScoreForLevel("Platformer11") == 3f, 2.5f));
		Host.Run(1f);
		Assert.False(first.activeSelf || second.activeSelf);
		Assert.Equal(0f, s.body.velocity.x);
		Assert.InRange(s.DalekPosition.x, 32f, 40f);
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// Treats vectors as equal when they are within tolerance distance; GetHashCode returns 0 for
	/// every vector, so any two vectors counted equal also share a hash.
	/// </summary>
	sealed class Vec : IEqualityComparer<Vector3>
	{
		readonly float tolerance;
		public Vec(float tolerance) { this.tolerance = tolerance; }
		public bool Equals(Vector3 a, Vector3 b) { return (a - b).magnitude <= tolerance; }
		public int GetHashCode(Vector3 v) { return 0; }
	}
}
