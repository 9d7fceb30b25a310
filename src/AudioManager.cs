/*
 * Central sound player built as a lazily created singleton: every Play or Register call first runs
 * CheckSingleton, which builds a hidden GameObject holding a free one-shot source, two cross-fade
 * sources and one blocking source per Channel. Each per-channel source plays one clip at a time,
 * and Update starts a single waiting clip once that channel falls silent. Volumes live in static
 * fields so they outlive the instance, and ChangeSFXVolume and ChangeMusicVolume push them to
 * child sources and to sources registered from elsewhere. Pause and Resume share pausedSources,
 * and loops are found again by the child name Loop plus their clip.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour
{
    private static AudioManager singleton;

	//MUSIC
    public static AudioSource menuMusicSource;

    private AudioSource[] blockedChannels = new AudioSource[(int)Channel.ChannelsCount];
    /// <summary>
    /// One waiting clip per channel, started by Update once that channel's source stops; a newer
    /// queued clip overwrites an older one still waiting.
    /// </summary>
    private AudioClip[] blockedClips = new AudioClip[(int)Channel.ChannelsCount];
    private GameObject[,] clipOwners = new GameObject[(int)Channel.ChannelsCount, MAX_OWNERS];

    private AudioSource unblockedChannel;

    private AudioSource crossChannelA;
    private AudioSource crossChannelB;

    /// <summary>
    /// Chooses which cross-fade source receives the next clip; it flips on every
    /// PlayCrossFadingClip call, and during a fade it points Update at the older source.
    /// </summary>
    private static bool crossed = false;
    /// <summary>
    /// Seconds of fade still to run; Update fades only while it is above zero.
    /// </summary>
    private static float crossFade = 0;

    private List<AudioSource> loops = new List<AudioSource>();
    private List<AudioSource> worldSfx = new List<AudioSource>();
    private List<AudioSource> worldMusic = new List<AudioSource>();

    private List<AudioSource> pausedSources = new List<AudioSource>();

    /// <summary>
    /// Applied as min and max 3D distance to each source passed to RegisterWorldSFXSource.
    /// </summary>
    public const float Max3DSoundRange = 65;
    public const float Min3DSoundRange = 45;
	
	/// <summary>
	/// Static so the volumes outlive a destroyed manager; sources built later pick up the current
	/// values.
	/// </summary>
	private static float sfxVolume = MAX_SFX_VOLUME;
	private static float musicVolume = MAX_MUSIC_VOLUME;

	public const float MAX_SFX_VOLUME = 0.6f;
	public const float MAX_MUSIC_VOLUME = 0.3f;
	public const float MAX_CUTSCENE_VOLUME = 0.5f;
	
	public const int MAX_OWNERS = 5;

    /// <summary>
    /// Length of the current fade; the remaining crossFade divided by it gives the fading source's
    /// share of sfxVolume.
    /// </summary>
    private static float fadeTimePeriod = 1;
	
	public static float SFXVolume { get { return sfxVolume; } }
	public static float MusicVolume { get { return musicVolume; } }

    public enum Channel
    {
        Player,
        PlayerVO,
        Enemy,
        EnemyVO,
        Platform,
        /// <summary>
        /// Sizes the per-channel arrays and the loops over them, so any new channel must sit above
        /// it.
        /// </summary>
        ChannelsCount
    }
	void Awake()
	{
		// When CheckSingleton adds this component, Unity runs Awake before the static singleton is
		// assigned, so these calls only store the static volumes and CheckSingleton then builds
		// its sources at those levels.
		if(PRIROZA.GAPI_Center.GAPI_CenterInitialised())
		{
			ChangeSFXVolume(PRIROZA.GC_Data.GetSoundSetting(PRIROZA.GC_Data.soundSetting.sfx) ? MAX_SFX_VOLUME : 0.0f);
			ChangeMusicVolume(PRIROZA.GC_Data.GetSoundSetting(PRIROZA.GC_Data.soundSetting.music) ? MAX_MUSIC_VOLUME : 0.0f);
		}
	}
    void OnDestroy()
    {
        // Only the registered instance resets the static, so the next Play or Register call builds
        // a fresh manager.
        if (singleton == this)
        {
            singleton.loops.Clear();
            singleton.worldSfx.Clear();
            singleton = null;
        }
    }
    void Update()
    {
        for (int i = 0; i < (int)Channel.ChannelsCount; i++)
        {
            // Starts a queued clip as soon as its channel goes quiet, at most one per channel per
            // frame; a channel held by Pause is not quiet.
            if (blockedClips[i] != null && !blockedChannels[i].isPlaying && !pausedSources.Contains(blockedChannels[i]))
            {
                blockedChannels[i].pitch = 1;
                blockedChannels[i].clip = blockedClips[i];
                blockedChannels[i].Play();
                blockedClips[i] = null;
            }
        }
        // Linear fade of the older source: with fadeTime 2, one second in the volume is (1 / 2) ×
        // sfxVolume, which is 0.3 at full sfx volume.
        if (crossFade > 0)
        {
            AudioSource source = crossed ? crossChannelA : crossChannelB;
            source.volume = (crossFade / fadeTimePeriod) * sfxVolume;
            crossFade -= Time.deltaTime;

        }
    }
    private static void CheckSingleton()
    {
        if (singleton == null)
        {
            GameObject singleton_object = new GameObject("AudioManager");
            singleton = singleton_object.AddComponent<AudioManager>();

            GameObject unblocked_channel_object = new GameObject("UnblockedAudioChannel");
            unblocked_channel_object.transform.parent = singleton_object.transform;
            singleton.unblockedChannel = unblocked_channel_object.AddComponent<AudioSource>();
            singleton.unblockedChannel.volume = sfxVolume;

            GameObject crossA = new GameObject("CrossFadeChannelA");
            crossA.transform.parent = singleton_object.transform;
            singleton.crossChannelA = crossA.AddComponent<AudioSource>();
            singleton.crossChannelA.volume = sfxVolume;

            GameObject crossB = new GameObject("CrossFadeChannelB");
            crossB.transform.parent = singleton_object.transform;
            singleton.crossChannelB = crossB.AddComponent<AudioSource>();
            singleton.crossChannelB.volume = sfxVolume;

            for (int i = 0; i < (int)Channel.ChannelsCount; i++)
            {

                GameObject blocked_channel_object = new GameObject(((Channel)i).ToString() + "BlockedAudioChannel");
                blocked_channel_object.transform.parent = singleton_object.transform;
                singleton.blockedChannels[i] = blocked_channel_object.AddComponent<AudioSource>();
                // Player voice-over runs at sfxVolume / MAX_SFX_VOLUME, so at the maximum 0.6 it
                // plays at 1.0 and when muted at 0.
                singleton.blockedChannels[i].volume = (i != (int)Channel.PlayerVO) ? sfxVolume : sfxVolume / MAX_SFX_VOLUME;
                singleton.blockedClips[i] = null;
            }
        }
    }

	public static void ChangeSFXVolume(float volume)
	{
		if (volume != sfxVolume)
		{
			sfxVolume = volume;

			if (singleton != null)
			{
            	// Covers every child source, including loops, varied one-shots, attenuating loops
            	// and the cross-fade pair; PlayerVO is then set back to its own ratio below.
            	AudioSource[] sources = singleton.GetComponentsInChildren<AudioSource>();
				foreach (AudioSource source in sources)
				{
					source.volume = sfxVolume;
				}

                foreach (AudioSource source in singleton.worldSfx)
				{
					if (source != null)
					{
						source.volume = sfxVolume;
					}
				}
                singleton.blockedChannels[(int)Channel.PlayerVO].volume = volume / MAX_SFX_VOLUME;
			}
        }
	}
	
	public static void ChangeMusicVolume(float volume)
	{
		if (volume != musicVolume)
		{
			musicVolume = volume;
			
			if (singleton != null)
			{
                // As in the sfx loop, a destroyed registered music source is skipped.
                foreach (AudioSource source in singleton.worldMusic)
				{
					if (source != null)
					{
						source.volume = musicVolume;
					}
				}
			}
			
			if (menuMusicSource != null)
			{	
				menuMusicSource.volume = musicVolume;
			}
		}
	}

    public static void Pause()
    {
        if (singleton != null)
        {
            // Only children of the manager are searched here, and any named BackgroundMusic keeps
            // running; every source paused is recorded for Resume.
            AudioSource[] sources = singleton.GetComponentsInChildren<AudioSource>();
            foreach(AudioSource source in sources)
            {
                if (source.name != "BackgroundMusic" && source.isPlaying)
                {
                    source.Pause();
                    singleton.pausedSources.Add(source);
                }
            }
            foreach (AudioSource source in singleton.worldSfx)
            {
                if (source != null && source.isPlaying)
                {
                    source.Pause();
                    singleton.pausedSources.Add(source);
                }
            }
            foreach (AudioSource source in singleton.worldMusic)
            {
                if (source != null && source.isPlaying)
                {
                    source.Pause();
                    singleton.pausedSources.Add(source);
                }
            }
        }
    }

    public static void Resume()
    {
        if (singleton != null)
        {
            // Restarts exactly the sources Pause recorded and empties the list, so a second Resume
            // does nothing more.
            foreach (AudioSource source in singleton.pausedSources)
            {
                source.Play();
            }
            singleton.pausedSources.Clear();
        }
    }

    public static void RegisterWorldSFXSource(AudioSource source)
    {
        CheckSingleton();
        // A source registered twice is kept once and configured once.
        if (!singleton.worldSfx.Contains(source))
        {
            singleton.worldSfx.Add(source);
            source.volume = sfxVolume;
            source.minDistance = Min3DSoundRange;
            source.maxDistance = Max3DSoundRange;
        }
    }
    public static void RegisterWorldMusicSource(AudioSource source)
    {
        CheckSingleton();
        if (!singleton.worldMusic.Contains(source))
        {
            singleton.worldMusic.Add(source);
            source.volume = musicVolume;
        }
    }

    public static void PlayOneShot(AudioClip clip)
    {
        CheckSingleton();
        if (clip != null)
        {
            // Overlapping clips are allowed; PlayOneShot scales by sfxVolume on top of the
            // source's own sfxVolume, so at 0.6 the clip plays at 0.6 × 0.6 = 0.36.
            singleton.unblockedChannel.PlayOneShot(clip, sfxVolume);
        }
    }
    public static void PlayCrossFadingClip(AudioClip clip, float fadeTime)
    {
        CheckSingleton();
        // A fade starts only if either cross-fade source was already playing.
        if (singleton.crossChannelB.isPlaying || singleton.crossChannelA.isPlaying)
        {
            crossFade = fadeTime;
            fadeTimePeriod = fadeTime;
        }
        // Trace from a fresh start: the first call plays on B and sets crossed; the second plays
        // on A and clears crossed, and Update then fades B.
        AudioSource channel = crossed ? singleton.crossChannelA : singleton.crossChannelB;
        crossed = !crossed;

        channel.Stop();
        channel.pitch = 1;
        channel.volume = sfxVolume;
        channel.clip = clip;
        channel.Play();

    }
    /// <summary>
    /// Plays at once on an idle channel; otherwise the clip waits in the channel's single queue
    /// slot.
    /// </summary>
    public static void PlayQueuedOneShot(AudioClip clip, Channel channel)
    {
        CheckSingleton();
        if (clip != null)
        {
            AudioSource channel_source = singleton.blockedChannels[(int)channel];
            if (channel_source.isPlaying)
            {
                singleton.blockedClips[(int)channel] = clip;
            }
            else
            {
                channel_source.pitch = 1;
                channel_source.clip = clip;
                channel_source.Play();
            }

        }
    }
    /// <summary>
    /// Drops the clip instead of queuing when the channel is busy; returns true only when playback
    /// actually started.
    /// </summary>
    public static bool PlayBlockedOneShot(AudioClip clip, Channel channel)
    {
        CheckSingleton();
        if (clip != null)
        {
            AudioSource channel_source = singleton.blockedChannels[(int)channel];
            if (!channel_source.isPlaying)
            {
                channel_source.pitch = 1;
                channel_source.clip = clip;
                channel_source.Play();
                return true;
            } 
        }
        return false;
    }
    /// <summary>
    /// Cuts off whatever the channel is playing; a clip already waiting in the queue still plays
    /// after this one ends.
    /// </summary>
    public static void PlayImmediateOneShot(AudioClip clip, Channel channel)
    {
        CheckSingleton();
        if (clip != null)
        {
            AudioSource channel_source = singleton.blockedChannels[(int)channel];
            channel_source.Stop();
            channel_source.pitch = 1;
            channel_source.clip = clip;
            channel_source.Play();
        }
    }
    /// <summary>
    /// Each call makes a throwaway child object whose AudioSourceVary adds its own source and
    /// removes itself after playback.
    /// </summary>
    public static void PlayOneShotVary(AudioClip clip, float range)
    {
        CheckSingleton();
		
        if (clip != null)
        {
            GameObject vary_play_go = new GameObject("Varied");
            vary_play_go.transform.parent = singleton.transform;

            AudioSourceVary vary = vary_play_go.AddComponent<AudioSourceVary>();
            vary.variance = range;
            vary.clip = clip;
        }
    }
    /// <summary>
    /// No duplicate check: each call adds another looping child named Loop, and EndLoop later
    /// removes every one with this clip.
    /// </summary>
    public static void PlayLoop(AudioClip clip)
    {
        CheckSingleton();
        if (clip != null)
        {
            GameObject attenuator_go = new GameObject("Loop");
            attenuator_go.transform.parent = singleton.transform;

            AudioSource source = attenuator_go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = sfxVolume;
            source.loop = true;
            source.Play();
        }
    }
    public static void PlayBlockedLoop(AudioClip clip)
    {
        CheckSingleton();
        if (clip != null)
        {
            bool found = false;
            AudioSource[] sources = singleton.GetComponentsInChildren<AudioSource>();
            for (int i = 0, c = sources.Length; !found && i < c; i++)
            {
                // Loops are matched by the child name Loop plus the same clip, so renaming those
                // objects would break this search, EndLoop and CheckForLoop.
                found |= sources[i].name == "Loop" && sources[i].clip == clip;
            }
            if (!found)
            {
                GameObject attenuator_go = new GameObject("Loop");
                attenuator_go.transform.parent = singleton.transform;

                AudioSource source = attenuator_go.AddComponent<AudioSource>();
                source.clip = clip;
                source.volume = sfxVolume;
                source.loop = true;
                source.Play();
            }
        }
    }
    public static void EndLoop(AudioClip clip)
    {
        if (singleton != null && clip != null)
        {
            AudioSource[] sources = singleton.GetComponentsInChildren<AudioSource>();
            for (int i = 0, c = sources.Length; i < c; i++)
            {
                if (sources[i].name == "Loop" && sources[i].clip == clip)
                {
                    sources[i].Stop();
                    // Destroy takes effect at the end of the frame, so a CheckForLoop later in the
                    // same frame can still find this loop.
                    Destroy(sources[i].gameObject);
                }
            }
        }
    }
    public static bool CheckForLoop(AudioClip clip)
    {
        if (singleton != null && clip != null)
        {
            AudioSource[] sources = singleton.GetComponentsInChildren<AudioSource>();
            for (int i = 0, c = sources.Length; i < c; i++)
            {
                if (sources[i].name == "Loop" && sources[i].clip == clip)
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// The loop is built but not started; the caller's AttenuateIn starts it. Its different name
    /// keeps it out of the Loop searches, yet as a child it still follows volume changes and Pause.
    /// </summary>
    public static AudioSourceAttenuator CreateAttenuatingLoop(AudioClip clip, float attenuationPeriodIn,
        float attenuationPeriodOut)
    {
        CheckSingleton();

        GameObject attenuator_go = new GameObject("AttenuatingLoop");
        attenuator_go.transform.parent = singleton.transform;

        AudioSource source = attenuator_go.AddComponent<AudioSource>();
        source.clip = clip;
        source.volume = sfxVolume;
        source.loop = true;
        AudioSourceAttenuator attenuator = attenuator_go.AddComponent<AudioSourceAttenuator>();
        attenuator.AttenuationPeriodIn = attenuationPeriodIn;
        attenuator.AttenuationPeriodOut = attenuationPeriodOut;
        return attenuator;
    }

    public static bool IsChannelPlaying(Channel channel)
    {
        if (singleton != null)
        {
            // Reports playing state only; a clip waiting in the queue does not count.
            return singleton.blockedChannels[(int)channel].isPlaying;
        }
        return false;
    }

    public static bool IsCrossFadePlaying()
    {
        if (singleton != null)
        {
            return singleton.crossChannelA.isPlaying || singleton.crossChannelB.isPlaying;
        }
        return false;
    }
}
