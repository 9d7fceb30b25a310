/*
 * Drives the on-screen block for one program statement in a drag-and-drop timeline editor by
 * linking a SyntaxElement to a GameObject, reacting to NGUI drag, hover and click events, and
 * deciding where a dropped block goes in the syntax tree. SetUpContainer must run before the block
 * takes part in the timeline: it parents the object under the RootSyntaxContainer, wires a
 * SyntaxContainer and subscribes to the EXPAND_SYNTAX and CONTRACT_SYNTAX broadcasts, which
 * OnDestroy removes again. During a drag, OnDragStart spreads the blocks apart, rewires the target
 * boxes and lines around the lifted block, and moves it under a MovingElements panel. On drop,
 * AddToSceneList uses TargetBox.currentBox or a leftward raycast to choose an append, prepend or
 * insert call. Static fields (palettePanel, currentExpansionOffset) and TargetBox.currentBox are
 * shared by all instances.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PRIROZA;

/// <summary>
/// Implements SyntaxElement.IAttachedObject so an element can reach its visuals through
/// attachedObject; SetUpContainer sets that link and OnDestroy clears it.
/// </summary>
public class SyntaxVisuals : MonoBehaviour,SyntaxElement.IAttachedObject
{
	/// <summary>
	/// Supplies the RootSyntaxContainer used for the target box prefab, cellWidth and centring, so
	/// it must be assigned before UpdateTargetBoxes, OnDragStart or ReattachIncomingTargetBox run.
	/// </summary>
	public GameObject rootContainer = null;
	
	/// <summary>
	/// Shared by all blocks and filled by the first Start that runs while its parent is not named
	/// RootScope.
	/// </summary>
	public static GameObject palettePanel = null;

	// container element that holds programming structure
	[NonSerialized]
	public SyntaxElement syntaxElement = null;
	
	/// <summary>
	/// Set by SetUpContainer to the SyntaxContainer on the RootSyntaxContainer object;
	/// DoRepositioning reads its rootContainer.
	/// </summary>
	public SyntaxContainer parentContainer = null;

	/// <summary>
	/// Found by name in Start; OnDisable skips resetting labels while its runningCoroutine is set,
	/// and OnClick calls Reset on it.
	/// </summary>
	public PlayButton playButton;
	
	/// <summary>
	/// Played on every OnDragEnd, including drops back onto the block itself.
	/// </summary>
	public AudioClip insertedIntoTimeLine;

	/// <summary>
	/// Shown at full alpha by OnDragOver and pulsed by Update while pulseGlow is true; drag start,
	/// click and AddToSceneList each clear pulseGlow and hide it.
	/// </summary>
	public GameObject glow = null;
	public bool pulseGlow = false;

	public UILabel labelLeft = null;
	public UILabel labelRight = null;
	
	public TimelinePanel timeLinePanel;
	
	/// <summary>
	/// Captured in Start from the dropdown labels and written back by OnDisable; an empty value
	/// means there is nothing to restore.
	/// </summary>
	public string defaultLeft = "";
	public string defaultRight = "";
	// containment visual tweening
	public Vector3 expandedPosition = Vector3.zero;
	public Vector3 contractedPosition = Vector3.zero;
	/// <summary>
	/// Set by ExpandSyntax and added to every block's expanded target, so that the chosen focus
	/// block keeps its horizontal place while the rest spread out.
	/// </summary>
	public static Vector3 currentExpansionOffset = Vector3.zero;
	/// <summary>
	/// Becomes true once SetUpContainer subscribes to the broadcasts, so subscription happens once
	/// and OnDestroy unsubscribes only what was added; drag code also reads it to tell timeline
	/// blocks from palette blocks.
	/// </summary>
	protected bool addedToScene = false;
	
	public TrashCanButton tcb;

    /// <summary>
    /// Tutorial hand handed over through SetupHand; StopHands, OnDragEnd and Update remove it from
    /// the NewCommandsGlow list and destroy it.
    /// </summary>
    GameObject hand;
    GameObject handPointer;
    GameObject win;
    /// <summary>
    /// Created on the first UpdateTargetBoxes call; other blocks read it in
    /// ReattachIncomingTargetBox as the box in front of their successor.
    /// </summary>
    protected TargetBox targetBox;
    /// <summary>
    /// Recorded by SetParentUnderPanel before the block moves under MovingElements, and restored by
    /// OnDragEnd when the block is dropped onto itself.
    /// </summary>
    protected Transform parentBeforeDrag = null;

    /// <summary>
    /// When true, OnDisable leaves the dropdown labels as they are.
    /// </summary>
    public bool inFunction = false;
	
	// Use this for initialization
	public virtual void Start()
	{
		// Adds DragEndSafetyCheck only if the object does not already carry one.
		if(GetComponent<DragEndSafetyCheck>()==null)
		{
			gameObject.AddComponent<DragEndSafetyCheck>();
		}
		// Reads transform.parent.name, so the block must already have a parent when Start runs.
		if(palettePanel==null && transform.parent.name!="RootScope")
		{
			palettePanel = GameObject.Find("PalettePanel");
		}
		// Requires objects named PlayButton and, below, Winning to exist in the scene.
		playButton = GameObject.Find("PlayButton").GetComponent<PlayButton>();
		
		// Handles two dropdown layouts: a DropDownLeft/DropDownRight pair, where DropDownRight is
		// assumed present whenever DropDownLeft is, or a single UIPopupList whose label becomes
		// defaultLeft while defaultRight stays empty.
		if(gameObject.transform.FindChild("DropDownLeft")!=null)
		{
			defaultLeft = gameObject.transform.FindChild("DropDownLeft").GetComponentInChildren<UILabel>().text;
			defaultRight = gameObject.transform.FindChild("DropDownRight").GetComponentInChildren<UILabel>().text;
		}
		else if(gameObject.GetComponentInChildren<UIPopupList>()){
			defaultLeft = gameObject.GetComponentInChildren<UIPopupList>().gameObject.GetComponentInChildren<UILabel>().text;
		}
		
		tcb = GameObject.FindObjectOfType<TrashCanButton>();

        handPointer = GameObject.Find("HandPointing");

        win = GameObject.Find("Winning");

        // A tutorial hand clone left under this block is destroyed when no hand was given through
        // SetupHand, unless the Winning component's runtime type name contains the character 9.
        Transform wrongHand = transform.FindChild("TutorialHand(Clone)");
        if (wrongHand !=null && hand == null && win.GetComponent<Winning>().GetType().ToString().Contains("9") == false) 
        {
            GameObject.Destroy(wrongHand.gameObject);
        }
	}
	
	/// <summary>
	/// Unsubscribes only if SetUpContainer subscribed, and clears the element's back link so it no
	/// longer points at a destroyed object.
	/// </summary>
	protected virtual void OnDestroy()
	{
        if (addedToScene)
        {
            Messenger.RemoveListener("EXPAND_SYNTAX", TweenToExpanded);
            Messenger.RemoveListener("CONTRACT_SYNTAX", TweenToContracted);
        }
        if (syntaxElement != null) { syntaxElement.attachedObject = null; }
    }

    
    /// <summary>
    /// Stores the hand for later clean-up; it is not parented or shown here.
    /// </summary>
    public void SetupHand(GameObject newHand)
    {
        hand = newHand;
        

    }

	/// <summary>
	/// Restores dropdown labels to the values captured in Start, but not for blocks inside a
	/// function, not without a play button, and not while the play button's coroutine runs, so
	/// chosen values stay in place during a run.
	/// </summary>
	void OnDisable()
	{
		if(!inFunction)
		{
			if(playButton)
			{
				if(!playButton.runningCoroutine)
				{
					if(gameObject.transform.FindChild("DropDownLeft")!=null)
					{
						Transform DD1 = gameObject.transform.FindChild("DropDownLeft");
						if(DD1!=null && defaultLeft!=string.Empty)
						{
							UILabel[] DD1Label = DD1.GetComponentsInChildren<UILabel>(true);
							if(DD1Label.Length>0)
							{
								DD1Label[0].text = defaultLeft;
							  // A default of CHOOSE is written only to the label; the popup value
							  // is changed only for other defaults. For example, with defaultLeft
							  // "CHOOSE" the label shows CHOOSE and the popup keeps its current
							  // value.
							  if(defaultLeft!="CHOOSE")
							  {
								  DD1.GetComponent<UIPopupList>().value = defaultLeft;
							  }
							}
						}
						Transform DD2 = gameObject.transform.FindChild("DropDownRight");
						if(DD2!=null && defaultRight!=string.Empty)
						{
							UILabel[] DD2Label = DD2.GetComponentsInChildren<UILabel>(true);
							if(DD2Label.Length>0)
							{
								DD2Label[0].text = defaultRight;
							  if(defaultRight!="CHOOSE")
							  {
								  DD2.GetComponent<UIPopupList>().value = defaultRight;
							  }
							}
						}
					}
					else if(defaultLeft!=string.Empty)
					{
						// In the single-popup layout only the first UIPopupList and its first
						// label are reset, and DropDownLabelSetUP.previousValue is cleared so the
						// next selection is not compared with the old value.
						UIPopupList[] uiPopups = gameObject.GetComponentsInChildren<UIPopupList>(true);
						if(uiPopups.Length > 0)
						{
							UILabel[] DD3Label = uiPopups[0].gameObject.GetComponentsInChildren<UILabel>(true);
							if(DD3Label.Length>0)
							{
								DD3Label[0].text = defaultLeft;
							      if(defaultLeft!="CHOOSE")
							      {
								      uiPopups[0].GetComponent<UIPopupList>().value = defaultLeft;
								if(DD3Label[0].GetComponent<DropDownLabelSetUP>())
								{
									DD3Label[0].GetComponent<DropDownLabelSetUP>().previousValue = string.Empty;
								}
							      }
							}
						}
					}	
				}
			}
		}
	}

	/// <summary>
	/// Called by ConnectTo after the container is wired: creates the target box on first use,
	/// anchors it through AnchorTargetBox between this block's anchor and targets[0], and sets it
	/// to append after syntaxElement. targets needs at least one entry and
	/// syntaxElement.parentScope must be non-null.
	/// </summary>
	public virtual void UpdateTargetBoxes(SyntaxElement.IAttachedObject[] targets)
	{
		if(targetBox==null)
		{
			targetBox = ((GameObject)GameObject.Instantiate(rootContainer.GetComponent<RootSyntaxContainer>().targetBoxPrefab)).GetComponent<TargetBox>();
			// Resets localScale after reparenting, because setting transform.parent keeps world
			// scale and would otherwise leave the prefab scaled by the parent's scale.
			targetBox.transform.parent = transform;
			targetBox.transform.localScale = Vector3.one;
		}
		int offsetX;
		GetComponent<SyntaxContainer>().AnchorTargetBox(targetBox.GetComponent<UIWidget>(),GetTargetBoxAnchor(out offsetX),1.0f,targets[0] as SyntaxVisuals,syntaxElement.parentScope.FindAttachedObject() as SyntaxVisuals);
		targetBox.addTo = syntaxElement;
		targetBox.addType = TargetBox.AddType.After;

		// if element is attached to a panel parent, set target box's drop target to parent
		if(syntaxElement.attachedObject!=null)
		{
            // Drops on a scope block's box reparent to the enclosing scope's visuals, or to the
            // root container when that scope has no SyntaxVisuals; any other block takes the drop
            // itself.
            if (syntaxElement is ScopeBlock && syntaxElement.parentScope != null)
            {
                SyntaxVisuals sv = syntaxElement.parentScope.FindAttachedObject() as SyntaxVisuals;
                targetBox.GetComponent<UIDragDropContainer>().reparentTarget = sv != null ? sv.transform : rootContainer.transform;
            }
            else
            {
                targetBox.GetComponent<UIDragDropContainer>().reparentTarget = transform;
            }
		}
	}

	/// <summary>
	/// Adds the TweenPosition lazily with a 0.1 second duration and disabled, so it does not play
	/// on creation; TweenToExpanded and TweenToContracted reuse it.
	/// </summary>
	public TweenPosition GetTweener()
	{
		TweenPosition tweener = GetComponent<TweenPosition>();
		if(tweener==null)
		{
			tweener = gameObject.AddComponent<TweenPosition>();
			tweener.duration = 0.1f;
			tweener.enabled = false;
		}
		return tweener;
	}

	/// <summary>
	/// Picks the RootScope child with SyntaxVisuals whose world x is nearest to halfWidth, with
	/// PanelEnds/EndPoint also competing; returns null when RootScope is missing or nothing
	/// qualifies.
	/// </summary>
	public static Transform RightMostOnScreen()
	{
		GameObject root = GameObject.Find("RootScope");
		Transform rightMost = null;
		if(root!=null)
		{
		    UIRoot uiroot = NGUITools.FindInParents<UIRoot>(root);
		    // Scales the screen width by Screen.width*1536/Screen.height times the UIRoot scale: a
		    // 2048x1536 screen with UIRoot scale 0.002 gives 0.5*0.002*2048 = 2.048.
		    float halfWidth = 0.5f * uiroot.transform.localScale.x*(Screen.width*1536f/Screen.height);
		
		    float rightMostX = halfWidth;
		    float bestDistFromScreenRight = float.MaxValue;
            foreach (Transform child in root.transform)
            {
                if (child.GetComponent<SyntaxVisuals>() != null)
                {
                    float distFromScreenRight = Mathf.Abs(child.transform.position.x - rightMostX);
                    if (distFromScreenRight < bestDistFromScreenRight)
                    {
                        rightMost = child;
                        bestDistFromScreenRight = distFromScreenRight;
                    }
                }
            }

            // consider end point too
            Transform endPoint = root.transform.FindChild("PanelEnds/EndPoint");
            if (endPoint != null)
            {
                float distFromScreenRight = Mathf.Abs(endPoint.position.x - rightMostX);
                // EndPoint wins only when strictly closer, so a tie keeps the block found first.
                if (distFromScreenRight < bestDistFromScreenRight) { rightMost = endPoint; bestDistFromScreenRight = distFromScreenRight; }
            }
		}
		return rightMost;
	}

	/// <summary>
	/// The focus defaults to RightMostOnScreen. The offset is contracted x minus expanded x of the
	/// focus, so the focus tweens to its own contracted x: contracted 100 and expanded 160 give an
	/// offset of -60, every expanded target shifts by -60, and the focus stays at x 100.
	/// </summary>
	public static void ExpandSyntax(Transform focus)
	{
		SyntaxVisuals focusObj = null;
		Transform rightMost = (focus == null) ? RightMostOnScreen() : focus;
		
		if(rightMost!=null)
		{
			focusObj = rightMost.GetComponent<SyntaxVisuals>();
			float offsetNeeded = (focusObj.contractedPosition-focusObj.expandedPosition).x;
			currentExpansionOffset = new Vector3(offsetNeeded,0f,0f);
		}
		else
		{
			currentExpansionOffset = Vector3.zero;
		}

		// DONT_REQUIRE_LISTENER lets the broadcast go out when no block has subscribed yet.
		Messenger.Broadcast("EXPAND_SYNTAX",MessengerMode.DONT_REQUIRE_LISTENER);
	}

	/// <summary>
	/// The reference block is found before the broadcast, while blocks are still expanded; with
	/// anchorScreen the root is centred on its contracted position moved left by half the scaled
	/// screen width, and target boxes are disabled last.
	/// </summary>
	public static void ContractSyntax(bool anchorScreen=true)
	{
		Transform rightMost = RightMostOnScreen();
		
		Messenger.Broadcast("CONTRACT_SYNTAX",MessengerMode.DONT_REQUIRE_LISTENER);

        if (anchorScreen && rightMost.GetComponent<SyntaxVisuals>() != null)
		{
			// centre on element's newly contracted position, offset right a bit
			GameObject.Find("RootScope").GetComponent<RootSyntaxContainer>().CentreOn(rightMost.GetComponent<SyntaxVisuals>().contractedPosition - Vector3.right *0.5f*(Screen.width*1536f/Screen.height), false);
		}
		
		Messenger.Broadcast("DISABLE_TARGET_BOXES",MessengerMode.DONT_REQUIRE_LISTENER);
	}

	/// <summary>
	/// The block currently being dragged does not start its tween, so it stays under the pointer;
	/// tweenFactor is reset to 0 so the tween restarts from contractedPosition.
	/// </summary>
	public virtual void TweenToExpanded()
	{
		TweenPosition tweener = GetTweener();
		tweener.from = contractedPosition;
		tweener.to = expandedPosition + currentExpansionOffset;
        if (UICamera.currentTouch == null || UICamera.currentTouch.dragged != gameObject) { tweener.tweenFactor = 0f; tweener.PlayForward(); }
	}

	/// <summary>
	/// Uses the same from/to as TweenToExpanded and plays in reverse, so the block returns toward
	/// contractedPosition from wherever the tween stands.
	/// </summary>
	public virtual void TweenToContracted()
	{
		TweenPosition tweener = GetTweener();
		tweener.from = contractedPosition;
		tweener.to = expandedPosition + currentExpansionOffset;
		tweener.PlayReverse();
	}

    protected virtual void SetupDraggingVisuals()
	{

	}

    
	
	/// <summary>
	/// Deactivates every TargetBox, including inactive ones, under the visuals of each element
	/// Visit reaches from syntaxElement; OnDragStart calls it after ENABLE_TARGET_BOXES so these
	/// boxes stay off. Attached objects are cast to SyntaxVisuals.
	/// </summary>
	protected void DisableOwnedTargetBoxes()
	{
        if (syntaxElement != null)
        {
            syntaxElement.Visit((v, x, y, attached) =>
            {
                if (v.attachedObject != null)
                {
                    var visuals = v.attachedObject as SyntaxVisuals;
                    var boxes = visuals.GetComponentsInChildren<TargetBox>(true);
                    foreach (var box in boxes)
                    {
                        box.gameObject.SetActive(false);
                    }
                }
            }, 0, 0);
        }
    }
	
	/// <summary>
	/// The base block offers no extra boxes; ReattachIncomingTargetBox asks the parent scope's
	/// visuals for these when the prior sibling has no box.
	/// </summary>
	protected virtual TargetBox[] GetAdditionalTargetBoxes()
	{
		return new TargetBox[]{};
	}
	
	/// <summary>
	/// Re-anchors the box in front of this block (the prior sibling's box, or else the parent
	/// scope's extra boxes) whose right edge points at this block, so the gap stays valid once the
	/// block is lifted out.
	/// </summary>
	protected virtual void ReattachIncomingTargetBox()
	{
		List<TargetBox> boxes = new List<TargetBox>();
        if (syntaxElement == null) return;


        
		// target box in front; occluded targets at start or end of scopes
		SyntaxVisuals priorSibling = syntaxElement.previousAttachedObject() as SyntaxVisuals;
		if(priorSibling!=null && priorSibling.targetBox!=null)
		{
			boxes.Add(priorSibling.targetBox);
		}

		if(boxes.Count==0 && syntaxElement.parentScope!=null)
		{
			SyntaxVisuals parentVisuals = syntaxElement.parentScope.FindAttachedObject() as SyntaxVisuals;
			if(parentVisuals!=null)
			{
				boxes.AddRange(parentVisuals.GetAdditionalTargetBoxes());
			}
		}

		foreach(TargetBox box in boxes)
		{
			// The right edge moves to the next block, or to the scope's anchor 16 units inside its
			// right edge, or with no scope visuals to cellWidth past the box's own left target: a
			// cellWidth of 96 puts the right edge 96 units beyond that target's right edge.
			if(box.GetComponent<UIWidget>().rightAnchor.target==transform)
			{
                if (syntaxElement.nextAttachedObject() != null)
                {
                    box.GetComponent<UIWidget>().rightAnchor.target = (syntaxElement.nextAttachedObject() as SyntaxVisuals).transform;
                    box.GetComponent<UIWidget>().rightAnchor.relative = 0.0f; box.GetComponent<UIWidget>().rightAnchor.absolute = 0;
                }
                else
                {
                    int offset;
                    SyntaxVisuals scopeVisuals = syntaxElement.parentScope.FindAttachedObject() as SyntaxVisuals;
                    if (scopeVisuals != null)
                    {
                        box.GetComponent<UIWidget>().rightAnchor.target = scopeVisuals.GetTargetBoxAnchor(out offset);
                        box.GetComponent<UIWidget>().rightAnchor.relative = 1.0f; box.GetComponent<UIWidget>().rightAnchor.absolute = -16;
                    }
                    else
                    {
                        box.GetComponent<UIWidget>().rightAnchor.target = box.GetComponent<UIWidget>().leftAnchor.target;
                        box.GetComponent<UIWidget>().rightAnchor.relative = 1.0f; box.GetComponent<UIWidget>().rightAnchor.absolute = (int)rootContainer.GetComponent<RootSyntaxContainer>().cellWidth;
                    }
                }
                
                // The anchor's rect is refreshed to the new target's UIRect so NGUI measures
                // against the new transform instead of the old one.
                box.GetComponent<UIWidget>().rightAnchor.rect = box.GetComponent<UIWidget>().rightAnchor.target.GetComponent<UIRect>();
			}
		}
	}

	/// <summary>
	/// Hides this block's Lines child, then in the previous block's Visit replaces each connection
	/// to this block with this block's next one and calls ConnectTo on the previous block, which
	/// also re-anchors its target box.
	/// </summary>
	protected void RewireAttachedLines()
	{
		// hide lines
		Transform lines = transform.FindChild("Lines");
		if(lines!=null)
		{
			lines.gameObject.SetActive(false);
		}
        if (syntaxElement != null)
        {
            SyntaxElement.IAttachedObject previous = syntaxElement.previousAttachedObject();
            if (previous != null)
            {
                ((SyntaxVisuals)previous).syntaxElement.Visit(delegate (SyntaxElement element, int cellX, int cellY, SyntaxElement.IAttachedObject[] connectTo)
                {
                    if (element.attachedObject == previous)
                    {
                        List<SyntaxElement.IAttachedObject> newconnect = new List<SyntaxElement.IAttachedObject>();
                        foreach (var c in connectTo)
                        {
                            if (c == this) { newconnect.Add(syntaxElement.nextAttachedObject()); }
                            else { newconnect.Add(c); }
                        }
                        previous.ConnectTo(newconnect.ToArray());
                    }
                }, 0, 0);
            }
        }
    }

	/// <summary>
	/// Turns off both junction hand pointers, removes the assigned hand from NewCommandsGlow's list
	/// before destroying it, and clears the field so later calls skip it.
	/// </summary>
	protected void StopHands()
	{
        if (handPointer)
        {
            if (handPointer.GetComponent<HandPointingJunction2>())
            {
                handPointer.GetComponent<HandPointingJunction2>().showHands = false;
            }
            if (handPointer.GetComponent<HandPointingJunction3>())
            {
                handPointer.GetComponent<HandPointingJunction3>().showHands = false;
            }
        }
        if (hand != null)
        {
            GameObject.Find("PulseCommand").GetComponent<NewCommandsGlow>().hands.Remove(hand.gameObject);
            GameObject.Destroy(hand.gameObject);
            hand = null;
        }
    }

	/// <summary>
	/// Order matters: all boxes are enabled before this block's own are switched off, the incoming
	/// box is re-anchored before the lines are rewired, and currentBox is cleared so AddToSceneList
	/// cannot use a box from an earlier drag.
	/// </summary>
	protected virtual void OnDragStart()
	{
		Messenger.Broadcast("ENABLE_TARGET_BOXES",MessengerMode.DONT_REQUIRE_LISTENER);

        DisableOwnedTargetBoxes();
        ReattachIncomingTargetBox();

        TargetBox.currentBox = null;
        rootContainer.GetComponent<RootSyntaxContainer>().CancelInvokedCentre();
			SetupDraggingVisuals();
		
		// Blocks already in the timeline expand around themselves; palette blocks expand around
		// RightMostOnScreen.
		ExpandSyntax(addedToScene ? transform : null);
		
		RewireAttachedLines();
		
		if(pulseGlow)
		{
			pulseGlow = false;
			glow.GetComponent<UIWidget>().alpha = 1;
			glow.SetActive(false);
		}

        //Move it so that it renders on top of other objects.
        SetParentUnderPanel();

        //Stop the 'hand' from rendering.
        StopHands();

        // disable target/drop boxes
        if (addedToScene)
        {
            // Disables every BoxCollider under the block except those on TargetBox objects.
            foreach (var box in GetComponentsInChildren<BoxCollider>(true))
            {
                if (box.GetComponent<TargetBox>() == null) { box.enabled = false; }
            }
        }
	}

	/// <summary>
	/// Blocks whose parent's parent is not PalettePanel move under a MovingElements sibling of
	/// TimelinePanel, created once with UIPanel depth 20 and placed at the timeline's x and z and
	/// RootScope's y; palette blocks stay put with parentBeforeDrag null.
	/// </summary>
	protected void SetParentUnderPanel()
	{
		// move top
		if (transform.parent == null || transform.parent.parent.name != "PalettePanel")
		{
			parentBeforeDrag = transform.parent;
			
			GameObject timelinePanel = GameObject.Find("TimelinePanel");
			Transform movingElements = null;
			if (timelinePanel != null)
			{
				movingElements = timelinePanel.transform.parent.FindChild("MovingElements");
				if (movingElements == null)
				{
					movingElements = new GameObject().transform;
					movingElements.parent = timelinePanel.transform.parent;
					movingElements.localScale = Vector3.one;
					movingElements.name = "MovingElements";
					movingElements.gameObject.layer = LayerMask.NameToLayer("UI");
					UIPanel panel = movingElements.gameObject.AddComponent<UIPanel>();
					panel.depth = 20;
				}
				movingElements.position = new Vector3(timelinePanel.transform.position.x, 
				                                      timelinePanel.transform.FindChild("RootScope").position.y, 
				                                      timelinePanel.transform.position.z);
				transform.parent = movingElements;
				NGUITools.MarkParentAsChanged(gameObject);
			}
		}
		else
		{
			parentBeforeDrag = null;
		}

}

	/// <summary>
	/// Clears the pulsing glow, destroys a leftover tutorial hand clone unless the Winning
	/// component's type name is Junction2 or Junction3, and resets the play button.
	/// </summary>
	public void OnClick(){
		
		if(pulseGlow)
		{
			pulseGlow = false;
			glow.GetComponent<UIWidget>().alpha = 1;
			glow.SetActive(false);
		}
		Transform wrongHand = transform.FindChild("TutorialHand(Clone)");
		if (wrongHand != null && win != null && win.GetComponent<Winning>().GetType().ToString() != "Junction2" && win.GetComponent<Winning>().GetType().ToString() != "Junction3")
        {
			GameObject.Find("PulseCommand").GetComponent<NewCommandsGlow>().hands.Remove(wrongHand.gameObject);
			GameObject.Destroy(wrongHand.gameObject);
		}
		if(playButton){
			playButton.Reset();
		}
	}

    public virtual void StartUp(string dropDown)
    {

    }

    public virtual void SetUpFunction(string popUpValue)
    {

    }

	/// <summary>
	/// PingPong(Time.time, 1.5)/1.5 runs 0 to 1 and back, so alpha fades from 1 to 0 and back: at
	/// 0.75 seconds alpha is 0.5, and at 2.25 seconds PingPong gives 0.75 and alpha is again 0.5.
	/// </summary>
	public virtual void Update()
	{
		if(pulseGlow)
		{
			float pulse = Mathf.PingPong(Time.time,1.5f) / 1.5f;
			glow.SetActive(true);
			glow.GetComponent<UIWidget>().alpha = Mathf.Lerp(1f, 0f, pulse);
		}
		else if(hand && win != null && win.GetComponent<Winning>().GetType().ToString() != "Junction2" && win.GetComponent<Winning>().GetType().ToString() != "Junction3")
		{
			GameObject.Find("PulseCommand").GetComponent<NewCommandsGlow>().hands.Remove(hand.gameObject);
			GameObject.Destroy(hand.gameObject);
		}
	}

	/// <summary>
	/// Stores the block's position in root space before RepositionAll, then moves the root by its
	/// difference from contractedPosition so the block keeps its place; centring is then scheduled
	/// for all but StartEndCommand blocks.
	/// </summary>
	protected void DoRepositioning()
	{
		// adjust position to line up.
		Vector3 relativePosition = parentContainer.rootContainer.transform.InverseTransformPoint(transform.position);
		parentContainer.rootContainer.RepositionAll();
		parentContainer.rootContainer.MoveRelativeConstrained(new Vector3(relativePosition.x-contractedPosition.x,0,0));
		
		ContractSyntax(false);
		
		if(!(syntaxElement is StartEndCommand))
		{
			rootContainer.GetComponent<RootSyntaxContainer>().InvokeCentreOn(contractedPosition);
		}
	}

	/// <summary>
	/// syntaxElement must be set before this call; the parent is changed first because
	/// parentContainer is read from the new parent.
	/// </summary>
	public virtual void SetUpContainer()
	{
		
		transform.parent = GameObject.FindObjectOfType<RootSyntaxContainer>().transform;
		NGUITools.MarkParentAsChanged(gameObject);
		parentContainer = transform.parent.GetComponent<SyntaxContainer>();

		if(gameObject.GetComponent<SyntaxContainer>()==null)
		{
			gameObject.AddComponent<SyntaxContainer>();
		}
		gameObject.GetComponent<SyntaxContainer>().syntaxElement = syntaxElement;
		gameObject.GetComponent<SyntaxContainer>().rootContainer = parentContainer.rootContainer;
		syntaxElement.attachedObject = this;

		if(gameObject.GetComponent<UIDragDropContainer>()==null)
		{
			gameObject.AddComponent<UIDragDropContainer>();
		}

		if(!addedToScene)
		{
			addedToScene = true;
			Messenger.AddListener("EXPAND_SYNTAX",TweenToExpanded);
			Messenger.AddListener("CONTRACT_SYNTAX",TweenToContracted);
		}
	}

    /// <summary>
    /// The base block always reports false.
    /// </summary>
    public virtual bool Added() { return false; }

	/// <summary>
	/// Runs on every drag event: cloneOnDrag is turned off so later drags move this object, and
	/// depths rise above the resting 8 and 10 that ResetDepths restores. Dropdowns get depths
	/// 2501/2502 and lose their colliders, except on If and Repeat blocks.
	/// </summary>
	void OnDrag(Vector2 delta){
		GetComponent<UIDragDropItem>().cloneOnDrag = false;	
		GetComponent<UIWidget>().depth = 11;
		if(transform.FindChild("Label")!=null)
		{
			transform.FindChild("Label").GetComponent<UIWidget>().depth = 13;
		}
			if(GetComponentInChildren<UIPopupList>()!=null)
			{
                if (GetComponent<SyntaxContainer>() == null || (!(GetComponent<SyntaxContainer>().syntaxElement is IfCommand) && !(GetComponent<SyntaxContainer>().syntaxElement is RepeatCommand)))
                {
                    if (gameObject.transform.FindChild("DropDownLeft") != null)
                    {
                        GameObject leftDrop = gameObject.transform.FindChild("DropDownLeft").gameObject;
                        GameObject rightDrop = gameObject.transform.FindChild("DropDownRight").gameObject;
                        leftDrop.collider.enabled = false;
                        rightDrop.collider.enabled = false;
                        leftDrop.GetComponent<UI2DSprite>().depth = 2501;
                        leftDrop.GetComponentInChildren<UILabel>().depth = 2502;
                        rightDrop.GetComponent<UI2DSprite>().depth = 2501;
                        rightDrop.GetComponentInChildren<UILabel>().depth = 2502;

                    }
                    else
                    {
                        GameObject uiPopup = GetComponentInChildren<UIPopupList>().gameObject;
                        uiPopup.GetComponent<UI2DSprite>().depth = 2501;
                        uiPopup.GetComponentInChildren<UILabel>().depth = 2502;
                        uiPopup.collider.enabled = false;
                    }
                }
			}
			
		// A block still in the palette raises the palette panel to depth 3.
		if(transform.parent!=null && transform.parent.parent.name=="PalettePanel")
		{
			transform.parent.parent.GetComponent<UIPanel>().depth = 3;
		}
	}

	public virtual void ResetDepths(){
		GetComponent<UIWidget>().depth = 8;
		
		if(transform.FindChild("Label")!=null)
		{
			transform.FindChild("Label").GetComponent<UIWidget>().depth = 10;
		}
	}

	/// <summary>
	/// Plays the drop sound and destroys the hand. Dropped onto itself, the block returns to
	/// parentBeforeDrag with local z set to 0; the base method handles no other drop.
	/// </summary>
	public virtual void OnDragEnd(){
        AudioManager.PlayOneShot(insertedIntoTimeLine);

        if (hand != null)
        {
            GameObject.Find("PulseCommand").GetComponent<NewCommandsGlow>().hands.Remove(hand.gameObject);
            GameObject.Destroy(hand.gameObject);
        }

		// if dropped on self, fail, reset position to original. do nothing else.
		if(UICamera.hoveredObject == gameObject)
		{
			if(parentBeforeDrag!=null)
			{
			    transform.parent = parentBeforeDrag;
				Vector3 pos = transform.localPosition; pos.z = 0.0f;
				transform.localPosition = pos;
				return;
			}
			else
			{
				Debug.Log("OnDragEnd: dragged over self but did not capture original parent");
			}
		}
	}

	public virtual void RunningVisualsUpdate()
	{

	}

	public virtual void RunningVisualsReset()
	{

	}

	/// <summary>
	/// Does nothing for a block without a SyntaxContainer; otherwise wires the container first and
	/// then updates the target boxes from the same targets.
	/// </summary>
	public virtual void ConnectTo(SyntaxElement.IAttachedObject[] targets)
	{
		SyntaxContainer container = GetComponent<SyntaxContainer>();
		if(container!=null)
		{
			container.ConnectTo(targets);
			UpdateTargetBoxes(targets);
		}
	}

	/// <summary>
	/// Blocks inside a repeat scope sit 50 units lower: pos (200, 0) becomes (200, -50).
	/// </summary>
	public virtual void Reposition(Vector2 pos)
	{
        transform.localPosition = new Vector3(pos.x,pos.y,0.0f);
        if (syntaxElement.IsInsideRepeatScope()) 
        { 
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y-50.0f, 0.0f);
        }
	}
	
	/// <summary>
	/// Each enclosing IfCommand cuts the x offset by a quarter cell: cellWidth 100, two nested Ifs
	/// and offset.x 80 give 30. It records the current localPosition as contractedPosition, so it
	/// must run after Reposition.
	/// </summary>
	public virtual void DetermineExpandedPosition(Vector2 offset)
	{
        // account for if scope indent
        ScopeBlock checkIf = syntaxElement.parentScope;
        while (checkIf != null)
        {
            if (checkIf is IfCommand) { offset.x -= rootContainer.GetComponent<RootSyntaxContainer>().cellWidth * 0.25f; }
            checkIf = checkIf.parentScope;
        }
		contractedPosition = transform.localPosition;
        expandedPosition = transform.localPosition + new Vector3(offset.x,offset.y,0.0f);
	}

	/// <summary>
	/// The base block anchors target boxes to itself with zero offset.
	/// </summary>
	public virtual Transform GetTargetBoxAnchor(out int offset)
	{
		offset = 0;
		return transform;
	}

	/// <summary>
	/// Glows only while a Repeat or RepeatUntil block is dragged over another timeline block that
	/// is not a RepeatCommand, and only if the dragged block has no container or its scope has no
	/// children; that element is cast to ScopeBlock.
	/// </summary>
	public virtual void OnDragOver()
	{
		if(UICamera.currentTouch.dragged!=gameObject && addedToScene)
		{
			if(UICamera.currentTouch.dragged.GetComponent<RepeatCommandVisuals>()!=null ||
			   UICamera.currentTouch.dragged.GetComponent<RepeatUntilVisuals>()!=null)
			{
				if (!(syntaxElement is RepeatCommand))
                {
				    if (UICamera.currentTouch.dragged.GetComponent<SyntaxContainer>()==null || 
				        ((ScopeBlock)UICamera.currentTouch.dragged.GetComponent<SyntaxContainer>().syntaxElement).childElements.Count==0)
				    {
					    if(glow!=null)
					    {
						    glow.GetComponent<UIWidget>().alpha = 1.0f;
						    glow.SetActive(true);
					    }
				    }
                }
			}
		}
	}
	
	public virtual void OnDragOut()
	{
		if(addedToScene && UICamera.currentTouch.dragged!=gameObject && glow!=null)
		{
			glow.SetActive(false);
		}
	}
	
	/// <summary>
	/// Returns false when no target box is hovered.
	/// </summary>
	public bool IsTargetBoxInsideRepeat()
	{
		if(TargetBox.currentBox==null)
		{
			return false;
		}
		return TargetBox.currentBox.IsInsideRepeat();
	}
	
	/// <summary>
	/// Places a dropped block: clears hints, widens the root collider, tries the hovered target
	/// box, then a leftward raycast, then a left/right choice, and finally appends to the root if
	/// the element is still in no list.
	/// </summary>
	public void AddToSceneList(SyntaxElement syntaxElement, SyntaxContainer container, GameObject gameObject){
		if(handPointer){

			if(handPointer.GetComponent<HandPointingJunction2>())
			{
				handPointer.GetComponent<HandPointingJunction2>().showHands = false;
			}
			if(handPointer.GetComponent<HandPointingJunction3>())
			{
				handPointer.GetComponent<HandPointingJunction3>().showHands = false;
			}
		}
		if(pulseGlow){
			pulseGlow = false;
			glow.GetComponent<UIWidget>().alpha = 1;
			glow.SetActive(false);
		}

		BoxCollider rootContainerCollider = container.rootContainer.GetComponent<BoxCollider>();
		if (container.rootContainer != null)
		{
			// Each drop widens the collider by two cells, keeps y and sets z to 0: size.x 500 with
			// cellWidth 96 becomes 692.
			rootContainerCollider.size = new Vector3(rootContainerCollider.size.x + (container.rootContainer.cellWidth * 2),
													 rootContainerCollider.size.y);
		}

        if(((container.syntaxElement is RepeatCommand)) && (syntaxElement is IfCommand))
        {
            if (GAPI_Center.GAPI_CenterInitialised())
            {
                GAPI_Center.achievements.UpdateAchievementProgress(GC_Achievements.e_Achievement.Tactical_Wizard, 100);
            }
        }
		
		// snap to nearest row
		RaycastHit hit;
		// The block centre is taken into root space, snapped to the nearest row there, and
		// converted back to a world y for the raycast.
		Vector3 draggedCentre = container.rootContainer.transform.InverseTransformPoint(gameObject.collider.bounds.center);
		float rowY = (container.rootContainer).calculateNearestRowY(draggedCentre);
		rowY = container.rootContainer.transform.TransformPoint(new Vector3(0,rowY,0)).y;
		
		bool found = false;

        // next to a target box
        if (TargetBox.currentBox != null)
        {
			bool isInsideRepeat = container.syntaxElement.IsInsideRepeatScope();
            if (syntaxElement is IfCommand)
            {
				if((container.syntaxElement is RepeatCommand || isInsideRepeat))
				{
					bool containsRepeat = (syntaxElement as IfCommand).ContainsRepeat();
					if(containsRepeat && isInsideRepeat)
					{
						container.syntaxElement.GetRepeatInside().append(syntaxElement);
						return;
					}
					else if(containsRepeat )
					{

						container.syntaxElement.append(syntaxElement);
						return;
					}
				}
			}
			if(container.syntaxElement is FunctionCommand){
				container.syntaxElement.append(syntaxElement);
				return;
			}
            switch(TargetBox.currentBox.addType)
            {
                case TargetBox.AddType.After:
                    TargetBox.currentBox.addTo.append(syntaxElement);
                    break;
                case TargetBox.AddType.Before:
                    TargetBox.currentBox.addTo.prepend(syntaxElement);
                    break;
                case TargetBox.AddType.StartOfScope:
                    TargetBox.currentBox.addTo.insertAtStart(syntaxElement);
                    break;
            }
            TargetBox.previousBox = TargetBox.currentBox;
            TargetBox.currentBox = null; return;
        }
		else
		{
			// Without a hovered box the same If and function rules apply before falling through to
			// the raycast.
			bool isInsideRepeat = container.syntaxElement.IsInsideRepeatScope();
            if (syntaxElement is IfCommand)
            {
				if((container.syntaxElement is RepeatCommand || isInsideRepeat))
				{
					bool containsRepeat = (syntaxElement as IfCommand).ContainsRepeat();
					if(containsRepeat && isInsideRepeat)
					{
						container.syntaxElement.GetRepeatInside().append(syntaxElement);
						found = true;
						return;
					}
					else if(containsRepeat )
					{
					
						container.syntaxElement.append(syntaxElement);
						found = true;
						return;
					}
				}
			}
			if(container.syntaxElement is FunctionCommand){
				container.syntaxElement.append(syntaxElement);
				return;
			}
		}
		


		// StartEndCommand blocks always go to the start of the container.
		if(syntaxElement is StartEndCommand)
		{
                container.syntaxElement.insertAtStart(syntaxElement);
                
                found = true;
		}
		else if(container.syntaxElement is ScopeBlock && Physics.Raycast(new Vector3(gameObject.collider.bounds.center.x,rowY,0),Vector3.left,out hit,float.MaxValue,1<<LayerMask.NameToLayer("UI")))
		{
			// get actual container
			SyntaxContainer container2 = hit.collider.GetComponent<SyntaxContainer>();
			// Casts left from the block's centre at the snapped row on the UI layer; the container
			// is taken from the hit collider or its parent.
			found = true;
			if(container2==null)
			{
				container2 = hit.collider.transform.parent.GetComponent<SyntaxContainer>();
			}
			if(container2!=null)
			{
					// Tries in order: the If's yes branch when the hit is the container's own If,
					// the element FindWithParent returns, the hit element when inside the
					// container's scope, then the container's start or its parent scope's start.
					if(container2.syntaxElement is IfCommand && container.syntaxElement == container2.syntaxElement)
					{
						(container2.syntaxElement as IfCommand).insertIntoYes(syntaxElement);
					}
					else
					{
						SyntaxElement connectedTo = container2.syntaxElement.FindWithParent((ScopeBlock)container.syntaxElement);
						if(connectedTo!=null && connectedTo!=syntaxElement)
						{
							connectedTo.append(syntaxElement);
						}
						else if(container2.syntaxElement.IsInsideScope((ScopeBlock)container.syntaxElement) && container2.syntaxElement!=syntaxElement)
						{
							container2.syntaxElement.append(syntaxElement);
						}
						else if(container.syntaxElement is IfCommand && container.syntaxElement!=syntaxElement)
						{
							(container.syntaxElement as IfCommand).insertIntoYes(syntaxElement);
						}
						else if(container.syntaxElement!=syntaxElement)
						{
							container.syntaxElement.insertAtStart(syntaxElement);
						}
						else if(container.syntaxElement.parentScope!=null)
						{
							container.syntaxElement.parentScope.insertAtStart(syntaxElement);
						}
						else
						{
							found = false;
						}
					}
			}
            else if (container.syntaxElement is IfCommand) { found = false; }
			else
			{
				if(container.syntaxElement!=syntaxElement)
				{
					container.syntaxElement.insertAtStart(syntaxElement);
				}
				else if(container.syntaxElement.parentScope!=null)
				{
					container.syntaxElement.parentScope.insertAtStart(syntaxElement);
				}
				else
				{
					found = false;
				}
			}
		}
		else
		{
			found = false;
		}

		if(!found)
		{
			// position to the left or right, and if inside a scope block, decide add inside or outside
			if(container.syntaxElement is IfCommand)
			{
				// Inside an If, a pivot at or below minus half a cell height goes to the no
				// branch: with cellHeight 100 a pivot y of -60 picks no and -40 picks yes. A
				// nested If placed in no while snapPoint is below 3 also clicks the timeline panel
				// with snapPoint 2 and up set.
				Vector3 draggedPivot = container.transform.InverseTransformPoint(gameObject.collider.transform.position);
				if(container.syntaxElement != syntaxElement)
				{
					if(draggedPivot.y<=-container.rootContainer.cellHeight*0.5f)
					{
					    (container.syntaxElement as IfCommand).insertIntoNo(syntaxElement);
						if(syntaxElement is IfCommand && timeLinePanel.snapPoint<3)
						{
							timeLinePanel.snapPoint = 2;
							timeLinePanel.up = true;
							timeLinePanel.OnClick();
						}
					}
					else
					{
					    (container.syntaxElement as IfCommand).insertIntoYes(syntaxElement);
					}
				}
			}
			else if(gameObject.collider.bounds.center.x>=container.collider.bounds.center.x)
			{
				container.syntaxElement.insertAtEnd(syntaxElement);
			}
			else
			{
				container.syntaxElement.insertAtStart(syntaxElement);
			}
		}
		
		// Appends to the root's element when no rule above placed the block in a list.
		if(!syntaxElement.isInList())
		{
			container.rootContainer.syntaxElement.append(syntaxElement);
		}
	}

	/// <summary>
	/// The base block uses a 12-unit left border for its arrow.
	/// </summary>
	public virtual float GetArrowLeftBorderOffset()
	{
		return 12.0f;
	}
}
