/*
 * Shows a repeat-until block that starts as a palette icon and, once dropped into the code area,
 * builds a RepeatCommand and unfolds a banner, an if-block and a right panel framing its scope.
 * OnDragEnd decides where a drop lands. It deletes the block if it would nest inside another
 * repeat, and otherwise links it to the parent statement or adds it to the scene list. Reposition
 * sizes the panel and banner from the command's cell width and height and records their widths.
 * The expand and contract tweens start from those recorded widths, so Reposition must run before
 * either tween. UpdateTargetBoxes adds one extra drop target for the start of the scope.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RepeatUntilVisuals: SyntaxVisuals
	{
	[SerializeField]
	private Sprite newSpriteBox;

	[SerializeField]
	private Sprite draggingSpriteBox;

	[SerializeField]
	private GameObject label;

	[SerializeField]
	public GameObject ifBlock;

	[SerializeField]
	private GameObject background;

	[SerializeField]
	private GameObject rightPanel;
	
	[SerializeField]
	private GameObject banner;
	
	public GameObject highLight;
	
	public GameObject highLight2;

	[SerializeField]
	private GameObject incorrectConditionObject;
	
	private float colliderAllowance;
	
	/// <summary>
	/// When true, the next Reposition snaps the banner and right panel to their starting spots and
	/// clears it; LoadInVisuals clears it too, since it places them itself.
	/// </summary>
	public bool firstDrop = true;

	[NonSerialized]
	private RepeatCommand repeatCommand;

	public bool doubleSize;
	public bool hasConditionBlock;
	/// <summary>
	/// Widths Reposition last gave the right panel and banner; the tweens use them as their
	/// contracted start.
	/// </summary>
	private int contractedWidth;
	private int contractedWidthBanner;
	/// <summary>
	/// Extra target box for dropping at the start of this block's scope, made once and then reused.
	/// </summary>
	private TargetBox firstTargetBox;

	/// <summary>
	/// Target boxes for this block hang off the right panel rather than the block itself.
	/// </summary>
	public override Transform GetTargetBoxAnchor(out int offset)
		{
		offset = -80;
		return rightPanel.transform;	
		}
	
	public override void UpdateTargetBoxes(SyntaxElement.IAttachedObject[] targets)
		{
		base.UpdateTargetBoxes(targets);
		
		// Built from the root container's prefab only on the first call, so repeated updates don't
		// stack up boxes.
		if(firstTargetBox == null)
			{
			firstTargetBox = ((GameObject)GameObject.Instantiate(rootContainer.GetComponent<RootSyntaxContainer>().targetBoxPrefab)).GetComponent<TargetBox>();
			firstTargetBox.transform.parent = transform;
			firstTargetBox.transform.localScale = Vector3.one;
			}
		
		// The box is anchored before the first child's visuals, or with none when the scope is
		// empty.
		LinkedListNode<SyntaxElement> firstChildNode = ((ScopeBlock)syntaxElement).childElements.First;
		SyntaxVisuals firstVisuals = (firstChildNode != null && firstChildNode.Value != null && firstChildNode.Value.attachedObject != null ? (SyntaxVisuals)firstChildNode.Value.attachedObject : null);
		
		GetComponent<SyntaxContainer>().AnchorTargetBox(firstTargetBox.GetComponent<UIWidget>(),
			transform,
			1.0f,
			firstVisuals,
			(SyntaxVisuals)syntaxElement.FindAttachedObject());
		
		firstTargetBox.addTo = syntaxElement;
		// StartOfScope makes a drop here add to the beginning of this block's children.
		firstTargetBox.addType = TargetBox.AddType.StartOfScope;
	
		firstTargetBox.GetComponent<UIDragDropContainer>().reparentTarget = this.transform;
		}

	protected override TargetBox[] GetAdditionalTargetBoxes()
		{
		return new TargetBox[] { firstTargetBox };
		}
	
	
	/// <summary>
	/// Returns the right panel's tween at index 0 and the banner's at 1; both are added together on
	/// the first call with a 0.1 second duration, so checking the right panel alone is enough.
	/// </summary>
	protected List<TweenWidth> GetWidthTweener()
		{
		List<TweenWidth> widthList = new List<TweenWidth>();
		if(rightPanel.GetComponent<TweenWidth>() == null)
			{
			widthList.Add(rightPanel.AddComponent<TweenWidth>());
			widthList.Add(banner.AddComponent<TweenWidth>());
			
			widthList[0].duration = 0.1f;
			widthList[1].duration = 0.1f;
			} else	{
					widthList.Add(rightPanel.GetComponent<TweenWidth>());
					widthList.Add(banner.GetComponent<TweenWidth>());
					}
		return widthList;
		}
	
	public override void TweenToExpanded()
		{
		base.TweenToExpanded();
		if(parentContainer != null)
			{						
			// No width tween while this block itself is the object being dragged.
			if(UICamera.currentTouch == null || UICamera.currentTouch.dragged != this.gameObject)
				{
				List<TweenWidth> widthList = GetWidthTweener();
		
				foreach(TweenWidth tWidth in widthList)
					{
					// Each tween runs from its contracted width to that plus expansionSize times
					// the scope's width in cells less half a cell; e.g. width 3 and expansionSize
					// 20 give from + 50.
					tWidth.from = contractedWidth;
					// The banner is picked out by its object name, so renaming it in the scene
					// makes it tween from the panel's width instead.
					if(tWidth.gameObject.name == "Banner")
						{
						tWidth.from = contractedWidthBanner;
						}
					tWidth.to = tWidth.from + (int)((parentContainer.rootContainer.expansionSize) * (-0.5f + syntaxElement.getWidthInCellsRecursive()));
					// Resetting the factor restarts expansion from the contracted width even if a
					// tween was mid-way.
					tWidth.tweenFactor = 0;
					tWidth.PlayForward();
					}
				}
			}
		}
	
	public override void TweenToContracted()
		{
		base.TweenToContracted();	
		
		if(parentContainer != null)
			{
			if(!(UICamera.currentTouch != null && UICamera.currentTouch.dragged == this.gameObject))
				{
				List<TweenWidth> widthList = GetWidthTweener();
				
				foreach(TweenWidth tWidth in widthList)
					{
					tWidth.from = contractedWidth;
					if(tWidth.gameObject.name == "Banner")
						{
						tWidth.from = contractedWidthBanner;
						}
					tWidth.to = tWidth.from + (int)((parentContainer.rootContainer.expansionSize) * (-0.5f + syntaxElement.getWidthInCellsRecursive()));
					
					// Same from and to as expansion, played backwards from wherever the tween
					// currently stands, with no reset.
					tWidth.PlayReverse();
					}
				}
			}
		}
	
	private void OnDragOver(GameObject draggedObject)
		{
		highLight.SetActive(true);
		
		if(highLight2 != null)
			{
			highLight2.SetActive(true);
			}		
		}
	
	private void OnDragOut()
		{
		highLight.SetActive(false);
		
		if(highLight2 != null)
			{
			highLight2.SetActive(false);
			}
		}
	
	/// <summary>
	/// While dragged the block shows only its compact sprite, centred, with the banner, panels and
	/// if-block hidden.
	/// </summary>
	protected override void SetupDraggingVisuals()
		{
		UISprite texture = gameObject.GetComponent<UISprite>();
		texture.spriteName = draggingSpriteBox.name;
		texture.type = UIBasicSprite.Type.Simple;
		texture.MakePixelPerfect();
		texture.pivot = UIWidget.Pivot.Center;
	
		label.transform.localPosition = new Vector3(-1f, 47f);

		GetComponent<UIWidget>().depth = 4;
			
		background.SetActive(false);
		rightPanel.SetActive(false);
		ifBlock.SetActive(false);
		banner.SetActive(false);
		}

	public override void OnDragEnd()
		{
		base.OnDragEnd();
		if(palettePanel != null)
			{
			palettePanel.GetComponent<UIPanel>().depth = 2;
			}
				
		// Dropped on the trash can or straight into the 3D scene space: the layout is refreshed
		// and the block deleted.
		if(transform.GetComponentInParent<TrashCanButton>() != null || (transform.parent.name == "3DSceneSpace"))
			{
			//if visual was already in list remove it, if not it'll be deleted anyway
			if(parentContainer != null)
				{
				parentContainer.rootContainer.RepositionAll();
				}
			if(tcb != null)
				{
				tcb.Delete(this.gameObject);
				}
			} else	{
					if(GetComponentInChildren<EnableDropDownMenu>() != null)
						{
						EnableDropDownMenu[] rparams = GetComponentsInChildren<EnableDropDownMenu>();
						foreach(EnableDropDownMenu rdmenu in rparams)
							{
							rdmenu.enable();
							}
						}
					
					// No SyntaxContainer yet means the block has not been set up, so the container
					// of the object it landed on becomes its parent.
					if(gameObject.GetComponent<SyntaxContainer>() == null)
						{
						parentContainer = transform.parent.GetComponent<SyntaxContainer>();
						}
					
					// Dropped onto something that isn't syntax: the block is destroyed and the
					// code area contracted.
					if(parentContainer == null)
						{
						 GameObject.Destroy(this.gameObject);
						 ContractSyntax(true);
						return;
						}
					
					// A drop onto a condition is treated as a drop onto the element holding it.
					if(parentContainer != null && (parentContainer.syntaxElement is Condition))
						{
						parentContainer = parentContainer.transform.parent.GetComponent<SyntaxContainer>();
						}
					
					// Repeat blocks can't be nested: landing inside a repeat scope, on a repeat
					// command, or on a target box inside a repeat deletes the block.
					if(parentContainer.syntaxElement.IsInsideRepeatScope() ||
						(parentContainer != null && (parentContainer.syntaxElement is RepeatCommand)) ||
						IsTargetBoxInsideRepeat())
						{
						if(tcb != null)
							{
							tcb.Delete(this.gameObject);
							}
						ContractSyntax(true);
						return;
						}
				
					UISprite texture = gameObject.GetComponent<UISprite>();
					texture.spriteName = newSpriteBox.name;
					texture.MakePixelPerfect();
					texture.type = UIBasicSprite.Type.Sliced;
				
					if(parentContainer != null && GetComponent<SyntaxContainer>() == null) //if first instance being dropped into syntax
						{
						glow.transform.localPosition = new Vector3(-260f, 114f);
						
						syntaxElement = repeatCommand = new RepeatCommand(hasConditionBlock, incorrectConditionObject);
						string name = gameObject.name;
						// The object name up to the first '(' becomes the element name, e.g.
						// "Repeat(Clone)" gives "Repeat".
						string[] parts = name.Split(new char[] {'('});
						syntaxElement.NameOfObject = parts[0];
						
						syntaxElement.Parameter = "until";
										
						// Inside a plain statement with no target box chosen, the new command is
						// linked with its parent through prepend and insertAtStart; at the root,
						// beside start/end, when the parent already holds a repeat, or on a target
						// box, it joins the scene list instead.
						if(!(parentContainer.syntaxElement is StartEndCommand) && !parentContainer.syntaxElement.ContainsRepeat() && TargetBox.currentBox == null && parentContainer.gameObject != rootContainer)
							{
							parentContainer.syntaxElement.prepend(syntaxElement);
							syntaxElement.insertAtStart(parentContainer.syntaxElement);
							} else	{
									AddToSceneList(syntaxElement,
										parentContainer,
										this.gameObject);
									}
						
						SetUpContainer();
					
						GetComponent<UIWidget>().depth = 5;
						BoxCollider boxCollider = (BoxCollider)collider;
						boxCollider.size = new Vector3(boxCollider.size.x + colliderAllowance, boxCollider.size.y, 100f);
					
						ifBlock.SetActive(true);
						ifBlock.transform.localPosition = new Vector3(0f, -40f);
					
						highLight.transform.localPosition = new Vector3(-12f, -40f);
						
						rightPanel.SetActive(true);
						// Right-aligns the panel with the block by offsetting half the difference
						// of their widths; y is taken from the block's world position.
						rightPanel.transform.localPosition = new Vector3(transform.GetComponent<UIWidget>().width/2 - rightPanel.transform.GetComponent<UIWidget>().width/2, transform.position.y);
						
						banner.SetActive(true);
						banner.GetComponent<UISprite>().type = UIBasicSprite.Type.Sliced;
						rightPanel.GetComponent<UISprite>().type = UIBasicSprite.Type.Sliced;
										
						background.SetActive(true);
					
						DoRepositioning();
						} else if(parentContainer != null)
								{
								
								// A block already set up was moved: its parts are shown again and,
								// unless it landed inside its own scope, it is re-attached.
								background.SetActive(true);
								rightPanel.SetActive(true);
								ifBlock.SetActive(true);
								banner.SetActive(true);
								if(transform.parent.GetComponent<SyntaxContainer>() == null ||
									transform.parent.GetComponent<SyntaxContainer>().syntaxElement == null ||
									!transform.parent.GetComponent<SyntaxContainer>().syntaxElement.IsInsideScope((ScopeBlock)syntaxElement))
									{
									parentContainer = transform.parent.GetComponent<SyntaxContainer>();
									
									if(parentContainer != null && (parentContainer.syntaxElement is Condition))
										{
										parentContainer = parentContainer.transform.parent.GetComponent<SyntaxContainer>();
										}
						
									// Landing loose under MovingElements, or anywhere in or on a
									// repeat, falls back to the root container rather than nesting
									// it in a repeat.
									if((parentContainer == null && transform.parent.name == "MovingElements") ||
										(parentContainer != null && 
										 parentContainer.syntaxElement != null &&
										 (parentContainer.syntaxElement.IsInsideRepeatScope() ||
										  (parentContainer.syntaxElement is RepeatCommand))))
										{
										parentContainer = rootContainer.GetComponent<RootSyntaxContainer>();
										}
									
									if(parentContainer == null)
										{
										if(tcb != null)
											{
											tcb.Delete(this.gameObject);
											}
										ContractSyntax(true);
										return;
										}
								
									// Unlike the first drop, linking through prepend here also
									// needs this block's scope to be empty.
									if(((ScopeBlock)syntaxElement).childElements.Count == 0 && !(parentContainer.syntaxElement is StartEndCommand) && parentContainer != null && !parentContainer.syntaxElement.ContainsRepeat() && TargetBox.currentBox == null && parentContainer.gameObject != rootContainer)
										{
										parentContainer.syntaxElement.prepend(syntaxElement);
										syntaxElement.insertAtStart(parentContainer.syntaxElement);
										} else	{
												AddToSceneList(syntaxElement,
													parentContainer,
													this.gameObject);
												}
						
									SetUpContainer();
									}
								
								// Reparented under the root container's transform;
								// MarkParentAsChanged lets NGUI widgets pick up the new parent.
								transform.parent = parentContainer.rootContainer.transform;
								NGUITools.MarkParentAsChanged(this.gameObject);
								
								DoRepositioning();
						
								GetComponent<UIWidget>().depth = 5;
								}
					}
		}
	
	/// <summary>
	/// Gives a block set up without going through OnDragEnd the same expanded look a first drop
	/// would, and clears firstDrop since the banner and panel are placed here.
	/// </summary>
	public void LoadInVisuals()
		{
		UISprite texture = gameObject.GetComponent<UISprite>();
		texture.spriteName = newSpriteBox.name;
		texture.MakePixelPerfect();
		texture.type = UIBasicSprite.Type.Sliced;
		
		ifBlock.SetActive(true);
		ifBlock.transform.localPosition = new Vector3(0f, -40f);

		glow.transform.localPosition = new Vector3(-260f, 114f);		
	
		highLight.transform.localPosition = new Vector3(-12f, -40f);
		
		rightPanel.SetActive(true);
		rightPanel.transform.localPosition = new Vector3(transform.GetComponent<UIWidget>().width/2 - rightPanel.transform.GetComponent<UIWidget>().width/2, transform.position.y);
		banner.SetActive(true);
		banner.GetComponent<UISprite>().type = UIBasicSprite.Type.Sliced;
		rightPanel.GetComponent<UISprite>().type = UIBasicSprite.Type.Sliced;
		
		// Depth 15 keeps the label above the block's own depth of 5.
		transform.FindChild("Label").GetComponent<UIWidget>().depth = 15;
		
		GetComponent<UIWidget>().depth = 5;
		banner.transform.localPosition = new Vector3(-240f, 114f);
		
		int width = transform.GetComponent<UIWidget>().width;
		
		// Overrides the panel placement made a few lines up: x is half the block width, y half the
		// panel height.
		rightPanel.transform.localPosition = new Vector3((width/2),(rightPanel.transform.GetComponent<UIWidget>().height/2), 0);
		
		firstDrop = false;
		
		background.SetActive(true);
		}
		
	
	public override void Reposition(Vector2 pos)
		{
		background.GetComponent<UIWidget>().width = transform.GetComponent<UIWidget>().width;
		
		// A command that wasn't created here arrives first in this method; it is cached and marked
		// as having a condition block.
		if(repeatCommand == null)
			{
			repeatCommand = (RepeatCommand)syntaxElement;
			repeatCommand.hasConditionBlock = true;
			}
		
		// Panel height is the scope's height in cells times cellHeight, less 16; e.g. 3 cells of
		// 100 give 284.
		rightPanel.transform.GetComponent<UIWidget>().height = (int)(GetComponent<SyntaxContainer>().syntaxElement.getHeightInCellsRecursive() * parentContainer.rootContainer.cellHeight) - 16;
		
		// AND and OR conditions take an extra cell: the block moves half a cell right and the
		// panel spans width minus 2 cells instead of minus 1, e.g. 5 cells of 100 give 300 rather
		// than 400.
		if(repeatCommand.condition.conditionType == Condition.ConditionType.AND ||
			repeatCommand.condition.conditionType == Condition.ConditionType.OR)
			{
			transform.localPosition = new Vector3( pos.x + parentContainer.rootContainer.cellWidth/2f, pos.y, 0f);
			rightPanel.transform.GetComponent<UIWidget>().width = (int)((GetComponent<SyntaxContainer>().syntaxElement.getWidthInCellsRecursive() - 2) * parentContainer.rootContainer.cellWidth);
			} else	{	
					transform.localPosition = new Vector3( pos.x, pos.y ,0f);
					rightPanel.transform.GetComponent<UIWidget>().width = (int)((GetComponent<SyntaxContainer>().syntaxElement.getWidthInCellsRecursive() - 1) * parentContainer.rootContainer.cellWidth);
					}
		
		int width = rightPanel.transform.GetComponent<UIWidget>().width;
		int blockWidth = transform.GetComponent<UIWidget>().width;
		
		contractedWidth = rightPanel.transform.GetComponent<UIWidget>().width;
		
		banner.transform.GetComponent<UIWidget>().width = width + transform.GetComponent<UIWidget>().width + 50;
		contractedWidthBanner = banner.transform.GetComponent<UIWidget>().width;

		// Centres the label over the banner, measured from the block's centre: half the banner
		// width less half the block width.
		label.transform.localPosition = new Vector3(banner.transform.GetComponent<UIWidget>().width/2 - blockWidth/2, 114f);
		
		if(firstDrop)
			{
			banner.transform.localPosition = new Vector3(-240f, 114f);
			rightPanel.transform.localPosition = new Vector3((blockWidth/2),rightPanel.transform.GetComponent<UIWidget>().height/2, 0);
			firstDrop = false;
			}
		
		// Glow, collider and grid are sized from the banner width so they cover the unfolded
		// block; the collider's centre is shifted the same way as the label.
		glow.GetComponent<UI2DSprite>().width = banner.transform.GetComponent<UIWidget>().width + 40;
		
		BoxCollider boxCollider = (BoxCollider)collider;
		boxCollider.size = new Vector3(banner.transform.GetComponent<UIWidget>().width, boxCollider.size.y, 80f);
		boxCollider.center = new Vector3(banner.transform.GetComponent<UIWidget>().width/2 - blockWidth/2, boxCollider.center.y);
		
		Transform grid = gameObject.transform.Find("Grid");
		grid.GetComponent<UI2DSprite>().width = banner.GetComponent<UIWidget>().width + 95;
		grid.GetComponent<UI2DSprite>().height = rightPanel.GetComponent<UIWidget>().height + 115;
		grid.transform.localPosition = new Vector3(banner.transform.localPosition.x, transform.localPosition.y) - new Vector3(50, -60);
		}
		
	/// <summary>
	/// Replaces any existing command with a new one and resets the scale to 1.
	/// </summary>
	public override void SetUpFunction(string popUpValue)
		{
		syntaxElement = repeatCommand = new RepeatCommand(hasConditionBlock, incorrectConditionObject);
		SetUpContainer();
		
		gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		}
		
	public override float GetArrowLeftBorderOffset()
		{
		return 0f;
		}
		
		
	}
