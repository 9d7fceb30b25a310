/*
 * Base of every syntax block: each element sits in a LinkedList owned by a ScopeBlock and keeps
 * its own node and parentScope, so it can move itself between lists, find its neighbours and walk
 * up its ancestor chain. The four insertion methods detach the element from its old list first,
 * refuse to put a scope inside itself, then call postInsert. Neighbour lookups supply the visual
 * links of IAttachedObject. GetFirstSteppable and GetNextSteppable walk the tree in execution
 * order, stepping out through the parent scope when a list ends. The Set*ElementsEnabled methods
 * reset and show or hide the visuals of branch and loop bodies, recursing into nested ones.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.ComponentModel;

[System.Serializable]
public abstract partial class SyntaxElement
{

    public string Parameter;

    /// <summary>
    /// The getter always returns null, which with DefaultValue(null) keeps XmlSerializer from
    /// writing this property; a value read from XML is stored in Parameter instead.
    /// </summary>
    [DefaultValue(null)]
    public string DropDownCondition
    {
      get { return null; }
      set { Parameter = value; }
    }
    public string NameOfObject;

    /// <summary>
    /// Back-references are kept out of the XML so serializing does not climb back up the tree; the
    /// insertion methods below set them.
    /// </summary>
    [System.NonSerialized]
    [XmlIgnore]
    public ScopeBlock parentScope;
    [XmlIgnore]
    LinkedListNode<SyntaxElement> node;
    [XmlIgnore]
    public IAttachedObject attachedObject;

    public abstract int getWidthInCellsRecursive();
    public abstract int getHeightInCellsRecursive();

    public interface IAttachedObject
    {
        void ConnectTo(IAttachedObject[] targets);
        void Reposition(Vector2 pos);
        void DetermineExpandedPosition(Vector2 offset);
        void RunningVisualsUpdate();
        void RunningVisualsReset();
    }

    /// <summary>
    /// Returns the nearest visual up the ancestor chain: this element's own, otherwise the first
    /// parent scope that has one, or null at the root.
    /// </summary>
    public IAttachedObject FindAttachedObject()
    {
      if (attachedObject != null)
        return attachedObject;
      if (parentScope != null)
        return parentScope.FindAttachedObject();
      else
        return null;
    }

    public virtual void insertAtStart(SyntaxElement elementToInsert)
    {
        prepend(elementToInsert);
    }
    /// <summary>
    /// This element must already be in a list, since this.node.List is dereferenced. The guard also
    /// rejects a scope that this element lies inside, because inserting it here would make that
    /// scope contain itself.
    /// </summary>
    public virtual void prepend(SyntaxElement elementToInsert)
    {
        // Disallow x.prepend(x)
        if (elementToInsert == this ||
             (elementToInsert is ScopeBlock && IsInsideScope((ScopeBlock)elementToInsert)))
            return;

        // Detaching first keeps the element from being linked into two lists at once.
        elementToInsert.removeFromList();
        elementToInsert.node = this.node.List.AddBefore(this.node, elementToInsert);
        elementToInsert.parentScope = this.parentScope;
        elementToInsert.postInsert();
    }
    public virtual bool ContainsRepeat()
    {
        return false;
    }


    public virtual void insertAtEnd(SyntaxElement elementToInsert)
    {
        append(elementToInsert);
    }
    public virtual void append(SyntaxElement elementToInsert)
    {
        // Disallow x.append(x)
        if (elementToInsert == this ||
           (elementToInsert is ScopeBlock && IsInsideScope((ScopeBlock)elementToInsert)))
            return;

        elementToInsert.removeFromList();
        elementToInsert.node = this.node.List.AddAfter(this.node, elementToInsert);
        elementToInsert.parentScope = this.parentScope;
        elementToInsert.postInsert();
    }
    /// <summary>
    /// node.List is null for a node already removed elsewhere, so it is checked before Remove; node
    /// is cleared in either case.
    /// </summary>
    private void removeFromList()
    {
        // Remove from old list if necessary
        if ((node != null) && (node.List != null))
            node.List.Remove(node);
        node = null;
    }

    public bool isInList()
    {
        return node != null;
    }

    /// <summary>
    /// Puts this element first in parentList under par, returning silently when par is this element
    /// or lies inside it, since that would nest a scope within itself.
    /// </summary>
    public void addToStartOfParentList(ScopeBlock par, LinkedList<SyntaxElement> parentList)
    {
        if (par == this || (this is ScopeBlock && par.IsInsideScope((ScopeBlock)this)))
            return;
        removeFromList();
        parentScope = par;
        this.node = parentList.AddFirst(this);
        postInsert();
    }

    public void addToEndOfParentList(ScopeBlock par, LinkedList<SyntaxElement> parentList)
    {
        if (par == this || (this is ScopeBlock && par.IsInsideScope((ScopeBlock)this)))
            return;
        removeFromList();
        parentScope = par;
        this.node = parentList.AddLast(this);
        postInsert();
    }

    /// <summary>
    /// Runs after each insertion method here; the base version only rewrites characters in
    /// Parameter when it is set.
    /// </summary>
    public virtual void postInsert()
    {
        if(this.Parameter != null)
            this.Parameter = Parameter.Replace('°', '°');
    }

    /// <summary>
    /// The first element of an If branch has no list predecessor, so it links back to the IfCommand
    /// two scopes up (the branch scope, then the if). A first element anywhere else returns null.
    /// </summary>
    public virtual IAttachedObject previousAttachedObject()
    {
        if (node == null)
            return null; // No previous, not connected to list
        if (node.List.First == node)
        {
            // Special case for first in list
            if (parentScope != null && parentScope.parentScope != null && parentScope.parentScope is IfCommand)
            {
                IfCommand ic = (IfCommand)parentScope.parentScope;
                return ic.attachedObject;
            }
            // No previous
            return null;
        }
        return node.Previous.Value.attachedObject;
    }
    /// <summary>
    /// Returns null when the element is detached or last; unlike GetNextSteppable, it does not step
    /// out to the parent scope.
    /// </summary>
    public IAttachedObject nextAttachedObject()
    {
        if (node == null || node == node.List.Last)
            return null; // No next, not connected to list
        return node.Next.Value.attachedObject;
    }

    /// <summary>
    /// The default connects only to the following element, and that link may be null.
    /// </summary>
    public virtual void Visit(Visitor visitor, int x, int y)
    {
        visitor(this, x, y, new IAttachedObject[] { nextAttachedObject() });
    }

    public delegate void Visitor(SyntaxElement element, int cellX, int cellY, IAttachedObject[] connectTo);

    public virtual SyntaxElement GetFirstSteppable()
    {
        return this;
    }
    /// <summary>
    /// At the end of a list, the search continues after the parent scope; an element with no parent
    /// returns null there. target is only forwarded.
    /// </summary>
    public virtual SyntaxElement GetNextSteppable(GameObject target)
    {
        if (node == null || node == node.List.Last)
        {
            if (parentScope == null)
                return null;
            else
                return parentScope.GetNextSteppableStepOut(target);
        }
        else
        {
            return FindSteppableAfter();
        }
    }
    /// <summary>
    /// Returns the first later element in the same list whose GetFirstSteppable is non-null,
    /// skipping those that yield null, or returns null past the end.
    /// </summary>
    protected SyntaxElement FindSteppableAfter()
    {
        if (node == null)
            return null;
        LinkedListNode<SyntaxElement> next = node.Next;
        while (next != null && next != this.node)
        {
            SyntaxElement test = next.Value.GetFirstSteppable();
            if (test != null)
                return test;
            if (next == next.List.Last)
                next = null;
            else
                next = next.Next;
        }
        return null;
    }

    public virtual void CompleteAction(GameObject target)
    {
    }

    public virtual void ResetAction()
    {
    }

    /// <summary>
    /// Example: for an element inside a repeat that sits directly in scope, this returns the
    /// repeat. An ancestor must itself be in a list to count, and the result is null when scope is
    /// not an ancestor.
    /// </summary>
    public SyntaxElement FindWithParent(ScopeBlock scope)
    {
        if (parentScope == scope)
            return this;
        for (ScopeBlock search = parentScope; search != null; search = search.parentScope)
        {
            if (search.parentScope == scope && search.node != null)
                return search;
        }
        return null;
    }

    /// <summary>
    /// Only ancestors are checked, so x.IsInsideScope(x) is false, which is why the insertion
    /// guards test equality separately.
    /// </summary>
    public bool IsInsideScope(ScopeBlock scope)
    {
        for (ScopeBlock search = parentScope; search != null; search = search.parentScope)
        {
            if (scope == search)
                return true;
        }
        return false;
    }

    //Checks if element is inside a repeat
    public bool IsInsideRepeatScope()
    {
      for (ScopeBlock search = parentScope; search != null; search = search.parentScope)
      {
        if (search is RepeatCommand)
          return true;
      }
      return false;
    }

    /// <summary>
    /// Returns the nearest enclosing RepeatCommand, or null.
    /// </summary>
    public ScopeBlock GetRepeatInside()
    {
      for (ScopeBlock search = parentScope; search != null; search = search.parentScope)
      {
        if (search is RepeatCommand)
          return search;
      }
      return null;
    }

    //Checks if element is inside selection
    public bool IsInsideIfScope()
    {
      for (ScopeBlock search = parentScope; search != null; search = search.parentScope)
      {
        if (search is IfCommand)
          return true;
      }
      return false;
    }

    /// <summary>
    /// Returns true as soon as a second IfCommand ancestor is counted.
    /// </summary>
    public bool IsInsideMultipleIfs()
    {
      // Example: for an element in an If nested inside another If, the counter reaches 1 at the
      // inner one and 2 at the outer one, which returns true.
      int ifCounter = 0;
      for (ScopeBlock search = parentScope; search != null; search = search.parentScope)
      {
        if (search is IfCommand)
          ifCounter += 1;
        if (ifCounter > 1)
          return true;
      }
      return false;
    }
    /// <summary>
    /// e must be an IfCommand or the cast throws. Every element in both branches has its visual
    /// reset and activated or deactivated, and nested ifs and repeats are recursed into. When this
    /// is a FunctionCommand, every visited element, including nested ones, is re-parented to this
    /// function, because the recursion keeps the same receiver.
    /// </summary>
    public void SetIfElementsEnabled(SyntaxElement e, bool on)
    {
      //turns on/off a selection scope and it's elements accordingly
      foreach (var element in ((IfCommand)e).yesBranch.childElements)
      {
        // The cast assumes the attached object is a SyntaxVisuals or null.
        var attachedObject = (SyntaxVisuals)element.attachedObject;
        if(this is FunctionCommand)
          element.parentScope = (ScopeBlock)this;
        if (attachedObject != null)
        {
          attachedObject.RunningVisualsReset();
          attachedObject.gameObject.SetActive(on);
        }
        if (element is IfCommand)
        {
          if (attachedObject != null)
          {
            var popupList = attachedObject.GetComponentInChildren<UIPopupList>();
            //small bug where drop down list would cover the later element for the duration of the animation
            if (popupList) {
              popupList.gameObject.GetComponentInChildren<UILabel>().depth=15;
              popupList.gameObject.GetComponentInChildren<UILabel>().enabled = false;
              popupList.gameObject.GetComponentInChildren<UILabel>().enabled = true;
            }
          }
            SetIfElementsEnabled(element, on);
        }
        if (element is RepeatCommand)
          SetRepeatElementsEnabled(element, on);
      }
      // The no branch gets the same treatment; parentScope is assigned before the visual lookup
      // here, which does not change the result because that lookup does not read parentScope.
      foreach (var element in ((IfCommand)e).noBranch.childElements)
      {
        if(this is FunctionCommand)
          element.parentScope = (ScopeBlock)this;
        var attachedObject = (SyntaxVisuals)element.attachedObject;
        if (attachedObject != null)
        {
          attachedObject.RunningVisualsReset();
          attachedObject.gameObject.SetActive(on);
        }
        if (element is IfCommand)
        {
          if (attachedObject != null)
          {
            var popupList = attachedObject.GetComponentInChildren<UIPopupList>();
            //small bug where drop down list would cover the later element for the duration of the animation, this fixes it
            if (popupList) {
              popupList.gameObject.GetComponentInChildren<UILabel>().depth=15;
              popupList.gameObject.GetComponentInChildren<UILabel>().enabled = false;
              popupList.gameObject.GetComponentInChildren<UILabel>().enabled = true;
            }
          }
            SetIfElementsEnabled(element, on);
        }
        if (element is RepeatCommand)
          SetRepeatElementsEnabled(element, on);
      }
    }

    /// <summary>
    /// Does the same for a repeat body, and e must be a RepeatCommand. Only nested IfCommands are
    /// descended into from this loop.
    /// </summary>
    public void SetRepeatElementsEnabled(SyntaxElement e, bool on)
    {
      foreach (var element in ((RepeatCommand)e).childElements)
      {
        if(this is FunctionCommand)
          element.parentScope = (ScopeBlock)this;
        var attachedObject = (SyntaxVisuals)element.attachedObject;
        if (attachedObject != null)
        {
          attachedObject.RunningVisualsReset();
          attachedObject.gameObject.SetActive(on);
        }
        if (element is IfCommand)
        {
          if (attachedObject != null)
          {
            var popupList = attachedObject.GetComponentInChildren<UIPopupList>();
            //same as above ^
            if (popupList) {
              popupList.gameObject.GetComponentInChildren<UILabel>().depth=15;
              popupList.gameObject.GetComponentInChildren<UILabel>().enabled = false;
              popupList.gameObject.GetComponentInChildren<UILabel>().enabled = true;
            }
          }

            SetIfElementsEnabled(element, on);
        }
      }
    }
}
