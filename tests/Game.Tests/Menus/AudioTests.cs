using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static AudioManager.Channel;
using static Menus.Menu;

namespace Menus;

public class AudioTests : MenuTest
{
	// A player body entering a PlayOneShotTrigger plays its clip (other bodies do not), and a source
	// registered by RegisterSFXAudioSource gets the sfx volume and 3D range and follows volume changes.
	[Fact]
	public void PlayerEnteringATriggerPlaysItsClipAndRegisteredSourcesFollowTheSfxVolume()
	{
		AudioSource waterfall = null;
		Host.Build(() =>
		{
			Menu.Trigger<PlayOneShotTrigger>("Bell", new Vector2(3, 0), Vector2.one).clip = Clip("bell");
			Menu.Trigger<PlayOneShotTrigger>("Gong", new Vector2(3, 5), Vector2.one).clip = Clip("gong");
			Menu.PlayerBody(Vector2.zero, new Vector2(10, 0));
			// Re-tagged so it no longer counts as the player. The Gong trigger must stay silent.
			Menu.PlayerBody(new Vector2(0, 5), new Vector2(10, 0)).tag = "Untagged";
			waterfall = Menu.Add<AudioSource>("Waterfall");
			waterfall.gameObject.AddComponent<RegisterSFXAudioSource>();
		});
		Host.Step();
		// A registered source starts at the sfx volume of 0.6, with a 3D range of 45 to 65.
		Assert.Equal(new[] { 45f, 65f, 0.6f }, new[] { waterfall.minDistance, waterfall.maxDistance, waterfall.volume });
		Assert.Empty(Played);
		Host.Run(0.5f);
		Assert.Equal(new[] { "bell" }, Played);
		AudioManager.ChangeSFXVolume(0.3f);
		Assert.Equal(0.3f, waterfall.volume);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void VoiceChannelsQueueOnlyTheNewestClipDropBlockedClipsAndCutForImmediateOnes()
	{
		// Only one clip waits per voice channel. While a plays, c replaces b, and d is refused
		// because the channel is busy.
		AudioManager.PlayQueuedOneShot(Clip("a"), PlayerVO);
		AudioManager.PlayQueuedOneShot(Clip("b"), PlayerVO);
		AudioManager.PlayQueuedOneShot(Clip("c"), PlayerVO);
		Assert.False(AudioManager.PlayBlockedOneShot(Clip("d"), PlayerVO));
		// Each channel blocks on its own, so the enemy clip starts even though the player voice
		// channel is busy.
		Assert.True(AudioManager.PlayBlockedOneShot(Clip("e"), AudioManager.Channel.Enemy));
		// With the default clip length, a is still playing at 0.9 s and has ended by 1.1 s, when c
		// takes its place.
		Host.Run(0.9f);
		Assert.Equal(new[] { "a", "e" }, Played);
		Host.Run(0.2f);
		Assert.Equal(new[] { "a", "e", "c" }, Played);
		// An immediate clip cuts c off. f lasts 0.5 s, so the channel is free again after 0.6 s.
		AudioManager.PlayImmediateOneShot(Clip("f", 0.5f), PlayerVO);
		Host.Run(0.6f);
		Assert.False(AudioManager.IsChannelPlaying(PlayerVO));
		Assert.Equal(new[] { "a", "e", "c", "f" }, Played);
		AudioManager.PlayQueuedOneShot(Clip("g"), PlayerVO);
		AudioManager.PlayQueuedOneShot(Clip("h"), PlayerVO);
		// g started at once on the free channel and h is waiting. While paused, the channel is
		// silent and h must not start.
		AudioManager.Pause();
		Host.Run(0.5f);
		Assert.False(AudioManager.IsChannelPlaying(PlayerVO));
		Assert.Equal(new[] { "a", "e", "c", "f", "g" }, Played);
		AudioManager.Resume();
		Host.Run(1.1f);
		Assert.Equal(new[] { "a", "e", "c", "f", "g", "h" }, Played);
	}

	[Fact]
	public void LoopsRunUntilEndedAndABlockedLoopIsNotDoubled()
	{
		AudioClip hum = Clip("hum", 0.5f), engine = Clip("engine", 0.5f);
		// PlayLoop starts a new source on every call. PlayBlockedLoop skips a clip that is already
		// looping, so two hums and one engine make three Loop sources.
		AudioManager.PlayLoop(hum);
		AudioManager.PlayLoop(hum);
		AudioManager.PlayBlockedLoop(engine);
		AudioManager.PlayBlockedLoop(engine);
		Host.Run(2);
		Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<AudioSource>().Count(s => s.name == "Loop" && s.isPlaying));
		// EndLoop takes effect on the next frame, so the hum still counts as looping until the
		// Step. Only the hum is ended.
		AudioManager.EndLoop(hum);
		Assert.True(AudioManager.CheckForLoop(hum));
		Host.Step();
		Assert.False(AudioManager.CheckForLoop(hum));
		Assert.True(AudioManager.CheckForLoop(engine));
	}

