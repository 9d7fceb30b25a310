using UnityEngine;

/// <summary>
/// Base of the buttons that start a level: the level is loaded behind the loading screen, which shows the
/// progress until the new scene replaces this one.
/// </summary>
public class UILevelButtonWithLoadingScreen : MonoBehaviour {

	/// <summary>
	/// The loading screen of this menu, kept inactive until a level is started.
	/// </summary>
	public UIPreloaderScreen loadingScreen;

	protected void loadLevelWithPreloader(string sceneName)
	{
		loadingScreen.gameObject.SetActive(true);
		loadingScreen.loadLevelWithName(sceneName);
	}
}
