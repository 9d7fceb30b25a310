/*
 * Checks the platformer camera and scenery: the landing shake, look-ahead following, fixed and
 * zoom-only camera zones, parallax layer placement, the vignette, tint volumes, fixed-angle areas
 * and simple bob and spin animations. Tests build a level with PlatformerScene.Build or
 * Host.Build, attach components and fill their private fields with Set, then move the Dalek or the
 * camera directly and advance time. Zone and Layer are local builders shared by several tests.
 */
using UnityEngine;
using Xunit;

// Camera and scenery.
public class SceneryTests : GameTest
{
	/// <summary>
	/// Adds a 20-wide FixedCameraTrigger at x with the given zoom; with a shot position it also
	/// gets a camera position object there, and with null it is zoom-only.
	/// </summary>
	static FixedCameraTrigger Zone(PlatformerScene l, float x, float zoom, Vector3? shot)
	{
		FixedCameraTrigger zone = l.Volume<FixedCameraTrigger>(x, 0f, 20f);
		zone.zoomLevel = zoom;
		if (shot.HasValue)
		{
			zone.cameraPosition = new GameObject("Shot");
			zone.cameraPosition.transform.position = shot.Value;
		}
		return zone;
	}

	[Fact]
	public void TheCameraShakesOnLandingLooksAheadAndHoldsInAFixedZone()
	{
		PlatformerScene s = PlatformerScene.Build(l =>
		{
			l.Ground(0f, 0f, 400f);
			l.Follow();
			// A shake decay of 0.05 is used, and the tilt is expected to be gone after the 1
			// second waited below.
			l.camera.gameObject.AddComponent<CameraShakeControl>().shakeDecay = 0.05f;
			Zone(l, 80f, 15f, new Vector3(90f, 10f, 0f));
		}, 0f, 20f);
		Transform cam = s.camera.transform;
		Assert.True(Host.RunUntil(() => s.control.isGrounded(), 3f));
		Host.Step();
		Assert.NotEqual(0f, cam.eulerAngles.z);
		Host.Run(1f);
		Assert.Equal(0f, cam.eulerAngles.z);
		Input.SetKey(KeyCode.RightArrow, true);
		Host.Run(3f);
		// Moving right, the camera leads the Dalek by 2.5 to 3.5 units.
		Assert.InRange(cam.position.x - s.DalekPosition.x, 2.5f, 3.5f);
		// Past x 72 the Dalek has entered the zone placed at x 80.
		Assert.True(Host.RunUntil(() => s.DalekPosition.x > 72f, 8f));
		Input.SetKey(KeyCode.RightArrow, false);
		Host.Run(1.2f);
		// The camera holds at the shot's x and y with z -10, at the zone's zoom of 15.
		Assert.Equal(new Vector3(90f, 10f, -10f), cam.position);
		Assert.Equal(15f, s.camera.orthographicSize);
		// Moving the Dalek back to x 40, outside the zone, returns the camera to following at y
		// 4.1 with a zoom above 16.
		s.dalek.transform.position = new Vector3(40f, 0f, 0f);
		Host.Run(1.2f);
		Assert.InRange(cam.position.x - s.DalekPosition.x, 0f, 4f);
		Assert.Equal(4.1f, cam.position.y, 1);
		Assert.True(s.camera.orthographicSize > 16f);
		Assert.Empty(Host.Errors);
	}