	[Fact]
	public void AnAttenuatingLoopRampsItsPitchInAndOutAndStopsAtTheBottom()
	{
		AudioSourceAttenuator loop = AudioManager.CreateAttenuatingLoop(Clip("move", 0.3f), 1f, 0.5f);
		AudioSource source = loop.GetComponent<AudioSource>();
		Assert.False(source.isPlaying);
		// The source stays silent until AttenuateIn.
		loop.AttenuateIn();
		Host.Run(0.5f);
		// The pitch climbs to 1 over 1 s. The value 0.65 at 0.5 s fits a straight climb from 0.3.
		Assert.Equal(0.65f, source.pitch, 2);
		Host.Run(0.5f);
		Assert.Equal(1f, source.pitch);
		// On the way out the pitch falls 2 per second (1 to 0.5 in 0.25 s). It stops at a floor of
		// 0.15, and the source halts there.
		loop.AttenuateOut();
		Host.Run(0.25f);
		Assert.Equal(0.5f, source.pitch, 2);
		Assert.True(source.isPlaying);
		Host.Run(0.25f);
		Assert.Equal(0.15f, source.pitch);
		Assert.False(source.isPlaying);
	}

	[Fact]
	public void AVariedOneShotJittersVolumeAndPitchAndGoesWhenItEnds()
	{
		// With 0.4 passed, the volume lands between 0.4 and 0.8 and the pitch between 0.8 and 1.2,
		// not left at 1.
		AudioManager.PlayOneShotVary(Clip("step", 0.5f), 0.4f);
		Host.Step();
		AudioSource varied = Menu.Channel("Varied");
		Assert.True(varied.isPlaying);
		Assert.InRange(varied.volume, 0.4f, 0.8f);
		Assert.InRange(varied.pitch, 0.8f, 1.2f);
		Assert.NotEqual(1f, varied.pitch);
		Host.Run(0.7f);
		// The Varied object is removed once its 0.5 s clip has ended.
		Assert.Null(GameObject.Find("Varied"));
	}

	[Fact]
	public void ACrossFadingClipFadesTheOtherChannelOut()
	{
		AudioManager.PlayCrossFadingClip(Clip("a", 10), 1);
		AudioManager.PlayCrossFadingClip(Clip("b", 10), 1);
		// The channels alternate: the first clip lands on CrossFadeChannelB and the second on
		// CrossFadeChannelA.
		AudioSource a = Menu.Channel("CrossFadeChannelB"), b = Menu.Channel("CrossFadeChannelA");
		Host.Run(0.5f);
		// Halfway through the 1 s fade, the outgoing channel is down from 0.6 to about 0.3, while
		// the incoming one is already at the full 0.6.
		Assert.Equal(0.3f, a.volume, 1);
		Assert.Equal(0.6f, b.volume);
		Assert.True(b.isPlaying && AudioManager.IsCrossFadePlaying());
	}

	[Fact]
	public void VolumesStartFromTheSavedSettingsAndReachEveryChannelWorldSourceAndTheMenuMusic()
	{
		// A saved sfx setting of 0 starts every sfx channel at volume 0. Music keeps its default
		// of 0.3.
		Menu.Gapi("sfx_setting:0");
		AudioManager.PlayOneShot(Clip("x"));
		Assert.Equal(0f, Menu.Channel("UnblockedAudioChannel").volume);
		Assert.Equal(0.3f, AudioManager.MusicVolume);
		AudioSource music = Menu.Add<AudioSource>("Music");
		AudioManager.RegisterWorldMusicSource(music);
		AudioManager.menuMusicSource = Menu.Add<AudioSource>("MenuMusic");
		AudioManager.ChangeSFXVolume(0.3f);
		AudioManager.ChangeMusicVolume(0.1f);
		// The player voice channel does not take the sfx value as it is: at 0.3 it sits at 0.5,
		// while the enemy channel takes 0.3.
		Assert.Equal(0.5f, Menu.Channel("PlayerVOBlockedAudioChannel").volume, 3);
		Assert.Equal(0.3f, Menu.Channel("EnemyBlockedAudioChannel").volume);
		Assert.Equal(new[] { 0.1f, 0.1f }, new[] { music.volume, AudioManager.menuMusicSource.volume });
	}

