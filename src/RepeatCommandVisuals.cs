/*
 * Controls the on-screen block for a repeat command in an NGUI drag-and-drop code editor. When the
 * block is dropped it builds a RepeatCommand syntax element and attaches it to a parent container,
 * or it deletes the block if the drop is not allowed. It sizes and positions the box from the
 * element's cell dimensions and counts its two-digit repeat label down while the program runs.
 * StartUp is the central path: OnDragEnd calls it with an empty string, and a non-empty string
 * carries a dropdown value that changed later. Reposition stores contractedWidth, and both width
 * tweens start from that value. UpdateTargetBoxes creates firstTargetBox once, and
 * GetAdditionalTargetBoxes returns it to the base class.
 */
using UnityEngine;
using System.Collections.Generic;

public class RepeatCommandVisuals : SyntaxVisuals
{
    [SerializeField]
    GameObject target;
    [SerializeField]
    GameObject part2;
    [SerializeField]
    Sprite draggingSpriteBox;
    [SerializeField]
    Sprite newSpriteBox;
    [SerializeField]
    GameObject label;
    [SerializeField]
    public GameObject ifBlock;
    [SerializeField]
    GameObject background;
    [SerializeField]
    GameObject rightPanel;
    [SerializeField]
    GameObject banner;

    /// <summary>
    /// Passed to every RepeatCommand this block constructs, in StartUp and in SetUpFunction.
    /// </summary>
    public bool hasConditionBlock;
    public bool firstDrop = true;
    /// <summary>
    /// Added to the collider's x size in StartUp and in Reposition.
    /// </summary>
    float colliderAllowance;
    /// <summary>
    /// Width from the last Reposition. The expand and contract tweens both use it as their start
    /// value.
    /// </summary>
    int contractedWidth;
    [SerializeField]
    GameObject incorrectConditionObject;
    Vector3 originalLabelPosition;
    /// <summary>
    /// The drop box for the start of this block's scope. It stays null until UpdateTargetBoxes
    /// first runs.
    /// </summary>
    TargetBox firstTargetBox;

    void Awake()
    {
        // Cached so that SetupDraggingVisuals can put the label back after Reposition has moved
        // it.
        originalLabelPosition = label.transform.localPosition;
    }

    public override void DetermineExpandedPosition(Vector2 offset)
    {
        base.DetermineExpandedPosition (offset);
        // Moves the expanded position a quarter of the root's expansionSize to the left of where
        // the base class put it.
        expandedPosition.x -= parentContainer.rootContainer.expansionSize * 0.25f;
    }

    public override Transform GetTargetBoxAnchor (out int offset)
    {
        offset = -80;
        return transform;
    }

    public override void UpdateTargetBoxes (SyntaxElement.IAttachedObject[] targets)
    {
        base.UpdateTargetBoxes (targets);
        // Created once and reused on later updates. Local scale is reset after parenting because
        // assigning transform.parent keeps the world scale.
        if(firstTargetBox == null)
        {
            firstTargetBox = ((GameObject)GameObject.Instantiate(rootContainer.GetComponent<RootSyntaxContainer>().targetBoxPrefab)).GetComponent<TargetBox>();
            firstTargetBox.transform.parent = transform;
            firstTargetBox.transform.localScale = Vector3.one;
        }
        LinkedListNode<SyntaxElement> firstChildNode = ((ScopeBlock)syntaxElement).childElements.First;
        SyntaxVisuals firstChild;
        
        // firstChild stays null when the scope is empty or its first child has no visuals, and
        // AnchorTargetBox receives that null.
        if(firstChildNode != null && firstChildNode.Value != null && firstChildNode.Value.attachedObject != null)
            firstChild = (SyntaxVisuals)firstChildNode.Value.attachedObject;
        else
            firstChild = null;
        GetComponent<SyntaxContainer>().AnchorTargetBox(firstTargetBox.GetComponent<UIWidget>(), transform, 0, firstChild, (SyntaxVisuals)syntaxElement.FindAttachedObject());
        // Overrides the left anchor offset that AnchorTargetBox set, so it has to come after that
        // call.
        firstTargetBox.GetComponent<UIRect>().leftAnchor.absolute = 16;
        // A drop on this box inserts at the start of this repeat's scope, and the dropped object
        // is reparented under this block.
        firstTargetBox.addTo = syntaxElement;
        firstTargetBox.addType = TargetBox.AddType.StartOfScope;
        firstTargetBox.GetComponent<UIDragDropContainer>().reparentTarget = transform;
    }

