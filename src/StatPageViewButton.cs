using UnityEngine;

//Purpose of script: to Log Page view events that can be linked to buttons in the game's front end UI
public class StatPageViewButton : MonoBehaviour {
	//name of page to be logged when button is clicked
	public string pageName;
	
	//Purpose of function: Logs event that particular page view has been viewed
	void OnClick()
	{
		// An empty or unset pageName is still logged as a page view.
		EchoInterface.Instance.LogPageView(pageName);
	}

}
