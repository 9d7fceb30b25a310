/*
 * A challenge thumbnail. When selected, it clears every selection marker through a broadcast,
 * shows its own marker, and broadcasts its level entry to the listeners. The entry comes from the
 * inspector or from SetLevelInformation.
 */
using UnityEngine;

public class UITardisChallengeButton : MonoBehaviour {
	
	public UILabel challengeNumber;
	public GameObject selectedBackground;
	public UISprite levelThumbnail;
	
	public UITardisLevelInformation levelInformation;
	
	public bool isDefaultSelection = false;
	
	// Use this for initialization
	void Start () {
		Messenger.AddListener(UIMessages.UI_TARDIS_LEVEL_UNSELECT_ALL, Unselect);
		
		if(levelInformation != null)
		{
			challengeNumber.text = levelInformation.levelThumbnailTitle;
		}
		
		if(isDefaultSelection)
		{
			// Delayed so that listeners which subscribe in their own Start are in place first.
			Invoke("Select",0.1f);
		}
	}
	
	void OnDestroy()
	{
		Messenger.RemoveListener(UIMessages.UI_TARDIS_LEVEL_UNSELECT_ALL, Unselect);
	}
	
	public void SetLevelInformation(UITardisLevelInformation p_levelInformation)
	{
		levelInformation = p_levelInformation;
		challengeNumber.text = p_levelInformation.levelThumbnailTitle;
		
		// The thumbnail sprite changes only for names longer than one character.
		if(p_levelInformation.spriteName.Length > 1)
		{
			levelThumbnail.spriteName = p_levelInformation.spriteName;
			if(GetComponent<UIButton>() != null)
			{
				GetComponent<UIButton>().normalSprite = p_levelInformation.spriteName;
			}
		}
	}
	
	void OnPress(bool isPress)
	{
		if(isPress)
		{
			AudioManager.PlayQueuedOneShot(levelInformation.buttonClick, AudioManager.Channel.Player);
		} else
		{
			Select();
		}
	}
	
	private void Select()
	{
		// Unselect-all comes first. It also reaches this button, so its marker has to be shown
		// afterwards.
		Messenger.Broadcast(UIMessages.UI_TARDIS_LEVEL_UNSELECT_ALL);
		selectedBackground.SetActive(true);
		Messenger<UITardisLevelInformation>.Broadcast(UIMessages.UI_SHOW_TARDIS_LEVEL_INFORMATION, levelInformation);
	}
	
	private void Unselect()
	{
		selectedBackground.SetActive(false);
	}
}
