/*
 * Plays a click on press. On release it loads the description bar's current level through the
 * preloader, then clears the junction flag.
 */
using UnityEngine;

public class UIPlayLevelButton : UILevelButtonWithLoadingScreen {

	public UILevelDescriptionBar descriptionBar;
	
	public AudioClip click;
	
	void OnPress(bool isPress)
	{
		if(isPress)
		{
			AudioManager.PlayOneShot(click);
		} else
		{
			loadLevelWithPreloader(descriptionBar.GetLevelInformation().levelSceneName);
			TransitionController.completedJunction = false;
			
		}
	}
}
