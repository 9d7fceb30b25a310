/*
 * Visual for an if block with yes and no branches. Reposition sizes and places a background and
 * grid from the element's recursive cell width and height. UpdateTargetBoxes keeps two extra
 * target boxes on the yes and no lines, so drops there insert at the start of either branch.
 * Drag-over highlights for conditions, or for empty repeat blocks. OnDragEnd builds a new
 * IfCommand, re-registers a moved block or deletes it, and on each drag end ifCommand and
 * syntaxElement end up as one object. Update switches a tutorial drag hint by condition count and,
 * in a Winning whose type name contains "9", removes the tutorial hand once a Facing condition is
 * set.
 */
using UnityEngine;

public class IfCommandVisuals : SyntaxVisuals {
    public GameObject background;
    [SerializeField]
    public GameObject highLight;
    [SerializeField]
	private GameObject incorrectConditionObject;
    public GameObject highLight2;
    bool highlight;
    [System.NonSerialized]
    public IfCommand ifCommand;
    /// <summary>
    /// Background width from the last Reposition; both width tweens start from it.
    /// </summary>
    int contractedWidth;

    // target boxes for if/else true/false branches
    private TargetBox yesTargetBox, noTargetBox;
    public bool turnOffBackground = true;
    private Winning win;
    /// <summary>
    /// Cleared after the tutorial hand check passes once, so hand deactivation is not repeated.
    /// </summary>
    private bool hands = true;

    public override void Start()
    {
        base.Start();
        if (turnOffBackground)
        {
            background.SetActive(false);
        }
        win = FindObjectOfType(typeof(Winning)) as Winning;
    }

    public override void Update()
    { 
        base.Update();
        // The drag hint hides while the condition has any entries and shows again when the count
        // returns to zero.
        if (ifCommand != null && ifCommand.condition.GetNumberOfConditions() > 0 && tutorial)
        {
            tutorial.GetComponent<CommandDraggingTutorial>().showDrag = false;
        }
        if (tutorial != null)
        {
            if(tutorial && ifCommand != null && ifCommand.condition.GetNumberOfConditions() == 0)
            {
                tutorial.GetComponent<CommandDraggingTutorial>().showDrag = true; 
            }
        }
        if (win != null)
        {
            if (win.GetType().ToString().Contains("9") && hands)
            {
                // A Facing condition in either the first or the second slot counts.
                if (ifCommand != null && ((ifCommand.condition.GetNumberOfConditions() > 0 && ifCommand.condition.GetCondition(0) is Facing) || (ifCommand.condition.GetNumberOfConditions() > 1 && ifCommand.condition.GetCondition(1) is Facing)))
                {
                    hands = false;
                    GameObject hand = GameObject.Find("TutorialHand(Clone)");
                    if (hand != null)
                    {
                        (win as Junction9).DeactivateHands(hand);
                    }
                    
                }
            }
        }
    }

	public override Transform GetTargetBoxAnchor(out int offset) {
        offset = 0;
		return background.transform;
	}

	/// <summary>
	/// Each branch box is made once from the root's prefab, parented to this block at unit scale,
	/// and only re-anchored on later calls.
	/// </summary>
	public override void UpdateTargetBoxes(SyntaxElement.IAttachedObject[] targets) {
		base.UpdateTargetBoxes(targets);
        if (yesTargetBox == null) {
            yesTargetBox = ((GameObject)Instantiate(rootContainer.GetComponent<RootSyntaxContainer>().targetBoxPrefab)).GetComponent<TargetBox>();
            yesTargetBox.transform.parent = this.transform;
            yesTargetBox.transform.localScale = Vector3.one;
        }
        if (noTargetBox == null) {
			noTargetBox = ((GameObject)Instantiate(rootContainer.GetComponent<RootSyntaxContainer>().targetBoxPrefab)).GetComponent<TargetBox>();
            noTargetBox.transform.parent = this.transform;
            noTargetBox.transform.localScale = Vector3.one;
        }

		////////////////////////////////////////////////////////////////////////////////////
		// Use GetComponent<SyntaxContainer>() instead of syntaxElement.FindAttachedObject()
		// to work around case when attached object and visuals are not in sync, e.g. when
		// a Condition has been dragged into the If Command's Condition zone and the box colliders
		// haven't yet been juggled
		////////////////////////////////////////////////////////////////////////////////////

		GetComponent<SyntaxContainer>().AnchorTargetBox(yesTargetBox.GetComponent<UIWidget>(),
			transform.FindChild("Lines/YesLine/LineHorizontal"), 0.0f, (SyntaxVisuals)targets[1],
			(SyntaxVisuals)syntaxElement.FindAttachedObject());
		// The no box goes on the NoLine using targets[2], while the yes box above uses targets[1].
		GetComponent<SyntaxContainer>().AnchorTargetBox(noTargetBox.GetComponent<UIWidget>(),
			transform.FindChild("Lines/NoLine/LineHorizontal"), 0.0f, (SyntaxVisuals)targets[2],
			(SyntaxVisuals)syntaxElement.FindAttachedObject());
		// StartOfScope makes a drop on either box insert as the first child of that branch.
		yesTargetBox.addTo = ((IfCommand)syntaxElement).yesBranch;
		yesTargetBox.addType = TargetBox.AddType.StartOfScope;
		noTargetBox.addTo = ((IfCommand)syntaxElement).noBranch;
		noTargetBox.addType = TargetBox.AddType.StartOfScope;
        yesTargetBox.GetComponent<UIDragDropContainer>().reparentTarget = this.transform;
        noTargetBox.GetComponent<UIDragDropContainer>().reparentTarget = this.transform;
	}

