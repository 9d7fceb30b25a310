using System;
using System.Collections.Generic;
using UnityEngine;
using static GameTest;

namespace Menus;

// Builds what the menu, audio and end-of-level scripts look up: objects with their components, the offline
// GAPI_Center with a saved game, the loading screen, star rows, the hologram panel, the player body and the
// scenes they load.
public static class Menu
{
	static int sceneCount;

	static Menu()
	{
		Host.OnReset += () => sceneCount = 0;
	}

	public static AudioClip Clip(string name, float length = 1f)
	{
		return new AudioClip(name, length);
	}

	public static GameObject Obj(string name, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		return go;
	}

	public static T Add<T>(string name, Transform parent = null) where T : Component
	{
		return Obj(name, parent).AddComponent<T>();
	}

	public static UILabel Label(string name, Transform parent, string text = "")
	{
		UILabel label = Add<UILabel>(name, parent);
		label.text = text;
		return label;
	}

	// The saved game ("key:value,...") as PlayerPrefs hold it, then the offline GAPI object that restores it
	// (PlatformerScene.Gapi). It outlives scene loads, as GAPI_Init keeps it.
	public static void Gapi(string saved = null)
	{
		if (saved != null) PlayerPrefs.SetString("dataDictionary", saved);
		Host.Build(() => UnityEngine.Object.DontDestroyOnLoad(PlatformerScene.Gapi().gameObject));
	}

