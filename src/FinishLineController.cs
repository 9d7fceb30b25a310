using UnityEngine;
using PRIROZA;

/// <summary>
/// The end of a platformer level. When the Dalek drives in it stops, the level's stars, artron and progress
/// are saved, the achievements are told, and the level complete screen is shown.
/// </summary>
public class FinishLineController : MonoBehaviour
{
	/// <summary>
	/// Set once the level's session time is logged, here or by the main menu button, so it is logged once.
	/// </summary>
	public bool loggedCompletionTime;

	bool finished = false;

	void OnTriggerEnter2D(Collider2D _other)
	{
		DalekControl dalek = _other.GetComponent<DalekControl>();
		if(dalek != null && !finished)
		{
			finished = true;
			dalek.DisableForPuzzleJunction();

			LogCompletionStats();

			// The panel, the artron count-up and the achievements badge start from this.
			Messenger.Broadcast(UIMessages.UI_SHOW_LEVELCOMPLETESCREEN, MessengerMode.DONT_REQUIRE_LISTENER);
		}
	}

	void LogCompletionStats()
	{
		Dalek_CollectibleCounter counter = FindObjectOfType<Dalek_CollectibleCounter>();
		float stars = 0.0f;

		// Stars: all collected = 3, at least 66% = 2, at least 33% = 1, else 0.
		if(counter.collected == counter.totalArtron)
		{
			stars = 3.0f;
		}
		else if(counter.collected >= counter.totalArtron * 0.66f)
		{
			stars = 2.0f;
		}
		else if(counter.collected >= counter.totalArtron * 0.33f)
		{
			stars = 1.0f;
		}

		// report best score
		if(stars > GC_Data.GetBestScoreForLevel(Application.loadedLevelName))
		{
			GC_Data.SetBestScoreForLevel(Application.loadedLevelName, stars);
		}

		// The level's number comes from the level list: its artron is kept under it and the next level opens.
		PlatformerLevelInformations informations = (PlatformerLevelInformations)Resources.Load("LevelInformations/PlatformerLevelInformations");
		foreach(UILevelInformation info in informations.levels)
		{
			if(info.levelSceneName == Application.loadedLevelName)
			{
				GC_Data.SetArtronForLevel(counter.collected, info.levelIndex);
				if(info.levelIndex + 1 > GC_Data.GetCurrentLevelProgress())
				{
					GC_Data.SetCurrentLevelProgress(info.levelIndex + 1);
				}
			}
		}

		if(GAPI_Center.GAPI_CenterInitialised())
		{
			GAPI_Center.achievements.FinishedLevel(true);
			GAPI_Center.data.previousScene = Application.loadedLevelName;
			GAPI_Center.data.saveGameData();
		}

		//Stat Logging
		switch(Mathf.CeilToInt(stars))
		{
		case 0:
		case 1:
			StatLogger.LogEvent("game_level", "completed", "game_level_name", Application.loadedLevelName, "level_rating", "1_star");
			break;
		case 2:
			StatLogger.LogEvent("game_level", "completed", "game_level_name", Application.loadedLevelName, "level_rating", "2_stars");
			break;
		case 3:
			StatLogger.LogEvent("game_level", "completed", "game_level_name", Application.loadedLevelName, "level_rating", "3_stars");
			break;
		}

		if(!loggedCompletionTime)
		{
			StatLogger.LogGameSessionTime(Time.timeSinceLevelLoad, Application.loadedLevelName + "_end");
			loggedCompletionTime = true;
		}
	}
}