    protected override TargetBox[] GetAdditionalTargetBoxes ()
    {
        // Contains only the start-of-scope box, which is null if UpdateTargetBoxes has not run
        // yet.
        return new TargetBox[]{firstTargetBox};
    }

    protected TweenWidth GetWidthTweener()
    {
        // A single TweenWidth is reused for both directions. It gets a 0.1 s duration only when it
        // is first added.
        TweenWidth tweener = GetComponent<TweenWidth>();
        if(tweener == null)
        {
            tweener = gameObject.AddComponent<TweenWidth>();
            tweener.duration = 0.1f;
        }
        return tweener;
    }
    
    public override void TweenToExpanded ()
    {
        base.TweenToExpanded ();
        if(parentContainer != null)
        {
            // Skipped while the user is dragging this block itself, so the width doesn't animate
            // under the pointer.
            if(UICamera.currentTouch == null || UICamera.currentTouch.dragged != gameObject)
            {
                TweenWidth tweener = GetWidthTweener();
                tweener.from = contractedWidth;
                // Example: contractedWidth 300, expansionSize 40 and a recursive width of 3 cells
                // give to = 300 + 40 * 2.5 = 400. Setting tweenFactor to 0 restarts the tween from
                // contractedWidth.
                tweener.to = tweener.from + (int) (parentContainer.rootContainer.expansionSize * (-.5f + syntaxElement.getWidthInCellsRecursive()));
                tweener.tweenFactor = 0;
                tweener.PlayForward();
            }
        }
    }
    
    public override void TweenToContracted ()
    {
        base.TweenToContracted ();
        if(parentContainer != null)
        {
            if(UICamera.currentTouch == null || UICamera.currentTouch.dragged != gameObject)
            {
                TweenWidth tweener = GetWidthTweener();
                tweener.from = contractedWidth;
                tweener.to = tweener.from + (int) (parentContainer.rootContainer.expansionSize * (-.5f + syntaxElement.getWidthInCellsRecursive()));
                // Uses the same from and to as TweenToExpanded but plays in reverse, so the width
                // animates back toward contractedWidth from the tween's current factor.
                tweener.PlayReverse();
            }
        }
    }

    public override void RunningVisualsUpdate()
    {
        if(labelRight != null)
        {
            // labelLeft holds the tens digit and labelRight the units digit. Convert.ToInt16
            // throws if either label text is not numeric.
            int rightNumber = System.Convert.ToInt16(labelRight.text);
            int leftNumber = System.Convert.ToInt16(labelLeft.text);
            
            // Each call counts down by one. For example, 20 becomes 19 (left 1, right 9) and 15
            // becomes 14 (right 4 only).
            if(rightNumber % 10 == 0)
            {
                labelLeft.text = (leftNumber - 1).ToString();
                labelRight.text = (9).ToString();
            }
            else
            {
                labelRight.text = (rightNumber - 1).ToString();
            }
        }
    }

    public override void RunningVisualsReset()
    {
        if(labelRight != null)
        {
            // Splits Parameter into digits. For example, "47" gives a left label of 4 and a right
            // label of 7.
            labelLeft.text = (System.Convert.ToInt16(syntaxElement.Parameter) / 10).ToString();
            labelRight.text = (System.Convert.ToInt16(syntaxElement.Parameter) % 10).ToString();
        }
    }

    public override void OnDragEnd()
    {
        base.OnDragEnd ();

        // If StartUp throws for any reason, the error is logged, the block is destroyed and the
        // syntax is contracted.
        try {
            StartUp(string.Empty);
        } catch (System.Exception e) {
            Debug.LogError ("Error in OnDragEnd->StartUp" + e.ToString());
            Destroy(gameObject);
            ContractSyntax(true);
        } 
    }