	public static Dictionary<string, int> Saved()
	{
		Dictionary<string, int> d = new Dictionary<string, int>();
		foreach (string pair in PlayerPrefs.GetString("dataDictionary").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
		{
			string[] kv = pair.Split(':');
			d[kv[0]] = int.Parse(kv[1]);
		}
		return d;
	}

	// Registers scenes by name (empty unless a builder is given), numbered in order.
	public static void Scene(string name, System.Action build = null)
	{
		Host.RegisterScene(++sceneCount, name, build ?? ((System.Action)(() => { })));
	}

	public static void Scenes(params string[] names)
	{
		foreach (string name in names) Scene(name);
	}

	// A loading screen: the progress label and the clipped bar inside a 400 wide widget.
	public static UIPreloaderScreen LoadingScreen(Transform parent = null, bool active = false)
	{
		UIPreloaderScreen screen = Add<UIPreloaderScreen>("LoadingScreen", parent);
		screen.progressLabel = Label("Progress", screen.transform);
		UIWidget bar = Add<UIWidget>("Bar", screen.transform);
		bar.width = 400;
		screen.clipView = Add<UI_PreloaderClipView>("Clip", bar.transform);
		screen.clipView.gameObject.AddComponent<UIPanel>().baseClipRegion = new Vector4(0, 0, 400, 40);
		screen.gameObject.SetActive(active);
		return screen;
	}

	// The ExitJunction scene: its loading screen loads ExitJunction.levelToLoad.
	public static void ExitJunctionScene()
	{
		Scene("ExitJunction", () => LoadingScreen(null, true).gameObject.AddComponent<ExitJunction>());
	}

	public static float ClipWidth(UIPreloaderScreen screen)
	{
		return screen.clipView.GetComponent<UIPanel>().baseClipRegion.z;
	}

	// Three stars, each a 100 wide clip panel with the tweens UI_Star restarts.
	public static UIStarContainer Stars(Transform parent)
	{
		UIStarContainer stars = Add<UIStarContainer>("Stars", parent);
		stars.m_stars = new UI_Star[3];
		for (int i = 0; i < 3; i++)
		{
			UI_Star star = Add<UI_Star>("Star" + i, stars.transform);
			star.m_panel = star.gameObject.AddComponent<UIPanel>();
			star.m_panel.baseClipRegion = new Vector4(0, 0, 100, 100);
			star.m_animationSpeed = 400;
			star.gameObject.AddComponent<TweenScale>().enabled = false;
			star.gameObject.AddComponent<TweenRotation>().enabled = false;
			star.fillSound = Clip("fill", 0.1f);
			star.spinSound = Clip("spin", 0.1f);
			stars.m_stars[i] = star;
		}
		return stars;
	}

	// How much of each star is filled, to a tenth (an empty star keeps a 1 unit clip).
	public static float[] Fill(UIStarContainer stars)
	{
		float[] fill = new float[stars.m_stars.Length];
		for (int i = 0; i < fill.Length; i++) fill[i] = (float)Math.Round(stars.m_stars[i].m_panel.baseClipRegion.z / 100f, 1);
		return fill;
	}

	// A clipped scroll view (width x 400) that centres on its pages, with a grid to lay them out.
	public static UIPanel ScrollView(string name, float width)
	{
		UIPanel panel = Add<UIPanel>(name);
		panel.clipping = UIDrawCall.Clipping.SoftClip;
		panel.baseClipRegion = new Vector4(0, 0, width, 400);
		panel.gameObject.AddComponent<UIScrollView>();
		panel.gameObject.AddComponent<UICenterOnChild>();
		Add<UIGrid>("Grid", panel.transform);
		return panel;
	}

	// A page arrow of the scroll view (its level or achievement list is set by the caller).
	public static UIScrollViewButton Arrow(string name, UIScrollViewButton.UIScrollViewButtonDirection direction, UIPanel view)
	{
		UIScrollViewButton arrow = Add<UIScrollViewButton>(name);
		arrow.gameObject.AddComponent<UIButton>();
		arrow.gameObject.AddComponent<UISprite>();
		arrow.direction = direction;
		arrow.centerOnChild = view.GetComponent<UICenterOnChild>();
		return arrow;
	}

	// The hologram panel: a widget faded in and out by its TweenAlpha (0.3 s), with the head and message.
	public static UITardisHologramController Hologram()
	{
		UITardisHologramController hologram = Add<UITardisHologramController>("Hologram");
		hologram.gameObject.AddComponent<UIWidget>().alpha = 0;
		TweenAlpha fade = hologram.gameObject.AddComponent<TweenAlpha>();
		fade.from = 0;
		fade.duration = 0.3f;
		fade.enabled = false;
		hologram.headSprite = Add<UISprite>("Head", hologram.transform);
		hologram.messageLabel = Label("Message", hologram.transform);
		hologram.tardisAppearsForDoctorChat = Clip("tardis", 0.5f);
		return hologram;
	}

	// The player's body as triggers see it: a weightless box tagged PlayerBody, moving at the given velocity.
	public static Rigidbody2D PlayerBody(Vector2 position, Vector2 velocity)
	{
		GameObject go = Obj("PlayerBody");
		go.tag = "PlayerBody";
		go.transform.position = position;
		go.AddComponent<BoxCollider2D>();
		Rigidbody2D body = go.AddComponent<Rigidbody2D>();
		body.gravityScale = 0;
		body.velocity = velocity;
		return body;
	}

	// A Dalek's shield with the sprites, curves and collider its states use; it starts hidden (protecting).
	public static DalekShield Shield(Transform dalek)
	{
		DalekShield shield = Add<DalekShield>("Shield", dalek);
		GameObject sprite = Obj("ShieldSprite", shield.transform);
		Set(shield, "m_SpriteObject", sprite);
		Set(shield, "m_SpriteRenderer", sprite.AddComponent<SpriteRenderer>());
		Set(shield, "m_RechargeSprite", Add<SpriteRenderer>("Recharge", shield.transform));
		Set(shield, "m_ShowCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)));
		Set(shield, "m_HideCurve", new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0)));
		shield.gameObject.AddComponent<CircleCollider2D>();
		return shield;
	}

	public static T Trigger<T>(string name, Vector2 position, Vector2 size) where T : Component
	{
		GameObject go = Obj(name);
		go.transform.position = position;
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.isTrigger = true;
		box.size = size;
		return go.AddComponent<T>();
	}

	public static AudioSource Channel(string name)
	{
		return GameObject.Find(name).GetComponent<AudioSource>();
	}
}

// The menu tests' base: after each test the screen size, frame time and frame rate some tests change are put
// back.
public abstract class MenuTest : GameTest, IDisposable
{
	public void Dispose()
	{
		Screen.width = 1024;
		Screen.height = 768;
		Host.frameDeltaTime = 1f / 60f;
		Application.targetFrameRate = -1;
	}

	protected static List<string> Played
	{
		get { return AudioSource.played; }
	}
}