	/// <summary>
	/// Adds the two branch boxes to the base class's set so they are handled with the rest.
	/// </summary>
	protected override TargetBox[] GetAdditionalTargetBoxes() {
		return new TargetBox[] { yesTargetBox, noTargetBox };
	}

	
	/// <summary>
	/// The tweener is added once with a 0.1 second duration and reused on later calls.
	/// </summary>
	protected TweenWidth GetWidthTweener() {
		GameObject bground = background.gameObject;
		TweenWidth widthTween = bground.GetComponent<TweenWidth>();
		if (widthTween == null) {
			widthTween = bground.AddComponent<TweenWidth>();
			widthTween.duration = 0.1f;
		}
		return widthTween;
	}
	
	
	
	public override void TweenToExpanded() {
		base.TweenToExpanded();
		if (parentContainer != null) {
			// No tween plays while this block is the one being dragged.
			if (UICamera.currentTouch == null || UICamera.currentTouch.dragged != this.gameObject) {
                TweenWidth tween = GetWidthTweener();
				tween.from = contractedWidth;
				// The width grows by expansionSize times (cells − 1.5). With expansionSize 100 and
				// 3 cells that adds 150; with 1 cell it subtracts 50.
				tween.to = tween.from + (int)(parentContainer.rootContainer.expansionSize * (-1.5f + syntaxElement.getWidthInCellsRecursive()));
				// The factor resets to 0 so the expansion always plays from the contracted width.
				// The contract path below plays in reverse from the current factor.
				tween.tweenFactor = 0.0f;
				tween.PlayForward();
			}
		}
	}
	
	public override void TweenToContracted() {
		base.TweenToContracted();
		if (parentContainer != null) {
			if (UICamera.currentTouch == null || UICamera.currentTouch.dragged != this.gameObject) {
                TweenWidth tween = GetWidthTweener();
				tween.from = contractedWidth;
				tween.to = tween.from + (int)(parentContainer.rootContainer.expansionSize * (-1.5f + syntaxElement.getWidthInCellsRecursive()));
				tween.PlayReverse();
			}
		}
	}
	
	public override void OnDragOver()
	{
		base.OnDragOver();
        // highlight turns true only in OnDragEnd, so conditions do not light the block before it
        // is first dropped. The second case lights for another repeat or repeat-until block once
        // this one is in the scene, if the dragged block has no container or its scope has no
        // children.
        if (highlight && UICamera.currentTouch.dragged.GetComponent<ConditionVisuals>() != null)
        {
            highLight.SetActive(true);
            if (highLight2 != null)
            {
                highLight2.SetActive(true);
            }
        }
        else if (UICamera.currentTouch.dragged != gameObject && addedToScene && (UICamera.currentTouch.dragged.GetComponent<RepeatCommandVisuals>() != null || UICamera.currentTouch.dragged.GetComponent<RepeatUntilVisuals>() != null) && (UICamera.currentTouch.dragged.GetComponent<SyntaxContainer>() == null || ((ScopeBlock)UICamera.currentTouch.dragged.GetComponent<SyntaxContainer>().syntaxElement).childElements.Count == 0))
        {
            highLight.SetActive(true);
            if (highLight2 != null)
            {
                highLight2.SetActive(true);
            }
        }

	}
	