    /// <summary>
    /// dropDown is empty after a drag ends. A non-empty value carries a repeat count chosen after
    /// the block was placed.
    /// </summary>
    public override void StartUp(string dropDown)
    {
        if(palettePanel!=null)
        {
            palettePanel.GetComponent<UIPanel>().depth = 2;
        }

        //is in trashcan
        if (GetComponentInParent<TrashCanButton> () != null||transform.parent.name=="3DSceneSpace")
        {
            // A block in the trash can or directly under 3DSceneSpace is not attached: the layout
            // is repositioned and the block is deleted if tcb is set.
            if(parentContainer != null)
            {
                parentContainer.rootContainer.RepositionAll();

            }

            if(tcb!=null)
            {
                tcb.Delete(gameObject);

            }

            return;
        }

        //not in trashcan
        //for pop up
        if (GetComponentInChildren<EnableDropDownMenu> () != null)
        {

            // Turns on every dropdown menu inside the block once it is outside the trash can.
            EnableDropDownMenu[] ddmLis = GetComponentsInChildren<EnableDropDownMenu>();
            foreach (EnableDropDownMenu ddm in ddmLis)
                ddm.enable ();

        }
        // A block with no SyntaxContainer of its own has not been set up yet, so its parent
        // container is taken from its transform parent.
        if (this.gameObject.GetComponent<SyntaxContainer>() == null)
        {
            parentContainer=transform.parent.GetComponent<SyntaxContainer>();
        }

		//if parentContainer == null (meaning you were about to place it somewhere not allowed), then delete and return
		if(parentContainer == null)
		{
			Destroy(gameObject);
            SyntaxVisuals.ContractSyntax(true);
			
			return;
		}
		
		//if trying to place block inside a condition block, go outside the condition block (it should still be added inside the repeat)
		//this if statement is to make the condition-check not get tripped up
		if(parentContainer != null && parentContainer.syntaxElement is Condition)
		{
			parentContainer = parentContainer.transform.parent.GetComponent<SyntaxContainer>();
		}

        //if inside a repeat block (no multiple nested repeat blocks)
        if(parentContainer.syntaxElement.IsInsideRepeatScope() || (parentContainer != null && parentContainer.syntaxElement is RepeatCommand || IsTargetBoxInsideRepeat()))
        {
            // A repeat is rejected inside a repeat scope, directly in a RepeatCommand, or on a
            // target box inside a repeat. Without tcb the block is only contracted, not deleted.
            if(tcb!=null)
            {
                tcb.Delete(gameObject);

            }

            SyntaxVisuals.ContractSyntax(true);
            return;
        }
        else //setup for if is not inside a block of code
        {	
            // Switches to the placed look before either branch continues. This includes the
            // already-created block in the else-if branch below.
            SetUpBox();
	        //setup repeat command, and attach onto the feedbackboard
	        if (parentContainer != null && GetComponent<SyntaxContainer>() == null)
	        {

	            // The first placement is the only time the element is created here. Later moves
	            // reach the else-if branch instead.
	            syntaxElement = new RepeatCommand(hasConditionBlock, incorrectConditionObject);

	            //getting rid of the ID from looking like this "run (Clone) (1)" to just "run"
	            string name = this.gameObject.name ;
	            string[] namesArr = name.Split('(');

	            syntaxElement.NameOfObject = namesArr[0];

	            // When the parent is not a StartEndCommand, holds no repeat, no target box is
	            // hovered and the parent is not the root, the new element is prepended to the
	            // parent's element and the parent's element is inserted at the start of the new
	            // one. Otherwise the element is added through AddToSceneList.
	            if(!(parentContainer.syntaxElement is StartEndCommand) && !parentContainer.syntaxElement.ContainsRepeat() && TargetBox.currentBox == null && parentContainer.gameObject != rootContainer)
	            {
	                parentContainer.syntaxElement.prepend(syntaxElement);
	                syntaxElement.insertAtStart(parentContainer.syntaxElement);
	            }
	            else
	            {
	                AddToSceneList(syntaxElement, parentContainer, gameObject);
	            }
	            
	            // Must follow creation of the element, because Reposition later reads the element
	            // through this block's own SyntaxContainer.
	            SetUpContainer();
	
	            //Finding Dropdown if it has one
	            ((BoxCollider)collider).size = new Vector3(((BoxCollider)collider).size.x + colliderAllowance, ((BoxCollider)collider).size.y, 100);
	
	            // Runs only on a first drop, which means no value was passed in. A two-dropdown
	            // block combines the tens and units digits, and a single dropdown's value is
	            // stored as is.
	            if (GetComponentInChildren<UIPopupList> () != null && dropDown == string.Empty)
	            {
	                if(this.gameObject.transform.FindChild("DropDownLeft") != null)
	                {
	                    this.gameObject.transform.FindChild("DropDownLeft").GetComponent<UIPopupList>().gameObject.GetComponent<LeftConditionContainer>().se = syntaxElement;
	                    labelLeft = this.gameObject.transform.FindChild("DropDownLeft").GetComponentInChildren<UILabel>();
	                    
	                    this.gameObject.transform.FindChild("DropDownRight").GetComponent<UIPopupList>().gameObject.GetComponent<RightConditionContainer>().se = syntaxElement;
	                    labelRight = this.gameObject.transform.FindChild("DropDownRight").GetComponentInChildren<UILabel>();
	                    
	                    // Example: left "3" and right "5" give 3 * 10 + 5 = "35".
	                    int param = System.Convert.ToInt32(this.gameObject.transform.FindChild("DropDownLeft").GetComponent<UIPopupList>().value)*10;
	                    int param2 =  System.Convert.ToInt32(this.gameObject.transform.FindChild("DropDownRight").GetComponent<UIPopupList>().value);
	                    
	                    syntaxElement.Parameter = (param + param2).ToString();
	                }
	                else
	                {
	                    GetComponentInChildren<UIPopupList>().gameObject.GetComponent<LeftConditionContainer>().se = syntaxElement;
	                    labelLeft = GetComponentInChildren<UIPopupList>().GetComponentInChildren<UILabel>();

	                    syntaxElement.Parameter = GetComponentInChildren<UIPopupList>().value;
	                }
	            }
	            //if the value has been changed again after it has been put into the feedbackboard
	            else if(dropDown != string.Empty)
	            {
	                // Splits a two-digit value across the dropdowns. For example, "47" sets left
	                // "4" and right "7". The integer division already yields a whole number before
	                // RoundToInt.
	                if(this.gameObject.transform.FindChild("DropDownLeft")!=null)
	                {
	                    syntaxElement.Parameter = dropDown;
	                    this.gameObject.transform.FindChild("DropDownLeft").GetComponent<UIPopupList>().value = Mathf.RoundToInt(System.Convert.ToInt32(dropDown)/10).ToString();
	                    labelLeft = this.gameObject.transform.FindChild("DropDownLeft").GetComponentInChildren<UILabel>();
	                    
	                    this.gameObject.transform.FindChild("DropDownRight").GetComponent<UIPopupList>().value = (System.Convert.ToInt32(dropDown)%10).ToString();
	                    labelRight = this.gameObject.transform.FindChild("DropDownRight").GetComponentInChildren<UILabel>();

	                }
	                else if (GetComponentInChildren<UIPopupList> () != null)
	                {
	                    GetComponentInChildren<UIPopupList> ().value=dropDown;
	                    syntaxElement.Parameter = dropDown;
	                    // Parameter ends up as whatever the popup holds after the assignment, not
	                    // necessarily dropDown itself.
	                    syntaxElement.Parameter = GetComponentInChildren<UIPopupList>().value;

	                }
	            }
                else if(this.gameObject.name=="Repeat_Forever(Clone)")
                {
                    // Only an object named exactly Repeat_Forever(Clone) with no dropdown gets
                    // Int32.MaxValue as its count.
                    syntaxElement.Parameter = System.Convert.ToString(System.Int32.MaxValue);

                }
	            DoRepositioning();
	
	        }
	        else if (parentContainer != null)
	        {

	            //while in feedback board
	            if (transform.parent.GetComponent<SyntaxContainer>() == null || 
	                transform.parent.GetComponent<SyntaxContainer>().syntaxElement == null ||
	                !transform.parent.GetComponent<SyntaxContainer>().syntaxElement.IsInsideScope((ScopeBlock)syntaxElement))
	            {
	                // Reattaches only when the new transform parent has no container or element,
	                // or when its element is not inside this repeat's own scope.
	                parentContainer=transform.parent.GetComponent<SyntaxContainer>();

                    if(parentContainer != null && parentContainer.syntaxElement is Condition)
                    {
                        parentContainer = parentContainer.transform.parent.GetComponent<SyntaxContainer>();
                    }

	                //parent is empty inorder to make it the first selectable elementv
                    if((parentContainer == null && transform.parent.name == "MovingElements") || (parentContainer != null && parentContainer.syntaxElement != null && (parentContainer.syntaxElement.IsInsideRepeatScope() || parentContainer.syntaxElement is RepeatCommand)))
	                {

                        // A block left in MovingElements, or dropped inside a repeat, falls back
                        // to the root container instead of being deleted.
                        parentContainer = rootContainer.GetComponent<RootSyntaxContainer> ();
	
	                }
	
	                // Still null here when the transform parent has no container and is not
	                // MovingElements. In that case the block is deleted if tcb is set.
	                if (parentContainer == null)
	                {
	                    if(tcb!=null)
	                    {
	                        tcb.Delete(gameObject);
                        }
                        ContractSyntax(true);
                        return;
	                }
	
	                // The prepend path is taken only while this repeat's scope is empty and the
	                // parent neither contains nor is a repeat, with no hovered target box and a
	                // parent that is not the root.
	                if (((ScopeBlock)syntaxElement).childElements.Count==0 && !parentContainer.syntaxElement.ContainsRepeat()  && !(parentContainer.syntaxElement is RepeatCommand) && TargetBox.currentBox == null && parentContainer.gameObject != rootContainer)
	                {
	                    parentContainer.syntaxElement.prepend(syntaxElement);
	                    syntaxElement.insertAtStart(parentContainer.syntaxElement);
	                }
	                else
	                {
	                    AddToSceneList(syntaxElement, parentContainer, gameObject);
	                }
	                
	                SetUpContainer();
	            }
	            // The block's transform always moves under the root container. NGUI is told about
	            // the new parent before the layout is repositioned.
	            transform.parent = parentContainer.rootContainer.transform;
	            NGUITools.MarkParentAsChanged(gameObject);
	            DoRepositioning();
	            
	            //restore correct depth to the all the dragged object's objects
	            GetComponent<UIWidget>().depth = 5;
	        }
        }
    }

