// Stand-in for the Easy Movie Texture video player (MediaPlayerCtrl): no file is opened, decoded, shown or
// heard. Load(name), or Start with m_strFileName set in the inspector, "plays" the video when m_bAutoPlay is
// on: isPlaying is true from the next frame on (a player opens the file first), and the played time advances
// by the real frame time (Time.timeScale does not slow a video) until the video's length, when it stops
// (isPlaying false) or, with m_bLoop, starts over. Stop ends it at once. GetVideoTexture answers a blank Texture2D named like the file; the volume is
// only stored.
// Stand-in only: defaultVideoLength (5 s) is the length of every video, SetVideoLength(fileName, seconds)
// sets one video's length (fileName as given to Load or m_strFileName); both go back to the default on
// Host.Reset. volume reads back the last SetVolume.
using System.Collections.Generic;
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
	public static float defaultVideoLength = 5f;
	static readonly Dictionary<string, float> s_VideoLengths = new Dictionary<string, float>();

	public string m_strFileName;
	public bool m_bAutoPlay = true;
	public bool m_bLoop;

	bool m_Playing;
	float m_PlayedTime;
	float m_Length;
	int m_StartFrame;
	float m_Volume = 1f;
	Texture2D m_VideoTexture;

	static MediaPlayerCtrl()
	{
		Host.OnReset += () =>
		{
			defaultVideoLength = 5f;
			s_VideoLengths.Clear();
		};
	}

	public static void SetVideoLength(string fileName, float seconds)
	{
		s_VideoLengths[fileName] = seconds;
	}

	public bool isPlaying
	{
		get { return m_Playing && Time.frameCount != m_StartFrame; }
	}

	public float volume
	{
		get { return m_Volume; }
	}

	void Start()
	{
		if (m_VideoTexture == null && !string.IsNullOrEmpty(m_strFileName)) Load(m_strFileName);
	}

	public void Load(string fileName)
	{
		m_strFileName = fileName;
		float length;
		m_Length = s_VideoLengths.TryGetValue(fileName, out length) ? length : defaultVideoLength;
		m_VideoTexture = new Texture2D();
		m_VideoTexture.name = fileName;
		m_PlayedTime = 0f;
		m_Playing = m_bAutoPlay;
		m_StartFrame = Time.frameCount;
	}

	public Texture2D GetVideoTexture()
	{
		return m_VideoTexture;
	}

	public void SetVolume(float volume)
	{
		m_Volume = volume;
	}

	public void Stop()
	{
		m_Playing = false;
		m_PlayedTime = 0f;
	}

	void Update()
	{
		if (!m_Playing || Time.frameCount == m_StartFrame) return;
		m_PlayedTime += Time.unscaledDeltaTime;
		if (m_PlayedTime < m_Length) return;
		if (m_bLoop && m_Length > 0f) m_PlayedTime = Mathf.Repeat(m_PlayedTime, m_Length);
		else Stop();
	}
}
