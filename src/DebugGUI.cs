/*
 * Draws a full-screen debug panel with immediate-mode GUI only when showUI is set. It has a row of
 * buttons that load scenes Platformer0 to Platformer8 and ArtTest, a spacer row, and buttons that
 * reload the current scene or send the player back to the last checkpoint.
 */
using UnityEngine;

public class DebugGUI : MonoBehaviour {

	[SerializeField]
	bool showUI = false;

	void OnGUI ()
	{
		// The scene switches the panel on in the inspector.
		if( !showUI ) {
			return;
		}

		GUI.Box (new Rect (10,10,Screen.width-20,Screen.height-20), "DEBUG PANEL");
		GUILayout.BeginArea( new Rect(20,50, Screen.width-40, Screen.height-40) );
		// Level Buttons
		GUILayout.BeginHorizontal();
		// The bound is inclusive, so there are nine buttons for i = 0 to 8, and each one loads
		// "Platformer" plus its index. For example, i = 3 loads Platformer3.
		for(int i = 0; i <= 8; i++) {
			if( GUILayout.Button("Level"+i) ) {
				Application.LoadLevel("Platformer"+i);
			}
		}
		if( GUILayout.Button("ArtTest") ) {
			Application.LoadLevel("ArtTest");
		}
		GUILayout.EndHorizontal();
		
		// Spacer
		GUILayout.BeginHorizontal();
		GUILayout.Label ("----------------------------------");
		GUILayout.Label ("----------------------------------");
		GUILayout.Label ("----------------------------------");
		GUILayout.EndHorizontal();
		
		// Global buttons
		GUILayout.BeginHorizontal();
		if( GUILayout.Button("Restart level") ) {
			Application.LoadLevel(Application.loadedLevelName);
		}
		if( GUILayout.Button("Return to checkpoint") ) {
			DalekCheckpointController checkpointController = FindObjectOfType<DalekCheckpointController>();
			checkpointController.RestartAtLastCheckpoint();
		}
		GUILayout.EndHorizontal();
		
		GUILayout.EndArea();
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