    public override void ResetDepths ()
    {
        // The body uses depth 5 and the label 6, so the label draws above the body.
        GetComponent<UIWidget>().depth = 5;
        //depth to label
        if(transform.FindChild("Label")!=null)
        {
            transform.FindChild("Label").GetComponent<UIWidget>().depth = 6;
        }
    }

    protected override void SetupDraggingVisuals ()
    {
        // In the dragging look, a simple centered sprite at depth 4 replaces the sliced top-left
        // box, and the label goes back to the position cached in Awake.
        UISprite mainSprite = this.gameObject.GetComponent<UISprite> ();
        mainSprite.spriteName = draggingSpriteBox.name;
        mainSprite.type = UIBasicSprite.Type.Simple;
        mainSprite.MakePixelPerfect ();
        mainSprite.pivot = UIWidget.Pivot.Center;

        label.transform.localPosition = originalLabelPosition;

        GetComponent<UIWidget> ().depth = 4;
        mainSprite.ResizeCollider ();
    }

    public void SetUpBox()
    {
        // A sliced sprite with a top-left pivot lets Reposition stretch the box to its cell size
        // while its corner stays on the grid position.
        UISprite mainSprite = this.gameObject.GetComponent<UISprite> ();
        mainSprite.spriteName = newSpriteBox.name;

        mainSprite.MakePixelPerfect ();
        mainSprite.pivot = UIWidget.Pivot.TopLeft;
        glow.transform.localPosition = new Vector3 (-14, -40);
        mainSprite.type = UIBasicSprite.Type.Sliced;

        GetComponent<UIWidget> ().depth = 5;

        mainSprite.ResizeCollider ();
    }

