/*
 * On release, logs a click and asks for the achievements scene. Update loads that scene additively
 * once it can be loaded and shows "Loading ..." until then.
 */
using UnityEngine;

public class UI_AchievementsAdditiveButton : MonoBehaviour {
	public AudioClip click;

	/// <summary>
	/// Null means no load is pending.
	/// </summary>
	string levelToLoad;
	
	void OnPress(bool isPress)
	{
		if(isPress)
		{
			AudioManager.PlayOneShot(click);
			return;
		}
		// The referring page is "main" only when pressed from the main menu scene.
		StatLogger.LogEvent("game_click", "achievements", "game_referring_page", (Application.loadedLevelName == "MainMenu")?"main":"in_game");
		
		levelToLoad = "AchievementsAndProgress";
		if(!Application.CanStreamedLevelBeLoaded(levelToLoad))
		{
			transform.FindChild("Label").GetComponent<UILabel>().text = "Loading ...";
		}
	}
	void Update()
	{
		if( levelToLoad!=null && Application.CanStreamedLevelBeLoaded(levelToLoad))
		{
			transform.FindChild("Label").GetComponent<UILabel>().text = "ACHIEVEMENTS";
			Application.LoadLevelAdditive(levelToLoad);
			// Clearing the field makes the additive load happen once per press.
			levelToLoad = null;
		}
	}

}
