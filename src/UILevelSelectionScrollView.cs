/*
 * Lays out level pages to fill the panel, then picks a starting level based on the scene the
 * player came from. Start queues PopulateView, which sizes the pages and reparents them under the
 * grid, then queues DefaultSelection one second later. DefaultSelection calls SelectLevel, which
 * centres the page and sets currentlyDisplayed. Each page holds four buttons, so a button index
 * divided by four gives its page.
 */
using UnityEngine;

public class UILevelSelectionScrollView : MonoBehaviour {
	
	public UIWidget[] pages;
	public TweenAlpha blockerTween;
	public UILevelSelectionManager selectionManager;
	
	private int _currentlyDisplayed;
	private int m_maxLevel;
	public int currentlyDisplayed
	{
		get{
			return _currentlyDisplayed; 
		}
		set{
			
			if(blockerTween != null)
			{
				// The blocker fades in only on page index 2, and only when maxLevel is exactly 8.
				// Any other page or limit fades it out.
				if(value == 2 && m_maxLevel == 8)
				{
					blockerTween.PlayForward();
				}
				else
				{
					blockerTween.PlayReverse();
				}
		
				// Highlights the page's first button. SelectLevel replaces this choice straight
				// afterwards.
				selectionManager.SelectButton(selectionManager.buttons[value * 4]);
			}
			
			// With the accessibility setting on, only the shown page stays active.
			if(PRIROZA.GC_Data.GetAccessibilitySetting())
			{	
				for(int i=0 ;i<pages.Length ;i++)
				{
					if(i==value){ 
						pages[i].gameObject.SetActive(true);
					} 
					else{  
						pages[i].gameObject.SetActive(false);
					}		
				}
			}
			
			
			_currentlyDisplayed = value;
		}
	}
	
	[HideInInspector]
	public bool generatedDynamically = false;
	
	// Use this for initialization
	void Start () {
		Invoke("PopulateView",0.01f);
		PlatformerLevelInformations informations = (PlatformerLevelInformations)Resources.Load("LevelInformations/PlatformerLevelInformations");
		m_maxLevel = informations.maxLevel;
	}
	
	void CurrentlyDisplayedValueChanged()
	{
	}
	
	void PopulateView()
	{
		if(generatedDynamically || pages == null || pages.Length == 0 || GetComponentInChildren<UIGrid>() == null) return;
		
		
		Vector2 viewSize = GetComponent<UIPanel>().GetViewSize();
		GetComponentInChildren<UIGrid>().cellWidth = viewSize.x;
		GetComponentInChildren<UIGrid>().cellHeight = viewSize.y;
		for(int i=0;i<pages.Length;i++)
		{
			pages[i].width = (int)viewSize.x;
			pages[i].height = (int)viewSize.y;
			pages[i].transform.parent = GetComponentInChildren<UIGrid>().transform;
			pages[i].transform.localPosition = new Vector2(pages[i].transform.localPosition.x, 0);
		}
		
		GetComponentInChildren<UIGrid>().Reposition();
		
		Invoke("DefaultSelection", 1);
	}
	
	void DefaultSelection()
	{
		PlatformerLevelInformations informations = (PlatformerLevelInformations)Resources.Load("LevelInformations/PlatformerLevelInformations");
		int maxLevel = informations.maxLevel;
		
		
		if(PRIROZA.GAPI_Center.data != null && PRIROZA.GAPI_Center.data.previousScene == "MainMenu")
		{
			// Coming from the main menu, the saved progress is highlighted, clamped to
			// 1..maxLevel.
			int indexToHighlight = Mathf.Clamp(PRIROZA.GC_Data.GetCurrentLevelProgress(), 1, maxLevel);
			SelectLevel(indexToHighlight);
		}
		else if(PRIROZA.GAPI_Center.data != null && PRIROZA.GAPI_Center.data.previousScene != null && PRIROZA.GAPI_Center.data.previousScene.Contains("Platformer"))
		{
			// Coming back from a level, a previous scene of "Platformer3" leaves "3", so level 4
			// is highlighted. int.Parse throws if the remainder is not a number.
			string lastNumericCharacters = PRIROZA.GAPI_Center.data.previousScene.Replace("Platformer", string.Empty);
			int indexToHighlight = Mathf.Clamp(int.Parse(lastNumericCharacters) + 1, 1, informations.maxLevel + 1);
			SelectLevel(indexToHighlight);
		}else
		{
			SelectLevel(1);
		}
	}
	
	void SelectLevel(int levelIndex)
	{
		int indexToHighlight = levelIndex - 1;
		// Converts to zero-based and clamps to the button list. For level 6, index 5 sits on page
		// 5 / 4 = 1.
		indexToHighlight = Mathf.Clamp(indexToHighlight, 0, selectionManager.buttons.Length - 1);
		
		GetComponent<UICenterOnChild>().CenterOn(pages[indexToHighlight / 4].transform);
		currentlyDisplayed = indexToHighlight / 4;
		selectionManager.SelectButton(selectionManager.buttons[indexToHighlight]);
		selectionManager.buttons[indexToHighlight].PlayLevelAudio();
		
	}
	
	
	// Update is called once per frame
	void Update () {
		
	}
}
