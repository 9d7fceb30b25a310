/*
 * Draws a top-right button that loads the MainMenu scene.
 */
using UnityEngine;

public class PlatformGUI : MonoBehaviour {

	void OnGUI() {
		if(GUI.Button( new Rect(Screen.width - 100,10,80,20), "main menu" )) {
			Application.LoadLevel("MainMenu");
		}
	}

}