	// The menu playlist is one persistent player across menu scenes (a second copy goes at once) and stops
	// when a level's BackgroundMusic starts, which plays the level's clip at the music volume.
	[Fact]
	public void MenuMusicPlaysOnAcrossMenusAndStopsWhenALevelStarts()
	{
		AudioClip[] tracks = { Clip("menu1", 30), Clip("menu2", 30) };
		// Each menu scene builds its own MenuMusic. The copy in LevelSelect must go at once,
		// leaving one player and no errors.
		System.Action menu = () => Menu.Add<MenuMusic>("MenuMusic").musicTracks = tracks;
		Menu.Scene("MainMenu", menu);
		Menu.Scene("LevelSelect", menu);
		Menu.Scene("Platformer1", () => Level(Clip("level", 20)));
		Host.LoadScene("MainMenu");
		Host.Run(1);
		AudioSource music = AudioManager.menuMusicSource;
		Application.LoadLevel("LevelSelect");
		Host.Run(1);
		Assert.Same(music, AudioManager.menuMusicSource);
		Assert.True(music.isPlaying);
		Assert.Single(UnityEngine.Object.FindObjectsOfType<MenuMusic>());
		Assert.Empty(Host.Errors);
		Application.LoadLevel("Platformer1");
		Host.Run(1);
		// Starting the level destroys the menu music source and clears the static reference.
		Assert.True(music == null && AudioManager.menuMusicSource == null);
		AudioSource level = GameObject.Find("BackgroundMusic").GetComponent<AudioSource>();
		Assert.True(level.isPlaying && level.loop);
		Assert.Equal(0.3f, level.volume);
		// Only menu1 started, because one second of a 30 s track never reaches menu2.
		Assert.Equal(new[] { "menu1", "level" }, Played);
	}

	/// <summary>
	/// Builds the level's music object with the source it plays through. The after clip is the one
	/// used once the puzzle is done.
	/// </summary>
	static BackgroundMusic Level(AudioClip before, AudioClip after = null)
	{
		BackgroundMusic music = Menu.Add<BackgroundMusic>("BackgroundMusic");
		music.gameObject.AddComponent<AudioSource>();
		music.beforePuzzle = before;
		music.afterPuzzle = after;
		return music;
	}

	[Fact]
	public void TheMenuPlaylistWrapsRound()
	{
		Host.Build(() => Menu.Add<MenuMusic>("MenuMusic").musicTracks = new[] { Clip("m1", 0.5f), Clip("m2", 0.5f), Clip("m3", 0.5f) });
		Host.Run(1.6f);
		// Three 0.5 s tracks start at 0, 0.5 and 1 s. At 1.5 s the list wraps back to m1.
		Assert.Equal(new[] { "m1", "m2", "m3", "m1" }, Played);
	}

	[Fact]
	public void LevelMusicAfterThePuzzleDucksUnderThePlayersVoice()
	{
		// A static flag, so the level picks its after-puzzle clip.
		UITardisHologramTrigger.PostPuzzleJunction = true;
		Host.Build(() => Level(Clip("before", 20), Clip("after", 20)));
		AudioSource music = null;
		Host.Step();
		music = GameObject.Find("BackgroundMusic").GetComponent<AudioSource>();
		Assert.Equal(new[] { "after" }, Played);
		AudioManager.PlayQueuedOneShot(Clip("doctor", 1), PlayerVO);
		Host.Step();
		// While the player's voice plays, the music drops to 0.18, which is 60% of its 0.3. It
		// returns once the 1 s clip ends.
		Assert.Equal(0.18f, music.volume, 3);
		Host.Run(1.1f);
		Assert.Equal(0.3f, music.volume);
	}
}

public class SettingsTests : MenuTest
{
	GameObject button, cont;
	UIToggle sfx, music, all;
	UI2DSprite line;

	/// <summary>
	/// Builds the panel: one toggle per setting, the all-audio toggle fed by both, the line that
	/// mirrors it, and Continue with a click clip.
	/// </summary>
	void Panel()
	{
		Host.Build(() =>
		{
			button = Menu.Add<UI_SettingsButton>("Settings").gameObject;
			sfx = Toggle("Sfx", PRIROZA.GC_Data.soundSetting.sfx);
			music = Toggle("Music", PRIROZA.GC_Data.soundSetting.music);
			all = Menu.Add<UIToggle>("AllAudio");
			UI_AllAudioToggle allAudio = all.gameObject.AddComponent<UI_AllAudioToggle>();
			allAudio.sfxToggle = sfx;
			allAudio.musicToggle = music;
			line = Menu.Add<UI2DSprite>("Line");
			line.gameObject.AddComponent<UI_MenuSoundLine>().m_allAudioToggle = all;
			UI_SettingsContinueButton continueButton = Menu.Add<UI_SettingsContinueButton>("Continue");
			continueButton.click = Menu.Clip("click");
			cont = continueButton.gameObject;
		});
		Host.Step();
	}

