/*
 * Builds the level pages for the sibling selection scroll view at runtime. It creates three page
 * widgets side by side and fills each with up to four instantiated challenge buttons, eleven in
 * all. Setting generatedDynamically makes PopulateView leave these pages alone.
 */
using UnityEngine;

public class UITardisChallengesScrollView : MonoBehaviour 
{
	public GameObject tardisTrainingButtonPrefab;
	public UITardisLevelInformation[] levelInformation;
	
	void OnEnable()
	{
		// The first enable builds the pages; later ones keep them.
		if(!GetComponent<UILevelSelectionScrollView>().generatedDynamically)
		{
			Invoke("GenerateContent",0.1f);
		}
	}
	
	void GenerateContent()
	{
		GetComponent<UILevelSelectionScrollView>().pages = new UIWidget[3];
		GetComponent<UILevelSelectionScrollView>().generatedDynamically = true;
		Vector2 viewSize = GetComponent<UIPanel>().GetViewSize();
		int currentButton = 0;
		for(int pages=0;pages<3;pages++)
		{
			// Each page is a bare widget registered with the panel.
			GameObject pageWidgetObject = new GameObject();
			UIWidget pageWidget = pageWidgetObject.AddComponent<UIWidget>();
			
			GetComponent<UILevelSelectionScrollView>().pages[pages] = pageWidget;
			GetComponent<UIPanel>().AddWidget(pageWidget);
			
			pageWidgetObject.name = "PageWidget";
			
			pageWidget.SetRect(0, 0, viewSize.x, viewSize.y);
			pageWidgetObject.transform.parent = GetComponent<UIPanel>().transform;
			
			pageWidgetObject.transform.localScale = new Vector3(1, 1, 1);
			// Page n sits n view widths to the right.
			pageWidgetObject.transform.localPosition = new Vector2(viewSize.x * pages, GetComponent<UIPanel>().clipOffset.y);
			
			for(int buttonOffset = 0; buttonOffset<4;buttonOffset++)
			{
				// Stops at eleven buttons, so the last page holds three. levelInformation needs at
				// least eleven entries.
				if(currentButton < 11)
				{
					GameObject trainingButton = (GameObject)Instantiate(tardisTrainingButtonPrefab);
					trainingButton.name = "TardisButton"+(currentButton+1);
					trainingButton.GetComponentsInChildren<UITardisChallengeButton>()[0].SetLevelInformation(levelInformation[currentButton]);
	
					trainingButton.transform.parent = pageWidgetObject.transform;
					float buttonWidth = trainingButton.GetComponent<UIWidget>().localSize.x;
					// Equal gaps: with a view of 1000 and buttons of 200, gap = (1000 - 800) / 5 =
					// 40, so x runs -360, -120, 120, 360.
					float offsetLeftAndRight = (viewSize.x - buttonWidth * 4) / 5.0f;
					trainingButton.transform.localPosition = new Vector2((viewSize.x / -2) + (buttonWidth / 2) + offsetLeftAndRight + (buttonOffset * (buttonWidth + offsetLeftAndRight)), 0);
					trainingButton.transform.localScale = new Vector3(1, 1, 1);
					// Tab order within a page runs from 6 to 9.
					trainingButton.GetComponentInChildren<InputChild>().TabIndex = 6 + buttonOffset;
					currentButton++;
				}
			}
		}
	}
}
