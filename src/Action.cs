using UnityEngine;

//Purpose of class: base of the blocks the puzzle Dalek carries out; each takes one cell and is one step
public abstract class Action : SyntaxElement
{
	private int unitsLeft;
	private bool counting;

	public override int getWidthInCellsRecursive()
	{
		return 1;
	}

	public override int getHeightInCellsRecursive()
	{
		return 1;
	}

	/// <summary>
	/// For blocks counted in units (tiles, seconds): the first step reads the count from Parameter (no number
	/// counts as 1), and each step takes one unit. False when no unit is left to carry out.
	/// </summary>
	protected bool TakeUnit()
	{
		if (!counting)
		{
			counting = true;
			if (!int.TryParse(Parameter, out unitsLeft))
				unitsLeft = 1;
		}
		if (unitsLeft <= 0)
			return false;
		unitsLeft--;
		return true;
	}

	/// <summary>
	/// A counted block is stepped again while units are left; after the last one the run goes on after it.
	/// </summary>
	public override SyntaxElement GetNextSteppable(GameObject target)
	{
		if (counting && unitsLeft > 0)
			return this;
		counting = false;
		return base.GetNextSteppable(target);
	}

	public override void ResetAction()
	{
		counting = false;
		unitsLeft = 0;
	}
}
