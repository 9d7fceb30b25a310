using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A condition node: NONE wraps one child, AND/OR combine two children, NOT is honoured by the
/// sensing subclasses themselves.
/// </summary>
[System.Serializable]
public class Condition : SyntaxElement
{
 	public ConditionType conditionType;
	private List<Condition> ifConditions = new List<Condition>();
	public enum ConditionType
	{
		NONE,
		AND,
		OR,
		NOT
	};
	
	// Be careful with serialization. If you serialize a property that is both get and set
	// it will set BOTH serializedIfConditions & ifConditions ... do not do this.
	// serialization only would require a get so that is why this is read-only
	public List<Condition> serializedIfConditions
	{
		get { return ifConditions; }
	}
	
	public override int getWidthInCellsRecursive()
	{
		return 1; // base conditions have a width of 1
	}
	
	public override int getHeightInCellsRecursive()
	{
		return 1; // base conditions have a height of 1;
	}
	
	/// <summary>
	/// Children are visited in the same cell row, each one column to the right of the previous. A
	/// copy of the list is walked, since a visitor may put a child back in its slot (LoadFunction).
	/// </summary>
	public override void Visit(SyntaxElement.Visitor visitor, int x, int y)
	{
		visitor(this, x, y, new IAttachedObject[] { nextAttachedObject() });
		
		foreach(Condition condition in ifConditions.ToArray())
		{
			condition.Visit(visitor, x, y); 
			x++;
		}
	}
	
	
	/// <summary>
	/// AND and OR read only the first two children, and both are always evaluated, with no
	/// short-circuit. Fewer than two children throws.
	/// </summary>
	public bool GetYesOrNo(GameObject target)
	{
if(conditionType==ConditionType.AND)
{
	bool temp1=false;
	bool temp2 = false;
		temp1 = ifConditions[0].GetAnswer(target);
		temp2 = ifConditions[1].GetAnswer(target);
			return (temp1&&temp2);
}
else if(conditionType==ConditionType.OR)
{
	bool temp1=false;
	bool temp2 = false;
		temp1 = ifConditions[0].GetAnswer(target);
		temp2 = ifConditions[1].GetAnswer(target);
			return (temp1||temp2);
}
	else if(ifConditions.Count>0)
		if(ifConditions[0]!=null)
		{
			return ifConditions[0].GetAnswer(target);
		}
			return false;
	}


	
	/// <summary>
	/// Pads the child list: one existing child gets a second, and an empty AND/OR gets two NONE
	/// placeholders.
	/// </summary>
	public void SetCondition(ConditionType c)
	{
		conditionType = c;
		if(ifConditions.Count==1){

			Condition temp1 = new Condition();
			ifConditions.Add(temp1);
			temp1.conditionType=ConditionType.NONE;
		}
		else if(conditionType == ConditionType.AND||conditionType == ConditionType.OR)
		{
			if(ifConditions.Count==0)
			{
				Condition temp1 = new Condition();
				Condition temp2 = new Condition();
				ifConditions.Add(temp1);
				ifConditions.Add(temp2);
				temp1.conditionType=ConditionType.NONE;
				temp2.conditionType=ConditionType.NONE;
			}
		}
	}
	
	/// <summary>
	/// Destroys the old child's visual before swapping; the new child inherits the old slot's
	/// condition type.
	/// </summary>
	public void ReplaceConditions(Condition c, int index)
	{
		if(ifConditions[index]!=null && ifConditions[index].attachedObject!=null)
		{
			UnityEngine.Object.Destroy(((SyntaxVisuals)ifConditions[index].attachedObject).gameObject);
		}
		
		ConditionType temp = ifConditions[index].conditionType;
		ifConditions[index]=c;
		c.conditionType=temp;
		
	}
	
	public int GetNumberOfConditions()
	{
		return ifConditions.Count;
	}
	
	public Condition GetCondition(int index)
	{
		return ifConditions[index];
	}
	
	/// <summary>
	/// The slot is kept, not shrunk, so AND/OR still find two children; the empty placeholder keeps
	/// the old type.
	/// </summary>
	public void RemoveCondition(int index)
	{
		
		ConditionType temp = ifConditions[index].conditionType;
		ifConditions.RemoveAt(index);
		ifConditions.Insert(index, new Condition());
		ifConditions[index].conditionType = temp;
	}
	
	public void ResetConditionType(int index)
	{
		ifConditions[index].conditionType = ConditionType.NONE;
	}
	
	public void AddCondition(Condition c)
	{
		ifConditions.Add(c);
	}
	
	/// <summary>
	/// Matches children by their ToString text.
	/// </summary>
	public bool CheckCondition(string c)
	{
		if(ifConditions.Exists(f => f.ToString() == c))
		{
		return true;
		}
		return false;
	}
	
	public bool CheckForAndOr()
	{
		if(conditionType == ConditionType.AND || conditionType == ConditionType.OR)
			return true;
		else
			return false;
	}
	
	public bool CheckForNot()
	{
		if(conditionType == ConditionType.NOT)
			return true;
		else
			return false;
	}
	
	public bool CheckForAnd()
	{
		if(conditionType == ConditionType.AND)
			return true;
		else
			return false;
	}
	
	public bool CheckForOr()
	{
		if(conditionType == ConditionType.OR)
			return true;
		else
			return false;
	}
	
	public virtual bool GetAnswer(GameObject target)
	{
		return false;
	}
	
	public virtual void ParamChanged(string param)
	{
		
	}


}
