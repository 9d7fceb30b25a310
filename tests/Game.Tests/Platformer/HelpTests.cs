/*
 * Builds a help panel by hand with the widgets UIPlatformerContextualHelpController uses, and
 * places help trigger volumes in the level. Tests move or drive the Dalek through the zones, or
 * broadcast the show message directly. They check the label text, which hint widgets are active
 * and the fade tween's direction: Forward while a hint shows, Reverse once it hides.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Contextual help: trigger zones in the level and the hint panel they show.
public class HelpTests : GameTest
{
	/// <summary>
	/// Keeps the parts of one built panel so tests can read them after the build callback returns.
	/// </summary>
	sealed class Panel
	{
		public UIPlatformerContextualHelpController controller;
		public UILabel label;
		public UISprite image;
		public TweenAlpha fade;
		public GameObject hover, stun, move;
	}

	/// <summary>
	/// The fade starts disabled from alpha 0 over 0.3 s. The controller is added last, after its
	/// children exist, and is handed the image sprite and the three input-hint widgets.
	/// </summary>
	static Panel HelpPanel()
	{
		Panel p = new Panel();
		GameObject go = new GameObject("Help");
		go.AddComponent<UIWidget>();
		p.fade = go.AddComponent<TweenAlpha>();
		p.fade.from = 0f;
		p.fade.duration = 0.3f;
		p.fade.enabled = false;
		p.label = PlatformerScene.Child(go, "Text", Vector3.zero).AddComponent<UILabel>();
		p.image = PlatformerScene.Child(go, "Image", Vector3.zero).AddComponent<UISprite>();
		p.hover = PlatformerScene.Child(go, "Hover", Vector3.zero);
		p.stun = PlatformerScene.Child(go, "Stun", Vector3.zero);
		p.move = PlatformerScene.Child(go, "Move", Vector3.zero);
		p.controller = go.AddComponent<UIPlatformerContextualHelpController>();
		p.controller.imageSprite = p.image;
		p.controller.hoverWidget = p.hover;
		p.controller.stunWidget = p.stun;
		p.controller.moveWidget = p.move;
		return p;
	}

	/// <summary>
	/// Places a trigger volume at x carrying the given message. The tests pass a duration of 0 for
	/// hints that have no time.
	/// </summary>
	static UIPlatformerContextualHelpTrigger Trigger(PlatformerScene l, float x, string text, string image, float duration)
	{
		UIPlatformerContextualHelpTrigger t = l.Volume<UIPlatformerContextualHelpTrigger>(x, 0f, 2f);
		t.message = new UIPlatformerContextualHelpMessage { textMessage = text, imageId = image, duration = duration };
		return t;
	}

	/// <summary>
	/// Order: hover, stun and move widgets active, then whether the image sprite is enabled.
	/// </summary>
	static bool[] Shown(Panel p)
	{
		return new[] { p.hover.activeSelf, p.stun.activeSelf, p.move.activeSelf, p.image.enabled };
	}

	[Fact]
	public void DrivingIntoAHelpZoneShowsItsHintWhichHidesAfterItsTime()
	{
		Panel p = null;
		PlatformerScene.Build(l =>
		{
			l.Ground(0f, 0f, 200f);
			p = HelpPanel();
			Trigger(l, 6f, "Hold up to hover", "how to play_arrow keys_up", 2f);
		});
		Input.SetKey(KeyCode.RightArrow, true);
		Assert.True(Host.RunUntil(() => p.label.text != "", 2f));
		Assert.Equal("Hold up to hover", p.label.text);
		Assert.Equal(new[] { true, false, false, false }, Shown(p));
		// At 0.4 s after the label shows, the 0.3 s fade-in has finished at full alpha. The fade
		// is still Forward at about 1.9 s and Reverse by 2.4 s, and alpha reaches 0 after 0.3 s
		// more.
		Host.Run(0.4f);
		Assert.Equal(1f, p.controller.GetComponent<UIWidget>().alpha);
		Host.Run(1.5f);
		Assert.Equal(AnimationOrTween.Direction.Forward, p.fade.direction);
		Host.Run(0.5f);
		Assert.Equal(AnimationOrTween.Direction.Reverse, p.fade.direction);
		Host.Run(0.3f);
		Assert.Equal(0f, p.controller.GetComponent<UIWidget>().alpha);
		Assert.Empty(Host.Errors);
	}

	// The three input hints show their animated widgets; any other image id is a sprite.
	[Theory]
	[InlineData("tutorial_icon_arrow keys", false, false, true, false)]
	[InlineData("tutorial_icon_spacebar", false, true, false, false)]
	[InlineData("artron_icon", false, false, false, true)]
	public void AHintShowsTheWidgetOrSpriteForItsImage(string image, bool hover, bool stun, bool move, bool sprite)
	{
		Panel p = null;
		PlatformerScene.Build(l => p = HelpPanel());
		// Hover is switched on first, so each case also shows the controller turning off widgets
		// that do not belong to the new image.
		p.hover.SetActive(true);
		Host.Step();
		Messenger<UIPlatformerContextualHelpMessage>.Broadcast(UIMessages.UI_SHOW_PLATFORMER_CONTEXTUAL_HELP, new UIPlatformerContextualHelpMessage { textMessage = "hint", imageId = image });
		Assert.Equal(new[] { hover, stun, move, sprite }, Shown(p));
		if (sprite) Assert.Equal(image, p.image.spriteName);
	}

	// A zone shows its hint once a life: again only after a RESET.
	[Fact]
	public void AHelpZoneShowsItsHintOnceALife()
	{
		PlatformerScene s = PlatformerScene.Build(l =>
		{
			HelpPanel();
			Trigger(l, 6f, "Press space to stun", "tutorial_icon_spacebar", 0f);
		});
		List<string> shown = new List<string>();
		Messenger<UIPlatformerContextualHelpMessage>.AddListener(UIMessages.UI_SHOW_PLATFORMER_CONTEXTUAL_HELP, m => shown.Add(m.textMessage));
		// The Dalek is placed in and out of the zone twice, and the hint is sent only once. After
		// RESET, one more entry sends it again.
		for (int i = 0; i < 2; i++)
		{
			s.dalek.transform.position = new Vector3(6f, 0f, 0f);
			Host.Run(0.1f);
			s.dalek.transform.position = Vector3.zero;
			Host.Run(0.1f);
		}
		Assert.Single(shown);
		Messenger.Broadcast("RESET");
		s.dalek.transform.position = new Vector3(6f, 0f, 0f);
		Host.Run(0.1f);
		Assert.Equal(2, shown.Count);
	}

	// A hint without a time stays until a hide zone; a newer hint is not cut short by the older one's time.
	[Fact]
	public void AHintStaysUntilHiddenAndANewerOneKeepsItsOwnTime()
	{
		Panel p = null;
		PlatformerScene s = PlatformerScene.Build(l =>
		{
			l.Ground(0f, 0f, 200f);
			p = HelpPanel();
			Trigger(l, 10f, "Keep going", "artron_icon", 0f);
			Trigger(l, 20f, "", "", 0f).triggerType = UIPlatformerContextualHelpTrigger.TriggerType.HideHelp;
			Trigger(l, 30f, "First", "artron_icon", 1f);
			Trigger(l, 40f, "Second", "artron_icon", 2f);
		});
		// The Dalek is placed rather than driven. The no-time hint at 10 is still showing after 5
		// s, and the hide zone at 20 turns the fade to Reverse within 0.1 s.
		s.dalek.transform.position = new Vector3(10f, 0f, 0f);
		Host.Run(5f);
		Assert.Equal(AnimationOrTween.Direction.Forward, p.fade.direction);
		s.dalek.transform.position = new Vector3(20f, 0f, 0f);
		Host.Run(0.1f);
		Assert.Equal(AnimationOrTween.Direction.Reverse, p.fade.direction);
		// First, lasting 1 s, shows at 30, and 0.8 s later Second, lasting 2 s, replaces it. A
		// second on, past First's own end, Second still shows, and it hides by 2.2 s after it
		// began.
		s.dalek.transform.position = new Vector3(30f, 0f, 0f);
		Host.Run(0.8f);
		s.dalek.transform.position = new Vector3(40f, 0f, 0f);
		Host.Run(1f);
		Assert.Equal("Second", p.label.text);
		Assert.Equal(AnimationOrTween.Direction.Forward, p.fade.direction);
		Host.Run(1.2f);
		Assert.Equal(AnimationOrTween.Direction.Reverse, p.fade.direction);
	}

	[Fact]
	public void OpeningHowToPlayIsCounted()
	{
		PlatformerScene.Build(l => HelpPanel());
		Host.Step();
		Messenger.Broadcast(UIMessages.UI_SHOW_HOW_TO_PLAY);
		// Opening how-to-play is reported through an AndroidJavaObject call that mentions both
		// game_click and help.
		Assert.Contains(AndroidJavaObject.calls, x => x.Contains("game_click") && x.Contains("help"));
	}
}
