/*
 * A badge showing how many achievements are unseen. It starts hidden, refreshes on four messages
 * and once, one second after Start, and hides itself when the count is zero. Until the center is
 * initialised, a refresh changes nothing.
 */
using UnityEngine;

public class UI_AchievementNotification : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		GetComponent<UISprite>().alpha = 0;
		Messenger.AddListener(UIMessages.UI_SHOW_LEVELCOMPLETESCREEN, Initialise);
		Messenger.AddListener(UIMessages.GAPI_CENTER_INITIALISED_ONLINE, Initialise);
		Messenger.AddListener(UIMessages.GAPI_CENTER_INITIALISED_OFFLINE, Initialise);
		Messenger.AddListener(UIMessages.UI_ACHIEVEMENTS_FINISHED_ANIMATING, Initialise);
		Invoke("Initialise", 1.0f);
	}
	
	void OnDestroy()
	{
		Messenger.RemoveListener(UIMessages.UI_SHOW_LEVELCOMPLETESCREEN, Initialise);
		Messenger.RemoveListener(UIMessages.GAPI_CENTER_INITIALISED_ONLINE, Initialise);
		Messenger.RemoveListener(UIMessages.GAPI_CENTER_INITIALISED_OFFLINE, Initialise);
		Messenger.RemoveListener(UIMessages.UI_ACHIEVEMENTS_FINISHED_ANIMATING, Initialise);
	}
	
	private void Initialise()
	{
		if(PRIROZA.GAPI_Center.GAPI_CenterInitialised())
		{
			if(PRIROZA.GAPI_Center.achievements.UnseenAchievementsNumber() > 0)
			{
 				GetComponent<UISprite>().alpha = 1;
				GetComponentInChildren<UILabel>().text = string.Empty + PRIROZA.GAPI_Center.achievements.UnseenAchievementsNumber();
			} else
			{
				GetComponent<UISprite>().alpha = 0;
			}
		}
	}
	
	private void randomize()
	{
		// Shuffles achievement status through the center, then refreshes the badge.
		PRIROZA.GAPI_Center.achievements.RandomizeAchievementsStatus();
		Initialise();
	}
}
