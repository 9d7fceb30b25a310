/*
 * Shows exactly one of two objects: OnItem when the flag is true, OffItem otherwise.
 */
using UnityEngine;

public class UIOnOffItem : MonoBehaviour {
	
	public GameObject OnItem;
	public GameObject OffItem;
	
	public void ToggleItem(bool onOrOff)
	{

		if(onOrOff)
        {
			OnItem.SetActive(true);
		    OffItem.SetActive(false); 
        }
		else
		{
			OnItem.SetActive(false);
		    OffItem.SetActive(true);
		}
	}
}
