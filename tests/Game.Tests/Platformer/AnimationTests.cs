/*
 * Each test builds its objects inside PlatformerScene.Build or Host.Build, steps frames, and reads
 * clip state through Playing. Rig and Spawner make the prefab and the placeholder that
 * SMAnimSpawner swaps out. The Dalek tests drive the arrow key and the death sequence and check
 * the clip switches, their speed and the stomp sounds. The helper tests cover one-shot setup such
 * as sorting layers, logged bounds and timed removal.
 */
using SmoothMoves;
using UnityEngine;
using Xunit;

// The SmoothMoves glue: the rig spawners, the animation controller playing the Dalek's states, the small
// animation and particle helpers.
public class AnimationTests : GameTest
{
	static bool Playing(BoneAnimation bones, string clip)
	{
		// Reads the clip's private "playing" field by reflection, so the check depends on that
		// field's name.
		return (bool)Get(bones[clip], "playing");
	}

	// A rig prefab: a BoneAnimation with its SkinnedMeshRenderer and the Dalek's clips.
	static GameObject Rig()
	{
		GameObject rig = GameObject.CreatePrefab("DalekRig");
		BoneAnimation bones = rig.AddComponent<BoneAnimation>();
		rig.AddComponent<SkinnedMeshRenderer>();
		// idle and walk loop, while Accelerate and Braking play once for 0.3 s.
		bones.AddClip("idle", 1f, true);
		bones.AddClip("walk", 1f, true);
		bones.AddClip("Accelerate", 0.3f, false);
		bones.AddClip("Braking", 0.3f, false);
		return rig;
	}

	// A placeholder sprite on the flip node that a spawner swaps for the rig.
	static SMAnimSpawner Spawner(PlatformerScene l, GameObject at, Material old = null, Material swap = null)
	{
		SpriteRenderer placeholder = at.AddComponent<SpriteRenderer>();
		placeholder.sortingLayerName = "Gameplay";
		// The placeholder's sorting layer and order are what the rig's SkinnedMeshRenderer is
		// expected to take over.
		placeholder.sortingOrder = 7;
		SMAnimSpawner spawner = at.AddComponent<SMAnimSpawner>();
		// The spawner's settings are private fields, so they are set by name through reflection.
		Set(spawner, "m_AnimPrefab", Rig());
		Set(spawner, "m_PlaceholderSprite", placeholder);
		Set(spawner, "m_AnimController", l.anim);
		Set(spawner, "m_OldMaterial", old);
		Set(spawner, "m_SwapMaterial", swap);
		return spawner;
	}

	[Fact]
	public void TheSpawnedRigPlaysIdleAccelerateMoveBrakeAndStunnedWithTheDalek()
	{
		Material old = new Material(Shader.Find("Diffuse")), swap = new Material(Shader.Find("Diffuse"));
		PlatformerScene s = PlatformerScene.Build(l =>
		{
			l.Ground(0f, 0f, 400f);
			Spawner(l, l.flipNode, old, swap);
			l.anim.leftFootStomp = PlatformerScene.Clip("stompLeft");
			l.anim.rightFootStomp = PlatformerScene.Clip("stompRight");
		});
		Host.Step();
		GameObject rig = PlatformerScene.Live("DalekRig")[0];
		BoneAnimation bones = rig.GetComponent<BoneAnimation>();
		// After one frame the swap is done: the rig hangs under the flip node, the spawner is
		// gone, the placeholder is hidden, and the material swap is registered.
		Assert.Same(s.flipNode.transform, rig.transform.parent);
		Assert.Null(s.flipNode.GetComponent<SMAnimSpawner>());
		Assert.False(s.flipNode.GetComponent<SpriteRenderer>().enabled);
		Assert.Equal("Gameplay", rig.GetComponent<SkinnedMeshRenderer>().sortingLayerName);
		Assert.Equal(7, rig.GetComponent<SkinnedMeshRenderer>().sortingOrder);
		Assert.Same(swap, bones.GetSwappedMaterial(old));
		Assert.True(Playing(bones, "idle"));
		Input.SetKey(KeyCode.RightArrow, true);
		// Holding right plays Accelerate first, then walk; the idle clip stops.
		Assert.True(Host.RunUntil(() => Playing(bones, "Accelerate"), 1f));
		Assert.False(Playing(bones, "idle"));
		Assert.True(Host.RunUntil(() => Playing(bones, "walk"), 1f));
		Host.Run(2f);
		// walk's speed follows the body: horizontal velocity / 8 to two decimals, e.g. a velocity
		// of 4 gives a speed of 0.5.
		Assert.Equal(s.body.velocity.x / 8f, bones["walk"].speed, 2);
		Assert.Contains("stompLeft", AudioSource.played);
		Assert.Contains("stompRight", AudioSource.played);
		Input.SetKey(KeyCode.RightArrow, false);
		Assert.True(Host.RunUntil(() => Playing(bones, "Braking"), 1f));
		Assert.True(Host.RunUntil(() => Playing(bones, "idle"), 1f));
		s.control.StartDeathSequence();
		// Checked without a frame step: the death sequence switches to Stunned at once.
		Assert.True(Playing(bones, "Stunned"));
		Assert.Empty(Host.Errors);
	}

