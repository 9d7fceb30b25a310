using System;
using System.Collections.Generic;
using PRIROZA;
using SmoothMoves;
using UnityEngine;
using static GameTest;

// The platformer scene in code, with only what the scripts look up by name, tag, layer and inspector field.
// - Build(l => ...) runs inside Host.Build (Awake after the builder): main camera (tag MainCamera, FullScreenFade
//   child), GAPI_Center with offline achievements and data (its EvreNex there but switched off: nobody signs in),
//   the Dalek (l.control, l.shooting, l.shield, l.anim, l.body, l.cushion; "Dalek" tagged Player on layer Player
//   under "DalekRoot", a "Body" child tagged PlayerBody, a "Gun" bone under the flip node), then the builder's level.
// - Level pieces: Ground(x, top, width), Box(...) on any layer, Volume<T>(x, bottom, w, h) (a trigger with T),
//   Checkpoint, Collectible, TouchControls (buttons for UICamera.Press), Enemy(x, y[, prefab]) returning a Rig to
//   give AwarenessBox / Awareness<T> and Patrol / ChaseAndShoot / PatrolAndShoot. Follow() makes the camera
//   follow the Dalek.
// - Hold(key, s) feeds a key for s seconds; FireEnemyShot(from, to); Live("Name") lists live objects by name
//   prefix; Clip(name) names a sound, so AudioSource.played shows it; Counter("m_...") reads an achievement
//   counter. Inspector fields are set with GameTest.Set and read with GameTest.Get.
// - Sizes: the Dalek is 2 wide and 3.2 high, pivot at its feet, mass 100 at gravity scale 2; enemies are 2 x 3.
public sealed class PlatformerScene
{
	public Camera camera;
	public FullScreenFade fade;
	public GameObject dalekRoot, dalek, dalekBody, flipNode;
	public DalekControl control;
	public DalekShooting shooting;
	public DalekShield shield;
	public SMAnimController anim;
	public Rigidbody2D body;
	public ParticleSystem cushion;
	public GameObject playerShot, enemyShot;
	public MobileControls touch;
	public GameObject fireButton, hoverButton, leftButton, rightButton;

	public const int GroundLayer = 8, ObjectsLayer = 9, EnemyLayer = 10, PlayerLayer = 11;

	public static PlatformerScene Build(Action<PlatformerScene> level = null, float dalekX = 0f, float dalekY = 0f)
	{
		PlatformerScene s = new PlatformerScene();
		Host.Build(() =>
		{
			s.MakeCamera();
			Gapi();
			s.playerShot = Shot("PlayerProjectile");
			s.enemyShot = Shot("EnemyProjectile");
			s.MakeDalek(dalekX, dalekY);
			if (level != null) level(s);
		});
		return s;
	}

	// The online service object, offline: its EvreNex is there but switched off.
	public static GAPI_Center Gapi()
	{
		GameObject gapi = new GameObject("GAPI");
		gapi.AddComponent<GAPI.EvreNex>().enabled = false;
		return gapi.AddComponent<GAPI_Center>();
	}

	// ---- the level ----

	public static GameObject Box(string name, int layer, float x, float top, float width, float height = 2f, bool trigger = false)
	{
		GameObject go = new GameObject(name);
		go.layer = layer;
		go.transform.position = new Vector3(x, top - height / 2f, 0f);
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(width, height);
		box.isTrigger = trigger;
		return go;
	}

	public GameObject Ground(float x, float top, float width, float height = 2f)
	{
		return Box("Ground", GroundLayer, x, top, width, height);
	}

	// A trigger volume standing on y (bottom) with the given component.
	public T Volume<T>(float x, float y, float width = 2f, float height = 6f) where T : Component
	{
		return Box(typeof(T).Name, 0, x, y + height, width, height, true).AddComponent<T>();
	}

	public CheckpointController Checkpoint(float x, float y, float facing = 1f, string section = null)
	{
		CheckpointController c = Volume<CheckpointController>(x, y);
		Set(c, "m_FacingDirection", facing);
		if (section != null) c.transform.SetParent(new GameObject(section).transform, true);
		return c;
	}