	public override void OnDragOut()
	{
		base.OnDragOut();
		// highLight2 is optional, so both highlight paths check it for null.
		highLight.SetActive(false);
        if (highLight2 != null)
        {
            highLight2.SetActive(false);
        }
	}

	protected override void OnDragStart() {
        base.OnDragStart();


		// The background stays hidden during the drag and is shown again at drop, unless the block
		// is deleted.
		background.SetActive(false);
	}
	
	public override void OnDragEnd()
	{
        
		base.OnDragEnd();
        // A snapPoint below 2 is set to 1 with up true, then OnClick runs on the timeline panel.
        if (timeLinePanel.snapPoint < 2)
        {
            timeLinePanel.snapPoint = 1;
            timeLinePanel.up = true;
            timeLinePanel.OnClick();
        }
        if (palettePanel != null) { 
            palettePanel.GetComponent<UIPanel>().depth = 2;
        }
        // From now on conditions dragged over this block highlight it.
        highlight = true;
		SyntaxContainer[] containers = FindObjectsOfType<SyntaxContainer>();
		
		foreach (SyntaxContainer container in containers)
		{
			container.HideLines();
		}
		
		//Destroy if it's dropped on the trash can
		if (GetComponentInParent<TrashCanButton>() != null || transform.parent.name == "3DSceneSpace")
		{
			if (parentContainer != null)
				parentContainer.rootContainer.RepositionAll();
			
			if (tcb != null)
				tcb.Delete(gameObject);
			
			return;
		}
		background.SetActive(true);
		// The container check works as in the function block: no own SyntaxContainer means the
		// parent's is used.
		if (gameObject.GetComponent<SyntaxContainer>() == null)
			parentContainer = transform.parent.GetComponent<SyntaxContainer>();
		
		if (parentContainer == null)
		{
			Destroy(gameObject);
			SyntaxVisuals.ContractSyntax(true);
		}

        if (parentContainer != null && gameObject.GetComponent<SyntaxContainer>() == null)
        {
            // A new drop gets a fresh IfCommand built with incorrectConditionObject, and it is
            // assigned to both fields.
            syntaxElement = ifCommand = null;
            syntaxElement = ifCommand = new IfCommand(incorrectConditionObject);
            string s = gameObject.name;
            string[] stringarray = s.Split('(');
            syntaxElement.NameOfObject = stringarray[0];
            background.SetActive(true);
            AddToSceneList(syntaxElement, parentContainer, gameObject);
            SetUpContainer();
            // Unlike the function block, this block lets NGUI resize its collider to the widget.
            GetComponent<UIWidget>().autoResizeBoxCollider = true;
            DoRepositioning();
        }
        else if (parentContainer != null)
        {
            // If the new parent's element lies inside this if's scope, the old registration is
            // kept. Only reparenting and repositioning run then.
            if (transform.parent.GetComponent<SyntaxContainer>() == null || transform.parent.GetComponent<SyntaxContainer>().syntaxElement == null || !transform.parent.GetComponent<SyntaxContainer>().syntaxElement.IsInsideScope(ifCommand))
            {
                parentContainer = transform.parent.GetComponent<SyntaxContainer>();
                // A parent named MovingElements falls back to the root container. With no
                // container found, the block is destroyed and the method returns.
                if (parentContainer == null && transform.parent.name == "MovingElements")
                {
                    parentContainer = rootContainer.GetComponent<RootSyntaxContainer>();
                }

                if (parentContainer == null)
                {
                    Destroy(gameObject);
                    SyntaxVisuals.ContractSyntax(true);
                    return;
                }
                else
                {
                    AddToSceneList(syntaxElement, parentContainer, gameObject);
                    SetUpContainer();
                }
            }

            // The block always ends up under the root container's transform, with NGUI told about
            // the parent change.
            transform.parent = parentContainer.rootContainer.transform;
            NGUITools.MarkParentAsChanged(gameObject);
            DoRepositioning();
        }
	}
    private GameObject tutorial;
    private void OnEnable()
    {
       
        // The tutorial object is looked up by name on each enable and may be null.
        tutorial = GameObject.Find("DraggingTutorial");
    }