	// A zone gives the camera back when switched off with the Dalek inside, not after the Dalek left it.
	[Fact]
	public void OnlyTheZoneTheDalekIsInGivesTheCameraBackWhenSwitchedOff()
	{
		FixedCameraTrigger first = null, second = null;
		PlatformerScene s = PlatformerScene.Build(l =>
		{
			l.Ground(0f, 0f, 400f);
			l.Follow();
			// Two zones at x 20 and x 40, each holding the camera at y 5 on its own x.
			first = Zone(l, 20f, 12f, new Vector3(20f, 5f, 0f));
			second = Zone(l, 40f, 12f, new Vector3(40f, 5f, 0f));
		}, 20f);
		Transform cam = s.camera.transform;
		Host.Run(1.2f);
		Assert.Equal(new Vector3(20f, 5f, -10f), cam.position);
		s.dalek.transform.position = new Vector3(40f, 0f, 0f);
		Host.Run(1.2f);
		// Switching off the first zone once the Dalek has moved into the second leaves the camera
		// on the second's shot.
		first.gameObject.SetActive(false);
		Host.Run(0.5f);
		Assert.Equal(new Vector3(40f, 5f, -10f), cam.position);
		// Switching off the zone the Dalek is in returns the camera to following at y 4.1.
		second.gameObject.SetActive(false);
		Host.Run(1.2f);
		Assert.Equal(new Vector3(40f, 4.1f, -10f), cam.position);
	}

	// A zoom-only zone keeps following; a zoom wider than the camera's widest widens the rect sections use.
	[Theory]
	[InlineData(15f, 40f)]
	[InlineData(30f, 60f)]
	public void AZoomZoneKeepsFollowingAtItsZoom(float zoom, float rectHeight)
	{
		PlatformerCamera follow = null;
		PlatformerScene s = PlatformerScene.Build(l =>
		{
			l.Ground(0f, 0f, 400f);
			follow = l.Follow();
			// Zoom-only zone at x 20: the camera uses the zone's size but still tracks the Dalek's
			// x exactly, as the move to x 25 shows.
			Zone(l, 20f, zoom, null);
		}, 20f);
		Host.Run(1.2f);
		Assert.Equal(zoom, s.camera.orthographicSize);
		s.dalek.transform.position = new Vector3(25f, 0f, 0f);
		Host.Run(0.1f);
		Assert.Equal(25f, s.camera.transform.position.x);
		// GetMaxRect is 40 high for zoom 15 and 60 high for zoom 30, twice the zoom; so 30 is
		// wider than the camera's widest view and 15 is not.
		Assert.Equal(rectHeight, follow.GetMaxRect().height);
	}

	// A background layer crosses less than the stage: the camera at either end of the stage shows the layer's
	// matching end; a top foreground layer shorter than the widest view is grown downwards.
	[Fact]
	public void ParallaxLayersFollowTheCameraAcrossTheStage()
	{
		GameLayer back = null, top = null;
		PlatformerScene s = PlatformerScene.Build(l =>
		{
			l.Ground(100f, 0f, 400f);
			PlatformerCamera follow = l.Follow();
			// The stage layer is 200 wide centred at x 100; Back is 100 wide, so it crosses less
			// ground than the stage.
			GameLayer stage = Layer("Stage", GameLayer.LayerType.Background, 200f, 40f, 100f);
			back = Layer("Back", GameLayer.LayerType.Background, 100f, 60f, 0f);
			top = Layer("Top", GameLayer.LayerType.ForegroundTop, 100f, 30f, 0f);
			ParallaxLayerManager manager = new GameObject("Parallax").AddComponent<ParallaxLayerManager>();
			Set(manager, "m_Camera", follow);
			Set(manager, "m_ParallaxLayers", new[] { back, top });
			Set(manager, "m_GameplayLayer", stage);
		});
		Transform cam = s.camera.transform;
		Host.Run(0.1f);
		// With the Dalek at the start, Back sits 23.33 right of the camera; at x 200 it sits the
		// same distance left, so each end of the stage shows the matching end of the layer.
		Assert.Equal(23.33f, back.transform.position.x - cam.position.x, 2);
		// Top, 30 high, is placed 5 above the camera's y.
		Assert.Equal(5f, top.transform.position.y - cam.position.y, 3);
		s.dalek.transform.position = new Vector3(200f, 0f, 0f);
		Host.Run(0.1f);
		Assert.Equal(-23.33f, back.transform.position.x - cam.position.x, 2);
		// At the far end, Top's x is 50 left of the camera.
		Assert.Equal(cam.position.x, top.transform.position.x + 50f, 2);
	}

