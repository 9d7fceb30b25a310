/*
 * Goes back toward the main menu on release, after logging the exit and saving. If the scene has a
 * "Winning" object, logging goes through that component. Otherwise the level name, last checkpoint
 * name and session time are logged, and the finish line's flag stops a second time entry.
 */
using UnityEngine;

public class UIMainMenuButton : MonoBehaviour
{
    public AudioClip click;

    void OnPress(bool isPress)
    {
        if (isPress)
        {
            AudioManager.PlayOneShot(click);
        }
        else
        {
            GameObject winningObject = GameObject.Find("Winning");
            if (winningObject != null)
            {
                StatLogger.LogEvent("game_level", "return_to_main_menu", "game_level_name", winningObject.GetComponent<Winning>().GetType().Name, "game_distance_completed", "0");
                winningObject.GetComponent<Winning>().LogGameSessionTime();
            }
            else
            {
				DalekCheckpointController checkpointController = FindObjectOfType<DalekCheckpointController>();
				StatLogger.LogEvent("game_level", "return_to_main_menu", "game_level_name", Application.loadedLevelName, "game_distance_completed", checkpointController != null ? checkpointController.getLastCheckpointName() : "0");
				
				FinishLineController finishLineController = FindObjectOfType<FinishLineController>();
				if(finishLineController == null || !finishLineController.loggedCompletionTime)
				{					
					StatLogger.LogGameSessionTime(Time.timeSinceLevelLoad, Application.loadedLevelName);
					if(finishLineController != null)
					{
						finishLineController.loggedCompletionTime = true;
					}
				}
            }
            // Time.timeScale carries across scene loads, so any pause is undone before leaving.
            Time.timeScale = 1;

            if (PRIROZA.GAPI_Center.data != null)
            {
                PRIROZA.GAPI_Center.achievements.FinishedLevel(false);
                PRIROZA.GAPI_Center.data.saveGameData();
            }

            // The selection screens load MainMenu directly. Other scenes go through ExitJunction,
            // with its target set first.
            if (Application.loadedLevelName == "LevelSelect" || Application.loadedLevelName == "PuzzleSelect")
            {
				Application.LoadLevel("MainMenu");
            }
			else
			{
				ExitJunction.levelToLoad = "MainMenu";
				Application.LoadLevel("ExitJunction");
			}
        }
    }
}
