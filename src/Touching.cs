/*
 * Reports whether any name in the casts list of the robot's child DalekSpace equals the parameter,
 * ignoring case; null entries never match, and NOT inverts the answer.
 */
using UnityEngine;

public class Touching : Condition {
	
	public string touch;
	private bool touching;
	public override void ParamChanged(string param)
	{
		touch = param.ToLower ();
	}
	
	public override bool GetAnswer(GameObject g)
	{
		touching = false;
		// Matches the parameter against the names DalekSpace collected.
		foreach(string temp in g.GetComponentInChildren<DalekSpace>().casts)
		{
			if(check (g, temp))
			{
				// The first match ends the search, with NOT applied here just as on the no-match
				// path.
				touching = true;
				if(conditionType == Condition.ConditionType.NOT)
					touching = !touching;
				return touching;
			}
		}
		
		if(conditionType == Condition.ConditionType.NOT)
			touching = !touching;
		return touching;
	}
	private bool check(GameObject g, string temp)
	{
		if(temp!=null && temp.ToLower ()==touch.ToLower())
		{
			return true;
		}
		return false;
	}
}
