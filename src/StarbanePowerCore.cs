/*
 * Drives the power-core ending of a level. Until the player enters, only the back halo pulses. On
 * entry the Dalek is disabled, the relic appears near it, and a sound plays. After 3 seconds the
 * relic flies back to its placed position; once it is within 0.1 units, the explosion phase starts
 * with debris, arcs, the white overlay, growing camera shake, fading-in rays and a swelling halo.
 * After more than 10 seconds of explosion, the code logs completion stats and loads the Cutscene
 * scene set to play cutscene 4.
 */
using UnityEngine;
using System.Collections.Generic;
using PRIROZA;

public class StarbanePowerCore : MonoBehaviour 
{
	[SerializeField] DalekControl m_Dalek;
	[SerializeField] CameraShakeControl m_cameraShakeControl;
	[SerializeField] GameObject m_explosionContainer;
	[SerializeField] TweenAlpha m_whiteOverlay;
	[SerializeField] SpriteRenderer m_bottomRays;
	[SerializeField] SpriteRenderer m_topRays;
	[SerializeField] SpriteRenderer m_backHalo;
	
	string levelToLoad;
	string cutsceneNameToPlay;
	
	float totalTime = 0;
	float relicTime = 0;
	float explosionTime = 0;
	
	bool playerEntered = false;
	
	public GameObject m_relic;
	[SerializeField] float m_relicSpeed = 3;
	
	[SerializeField] float m_shakeIntensity = 0.1f;
	Vector3 m_relicWantedPosition = Vector3.zero;

	float musicVolumeOnEnter;

	public GameObject m_electricArcs;

	public AudioClip explosionSound;

	void Start()
	{
		//Init color of topRays and bottomRays to alpha 0
		m_topRays.color = new Color(	m_topRays.color.r,
		                            	m_topRays.color.g,
		                            	m_topRays.color.b,
		                            	0);
		
		m_bottomRays.color = new Color(	m_bottomRays.color.r,
		                               	m_bottomRays.color.g,
		                               	m_bottomRays.color.b,
		                               	0);
	}
	
	//When the player walks in
	void OnTriggerEnter2D(Collider2D _other)
	{
		// playerEntered makes the entry sequence run only once.
		if(_other.gameObject.CompareTag ("Player") && !playerEntered)
		{
			playerEntered = true;
			//Stop the dalek from moving
			m_Dalek.DisableDalek(100);
			//Activate the relic
			m_relic.SetActive(true);
			// The relic's placed position is saved as the target only once; Vector3.zero marks it
			// as not yet saved.
			if(m_relicWantedPosition == Vector3.zero)
			{
				m_relicWantedPosition = m_relic.transform.position;
				
				// Example: a Dalek at (10,2,0) starts the relic at (15,-4,0).
				m_relic.transform.position = m_Dalek.transform.position + new Vector3(5,-6,0);
			}

			AudioManager.PlayImmediateOneShot (explosionSound, AudioManager.Channel.Platform);
		}
	
	}//END OnTriggerEnter2D()
	