	// Reposition method automatically called by syntax block, we need to overide it to our needs
	public override void Reposition(Vector2 pos) {
        // Width is recursive cells times cellWidth, and the background is 90 narrower; 4 cells of
        // 100 give a 310 background. That width is saved as contractedWidth.
        float width = GetComponent<SyntaxContainer>().syntaxElement.getWidthInCellsRecursive() * parentContainer.rootContainer.cellWidth;

        background.transform.GetComponent<UIWidget>().width = (int)width - 90;
        contractedWidth = background.transform.GetComponent<UIWidget>().width;

        // AND/OR conditions shift the block right by half a cell and put the background at
        // (-340,160). Single conditions use (-140,160).
        if (ifCommand.condition.conditionType == Condition.ConditionType.AND || ifCommand.condition.conditionType == Condition.ConditionType.OR)
        {
            transform.localPosition = new Vector3(pos.x + parentContainer.rootContainer.cellWidth / 2f, pos.y, 0f);
            background.transform.localPosition = new Vector3(-340f, 160f);
            background.transform.GetComponent<UIWidget>().height = (int)(GetComponent<SyntaxContainer>().syntaxElement.getHeightInCellsRecursive() * parentContainer.rootContainer.cellHeight);

            // Inside a repeat scope the block and background move down 50 and the background
            // height shrinks by 100. In the AND/OR case its width shrinks by 10 more.
            if (syntaxElement.IsInsideRepeatScope())
            {
                transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y - 50f, 0f);
                background.transform.localPosition = new Vector3(-339f, background.transform.localPosition.y - 50f);
                background.transform.GetComponent<UIWidget>().height = (int)(GetComponent<SyntaxContainer>().syntaxElement.getHeightInCellsRecursive() * parentContainer.rootContainer.cellHeight) - 100;
                background.transform.GetComponent<UIWidget>().width = (int)width - 100;
            }
        }
        else
        {
            transform.localPosition = new Vector3(pos.x, pos.y, 0f);
            background.transform.localPosition = new Vector3(-140, 160);
            background.transform.GetComponent<UIWidget>().height = (int)(GetComponent<SyntaxContainer>().syntaxElement.getHeightInCellsRecursive() * parentContainer.rootContainer.cellHeight);
            // The background draws one depth above the parent's "Background" child, or above the
            // parent itself if that child is missing. Without a visual parent it uses depth 3.
            SyntaxElement.IAttachedObject parentObject = syntaxElement.parentScope.FindAttachedObject();
            if (parentObject != null && parentObject is SyntaxVisuals)
            {
                Transform t = ((SyntaxVisuals)parentObject).transform.FindChild("Background");
                if (t == null)
                {
                    t = ((SyntaxVisuals)parentObject).transform;
                }
                if (t != null)
                {
                    UIWidget widget = t.GetComponent<UIWidget>();
                    if (widget != null)
                    {
                        background.GetComponent<UIWidget>().depth = widget.depth + 1;
                    }
                }
            }
            else
            {
                background.GetComponent<UIWidget>().depth = 3;
            }
            if (syntaxElement.IsInsideRepeatScope())
            {
                transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y - 50f, 0f);
                background.transform.localPosition = new Vector3(-138f, background.transform.localPosition.y - 50f);
                background.transform.GetComponent<UIWidget>().height = (int)(GetComponent<SyntaxContainer>().syntaxElement.getHeightInCellsRecursive() * parentContainer.rootContainer.cellHeight) - 100;

            }
              
        }
        // The grid is 60 larger than the background in each direction and offset by (-30,+30),
        // which puts a 30 margin on every side.
        Transform grid = this.gameObject.transform.Find("Grid");
        grid.GetComponent<UI2DSprite>().height = background.transform.GetComponent<UIWidget>().height + 60;
        grid.GetComponent<UI2DSprite>().width = background.transform.GetComponent<UIWidget>().width + 60;
        grid.transform.localPosition = background.transform.localPosition - new Vector3(30, -30);


    }


    public override void SetUpFunction(string popUpValue)
    {
        // Replaces the element with a fresh IfCommand before the container is set up.
        syntaxElement = ifCommand = null;
        syntaxElement = ifCommand = new IfCommand(incorrectConditionObject);

        SetUpContainer();
       
    }
    
	public override void SetUpContainer() {
		base.SetUpContainer();
        gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		// Includes inactive children. Target boxes are skipped so their colliders keep their own
		// state.
		foreach (BoxCollider c in GetComponentsInChildren<BoxCollider>(true)) {
			if (c.GetComponent<TargetBox>() == null) {
				c.enabled = true;
			}
		}
	}
	
	

	

}
