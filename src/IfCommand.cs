using UnityEngine;

//Purpose of class: runs its yes branch or its no branch, as its condition answers for the Dalek
public class IfCommand : ScopeBlock
{
	public Condition condition = new Condition();
	private ScopeBlock yes;
	private ScopeBlock no;
	private GameObject incorrectConditionObject;

	public IfCommand()
	{
		yesBranch = new ScopeBlock();
		noBranch = new ScopeBlock();
	}

	public IfCommand(GameObject incorrectConditionObject) : this()
	{
		this.incorrectConditionObject = incorrectConditionObject;
	}

	public ScopeBlock yesBranch
	{
		get { return yes; }
		set
		{
			yes = value;
			yes.parentScope = this;
		}
	}

	public ScopeBlock noBranch
	{
		get { return no; }
		set
		{
			no = value;
			no.parentScope = this;
		}
	}

	public void insertIntoYes(SyntaxElement elementToInsert)
	{
		elementToInsert.addToEndOfParentList(yes, yes.childElements);
	}

	public void insertIntoNo(SyntaxElement elementToInsert)
	{
		elementToInsert.addToEndOfParentList(no, no.childElements);
	}

	// The If is one block in its scope: these inserts go beside it, the branches are filled through
	// insertIntoYes and insertIntoNo.
	public override void insertAtStart(SyntaxElement elementToInsert)
	{
		prepend(elementToInsert);
	}

	public override void insertAtEnd(SyntaxElement elementToInsert)
	{
		append(elementToInsert);
	}

	public override bool ContainsRepeat()
	{
		return yes.ContainsRepeat() || no.ContainsRepeat();
	}

	/// <summary>
	/// The If block, one more cell for an AND/OR condition, then the wider branch.
	/// </summary>
	public override int getWidthInCellsRecursive()
	{
		return BlockWidth() + Mathf.Max(yes.getWidthInCellsRecursive(), no.getWidthInCellsRecursive());
	}

	/// <summary>
	/// The no branch runs in the rows under the yes branch.
	/// </summary>
	public override int getHeightInCellsRecursive()
	{
		return yes.getHeightInCellsRecursive() + no.getHeightInCellsRecursive();
	}

	int BlockWidth()
	{
		return condition.CheckForAndOr() ? 2 : 1;
	}

	/// <summary>
	/// Connects to the next block and to the first block of each branch; the condition's blocks are visited
	/// before the branches.
	/// </summary>
	public override void Visit(Visitor visitor, int x, int y)
	{
		visitor(this, x, y, new IAttachedObject[] { nextAttachedObject(), FirstAttachedObject(yes), FirstAttachedObject(no) });
		condition.Visit(visitor, x, y);
		yes.Visit(visitor, x + BlockWidth(), y);
		no.Visit(visitor, x + BlockWidth(), y + yes.getHeightInCellsRecursive());
	}

	static IAttachedObject FirstAttachedObject(ScopeBlock branch)
	{
		if (branch.childElements.First == null)
			return null;
		return branch.childElements.First.Value.attachedObject;
	}

	public override SyntaxElement GetFirstSteppable()
	{
		return this;
	}

	/// <summary>
	/// Asks the condition when the If has run as a step; an empty branch goes straight on after the If, and
	/// a condition that cannot be answered ends the run.
	/// </summary>
	public override SyntaxElement GetNextSteppable(GameObject target)
	{
		if (!ConditionReady(condition, incorrectConditionObject))
			return null;
		ScopeBlock branch = condition.GetYesOrNo(target) ? yes : no;
		SyntaxElement first = branch.GetFirstSteppable();
		if (first != null)
			return first;
		return base.GetNextSteppable(target);
	}
}
