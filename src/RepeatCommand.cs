using UnityEngine;

//Purpose of class: runs the blocks it holds again and again: Parameter times (2147483647 for Repeat Forever), or,
//with a condition block (Repeat Until), until its condition answers yes
public class RepeatCommand : ScopeBlock
{
	public bool hasConditionBlock;
	public Condition condition = new Condition();
	private GameObject incorrectConditionObject;
	private int timesLeft;
	private bool counting;
	private bool runBody;

	public RepeatCommand()
	{
	}

	public RepeatCommand(bool hasConditionBlock, GameObject incorrectConditionObject)
	{
		this.hasConditionBlock = hasConditionBlock;
		this.incorrectConditionObject = incorrectConditionObject;
	}

	/// <summary>
	/// A counted repeat is as wide as what it holds; a Repeat Until block sits in front of what it holds,
	/// one cell more with an AND/OR condition.
	/// </summary>
	public override int getWidthInCellsRecursive()
	{
		return BlockWidth() + Mathf.Max(1, GetChildrenWidth());
	}

	int BlockWidth()
	{
		if (!hasConditionBlock)
			return 0;
		return condition.CheckForAndOr() ? 2 : 1;
	}

	public override void Visit(Visitor visitor, int x, int y)
	{
		visitor(this, x, y, new IAttachedObject[] { nextAttachedObject() });
		condition.Visit(visitor, x, y);
		VisitChildren(visitor, x + BlockWidth(), y);
	}

	/// <summary>
	/// The repeat block is a step of its own at the start of each time round.
	/// </summary>
	public override SyntaxElement GetFirstSteppable()
	{
		return this;
	}

	public override void CompleteAction(GameObject target)
	{
		if (hasConditionBlock)
			return;
		if (!counting)
		{
			counting = true;
			if (!int.TryParse(Parameter, out timesLeft))
				timesLeft = 0;
		}
		runBody = timesLeft > 0;
		if (runBody)
			timesLeft--;
	}

	public override SyntaxElement GetNextSteppable(GameObject target)
	{
		SyntaxElement first = base.GetFirstSteppable();
		if (hasConditionBlock)
		{
			if (!ConditionReady(condition, incorrectConditionObject))
				return null;
			if (!condition.GetYesOrNo(target) && first != null)
				return first;
		}
		else if (runBody && first != null)
		{
			return first;
		}
		counting = false;
		return base.GetNextSteppable(target);
	}

	/// <summary>
	/// After the last block held, the repeat block runs again while times are left (a Repeat Until block to
	/// ask its condition again).
	/// </summary>
	public override SyntaxElement GetNextSteppableStepOut(GameObject target)
	{
		if (hasConditionBlock || timesLeft > 0)
			return this;
		counting = false;
		return base.GetNextSteppableStepOut(target);
	}

	public override void ResetAction()
	{
		counting = false;
		runBody = false;
		timesLeft = 0;
	}
}