	// A damaged Dalek idles and moves with its damaged clips.
	[Fact]
	public void ADamagedDalekIdlesAndMovesDamaged()
	{
		PlatformerScene s = PlatformerScene.Build(l =>
		{
			l.Ground(0f, 0f, 400f);
			l.Damaged();
		});
		BoneAnimation bones = s.flipNode.GetComponent<BoneAnimation>();
		Host.Step();
		Assert.True(Playing(bones, "Damaged_Idle"));
		Input.SetKey(KeyCode.RightArrow, true);
		Assert.True(Host.RunUntil(() => Playing(bones, "Damaged_Moving"), 1f));
		// A damaged Dalek goes straight to Damaged_Moving and never plays Accelerate.
		Assert.False(Playing(bones, "Accelerate"));
	}

	// A forced spawner makes the rig of an object not yet awake, once.
	[Fact]
	public void AForcedSpawnerMakesItsRigOnceEvenAsleep()
	{
		GameObject sleeping = null;
		PlatformerScene s = PlatformerScene.Build(l =>
		{
			sleeping = new GameObject("Sleeping");
			Spawner(l, sleeping);
			sleeping.SetActive(false);
			// The spawner's object is inactive, yet the rig is made during the first frame.
			// Activating the object later makes no second one, and the controller's
			// m_BoneAnimation points at the one made.
			new GameObject("Force").AddComponent<ForceAnimSpawner>().m_animToSwpan = new[] { sleeping.GetComponent<SMAnimSpawner>() };
		});
		Host.Step();
		Assert.Single(sleeping.GetComponentsInChildren<BoneAnimation>(true));
		sleeping.SetActive(true);
		Host.Step();
		Assert.Single(sleeping.GetComponentsInChildren<BoneAnimation>(true));
		Assert.Same(sleeping.GetComponentInChildren<BoneAnimation>(), Get(s.anim, "m_BoneAnimation"));
	}

	[Fact]
	public void ASetterPlaysItsClipAndTheDebuggerLogsTheMeshBounds()
	{
		BoneAnimation bones = null;
		Host.Build(() =>
		{
			GameObject go = new GameObject("Prop");
			bones = go.AddComponent<BoneAnimation>();
			Set(go.AddComponent<SMAnimSetter>(), "m_Anim", "sway");
			Mesh mesh = new Mesh();
			mesh.vertices = new[] { new Vector3(-1f, 0f, 3f), new Vector3(2f, 4f, -3f), new Vector3(0f, -2f, 0f) };
			go.AddComponent<SkinnedMeshRenderer>().sharedMesh = mesh;
			go.AddComponent<SMDebugger>();
		});
		Host.Step();
		Assert.True(Playing(bones, "sway"));
		bones.GetComponent<SMDebugger>().EditorPrintBounds();
		// Only x and y go into the line: x spans -1 to 2 and y spans -2 to 4 over the three
		// vertices, and z is not printed.
		Assert.Contains("Prop Bounds: (-1.0, -2.0) => (2.0, 4.0)", Host.Logs);
	}

	[Fact]
	public void ParticlesGoToTheBackgroundAndAreRemovedAfterFiveSeconds()
	{
		GameObject sparks = null;
		Host.Build(() =>
		{
			sparks = new GameObject("Sparks");
			sparks.AddComponent<ParticleSystem>();
			sparks.AddComponent<Renderer>();
			sparks.AddComponent<ParticleLayerSetter>();
			sparks.AddComponent<AutoDestroyParticle>();
		});
		Host.Step();
		Renderer renderer = sparks.GetComponent<ParticleSystem>().renderer;
		Assert.Equal("Background", renderer.sortingLayerName);
		Assert.Equal(-6, renderer.sortingOrder);
		// Removal falls between 4.9 and 5.1 s; sparks == null uses Unity's check for a destroyed
		// object.
		Host.Run(4.9f);
		Assert.False(sparks == null);
		Host.Run(0.2f);
		Assert.True(sparks == null);
	}
}