	public override void Reposition (Vector2 pos)
	{
		// Needs this block's own SyntaxContainer, so SetUpContainer must have run. Example: 3
		// cells wide at cellWidth 100 gives width 300, which is also stored in contractedWidth.
		transform.GetComponent<UIWidget>().height = (int)(GetComponent<SyntaxContainer>().syntaxElement.getHeightInCellsRecursive() * parentContainer.rootContainer.cellHeight);
		transform.GetComponent<UIWidget>().width = (int)(GetComponent<SyntaxContainer>().syntaxElement.getWidthInCellsRecursive() * parentContainer.rootContainer.cellWidth);
        contractedWidth = transform.GetComponent<UIWidget>().width;
        int Repeatwidth = transform.GetComponent<UIWidget>().width;

        // Moves half a cell left and up. Example: pos (200, -100) with 100x80 cells gives (150,
        // -60).
        this.transform.localPosition = new Vector3 (pos.x-parentContainer.rootContainer.cellWidth/2, pos.y+parentContainer.rootContainer.cellHeight/2);

        // Centers the label on the box and shifts it 20 to the left when there is a dropdown.
        // Example: width 300 gives x 130 with a dropdown and 150 without.
        if (this.gameObject.GetComponentInChildren<UIPopupList>()!=null)
        {
            label.transform.localPosition = new Vector3(Repeatwidth/2-20,-41);
        }
        else
        {
            label.transform.localPosition = new Vector3(0+Repeatwidth/2,-41);
        }

        ((BoxCollider)collider).size = new Vector3(((BoxCollider)collider).size.x + colliderAllowance, ((BoxCollider)collider).size.y, 80);
        // The glow is 40 wider than the box.
        glow.GetComponent<UI2DSprite>().width = Repeatwidth + 40;

        // Expects a child named Grid. The grid is kept 95 wider and 115 taller than the box at a
        // fixed offset.
        Transform grid = this.gameObject.transform.Find("Grid");
        grid.GetComponent<UI2DSprite>().width = this.gameObject.GetComponent<UIWidget>().width + 95;
        grid.GetComponent<UI2DSprite>().height = this.gameObject.GetComponent<UIWidget>().height + 115;
        grid.transform.localPosition = new Vector2(-40, 58);
    }

