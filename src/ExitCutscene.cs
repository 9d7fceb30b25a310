/*
 * On Awake, asks the preloader screen to load the level named by the static levelToLoad.
 */
using UnityEngine;

public class ExitCutscene : MonoBehaviour {

	public static string levelToLoad = "MainMenu";

	void Awake()
	{
		GetComponent<UIPreloaderScreen> ().loadLevelWithName (levelToLoad);
	}
}
