using PRIROZA;
using UnityEngine;
using Xunit;

// The video cutscene scene, its subtitles, and the scene after it.
public class CutsceneTests : GameTest
{
	sealed class Cutscene
	{
		public CutsceneController controller;
		public MediaPlayerCtrl video;
		public UITexture screen;
		public SubtitleController subtitles;
		public UILabel line;
		public TweenAlpha lineFade;
		public GameObject skip, loading;
	}

	// The cutscene scene (index 0): the video with its screen, a subtitle line under a panel, the skip button and
	// the loading label; the scene after it is `next`. The video for `key` lasts `seconds`.
	static Cutscene Play(string key, float seconds, string next, string inspectorSubtitles = null)
	{
		Cutscene c = new Cutscene();
		CutsceneController.cutsceneNameToPlay = key;
		// Pairs of cutscene key and video file: each file sits just after its key, so key "3b" at
		// index 2 gives the file at index 3. Only these three keys are listed.
		string[] files = { "1", "CUTSCENE 1_SHORT_FINAL_HQ.mp4", "3b", "CUTSCENE 3B_FINAL_HQ.mp4", "4", "CUTSCENE 4 FINAL_960.mp4" };
		MediaPlayerCtrl.SetVideoLength("Videos/" + files[System.Array.IndexOf(files, key) + 1], seconds);
		// The body runs only when LoadScene(0) builds the scene, so the fields of c stay empty
		// until then.
		Host.RegisterScene(0, "Cutscene", () =>
		{
			PlatformerScene.Gapi();
			GameObject go = new GameObject("Video");
			c.video = go.AddComponent<MediaPlayerCtrl>();
			c.screen = go.AddComponent<UITexture>();
			go.AddComponent<AudioSource>();
			c.controller = go.AddComponent<CutsceneController>();
			c.controller.sceneToLoad = next;
			GameObject lineGo = PlatformerScene.Child(new GameObject("SubtitlePanel"), "Line", Vector3.zero);
			c.line = lineGo.AddComponent<UILabel>();
			c.lineFade = lineGo.AddComponent<TweenAlpha>();
			c.lineFade.from = 0f;
			c.lineFade.duration = 0.5f;
			c.lineFade.enabled = false;
			c.subtitles = lineGo.AddComponent<SubtitleController>();
			c.subtitles.filename = inspectorSubtitles;
			c.controller.subtitles = c.subtitles;
			c.skip = new GameObject("Skip");
			// Wired by method name, so renaming OnSkipClicked breaks the skip button without a
			// compile error.
			c.skip.AddComponent<UIButton>().onClick.Add(new EventDelegate(c.controller, "OnSkipClicked"));
			c.controller.skipButton = c.skip;
			c.loading = new GameObject("LoadingLabel");
		});
		// Index 1 is an empty scene named after `next`, so the load request has somewhere to go.
		Host.RegisterScene(1, next, () => { });
		Host.LoadScene(0);
		return c;
	}

