using UnityEngine;

public class ExitJunction : MonoBehaviour {

	/// <summary>
	/// The level the ExitJunction scene loads: the platformer level a junction came from, or the main menu.
	/// </summary>
	public static string levelToLoad = "MainMenu";

	void Awake()
	{
		GetComponent<UIPreloaderScreen> ().loadLevelWithName (levelToLoad);
	}
}
