/*
 * Continue button from a finished junction. It restores normal time and marks the junction done.
 * It records the level by the Winning component's class name, also as the completed junction for
 * Skip. Then it logs the event and loads ExitJunction.
 */
using UnityEngine;
using Bugsplat;

/*  Purpose:    Allows the player to continue from Junctions to the next platformer level
*/
public class ContinueToPlatformer : MonoBehaviour {
    #region Fields
    public AudioClip click;
    #endregion
    void OnClick()
    {
        AudioManager.PlayOneShot(click);
        Time.timeScale = 1.0f;

        TransitionController.completedJunction = true;
        UITardisHologramTrigger.PostPuzzleJunction = true;
        string levelName = UnityEngine.GameObject.Find("Winning").GetComponent<Winning>().GetType().Name;
        if (gameObject.name == "Skip")
        {
            TransitionController.completedJunctionName = levelName;
        }
        StatLogger.LogEvent("game_level", "continue", "game_level_name", levelName);
        ExitJunction.levelToLoad = TransitionController.platformerLevel;
        Application.LoadLevel("ExitJunction");
    }
}
