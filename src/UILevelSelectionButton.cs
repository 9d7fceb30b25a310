/*
 * Drives one numbered level button. At Start it loads the shared level asset, picks its entry by
 * one-based index, and shows or hides the number according to the lock state. Pressing plays a
 * click; releasing asks the manager to select this button, and the manager then shows this
 * button's entry in the description bar.
 */
using UnityEngine;

[System.Serializable]
public class UILevelInformation
{
    public string levelName;
    public string levelDescription;
    public string levelSceneName;
    public int levelIndex;
	
	public bool IsUnlocked()
	{
		// Once the center is initialised, a level is open up to the saved progress index. Before
		// that, a fixed index limit decides.
		if(PRIROZA.GAPI_Center.GAPI_CenterInitialised()){
			if(levelIndex <= PRIROZA.GC_Data.GetCurrentLevelProgress()) return true;
			else return false;
		}
		{
			return levelIndex <= 7;
		}
	}
}

public class UILevelSelectionButton : MonoBehaviour {
	public int levelIndex;
	
	[HideInInspector]
	public UILevelInformation levelInformation;
	
	public GameObject selectionMarker;
	public GameObject lockedSprite;
	public UILevelSelectionManager buttonManager;
	public AudioClip clickSound;

	private PlatformerLevelInformations informations;
	
	public UILabel numberLabel;

	// Use this for initialization
	void Start () 
	{
		informations = (PlatformerLevelInformations)Resources.Load("LevelInformations/PlatformerLevelInformations");
		// levelIndex is one-based, so button 3 reads array element 2.
		levelInformation = informations.levels[levelIndex - 1];
		
		numberLabel.text = string.Empty + levelInformation.levelIndex;
		
		
		if(IsUnlocked())
		{
			lockedSprite.SetActive(false);
			numberLabel.transform.parent.gameObject.SetActive(true);
		} else
		{
			numberLabel.transform.parent.gameObject.SetActive(false);
		}
	}
	
	public void SetSelected(bool bActive)
	{
		selectionMarker.SetActive(bActive);
	}
	
	public bool IsUnlocked()
	{
		// Both the per-level rule and the asset's maxLevel must allow the level.
		return levelInformation.IsUnlocked() && 
			(! (levelInformation.levelIndex > informations.maxLevel));
	}
	
	void OnPress(bool isPress)
	{
		if(!isPress)
		{
			buttonManager.SelectButton(this);
			StatLogger.LogEvent("game_level", "selected", "game_level_name", levelInformation.levelSceneName);
		} else
		{
			PlayLevelAudio();
		}
	}
	
	public void PlayLevelAudio()
	{
		AudioManager.PlayQueuedOneShot(clickSound, AudioManager.Channel.PlayerVO);
	}
}
