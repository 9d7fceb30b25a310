/*
 * Keeps one highlighted button in its list. SelectButton marks only the requested button and sends
 * that button's level entry to the description bar.
 */
using UnityEngine;

public class UILevelSelectionManager : MonoBehaviour {
	public UILevelSelectionButton[] buttons;
	
	public UILevelDescriptionBar levelDescriptionBar;
	public UIOnOffItem toggleBackground;
	// Use this for initialization
	void Start () {
	
	}

	public void SelectButton(UILevelSelectionButton buttonToSelect)
	{
		for(int i=0;i<buttons.Length;i++)
		{
			buttons[i].SetSelected(buttons[i] == buttonToSelect);	
			if(buttons[i] == buttonToSelect)
			{
				levelDescriptionBar.SetLevelInformation(buttons[i].levelInformation);
			}  
		}
	}
}