	/// <summary>
	/// Creates a GameLayer and sets its type, width by height size and a centre on y 0 through its
	/// private fields.
	/// </summary>
	static GameLayer Layer(string name, GameLayer.LayerType type, float width, float height, float centerX)
	{
		GameLayer layer = new GameObject(name).AddComponent<GameLayer>();
		Set(layer, "m_LayerType", type);
		Set(layer, "m_Size", new Vector2(width, height));
		Set(layer, "m_Center", new Vector2(centerX, 0f));
		return layer;
	}

	// The vignette fits the view and fades as the camera crosses the stage, never back; the fade covers the
	// widest view so far.
	[Fact]
	public void TheVignetteFitsTheViewAndFadesAlongTheStage()
	{
		SpriteRenderer layer = null;
		PlatformerScene s = PlatformerScene.Build(l =>
		{
			GameLayer stage = Layer("Stage", GameLayer.LayerType.Background, 100f, 40f, 50f);
			Vignette vignette = PlatformerScene.Child(l.camera.gameObject, "Vignette", Vector3.forward).AddComponent<Vignette>();
			layer = PlatformerScene.Child(vignette.gameObject, "Layer", Vector3.zero).AddComponent<SpriteRenderer>();
			// A 100 by 100 sprite at half alpha; its scale and alpha are read back after each
			// step.
			layer.sprite = new Sprite("vignette", 100f, 100f);
			layer.color = new Color(1f, 1f, 1f, 0.5f);
			Set(vignette, "m_LayerList", new[] { layer });
			Set(vignette, "m_GameLayer", stage);
		});
		Host.Step();
		// Compared as rounded string forms so float error in 26.67 does not fail the check.
		Assert.Equal(new Vector3(26.67f, 20f, 1f).ToString(), layer.transform.localScale.ToString());
		// Camera x and zoom -> the layer's alpha and height, the fade's height.
		float[][] views = { new[] { 0f, 10f, 0.5f, 20f, 39.0625f }, new[] { 50f, 20f, 0.4f, 40f, 78.125f }, new[] { 0f, 10f, 0.4f, 20f, 78.125f } };
		// Layer height is twice the zoom (20, then 40), while the third view, back at x 0 and zoom
		// 10, keeps the second's alpha of 0.4 and fade height of 78.125, twice the first view's
		// 39.0625.
		foreach (float[] view in views)
		{
			s.camera.transform.position = new Vector3(view[0], 0f, -10f);
			s.camera.orthographicSize = view[1];
			Host.Step();
			Assert.Equal(view[2], layer.color.a, 3);
			Assert.Equal(view[3], layer.transform.localScale.y, 3);
			Assert.Equal(view[4], s.fade.transform.localScale.y, 3);
		}
	}