	[Fact]
	public void TheCutscenePlaysWithItsSubtitlesUntilSkippedThenLoadsTheNextScene()
	{
		Cutscene c = Play("1", 20f, "Platformer1");
		Host.Step(2);
		Assert.True(c.video.isPlaying);
		Assert.Equal("Videos/CUTSCENE 1_SHORT_FINAL_HQ.mp4", c.video.m_strFileName);
		Assert.Same(c.video.GetVideoTexture(), c.screen.mainTexture);
		Assert.True(c.skip.activeSelf && c.subtitles.enabled);
		Assert.False(c.loading.activeSelf);
		Assert.Equal(0.5f, c.video.volume);
		Assert.Contains(AndroidJavaObject.calls, x => x.Contains("started") && x.Contains("cutscene1"));
		// At 0.6 s the screen is fully shown but no line is up. By 1.25 s the first line is
		// showing and fading in.
		Host.Run(0.6f);
		Assert.Equal(1f, c.screen.alpha);
		Assert.Equal("", c.line.text);
		Host.Run(0.65f);
		Assert.Equal("Far out among the stars, a quiet ship keeps watch.", c.line.text);
		Assert.True(c.lineFade.enabled);
		Host.Run(3f);
		Assert.Equal("A signal wakes the crew from their long sleep.", c.line.text);
		UICamera.Click(c.skip);
		Assert.False(c.video.isPlaying);
		// One step after the skip, the skip button, screen and subtitle panel are hidden and the
		// loading label is shown. The level request comes only on the step after that.
		Host.Step();
		Assert.False(c.skip.activeSelf || c.screen.enabled || c.line.transform.parent.gameObject.activeSelf);
		Assert.True(c.loading.activeSelf);
		Assert.Empty(Host.LevelRequests);
		Host.Step();
		Assert.Equal(new[] { "Platformer1" }, Host.LevelRequests);
		Assert.Contains(AndroidJavaObject.calls, x => x.Contains("skipped") && x.Contains("cutscene1"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void UnskippedTheVideoRunsToItsEndTheLastLineFadingSixSecondsAfterIt()
	{
		Cutscene c = Play("4", 12f, "MainMenu");
		// The last line is up by 4.8 s. Its fade still runs forward at 10.5 s and has turned to
		// reverse by 10.9 s, about six seconds after the line appeared.
		Host.Run(4.8f);
		Assert.Equal("It is over. Time to go home.", c.line.text);
		Host.Run(5.7f);
		Assert.Equal(AnimationOrTween.Direction.Forward, c.lineFade.direction);
		Host.Run(0.4f);
		Assert.Equal(AnimationOrTween.Direction.Reverse, c.lineFade.direction);
		Assert.Empty(Host.LevelRequests);
		// The next scene is requested within 1.6 s more, so by 12.5 s, just after the 12 s video
		// ends.
		Assert.True(Host.RunUntil(() => Host.LevelRequests.Count > 0, 1.6f));
		Assert.Equal("MainMenu", Host.LevelRequests[0]);
		Assert.DoesNotContain(AndroidJavaObject.calls, x => x.Contains("skipped"));
	}

	// Cutscene 3b, in a scene with no subtitle controller, goes on through the ExitCutscene scene, whose
	// preloader then loads level 9.
	[Fact]
	public void Cutscene3bSkippedWithEscapeGoesOnThroughTheExitSceneToLevel9()
	{
		// Set after Play has loaded the scene, so the controller runs with no subtitle controller.
		Play("3b", 30f, "ExitCutscene").controller.subtitles = null;
		// Registering index 1 again replaces the empty scene that Play set up under this name.
		Host.RegisterScene(1, "ExitCutscene", () => Menus.Menu.LoadingScreen(null, true).gameObject.AddComponent<ExitCutscene>());
		Host.RegisterScene(2, "Platformer9", () => { });
		Host.Run(1f);
		// Escape is held for a single step, then released.
		Input.SetKey(KeyCode.Escape, true);
		Host.Step();
		Input.SetKey(KeyCode.Escape, false);
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "Platformer9", 1f));
		Assert.Equal(new[] { "ExitCutscene", "Platformer9" }, Host.LevelRequests);
	}

	[Fact]
	public void TheVideoIsSilentWhileSoundEffectsAreOff()
	{
		Cutscene c = Play("1", 20f, "Platformer1");
		Host.Step();
		GC_Data.SetSoundSetting(GC_Data.soundSetting.sfx, false, false);
		Host.Step();
		Assert.Equal(0f, c.video.volume);
		GC_Data.SetSoundSetting(GC_Data.soundSetting.sfx, true, false);
		Host.Step();
		Assert.Equal(0.5f, c.video.volume);
	}

	// A subtitle file named in the scene gives way to the cutscene's own: its lines are not kept as well. The
	// times are read the same on a device whose decimal separator is a comma.
	[Fact]
	public void TheCutscenesSubtitlesReplaceOnesNamedInTheScene()
	{
		// Saved here and restored in finally, so later tests do not run under de-DE, whose decimal
		// separator is a comma.
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		try
		{
			// "Cutscene4" is the file named in the scene, yet the lines expected are cutscene 1's.
			Cutscene c = Play("1", 20f, "Platformer1", "Cutscene4");
			Host.Run(1.3f);
			Assert.Equal("Far out among the stars, a quiet ship keeps watch.", c.line.text);
			Host.Run(8f);
			Assert.Equal("Something is coming. Get ready.", c.line.text);
		}
		finally
		{
			System.Globalization.CultureInfo.CurrentCulture = culture;
		}
	}
}