	static UIToggle Toggle(string name, PRIROZA.GC_Data.soundSetting setting)
	{
		UIToggle toggle = Menu.Add<UIToggle>(name);
		toggle.gameObject.AddComponent<UI_SoundToggle>().soundSetting = setting;
		return toggle;
	}

	// The settings button pauses the sounds, a toggle turns the effects off at once (kept in GC_Data), and
	// Continue resumes the sounds and saves the changed settings.
	[Fact]
	public void SettingsPauseAudioAToggleMutesEffectsAndContinueResumesAndSaves()
	{
		Menu.Gapi();
		Panel();
		AudioManager.PlayLoop(Menu.Clip("hum"));
		AudioSource hum = Menu.Channel("Loop");
		UICamera.Click(button);
		// Two seconds pass, showing that the loop stays paused while the panel is open.
		Host.Run(2);
		Assert.False(hum.isPlaying);
		UICamera.Click(sfx.gameObject);
		Host.Step();
		// The volume changes at once, but nothing is saved until Continue.
		Assert.Equal(0f, AudioManager.SFXVolume);
		Assert.False(PRIROZA.GC_Data.GetSoundSetting(PRIROZA.GC_Data.soundSetting.sfx));
		// The all toggle stays on because music is still on.
		Assert.True(all.value);
		Assert.Empty(Menu.Saved());
		UICamera.Click(cont);
		Assert.True(hum.isPlaying);
		Assert.Equal(0, Menu.Saved()["sfx_setting"]);
		// Resuming does not start the loop again; the only new sound is the click.
		Assert.Equal(new[] { "hum", "click" }, Played);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheAllAudioToggleSetsBothSettingsAndShowsOnWhileEitherIsOn()
	{
		Menu.Gapi("music_setting:0");
		Panel();
		// With music off in the saved data, the all toggle still shows on because sfx is on.
		Assert.True(all.value && sfx.value && !music.value);
		UICamera.Click(all.gameObject);
		Host.Step();
		// Clicking it while it is on turns both settings off, and the line turns black.
		Assert.False(sfx.value || music.value || all.value);
		Assert.Equal(new[] { 0f, 0f }, new[] { AudioManager.SFXVolume, AudioManager.MusicVolume });
		Assert.Equal(Color.black, line.color);
		UICamera.Click(all.gameObject);
		Host.Step();
		Assert.True(sfx.value && music.value && all.value);
		Assert.True(PRIROZA.GC_Data.GetSoundSetting(PRIROZA.GC_Data.soundSetting.music));
		// Turning them back on restores the default volumes of 0.6 and 0.3.
		Assert.Equal(new[] { 0.6f, 0.3f }, new[] { AudioManager.SFXVolume, AudioManager.MusicVolume });
		Assert.Equal(Color.white, line.color);
	}

	[Fact]
	public void TheSpeakerIconMutesAndUnmutesBothSettings()
	{
		Menu.Gapi();
		UISprite icon = null;
		Host.Build(() =>
		{
			icon = Menu.Add<UISprite>("Speaker");
			icon.gameObject.AddComponent<UI_SoundMute>().buttonSprite = icon;
		});
		Host.Step();
		Assert.Equal("gui_volume on icon", icon.spriteName);
		UICamera.Click(icon.gameObject);
		Assert.Equal("gui_volume off icon", icon.spriteName);
		Assert.False(PRIROZA.GC_Data.GetSoundSetting(PRIROZA.GC_Data.soundSetting.sfx) || PRIROZA.GC_Data.GetSoundSetting(PRIROZA.GC_Data.soundSetting.music));
		Assert.Equal(new[] { 0f, 0f }, new[] { AudioManager.SFXVolume, AudioManager.MusicVolume });
		UICamera.Click(icon.gameObject);
		Assert.Equal("gui_volume on icon", icon.spriteName);
		Assert.Equal(new[] { 0.6f, 0.3f }, new[] { AudioManager.SFXVolume, AudioManager.MusicVolume });
	}

	[Fact]
	public void TheMuteButtonTogglesBothVolumes()
	{
		GameObject mute = Menu.Add<MuteSoundButton>("Mute").gameObject;
		Host.Step();
		UICamera.Click(mute);
		Assert.Equal(new[] { 0f, 0f }, new[] { AudioManager.SFXVolume, AudioManager.MusicVolume });
		UICamera.Click(mute);
		Assert.Equal(new[] { 0.6f, 0.3f }, new[] { AudioManager.SFXVolume, AudioManager.MusicVolume });
	}
}
