using PRIROZA;
using UnityEngine;

public class UI_UnlockAllLevelsCheatCode : MonoBehaviour
{	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		// GetKey is true on every frame the key is held, so each of X, R and C repeats while it is
		// down; A toggles, so it acts on the frame the key goes down only.
		if (Input.GetKey(KeyCode.X))
		{
			GetComponent<UILabel>().text = "ALL LEVELS UNLOCKED";
			GetComponent<UILabel>().alpha = 1;
		    // Progress 8 stands for all levels unlocked and 1 for a reset to the start.
		    GC_Data.SetCurrentLevelProgress(8);
		}
		
		if (Input.GetKey(KeyCode.R))
		{
		    GetComponent<UILabel>().text = "PROGRESS RESET";
		    GetComponent<UILabel>().alpha = 1;
		    GC_Data.SetCurrentLevelProgress(1);
		}

        if (Input.GetKey(KeyCode.C))
        {
            GetComponent<UILabel>().text = "PlayerPrefs.DeleteAll()";
            GetComponent<UILabel>().alpha = 1;
            // This wipes every PlayerPrefs key, not only this game's progress.
            PlayerPrefs.DeleteAll();
        }

        if (Input.GetKeyDown(KeyCode.A))
        {
            GC_Data.SetAccessibilitySetting(!GC_Data.GetAccessibilitySetting());
            GetComponent<UILabel>().text = "ACCESSIBILITY : " + (GC_Data.GetAccessibilitySetting() ? "ON" : "OFF");
            GetComponent<UILabel>().alpha = 1;
        }
    }
}
