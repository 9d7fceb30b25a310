/*
 * Page markers for the achievement scroll view. After a short delay, one toggle per page is
 * created in the grid and told its index. Every frame, the toggle for the shown page is turned on
 * and the others off.
 */
using UnityEngine;

public class UI_AchievementPageControl : MonoBehaviour 
{
	public GameObject pageControlObject;
	public UI_AchievementScrollView scrollView;
	private UIToggle[] toggles;

	// Use this for initialization
	void Start () 
	{
		Invoke("initPages", 0.2f);
	}
	
	private void initPages()
	{		
		toggles = new UIToggle[scrollView.pages.Length];
		for(int i=0;i<scrollView.pages.Length;i++)
		{
			GameObject currentToggle = (GameObject)Instantiate(pageControlObject);
			GetComponent<UIGrid>().AddChild(currentToggle.transform);
			currentToggle.transform.localScale = transform.localScale;
			toggles[i] = currentToggle.GetComponent<UIToggle>();
			currentToggle.GetComponent<UI_PageMarkerButton>().index = i;
		}
		GetComponent<UIGrid>().Reposition();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// There is nothing to sync until initPages has run.
		if(toggles == null) return;
		
		for(int i=0;i<scrollView.pages.Length;i++)
		{
			toggles[i].value = i == scrollView.currentlyDisplayed;
		}
	}
}