	void Update()
	{
		totalTime += Time.deltaTime;
		
		m_backHalo.gameObject.transform.localScale = new Vector2(0.5f + 0.1f*Mathf.Sin(totalTime), 0.5f + 0.1f*Mathf.Sin(totalTime));
		
		if(!playerEntered)
			return;
		
		// While the sequence runs, music is ducked to 0.15 every frame, or silenced if music is
		// off.
		AudioManager.ChangeMusicVolume (GC_Data.GetSoundSetting (GC_Data.soundSetting.music) ? 0.15f : 0f);
		
		// Gives a 3-second pause before the relic starts to move.
		if(relicTime < 3)
		{
			relicTime += Time.deltaTime;
		}

		else if((m_relicWantedPosition - m_relic.transform.position).magnitude > 0.1)
		{
			// Each step is m_relicSpeed times deltaTime, for example 0.05 at speed 3 and 60 FPS,
			// which is smaller than the 0.1 stop distance.
			m_relic.transform.position = m_relic.transform.position + (m_relicWantedPosition - m_relic.transform.position).normalized * m_relicSpeed * Time.deltaTime;
		}
		else
		{
			m_explosionContainer.SetActive(true);
			m_electricArcs.SetActive(true);
			
			m_whiteOverlay.enabled = true;
	
			m_cameraShakeControl.enabled = true;
			
			// Shake grows by 10 per second, for example from 0.1 to about 10.1 after one second.
			m_shakeIntensity += Time.deltaTime * 10;
			
			m_cameraShakeControl.setShakeIntensity(m_shakeIntensity);
			
			explosionTime += Time.deltaTime;
			
			// Alpha rises by deltaTime / 0.5, so the rays reach full opacity about half a second
			// in; the bottom rays reuse the top rays' alpha.
			float alphaTop = Mathf.Clamp( m_topRays.color.a+(Time.deltaTime/0.5f)*1, 0, 1);
			m_topRays.color = new Color(	m_topRays.color.r,
			                            	m_topRays.color.g,
			                            	m_topRays.color.b,
			                            	alphaTop);
			
			m_bottomRays.color = new Color(	m_bottomRays.color.r,
			                               	m_bottomRays.color.g,
			                               	m_bottomRays.color.b,
			                               	alphaTop);
			
			// Halo growth reaches its 0.5 cap after 1.5 seconds, on top of a ±0.2 pulse.
			float offset = Mathf.Clamp(explosionTime/3f,0,0.5f);
			
			m_backHalo.gameObject.transform.localScale = new Vector2(0.5f + offset + 0.2f*Mathf.Sin(totalTime), 0.5f + offset + 0.2f*Mathf.Sin(totalTime));

			// The first explosion frame only picks the destination; later frames wait for 10
			// seconds to pass and for the scene to be streamable.
			if(levelToLoad == null)
			{
				levelToLoad = "Cutscene";
				cutsceneNameToPlay  = "4";
			}
			else if(explosionTime > 10 && levelToLoad != null && Application.CanStreamedLevelBeLoaded(levelToLoad))
			{
				LogCompletionStats ();

				AudioManager.ChangeMusicVolume (GC_Data.GetSoundSetting (GC_Data.soundSetting.music) ? 0.3f : 0f);
				
				// The static is set before loading so that CutsceneController's Start reads it.
				CutsceneController.cutsceneNameToPlay = cutsceneNameToPlay;
				
				Application.LoadLevel(levelToLoad);
			}
		}
			
		
	}//END Update()

	void LogCompletionStats()
	{
		float stars = 0.0f;

		// Collecting everything gives 3 stars, at least 66% gives 2, and at least 33% gives 1; for
		// example, 50 of 100 gives 1 star.
		if (FindObjectOfType<Dalek_CollectibleCounter> ().collected == FindObjectOfType<Dalek_CollectibleCounter> ().totalArtron) {
			stars = 3.0f;
		} else if (FindObjectOfType<Dalek_CollectibleCounter> ().collected >= FindObjectOfType<Dalek_CollectibleCounter> ().totalArtron * 0.66f) {
			stars = 2.0f;
		} else if (FindObjectOfType<Dalek_CollectibleCounter> ().collected >= FindObjectOfType<Dalek_CollectibleCounter> ().totalArtron * 0.33f) {
			stars = 1.0f;
		}

		// report best score
		if (stars > GC_Data.GetBestScoreForLevel (Application.loadedLevelName)) {
			// A lower rating never overwrites the stored best score for this level.
			GC_Data.SetBestScoreForLevel (Application.loadedLevelName, stars);
		}

		if (GAPI_Center.GAPI_CenterInitialised ()) {
			GAPI_Center.achievements.FinishedLevel (true);
			GAPI_Center.data.previousScene = Application.loadedLevelName;
		}
		
		
		//Stat Logging
		switch (Mathf.CeilToInt(stars)) {
		case 0:
		case 1:
			StatLogger.LogEvent ("game_level", "completed", "game_level_name", Application.loadedLevelName, "level_rating", "1_star");
			break;
		case 2:
			StatLogger.LogEvent ("game_level", "completed", "game_level_name", Application.loadedLevelName, "level_rating", "2_stars");
			break;
		case 3:
		case 4:
			StatLogger.LogEvent ("game_level", "completed", "game_level_name", Application.loadedLevelName, "level_rating", "3_stars");
			break;
			
		}
		
		// Session time is logged under the level name with an _end suffix.
		StatLogger.LogGameSessionTime (Time.timeSinceLevelLoad, Application.loadedLevelName + "_end");
		StatLogger.LogEvent ("game_complete", "true", new Dictionary<string, object>());
	}
}
