/*
 * Joins the dropdown choice to the element's parameter: tens kept, ones replaced, e.g. "37" and
 * "5" give "35"; if either isn't a number, the dropdown text is copied instead.
 */
using UnityEngine;
using System;

public class RightConditionContainer: MonoBehaviour
	{
	[NonSerialized]
	public SyntaxElement se;
	
	public void OnDropDownChanged()
		{
		if(se != null)
			{
			try
				{
				int newValue2 = Convert.ToInt32(UIPopupList.current.value);
                int newValue1 = Mathf.RoundToInt(Convert.ToInt32(se.Parameter) / 10) * 10;
				se.Parameter = (newValue1 + newValue2).ToString();
				}
			catch(FormatException)
				{
				se.Parameter = UIPopupList.current.value;
				}
		}
	}
}
