/*
 * Passes the dropdown's current value to the attached condition, through both ParamChanged and
 * Parameter.
 */
using UnityEngine;

public class ConditionContainer : MonoBehaviour
{
	
	[System.NonSerialized]
	public Condition condition;
	
	public void OnDropDownChanged()
	{
		if(condition != null)
		{
			condition.ParamChanged(UIPopupList.current.value);
		condition.Parameter = UIPopupList.current.value;
		}
	}
	
}
