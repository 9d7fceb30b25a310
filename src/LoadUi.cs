using UnityEngine;

public class LoadUi : MonoBehaviour
{

	/// <summary>
	/// Determines if the scene is the UI scene or not.
	/// This should be set false for all other scenes. 
	/// </summary>
	public bool inUIScene; 

	// Use this for initialization
	void Start ()
	{

		// The Transition scene never loads the UI. Other scenes load PuzzleUI once, only when no
		// UI Root exists yet.
		if (Application.loadedLevelName != "Transition")
		{
			if (Application.loadedLevelName != "PuzzleUI" && GameObject.Find("UI Root") == null)
			{
                if (Application.CanStreamedLevelBeLoaded("PuzzleUI"))
                {
                    Application.LoadLevelAdditive("PuzzleUI");
                    this.enabled = false;
                }
			}
			else if (Application.loadedLevelName == "PuzzleUI" && GameObject.FindGameObjectWithTag("Player") == null)
			{
				// When PuzzleUI is opened directly with no player, a default level is loaded in
				// beside it.
				Application.LoadLevelAdditive("Junction11");
			}
		}

		else
		{
			if (inUIScene)
			{
				GameObject monitor = GameObject.Find ("Transition Monitor UI");

				if(monitor != null)
				{
					Destroy(monitor);
				}

				this.enabled = false;
			}
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Retries each frame until PuzzleUI becomes streamable, then disables itself so it loads
		// only once.
		if (Application.loadedLevelName != "Transition" && Application.loadedLevelName != "PuzzleUI" && GameObject.Find("UI Root") == null)
		{
			if(Application.CanStreamedLevelBeLoaded("PuzzleUI"))
            {
                Application.LoadLevelAdditive("PuzzleUI");
                this.enabled = false;
            }
		}
	}
}
