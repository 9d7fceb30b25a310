/*
 * Plays the cutscene video selected by the static cutsceneNameToPlay, then loads sceneToLoad after
 * playback ends or is skipped. Start loads the mapped file into MediaPlayerCtrl unless a filename
 * is already set, hides the texture and the skip button, and starts PlayMovieAfterDelay. That
 * coroutine waits for playback, shows the video, sets the volume from the sound setting, and
 * enables the subtitles and the skip button. Update watches for the player stopping, hides the UI,
 * and loads the next scene on a later frame. It also keeps the volume in step with the sfx
 * setting.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PRIROZA;

public class CutsceneController : MonoBehaviour
{
	public static string cutsceneNameToPlay = "1";
	public string sceneToLoad = string.Empty;

	public SubtitleController subtitles;
	public GameObject skipButton;
	bool waitingForStart = true;
	bool loadNextFrame;
	bool muted;

	static Dictionary<string, string> cutsceneFullNames = new Dictionary<string, string>(){
		{ "1", "CUTSCENE 1_SHORT_FINAL_HQ.mp4"},
		{ "2", "CUTSCENE 2_FINAL_HQ.mp4"},
		{ "3a", "CUTSCENE 3A_FINAL_HQ.mp4"},
		{ "3b", "CUTSCENE 3B_FINAL_HQ.mp4"},
		{ "4", "CUTSCENE 4 FINAL_960.mp4"}
	};	


	GameObject loadingLabel;

	void Start ()
	{
		MenuMusic.DestroyMenuMusic ();

		// Cutscene 3b goes through the ExitCutscene scene, which then loads Platformer9.
		if(cutsceneNameToPlay == "3b")
		{
			sceneToLoad = "ExitCutscene";
			ExitCutscene.levelToLoad = "Platformer9";
		}
	
		MediaPlayerCtrl mpc = GetComponent<MediaPlayerCtrl> ();

		if (string.IsNullOrEmpty (mpc.m_strFileName)) {
			mpc.m_bAutoPlay = true;
			mpc.m_bLoop = false;
			// A key missing from cutsceneFullNames throws KeyNotFoundException here.
			mpc.Load ("Videos/" + cutsceneFullNames [cutsceneNameToPlay]);
		}

		// A near-zero alpha keeps the widget drawn but practically invisible until the coroutine
		// raises it to 1.
		GetComponent<UITexture> ().alpha = 0.01f;
		waitingForStart = true;
		StartCoroutine (PlayMovieAfterDelay ());

		if (subtitles != null) {
			subtitles.filename = "Cutscene" + cutsceneNameToPlay;
			subtitles.ParseFile();
			subtitles.enabled = false;
		}

		loadingLabel = GameObject.Find("LoadingLabel");
		if(loadingLabel != null)
		{
			loadingLabel.SetActive(false);
		}

		skipButton.SetActive(false);

		// Decrease the background loading thread priority while watching video
		Application.backgroundLoadingPriority = ThreadPriority.Low;
	}

	IEnumerator PlayMovieAfterDelay ()
	{
		MediaPlayerCtrl mpc = GetComponent<MediaPlayerCtrl> ();
		float startTime = Time.timeSinceLevelLoad;
		// Continues once playback starts or 5 seconds pass, whichever comes first; after a
		// timeout, waitingForStart is still cleared, so Update sees a stopped player and moves on.
		while (!mpc.isPlaying && (Time.timeSinceLevelLoad - startTime) < 5f) {
			yield return null;
		}

		GetComponent<UITexture> ().mainTexture = mpc.GetVideoTexture ();
		// An origin of (1,1) with a width and height of -1 flips the video texture both
		// horizontally and vertically.
		GetComponent<UITexture> ().uvRect = new Rect (1f, 1f, -1f, -1f);

		waitingForStart = false;

		if (audio.clip == null) {
		}
		
		// if sfx is OFF, mute audio!
		muted = (GAPI_Center.GAPI_CenterInitialised () && !GC_Data.GetSoundSetting (GC_Data.soundSetting.sfx));

		// The volume is 0 only when GAPI is initialised and sfx is off; in every other case,
		// including before GAPI is set up, it is 0.5.
		GetComponent<MediaPlayerCtrl> ().SetVolume (muted ? 0f : 0.5f);

		if (subtitles != null) {
			subtitles.enabled = true;
		}
		StatLogger.LogEvent ("game_video", "started", "game_video_id", "cutscene" + cutsceneNameToPlay);

		skipButton.SetActive (true);

		yield return new WaitForSeconds (0.5f);

		GetComponent<UITexture> ().alpha = 1f;
	}

	public void OnSkipClicked ()
	{
		StatLogger.LogEvent ("game_video", "skipped", "game_video_id", "cutscene" + cutsceneNameToPlay);
		MediaPlayerCtrl mpc = GetComponent<MediaPlayerCtrl> ();
		mpc.Stop ();
		audio.Stop ();
	}
	             
	void Update()
	{	
		// Loading waits until a frame after loadNextFrame was set, so the UI hiding runs first;
		// the return makes Update retry every frame until the scene can be streamed.
		if (loadNextFrame) {
			if (Application.CanStreamedLevelBeLoaded (sceneToLoad)) {
				Application.LoadLevel(sceneToLoad);
			}
			return;
		}

		if (!waitingForStart) {
			// skip on space or Esc
			if (Input.GetKeyDown (KeyCode.Space) || Input.GetKeyDown (KeyCode.Escape)) {
				OnSkipClicked ();
			}
		}

		MediaPlayerCtrl mpc = GetComponent<MediaPlayerCtrl> ();

		if (!waitingForStart) {
			// Reaches this point both at the natural end of the video and after OnSkipClicked
			// stops the player.
			bool hasStopped = !mpc.isPlaying;

			if (hasStopped) {
				skipButton.SetActive(false);
				GetComponent<UIWidget>().enabled = false;
				if(loadingLabel != null)
				{
					loadingLabel.SetActive(true);
				}
				if(subtitles != null)
				{
					subtitles.transform.parent.gameObject.SetActive(false);
				}

				GameObject buttonsAndPopups = GameObject.Find("ButtonsAndPopups");
				if(buttonsAndPopups != null)
				{
					buttonsAndPopups.SetActive(false);
				}

				loadNextFrame = true;
			}
		}

		// if sound setting changes, mute/unmute accordingly
		bool shouldBeMuted = (GAPI_Center.GAPI_CenterInitialised () && !GC_Data.GetSoundSetting (GC_Data.soundSetting.sfx));

		if (muted != shouldBeMuted) {
			muted = shouldBeMuted;
			GetComponent<MediaPlayerCtrl> ().SetVolume (muted ? 0f : 0.5f);
		}
	}
}