	public override void SetUpFunction(string popUpValue)
	{
		// Builds the element directly from a stored value, with none of StartUp's placement
		// checks, and splits the digits the same way StartUp does.
		syntaxElement = new RepeatCommand(hasConditionBlock, incorrectConditionObject);
		SetUpContainer();
		if(this.gameObject.transform.FindChild("DropDownLeft") != null)
		{
			//setting pop up text
			this.gameObject.GetComponent<SyntaxContainer>().syntaxElement.Parameter = popUpValue;
            this.gameObject.transform.FindChild("DropDownLeft").GetComponent<UIPopupList>().value = Mathf.RoundToInt(System.Convert.ToInt32(popUpValue)/10).ToString();
			this.gameObject.transform.FindChild("DropDownRight").GetComponent<UIPopupList>().value = (System.Convert.ToInt32(popUpValue)%10).ToString();
            
		}
		else if(GetComponentInChildren<UIPopupList> () != null)
		{
			GetComponentInChildren<UIPopupList> ().value=popUpValue;
			this.gameObject.GetComponent<SyntaxContainer>().syntaxElement.Parameter = popUpValue;
		}
		// Resets the scale to one after the element and dropdowns are set up.
		this.gameObject.transform.localScale = new Vector3(1,1,1);
	}

    public override float GetArrowLeftBorderOffset ()
    {
        // A fixed offset of 20 regardless of the block's width.
        return 20;
    }
}