	// An artron collectible (1 x 1 trigger, Animator off until collected) standing on y.
	public Collectible Collectible(float x, float y)
	{
		Collectible c = Volume<Collectible>(x, y, 1f, 1f);
		c.gameObject.AddComponent<Animator>().enabled = false;
		c.collectSound = Clip("collect");
		return c;
	}

	// The on-screen controls: fire and hover (m_ButtonList 0 and 1), left and right, each passing NGUI's OnPress
	// to the MobileControls method the scene wires, so UICamera.Press(s.leftButton, true) holds left.
	public MobileControls TouchControls()
	{
		touch = new GameObject("MobileControls").AddComponent<MobileControls>();
		fireButton = Button("Fire");
		hoverButton = Button("Hover");
		leftButton = Button("Left");
		rightButton = Button("Right");
		Set(touch, "m_ButtonList", new UISprite[] { fireButton.GetComponent<UISprite>(), hoverButton.GetComponent<UISprite>() });
		return touch;
	}

	GameObject Button(string name)
	{
		GameObject go = Child(touch.gameObject, name, Vector3.zero);
		go.AddComponent<UISprite>();
		go.AddComponent<UIButton>();
		PressRelay relay = go.AddComponent<PressRelay>();
		relay.target = touch;
		relay.message = name;
		return go;
	}

	public class PressRelay : MonoBehaviour
	{
		public MobileControls target;
		public string message;

		void OnPress(bool pressed)
		{
			target.SendMessage("Set" + message + (pressed ? "Down" : "Up"));
		}
	}

	// The main camera follows the Dalek (PlatformerCamera, zoom 10 to 20).
	public PlatformerCamera Follow()
	{
		return Set(camera.gameObject.AddComponent<PlatformerCamera>(), "m_Target", control);
	}

	// ---- enemies ----

	public sealed class Rig
	{
		public GameObject root, go;
		public EnemyBrain brain;
		public SMAnimController anim;
		public Rigidbody2D body;
		public EnemyCollisionWithProjectiles hits;

		public T Add<T>() where T : Component
		{
			return go.AddComponent<T>();
		}
	}

	// An enemy standing at (x, y): a root holding the body (tag Enemy, layer Enemy, solid box 2 x 3, brain,
	// animation with a flip node facing -1, stun handler). Made as a prefab when asked.
	public Rig Enemy(float x, float y, bool prefab = false)
	{
		Rig r = new Rig();
		r.root = prefab ? GameObject.CreatePrefab("EnemyRoot") : new GameObject("EnemyRoot");
		r.root.transform.position = new Vector3(x, y, 0f);
		r.go = Child(r.root, "Enemy", Vector3.zero);
		r.go.tag = "Enemy";
		r.go.layer = EnemyLayer;
		r.body = r.go.AddComponent<Rigidbody2D>();
		r.body.fixedAngle = true;
		BoxCollider2D box = r.go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(2f, 3f);
		box.center = new Vector2(0f, 1.55f);
		box.sharedMaterial = new PhysicsMaterial2D { friction = 0f };
		r.anim = Animated(r.go, -1f);
		r.brain = r.go.AddComponent<EnemyBrain>();
		Set(r.brain, "m_DeathAnimation", "stunned");
		Set(r.brain, "m_DeathEffect", Effect("EnemyDeathEffect"));
		r.hits = r.go.AddComponent<EnemyCollisionWithProjectiles>();
		r.hits.objectToDestroy = r.root;
		r.hits.exclaimPainSounds = new AudioClip[] { Clip("enemyPain") };
		r.hits.gotShotShound = Clip("enemyShot");
		return r;
	}

	// Awareness by a trigger box around the enemy (not tagged Enemy, on Default so shots pass it).
	public EnemyAwarenessCollider AwarenessBox(Rig r, float width, float height = 8f)
	{
		GameObject go = Child(r.go, "Awareness", Vector3.zero);
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.isTrigger = true;
		box.size = new Vector2(width, height);
		EnemyAwarenessCollider a = go.AddComponent<EnemyAwarenessCollider>();
		a.warningSounds = new AudioClip[] { Clip("warning") };
		a.tauntSounds = new AudioClip[0];
		Set(r.brain, "m_Awareness", a);
		return a;
	}

