using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

//Purpose of class: a list of syntax elements run one after the other: the program's root, an If branch, and the
//base of the If, Repeat and function blocks
public class ScopeBlock : SyntaxElement
{
	private LinkedList<SyntaxElement> children = new LinkedList<SyntaxElement>();

	/// <summary>
	/// Assigning a list (LoadFunction hands a loaded program's list over) makes this scope the parent of the
	/// elements in it.
	/// </summary>
	[XmlIgnore]
	public LinkedList<SyntaxElement> childElements
	{
		get { return children; }
		set
		{
			children = value;
			foreach (SyntaxElement child in children)
			{
				child.parentScope = this;
			}
		}
	}

	/// <summary>
	/// The children as the XML holds them; loading adds them back one by one, which rebuilds their list links
	/// and parent scope.
	/// </summary>
	public SyntaxElement[] serializedChildElements
	{
		get
		{
			SyntaxElement[] list = new SyntaxElement[children.Count];
			children.CopyTo(list, 0);
			return list;
		}
		set
		{
			children = new LinkedList<SyntaxElement>();
			foreach (SyntaxElement child in value)
			{
				child.addToEndOfParentList(this, children);
			}
		}
	}

	public override int getWidthInCellsRecursive()
	{
		return Mathf.Max(1, GetChildrenWidth());
	}

	public override int getHeightInCellsRecursive()
	{
		int height = 1;
		foreach (SyntaxElement child in children)
		{
			height = Mathf.Max(height, child.getHeightInCellsRecursive());
		}
		return height;
	}

	protected int GetChildrenWidth()
	{
		int width = 0;
		foreach (SyntaxElement child in children)
		{
			width += child.getWidthInCellsRecursive();
		}
		return width;
	}

	/// <summary>
	/// The children follow each other from the given cell to the right.
	/// </summary>
	public override void Visit(Visitor visitor, int x, int y)
	{
		visitor(this, x, y, new IAttachedObject[] { nextAttachedObject() });
		VisitChildren(visitor, x, y);
	}

	protected void VisitChildren(Visitor visitor, int x, int y)
	{
		foreach (SyntaxElement child in children)
		{
			child.Visit(visitor, x, y);
			x += child.getWidthInCellsRecursive();
		}
	}

	/// <summary>
	/// The start marker keeps its place at the front, so an insert at the start goes just after it.
	/// </summary>
	public override void insertAtStart(SyntaxElement elementToInsert)
	{
		if (children.First != null && children.First.Value is StartEndCommand)
			children.First.Value.insertAtStart(elementToInsert);
		else
			elementToInsert.addToStartOfParentList(this, children);
	}

	/// <summary>
	/// Handed to the last child: the end marker takes it in front of itself, a plain block after itself, and
	/// a repeat at the end of what it holds.
	/// </summary>
	public override void insertAtEnd(SyntaxElement elementToInsert)
	{
		if (children.Last != null)
			children.Last.Value.insertAtEnd(elementToInsert);
		else
			elementToInsert.addToEndOfParentList(this, children);
	}

	public override bool ContainsRepeat()
	{
		foreach (SyntaxElement child in children)
		{
			if (child is RepeatCommand || child.ContainsRepeat())
				return true;
		}
		return false;
	}

	public override SyntaxElement GetFirstSteppable()
	{
		foreach (SyntaxElement child in children)
		{
			SyntaxElement first = child.GetFirstSteppable();
			if (first != null)
				return first;
		}
		return null;
	}

	/// <summary>
	/// For the If and Repeat-Until blocks: a condition with no block in a slot the answer reads (none placed,
	/// or the empty slot a removed block leaves) cannot be answered, so the pop-up that says so is shown.
	/// </summary>
	protected static bool ConditionReady(Condition condition, GameObject incorrectConditionObject)
	{
		int slots = condition.CheckForAndOr() ? 2 : 1;
		bool ready = condition.GetNumberOfConditions() >= slots;
		for (int i = 0; ready && i < slots; i++)
		{
			Condition slot = condition.GetCondition(i);
			ready = slot != null && slot.GetType() != typeof(Condition);
		}
		if (!ready)
		{
			// A block loaded from XML has no pop-up yet; the scene's one is found, though it is inactive.
			if (incorrectConditionObject == null)
			{
				foreach (Object o in Resources.FindObjectsOfTypeAll(typeof(GameObject)))
				{
					if (o.name == "IncorrectConditionPopUp")
						incorrectConditionObject = (GameObject)o;
				}
			}
			if (incorrectConditionObject != null)
				incorrectConditionObject.SetActive(true);
		}
		return ready;
	}

	/// <summary>
	/// Called when the last child has run: the run goes on after this scope, or ends at the root.
	/// </summary>
	public virtual SyntaxElement GetNextSteppableStepOut(GameObject target)
	{
		return base.GetNextSteppable(target);
	}
}
