/*
 * Remembers the level most recently broadcast by a challenge button. On release it records the
 * current scene for the transition, logs a click and loads that level through the preloader.
 */
using UnityEngine;

public class UIPLayTardisLevelButton : UILevelButtonWithLoadingScreen {

	public UILabel buttonLabel;
	
	private UITardisLevelInformation levelInformation;
	
	public AudioClip click;
	
	// Use this for initialization
	void Start () {
		// A broadcast must arrive before the first release, because levelInformation starts unset.
		Messenger<UITardisLevelInformation>.AddListener(UIMessages.UI_SHOW_TARDIS_LEVEL_INFORMATION, SetInformations);
	}
	
	void OnDestroy()
	{
		Messenger<UITardisLevelInformation>.RemoveListener(UIMessages.UI_SHOW_TARDIS_LEVEL_INFORMATION, SetInformations);
	}
	
	public void SetInformations(UITardisLevelInformation p_levelInformation)
	{
		levelInformation = p_levelInformation;
		buttonLabel.text = "PLAY LEVEL";		
	}
	
	void OnPress(bool isPress)
	{
		if(isPress)
		{
			AudioManager.PlayOneShot(click);
		} else
		{
			TransitionController.platformerLevel = Application.loadedLevelName;
			// Builds the stats name: "BurnSandbox2" becomes "burnsandbox2", then "burn2", then
			// "draw2".
			string buttonName = levelInformation.levelSceneName.ToLower();
			buttonName = buttonName.Replace("sandbox", string.Empty);
			buttonName = buttonName.Replace("burn", "draw");
			StatLogger.LogEvent("game_click", buttonName, "game_referring_page", "tardis_menu");
			loadLevelWithPreloader(levelInformation.levelSceneName);
		}
	}
}