	public T Awareness<T>(Rig r) where T : EnemyAwareness
	{
		T a = r.Add<T>();
		Set(r.brain, "m_Awareness", a);
		return a;
	}

	public EnemyPassivePatrol Patrol(Rig r, params float[] nodeXs)
	{
		EnemyPassivePatrol p = r.Add<EnemyPassivePatrol>();
		Set(p, "m_NodeList", Nodes(r, nodeXs, t => new EnemyPassivePatrol.PatrolNode { m_Node = t, m_StopTime = 0.2f }));
		return p;
	}

	public EnemyActiveChaseAndShoot ChaseAndShoot(Rig r, float fireDistance = 8f)
	{
		EnemyActiveChaseAndShoot c = r.Add<EnemyActiveChaseAndShoot>();
		Shooter(c, fireDistance);
		return c;
	}

	public EnemyActivePatrolAndShoot PatrolAndShoot(Rig r, float fireDistance, params float[] nodeXs)
	{
		EnemyActivePatrolAndShoot p = r.Add<EnemyActivePatrolAndShoot>();
		Shooter(p, fireDistance);
		Set(p, "m_NodeList", Nodes(r, nodeXs, t => new EnemyActivePatrolAndShoot.PatrolNode { m_Node = t, m_StopTime = 0.2f }));
		return p;
	}

	void Shooter(EnemyActiveBehavior b, float fireDistance)
	{
		Set(b, "m_ProjectilePrefab", enemyShot);
		Set(b, "m_MuzzleFlashPrefab", Flash());
		Set(b, "m_FireDistance", fireDistance);
		Set(b, "m_ProjectileSpeed", 0.25f);
		Set(b, "m_FireInitialDelayTime", 0.2f);
		Set(b, "m_FireDelayTime", 0.5f);
		Set(b, "m_FireAnim", "fire");
		Set(b, "m_ArmBone", "Arm");
		Set(b, "firingSound", Clip("enemyFire"));
	}

	// Patrol points at the enemy's height.
	static T[] Nodes<T>(Rig r, float[] xs, Func<Transform, T> node)
	{
		return Array.ConvertAll(xs, x =>
		{
			GameObject go = new GameObject("Node");
			go.transform.position = new Vector3(x, r.root.transform.position.y, 0f);
			return node(go.transform);
		});
	}

	// ---- the Dalek ----

	void MakeCamera()
	{
		GameObject go = new GameObject("Main Camera");
		go.tag = "MainCamera";
		go.transform.position = new Vector3(0f, 0f, -10f);
		camera = go.AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = 10f;
		GameObject fadeGo = Child(go, "Fade", new Vector3(0f, 0f, 1f));
		fadeGo.AddComponent<SpriteRenderer>().sprite = new Sprite("fade", 64f, 64f);
		fade = fadeGo.AddComponent<FullScreenFade>();
	}