	// A sprite in a tint volume eases to the tinted colour (its alpha kept) and back when it leaves.
	[Theory]
	[InlineData(TintVolume.EffectType.Multiply, 0.25f, true)]
	[InlineData(TintVolume.EffectType.Add, 0.7f, false)]
	public void ASpriteInATintVolumeTakesItsTint(TintVolume.EffectType effect, float tinted, bool shadow)
	{
		TintVolumeResponder responder = null;
		SpriteRenderer sprite = null;
		PlatformerScene s = PlatformerScene.Build(l =>
		{
			l.Ground(0f, 0f, 200f);
			TintVolume volume = l.Volume<TintVolume>(20f, 0f, 10f);
			Set(volume, "m_EffectType", effect);
			// Multiply gets a 0.5 grey tint and Add a 0.2 grey, both with alpha 0; the sprite's
			// 0.5 becomes 0.5 × 0.5 = 0.25 by multiplying and 0.5 + 0.2 = 0.7 by adding.
			Set(volume, "m_TintColor", new Color(0.2f, 0.2f, 0.2f, 0f) + (effect == TintVolume.EffectType.Multiply ? new Color(0.3f, 0.3f, 0.3f, 0f) : Color.clear));
			sprite = PlatformerScene.Child(l.dalek, "Sprite", Vector3.zero).AddComponent<SpriteRenderer>();
			sprite.color = new Color(0.5f, 0.5f, 0.5f, 0.8f);
			responder = Set(l.dalek.AddComponent<TintVolumeResponder>(), "m_TintSprite", sprite);
		});
		Host.Run(0.2f);
		s.dalek.transform.position = new Vector3(20f, 0f, 0f);
		Host.Run(0.05f);
		// 50 ms in, red lies strictly between the original 0.5 and the target, showing an ease
		// rather than a jump.
		Assert.InRange(sprite.color.r, tinted < 0.5f ? tinted + 0.01f : 0.51f, tinted < 0.5f ? 0.49f : tinted - 0.01f);
		Host.Run(0.1f);
		Assert.Equal(new Color(tinted, tinted, tinted, 0.8f).ToString(), sprite.color.ToString());
		// Only the Multiply case reports being in shadow.
		Assert.Equal(shadow, responder.IsInShadow());
		s.dalek.transform.position = Vector3.zero;
		Host.Run(0.15f);
		Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 0.8f).ToString(), sprite.color.ToString());
		Assert.False(responder.IsInShadow());
	}

	[Fact]
	public void AFixedAngleAreaHoldsTheDalekUprightWhileInside()
	{
		PlatformerScene s = PlatformerScene.Build(l =>
		{
			l.Ground(0f, 0f, 200f);
			l.Volume<FixedAngleArea>(20f, 0f, 10f).playerRigidBody = l.body;
			// The body starts free to rotate and tilted 20 degrees; inside the area at x 20 it is
			// fixed upright, and leaving the area frees it again.
			l.body.fixedAngle = false;
			l.dalek.transform.rotation = Quaternion.Euler(0f, 0f, 20f);
		});
		s.dalek.transform.position = new Vector3(20f, 0f, 0f);
		Host.Run(0.05f);
		Assert.True(s.body.fixedAngle);
		Assert.Equal(0f, s.dalek.transform.eulerAngles.z);
		s.dalek.transform.position = Vector3.zero;
		Host.Run(0.05f);
		Assert.False(s.body.fixedAngle);
	}

	// A glow bobs one sine cycle per second about where it started; a spinner turns at its speed.
	[Fact]
	public void AGlowBobsAndASpinnerTurnsAtItsSpeed()
	{
		GameObject glow = null;
		Spinner spinner = null;
		Host.Build(() =>
		{
			glow = new GameObject("Glow");
			glow.transform.position = new Vector3(0f, 5f, 0f);
			glow.AddComponent<SpriteRenderer>();
			// Offset 0 and amplitude 2 about y 5: at 0.25 seconds the glow is at 3 and at 0.75
			// seconds at 7, the two extremes 2 either side of its start.
			Set(glow.AddComponent<BobAnimation>(), "m_Offset", 0f);
			Set(glow.GetComponent<BobAnimation>(), "m_Amplitude", 2f);
			spinner = new GameObject("Spinner").AddComponent<Spinner>();
			spinner.rotationSpeed = 90f;
		});
		Host.Run(0.25f);
		Assert.Equal(3f, glow.transform.position.y, 2);
		Assert.InRange(glow.GetComponent<SpriteRenderer>().color.a, 0.4f, 1f);
		Host.Run(0.5f);
		Assert.Equal(7f, glow.transform.position.y, 2);
		// 90 degrees a second over 0.75 seconds gives 67.5 degrees about y.
		Assert.Equal(67.5f, spinner.transform.localRotation.eulerAngles.y, 1);
	}
}
