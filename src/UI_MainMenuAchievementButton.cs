/*
 * On release, replaces the current scene with the achievements scene.
 */
using UnityEngine;

public class UI_MainMenuAchievementButton : MonoBehaviour {

	void OnPress(bool isPress)
	{
		if(isPress)
		{
			return;
		}

		Application.LoadLevel("AchievementsAndProgress");

	}

}