	void MakeDalek(float x, float y)
	{
		dalekRoot = new GameObject("DalekRoot");
		dalek = Child(dalekRoot, "Dalek", new Vector3(x, y, 0f));
		dalek.tag = "Player";
		dalek.layer = PlayerLayer;
		body = dalek.AddComponent<Rigidbody2D>();
		body.mass = 100f;
		body.gravityScale = 2f;
		body.fixedAngle = true;
		BoxCollider2D box = dalek.AddComponent<BoxCollider2D>();
		box.size = new Vector2(2f, 3.2f);
		box.center = new Vector2(0f, 1.5f);
		anim = Animated(dalek, 1f);
		flipNode = anim.GetFlipNode();
		BoneAnimation bones = flipNode.GetComponent<BoneAnimation>();
		bones.AddClip("Accelerate", 0.3f, false);
		bones.AddClip("Braking", 0.3f, false);
		bones.AddClip("Fire_Mix", 0.2f, false, 1);
		Child(flipNode, "Gun", new Vector3(1f, 2f, 0f));
		dalek.AddComponent<HingeJoint2D>();
		dalek.AddComponent<DalekCheckpointController>();
		DalekCollisionsWithEnemies hurt = dalek.AddComponent<DalekCollisionsWithEnemies>();
		hurt.exclaimPainSounds = new AudioClip[] { Clip("dalekPain") };
		hurt.dalekShotSound = Clip("dalekShot");

		dalekBody = Child(dalek, "Body", Vector3.zero);
		dalekBody.tag = "PlayerBody";
		BoxCollider2D bodyBox = dalekBody.AddComponent<BoxCollider2D>();
		bodyBox.isTrigger = true;
		bodyBox.size = new Vector2(2f, 3f);
		bodyBox.center = new Vector2(0f, 1.5f);
		Child(dalek, "Head", new Vector3(0f, 3.2f, 0f)).AddComponent<DalekHeadCollider>();

		GameObject jet = Child(dalek, "Jetpack", new Vector3(0f, -0.5f, 0f));
		PolygonCollider2D jetCollider = jet.AddComponent<PolygonCollider2D>();
		jetCollider.isTrigger = true;
		cushion = jet.AddComponent<ParticleSystem>();
		cushion.playOnAwake = false;

		control = dalek.AddComponent<DalekControl>();
		control.engineList = new DalekControl.DalekEngine[]
		{
			new DalekControl.DalekEngine { moveForce = 3000f, maxSpeed = 8f, maxSlopeSpeed = 4f },
			new DalekControl.DalekEngine { moveForce = 6000f, maxSpeed = 14f, maxSlopeSpeed = 8f }
		};
		control.m_jetpackCollider = jetCollider;
		// Weight 1962: a flap lifts (full thrust) and sinks (three quarters) about its band, the cushion only
		// slows a fall, the jetpack climbs.
		control.flapForce = 2400f;
		control.airCushionForce = 1500f;
		control.jetpackForce = 4000f;
		control.jetpackTimeFactor = new AnimationCurve(new Keyframe(0f, 0.6f), new Keyframe(1f, 1f));
		control.cushionParticles = new List<ParticleSystem> { cushion };
		control.inputPhysicsMaterial = new PhysicsMaterial2D { friction = 0f };
		control.noInputPhysicsMaterial = new PhysicsMaterial2D { friction = 1f };
		control.idleSounds = new AudioClip[] { Clip("idle") };
		control.softLandingSound = Clip("softLanding");
		control.heavyLandingSound = Clip("heavyLanding");
		control.stopSound = Clip("stop");
		control.deathEffectPrefab = Effect("DalekDeathEffect");

		GameObject shieldGo = Child(dalek, "Shield", new Vector3(0f, 1.5f, 0f));
		shieldGo.layer = PlayerLayer;
		shieldGo.AddComponent<CircleCollider2D>().radius = 2f;
		shieldGo.GetComponent<CircleCollider2D>().isTrigger = true;
		GameObject sprite = Child(shieldGo, "ShieldSprite", Vector3.zero);
		GameObject recharge = Child(shieldGo, "Recharge", Vector3.zero);
		shield = shieldGo.AddComponent<DalekShield>();
		Set(shield, "m_ShowCurve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f)));
		Set(shield, "m_HideCurve", new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.5f, 0f)));
		Set(shield, "m_SpriteObject", sprite);
		Set(shield, "m_SpriteRenderer", sprite.AddComponent<SpriteRenderer>());
		Set(shield, "m_RechargeSprite", recharge.AddComponent<SpriteRenderer>());
		shield.shieldDown = Clip("shieldDown");
		shield.hitShieldShound = Clip("shieldHit");
		control.m_ShieldObject = shieldGo;

		shooting = Child(dalek, "Shooting", Vector3.zero).AddComponent<DalekShooting>();
		Set(shooting, "m_Body", body);
		Set(shooting, "m_ShootBoneOffset", new Vector3(0.5f, 0f, 0f));
		Set(shooting, "m_MuzzleFlashPrefab", Flash());
		DalekShooting.ShootConfig[] configs = new DalekShooting.ShootConfig[4];
		for (int i = 0; i < configs.Length; i++)
		{
			configs[i] = new DalekShooting.ShootConfig { m_SpawnPrefab = playerShot, m_Cooldown = 0.5f, m_ProjectileSpeed = 0.5f, shootSound = Clip("shoot" + i) };
		}
		Set(shooting, "m_ShootConfigList", configs);
	}

	// What a damaged Dalek needs (bubbles at two points, damage sounds); call before setting isDamaged.
	public void Damaged()
	{
		control.isDamaged = true;
		GameObject bubbles = GameObject.CreatePrefab("Bubbles");
		bubbles.AddComponent<ParticleSystem>();
		bubbles.AddComponent<SpriteRenderer>();
		control.damagedEffectPrefab = bubbles;
		control.damagedEffectPosition = new Transform[] { Child(dalek, "Bubble0", Vector3.up).transform, Child(dalek, "Bubble1", Vector3.up * 2f).transform };
		control.damagedSounds = new AudioClip[] { Clip("damaged") };
	}

	// An enemy shot from one point to another, set up as the enemies fire it.
	public ProjectileController FireEnemyShot(Vector3 from, Vector3 to)
	{
		ProjectileController shot = ((GameObject)UnityEngine.Object.Instantiate(enemyShot, from, Quaternion.identity)).GetComponent<ProjectileController>();
		shot.Setup((to - from).normalized, 0.25f, 20f, 0);
		return shot;
	}

	// A SmoothMoves rig: a FlipNode child with the BoneAnimation, driven by an SMAnimController.
	static SMAnimController Animated(GameObject go, float facing)
	{
		GameObject flip = Child(go, "FlipNode", Vector3.zero);
		flip.transform.localScale = new Vector3(facing, 1f, 1f);
		BoneAnimation bones = flip.AddComponent<BoneAnimation>();
		bones.AddClip("idle", 1f, true);
		bones.AddClip("walk", 1f, true);
		bones.AddClip("fire", 0.2f, false);
		SMAnimController a = go.AddComponent<SMAnimController>();
		Set(a, "m_FlipNode", flip);
		Set(a, "m_BoneAnimation", bones);
		return a;
	}

	// ---- prefabs ----

	static GameObject Shot(string tag)
	{
		GameObject shot = GameObject.CreatePrefab(tag);
		shot.tag = tag;
		Child(shot, "Sprite", Vector3.zero).AddComponent<SpriteRenderer>();
		ProjectileController p = shot.AddComponent<ProjectileController>();
		p.length = 0.5f;
		p.backlength = 0.5f;
		p.sparkles = Effect("Sparkles");
		return shot;
	}

	static GameObject Flash()
	{
		GameObject flash = GameObject.CreatePrefab("MuzzleFlash");
		Child(flash, "Sprite", Vector3.zero).AddComponent<SpriteRenderer>();
		flash.AddComponent<MuzzleFlash>();
		return flash;
	}

	// A particle effect that removes itself the way the death effects do.
	static GameObject Effect(string name)
	{
		GameObject effect = GameObject.CreatePrefab(name);
		effect.AddComponent<ParticleSystem>();
		effect.AddComponent<DeathEffect>();
		return effect;
	}

	// ---- small tools ----

	public static GameObject Child(GameObject parent, string name, Vector3 localPosition)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		go.transform.localPosition = localPosition;
		return go;
	}

	public static AudioClip Clip(string name)
	{
		return new AudioClip(name, 0.5f);
	}

	public static void Hold(KeyCode key, float seconds)
	{
		Input.SetKey(key, true);
		Host.Run(seconds);
		Input.SetKey(key, false);
	}

	public static int Counter(string field)
	{
		return (int)Get(GAPI_Center.achievements, field);
	}

	public Vector3 DalekPosition
	{
		get { return dalek.transform.position; }
	}

	public float Facing
	{
		get { return anim.GetFacingSign(); }
	}

	public static GameObject[] Live(string nameStart)
	{
		List<GameObject> found = new List<GameObject>();
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
		{
			if (t.name.StartsWith(nameStart)) found.Add(t.gameObject);
		}
		return found.ToArray();
	}
}
