/*
 * Drives a draggable condition block (AND, OR, NOT or a parameter condition such as Threat or
 * Facing) that the player drops into an If or Repeat-Until container. On drag end, SetUp binds the
 * block to the container's Condition model and branches on cv: AND/OR merge into the container
 * through SetConditionType and then destroy the block, NOT marks a slot and swaps the highlight
 * sprite, and the others build a leaf Condition that SetUpCondition inserts into the left or right
 * slot. On drag start, DeleteCondition undoes that insertion by comparing the drag start position
 * with the origin recorded when the block was placed. Layout offsets live in the Vector2 fields
 * and are shifted down for Repeat containers.
 */
using UnityEngine;

public class ConditionVisuals : SyntaxVisuals
{
	//Editor vars
	[SerializeField]
	Sprite newSprite;
	[SerializeField]
	GameObject dalek;
	[SerializeField]
	GameObject not;
	public Sprite newNotSprite;
	[SerializeField]
	Sprite newNotHighlight;
	[SerializeField]
	GameObject AndOrHighlight;

	[SerializeField]
	public conditionValue cv;

	/// <summary>
	/// Shared by every instance: the first SetUp to run captures the container highlight's sprite
	/// here, and NOT removal restores it so the highlight goes back to its plain look.
	/// </summary>
	static Sprite originalHighlight;


	//properties
	[System.NonSerialized]
	public Condition condition;

	//private stuff
	Vector2 plainIfNotPos = new Vector2(13,25);
	Vector2 plainIfConditionPos = new Vector2(13,0);
	
	/// <summary>
	/// Left and right slot offsets used once the container holds an AND/OR, so the two operands sit
	/// either side of the joining label.
	/// </summary>
	Vector2 AndOrIfLeftConditionPos = new Vector2(-173,0);
	Vector2 AndOrIfLeftNotPos = new Vector2(-173,25);

	Vector2 AndOrIfRightConditionPos = new Vector2(200,0);
	Vector2 AndOrIfRightNotPos = new Vector2(200,25);

	Vector2 AndOrIfHighlightLeftPos = new Vector2(-186,0);
	Vector2 AndOrIfHighlightRightPos = new Vector2(186,0);

	/// <summary>
	/// Recorded in OnDragStart before DeleteCondition runs; DeleteCondition compares it with the
	/// origins below to tell which slot the block is leaving.
	/// </summary>
	Vector3 dragStartPos;
	//public stuff
	public Vector3 notOriginLeft = new Vector3(10000,10000,10000);
	public Vector3 notOriginRight = new Vector3(10000,10000,10000);
	public Vector3 conditionOriginLeft = new Vector3(10000,10000,10000);
	public Vector3 conditionOriginRight = new Vector3(10000,10000,10000);
	/// <summary>
	/// Only read while LoadingIn is true: SetUpCondition then picks the slot from this flag instead
	/// of from the block's position on screen.
	/// </summary>
	public bool LeftOfOrAnd;
	public bool LoadingIn;
	public GameObject highLight;
	private GameObject highLight2;

	/// <summary>
	/// Flipped in SetUp when the block has no valid container, and cleared when a trash can parent
	/// takes the block.
	/// </summary>
	bool delete = true;

	public enum conditionValue
	{
		AND,
		OR,
		NOT,
		THREAT,
		ENEMY,
		FACING,
		TOUCHING,
		FLOOR,
		NEXTTO,
		OPEN_DOOR
	}
	/// <summary>
	/// Clears the container condition's attachedObject when this block is destroyed, so the model
	/// stops pointing at the removed visual.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		//cleanup
		if(condition != null)
		{
			condition.attachedObject = null;
		}
	}

	//most conditions don't operate on targetboxes
	public override void UpdateTargetBoxes(SyntaxElement.IAttachedObject[] targets){}
	
	/// <summary>
	/// When re-enabled after binding, restores the dropdown to the parameter stored on
	/// syntaxElement.
	/// </summary>
	void OnEnable()
	{
		if(condition != null)
		{
			if(syntaxElement != null)
			{
				GetComponentInChildren<UIPopupList>().value = syntaxElement.Parameter;
			}
		}
	}

	/// <summary>
	/// The start position is stored first because DeleteCondition needs it to pick the left or
	/// right slot; the model piece is removed at the start of the drag, and SetUp adds it back on
	/// drop.
	/// </summary>
	void OnDragStart()
	{
		dragStartPos = gameObject.transform.localPosition;
		if(condition != null)
		{
			DeleteCondition();
		}
		
		Messenger.Broadcast("DISABLE_TARGET_BOXES", MessengerMode.DONT_REQUIRE_LISTENER);
		
		// Clearing the current target box together with the broadcast above keeps the drag from
		// dropping into a box that was active before.
		TargetBox.currentBox = null;
		//cancel the command being clicked
		if(pulseGlow)
		{
			pulseGlow = false;
			glow.GetComponent<UIWidget>().alpha = 1;
			glow.SetActive(false);
		}

		// Tells the collision helper to remove the block if it is left where it cannot attach.
		if(gameObject.GetComponent<ConditionCollisions>())
		{
			gameObject.GetComponent<ConditionCollisions>().remove = true;
		}
	}



	/// <summary>
	/// Runs on every drag step: it stops the pulse glow, raises depths so the block draws above the
	/// code, and removes any tutorial hand attached to it.
	/// </summary>
	void OnDrag(Vector2 delta)
	{
		if(pulseGlow)
		{
			pulseGlow = false;
			glow.GetComponent<UIWidget>().alpha = 1;
			glow.SetActive(false);
		}
		ResetDepths();
		//if they drag the command and a hand tutorial is still on it
        Transform HandTut = transform.FindChild("TutorialHand(Clone)");
        //if there is a hand that was appended as a child of this glow command
        if (HandTut != null)
        {//remove it from the list and destroy it
            // The hand is taken out of NewCommandsGlow's list before it is destroyed, so that list
            // keeps no reference to a destroyed object.
            GameObject.Find("PulseCommand").GetComponent<NewCommandsGlow>().hands.Remove(HandTut.gameObject);
            Destroy(HandTut.gameObject);
        }
	}

	/// <summary>
	/// Rebuilds a block from a saved popup value. SetUp runs first, so the block is bound before
	/// its dropdowns are set.
	/// </summary>
	public override void SetUpFunction(string popUpValue)
	{
		SetUp();
		gameObject.transform.localScale = new Vector3(1,1,1);
		if(gameObject.transform.FindChild("DropDownLeft") != null)
		{
			// With two dropdowns the value is read as a two-digit number, tens on the left and
			// units on the right: "37" gives left "3" and right "7". Convert.ToInt32 throws on
			// text that is not a number.
			gameObject.transform.FindChild("DropDownLeft").GetComponent<UIPopupList>().value  = Mathf.RoundToInt(System.Convert.ToInt32(popUpValue) / 10).ToString();
			gameObject.transform.FindChild("DropDownRight").GetComponent<UIPopupList>().value = (System.Convert.ToInt32(popUpValue) % 10).ToString();
		}
		else if(gameObject.GetComponentInChildren<UIPopupList>() != null)
		{
			gameObject.GetComponentInChildren<UIPopupList>().value  = popUpValue;
		}
	}
	
	/// <summary>
	/// The base class handles the drop first, and the NOT sprite is applied before SetUp so it has
	/// the right size. SetUp may destroy this block, but Unity destroys it only at the end of the
	/// frame, so the remaining lines still run.
	/// </summary>
	public override void OnDragEnd()
	{
		base.OnDragEnd();
		
		if(newNotSprite != null)
		{
			GetComponent<UI2DSprite>().sprite2D = newNotSprite;
			GetComponent<UI2DSprite>().MakePixelPerfect();
		}
		
		SetUp();

		if(palettePanel != null)
		{
			palettePanel.GetComponent<UIPanel>().depth = 2;
		}

		if(parentContainer != null)
		{
			// Once the condition has changed the container's size, the whole tree is laid out
			// again from its root.
			parentContainer.rootContainer.RepositionAll();
		}

		if(cv == conditionValue.NOT)
		{
			transform.FindChild("NotLabel").localPosition = new Vector3(0,70,0); 
		}
	}

	/// <summary>
	/// Gives the same Repeat-container offsets that SetUp applies in its RepeatCommand branch, for
	/// callers that need them before SetUp has run.
	/// </summary>
	public void SetUpRepeatValues()
	{
		AndOrIfLeftConditionPos = new Vector2(AndOrIfLeftConditionPos.x,-40);
		AndOrIfLeftNotPos = new Vector2(AndOrIfLeftNotPos.x,-15);
		
		AndOrIfRightConditionPos = new Vector2(AndOrIfRightConditionPos.x,-40);
		AndOrIfRightNotPos = new Vector2(AndOrIfRightNotPos.x,-15);
		
		plainIfNotPos = new Vector2(4,-15);
		plainIfConditionPos = new Vector2(4,-40);
		
		AndOrIfHighlightLeftPos = new Vector2(-186,-40);
		AndOrIfHighlightRightPos = new Vector2(186,-40);
	}

	/// <summary>
	/// Reverses what SetUp did for this block, based on the container's current condition type. The
	/// first branch sets the type only to NONE, so it never falls through into the AND/OR branch
	/// below.
	/// </summary>
	void DeleteCondition()
	{
		// The If container's highlight is used here when this block never stored its own.
		if(highLight == null && transform.parent.GetComponent<IfCommandVisuals>() != null)
		{
			highLight = transform.parent.GetComponent<IfCommandVisuals>().highLight;
		}
		if(condition.conditionType == Condition.ConditionType.NONE || condition.conditionType == Condition.ConditionType.NOT)
		{
			if(cv == conditionValue.NOT)
			{
				// A NOT over an existing inner condition resets index 0 first, so the inner
				// condition loses its NOT before the container goes back to NONE.
				if(condition.GetNumberOfConditions() > 0)
				{
					condition.ResetConditionType(0);
					condition.conditionType = Condition.ConditionType.NONE;
				}
				else
				{
					condition.conditionType = Condition.ConditionType.NONE;
				}
				if(highLight != null)
				{
					highLight.GetComponent<UI2DSprite>().sprite2D = originalHighlight;
					highLight.GetComponent<UI2DSprite>().MakePixelPerfect();
				}
			}
			else
				condition.RemoveCondition(0);
		}
		// With AND/OR the right slot is tested first. The right origin is 200 and the left is
		// -173; a drag starting at 200 gives 0, which is below .5, so the right slot is cleared. A
		// drag starting at -173 gives 373 on the right test and 0 on the left, so the left slot is
		// cleared.
		if(condition.conditionType == Condition.ConditionType.AND ||condition.conditionType == Condition.ConditionType.OR)
		{
			if(cv == conditionValue.NOT)
			{
				if(notOriginRight.x - dragStartPos.x < .5f)
				{
					condition.ResetConditionType(1);
					if(highLight2 != null)
					{
						highLight2.GetComponent<UI2DSprite>().sprite2D = originalHighlight;
						highLight2.GetComponent<UI2DSprite>().MakePixelPerfect();	
						highLight2.transform.localPosition = AndOrIfHighlightRightPos;
					}
					
				}
				else
				if(notOriginLeft.x - dragStartPos.x < .5f)
				{
					condition.ResetConditionType(0);
					if(highLight != null)
					{
						highLight.GetComponent<UI2DSprite>().sprite2D = originalHighlight;
						highLight.GetComponent<UI2DSprite>().MakePixelPerfect();
						highLight.transform.localPosition = AndOrIfHighlightLeftPos;
					}
				}
			}
			else
			{
				if(conditionOriginRight.x - dragStartPos.x < .5f)
				{
					condition.RemoveCondition(1);
				}
				else
				if(conditionOriginLeft.x - dragStartPos.x < .5f)
				{
					condition.RemoveCondition(0);
				}
			}
		}
	}
	
	/// <summary>
	/// Binds this block to the container it was dropped in and applies its effect to the condition
	/// model. It ends by fixing the block's current position as both its expanded and contracted
	/// position, so layout tweens do not move it.
	/// </summary>
	void SetUp()
		{
		// A trash-can parent deletes the block straight away; the layout is then repositioned
		// without the block.
		if(transform.GetComponentInParent<TrashCanButton>() != null)
		{
			delete = false;
			transform.GetComponentInParent<TrashCanButton>().Delete(gameObject);
			if(parentContainer != null)
			{
				parentContainer.rootContainer.RepositionAll();
			}
			
			
		}
		parentContainer = transform.parent.GetComponent<SyntaxContainer>();
		
		//doing this to see if the parent container is the ifcommand container
		
		if(parentContainer == null ||  (transform.parent.GetComponent<IfCommandVisuals>() == null && parentContainer.GetComponent<RepeatUntilVisuals>() == null))
		{
			if(delete)
			{
				delete = false;
				
			}
			else
			{
				delete = true;
			}
			Destroy(gameObject);
		}
		else
		{
			if(parentContainer.syntaxElement is IfCommand)
			{
				condition = ((IfCommand)parentContainer.syntaxElement).condition;
				highLight = parentContainer.GetComponent<IfCommandVisuals>().highLight;

				if(condition.conditionType == Condition.ConditionType.OR || condition.conditionType == Condition.ConditionType.AND)
				{
					// A container that is already AND/OR has a second highlight, which
					// SetConditionType made with Instantiate; Unity names such copies with the
					// suffix "(Clone)".
					highLight2 = parentContainer.transform.FindChild("HighLight(Clone)").gameObject;	
				}
			}
			else
			if(parentContainer.syntaxElement is RepeatCommand)
			{
				condition = ((RepeatCommand)parentContainer.syntaxElement).condition;
				highLight = parentContainer.GetComponent<RepeatUntilVisuals>().highLight;

				if(condition.conditionType == Condition.ConditionType.OR || condition.conditionType == Condition.ConditionType.AND)
				{
					highLight2 = parentContainer.transform.FindChild("HighLight(Clone)").gameObject;	
				}

				AndOrIfLeftConditionPos = new Vector2(AndOrIfLeftConditionPos.x,-40);
				AndOrIfLeftNotPos = new Vector2(AndOrIfLeftNotPos.x,-15);
				
				AndOrIfRightConditionPos = new Vector2(AndOrIfRightConditionPos.x,-40);
				AndOrIfRightNotPos = new Vector2(AndOrIfRightNotPos.x,-15);
				
				plainIfNotPos = new Vector2(4,-15);
				plainIfConditionPos = new Vector2(4,-40);
				
				AndOrIfHighlightLeftPos = new Vector2(-186,-40);
				AndOrIfHighlightRightPos = new Vector2(186,-40);
			}

			// Captured only once, from the first container bound, and then shared by every block.
			if(originalHighlight == null)
			{
				originalHighlight = highLight.GetComponent<UI2DSprite>().sprite2D;
			}
			
			if(GetComponentInChildren<EnableDropDownMenu>() != null)
			{
				GetComponentInChildren<EnableDropDownMenu>().enable();	
			}
			
			switch(cv)
			{
			case conditionValue.AND:
				SetConditionType(Condition.ConditionType.AND,"AndLabel","OrLabel");
				break;
			case conditionValue.OR:
				SetConditionType(Condition.ConditionType.OR,"OrLabel","AndLabel");
				break;
				// A NOT placed next to an AND/OR picks its side by comparing the x of its collider
				// centre with the container's. A second NOT on a side that is already NOT destroys
				// itself. The type assignment after each inner if runs in both cases.
				case conditionValue.NOT:	
				if(condition.CheckForAndOr())
				{
						if(transform.collider.transform.TransformPoint(transform.collider.bounds.center).x >= parentContainer.transform.TransformPoint(parentContainer.collider.bounds.center).x)
					{//not is on the right side
						if(condition.GetCondition(1).conditionType == Condition.ConditionType.NOT)
						{
							Destroy(gameObject);
						}
						else
						{
							transform.localPosition = AndOrIfRightNotPos;
							notOriginRight = gameObject.transform.localPosition;
							highLight2.GetComponent<UI2DSprite>().sprite2D = newNotHighlight;
							highLight2.GetComponent<UI2DSprite>().MakePixelPerfect();
							highLight2.transform.localPosition = AndOrIfHighlightRightPos;
							condition.GetCondition(1).conditionType = Condition.ConditionType.NOT;
						}
						condition.GetCondition(1).conditionType = Condition.ConditionType.NOT;
					}
					else
					{
						if(condition.GetCondition(0).conditionType == Condition.ConditionType.NOT)
						{
							Destroy(gameObject);
						}
						else
						{
							highLight.GetComponent<UI2DSprite>().sprite2D = newNotHighlight;
							transform.localPosition = AndOrIfLeftNotPos;
							highLight.GetComponent<UI2DSprite>().MakePixelPerfect();	
							highLight.transform.localPosition = AndOrIfHighlightLeftPos;
							notOriginLeft = gameObject.transform.localPosition;
							condition.GetCondition(0).conditionType = Condition.ConditionType.NOT;
						}
						condition.GetCondition(0).conditionType = Condition.ConditionType.NOT;	
					}
					
				}
				else
				{
						// Over a plain condition, the NOT becomes the whole condition when the
						// container is empty. Otherwise it marks the existing inner condition NOT
						// and sets the container to NOT as well.
						highLight.GetComponent<UI2DSprite>().sprite2D = newNotHighlight;
						highLight.GetComponent<UI2DSprite>().MakePixelPerfect();
						transform.localPosition = plainIfNotPos;
						notOriginLeft = gameObject.transform.localPosition;
						//if the inner condition is nothing/null set the NOT to be the inner condition
						if(condition.GetNumberOfConditions() == 0)
						{
							condition.SetCondition(Condition.ConditionType.NOT);
						}
						else
						{
							//else set this not condition to hold the sub condition
							condition.GetCondition(0).conditionType = Condition.ConditionType.NOT;
							condition.conditionType = Condition.ConditionType.NOT;
						}
						gameObject.transform.parent = parentContainer.transform;
					}
					break;
			// Each parameter case builds a leaf condition linked back to this block, reads its
			// Parameter from the dropdown's label, registers it on the dropdown's
			// ConditionContainer, and inserts it with SetUpCondition. NameOfObject keeps the name
			// up to "(": "Facing(Clone)" becomes "Facing".
			case conditionValue.THREAT:
					Threat threatCondition  = new Threat();
					threatCondition.attachedObject = gameObject.GetComponent<ConditionVisuals>();
					syntaxElement = threatCondition;
					threatCondition.Parameter = GetComponentInChildren<UIPopupList>().GetComponentInChildren<UILabel>().text;
					gameObject.GetComponentInChildren<UIPopupList>().gameObject.GetComponent<ConditionContainer>().condition = threatCondition;
					// The threat flag is true only when the dropdown value, lowercased, equals
					// "true".
					threatCondition.threatBool = gameObject.GetComponentInChildren<UIPopupList>().value.ToLower() == "true";
					SetUpCondition(threatCondition);
					
					string[] threatSplitName = gameObject.name.Split('(');
					syntaxElement.NameOfObject = threatSplitName[0];
					break;
				case conditionValue.FACING:
					Facing face  = new Facing();
					face.attachedObject = gameObject.GetComponent<ConditionVisuals>();
					syntaxElement = face;
					face.Parameter = GetComponentInChildren<UIPopupList>().GetComponentInChildren<UILabel>().text;
					gameObject.GetComponentInChildren<UIPopupList>().gameObject.GetComponent<ConditionContainer>().condition = face;
					face.face = gameObject.GetComponentInChildren<UIPopupList>().value.ToLower();
					SetUpCondition(face);
					string[] faceSplitName = gameObject.name.Split('(');
					syntaxElement.NameOfObject = faceSplitName[0];
					break;
					
				case conditionValue.ENEMY:
					Enemy enemy  = new Enemy();
					enemy.attachedObject = gameObject.GetComponent<ConditionVisuals>();
					syntaxElement = enemy;
					enemy.Parameter = GetComponentInChildren<UIPopupList>().GetComponentInChildren<UILabel>().text;
					gameObject.GetComponentInChildren<UIPopupList>().gameObject.GetComponent<ConditionContainer>().condition = enemy;
					enemy.enemyName = gameObject.GetComponentInChildren<UIPopupList>().value.ToLower();
					SetUpCondition(enemy);
					string[] enemySplitName = gameObject.name.Split('(');
					syntaxElement.NameOfObject = enemySplitName[0];
					break;
				case conditionValue.FLOOR:
					Floor tile  = new Floor();
					tile.attachedObject = gameObject.GetComponent<ConditionVisuals>();
					syntaxElement = tile;
					tile.Parameter = GetComponentInChildren<UIPopupList>().GetComponentInChildren<UILabel>().text;
					gameObject.GetComponentInChildren<UIPopupList>().gameObject.GetComponent<ConditionContainer>().condition = tile;
					tile.face = gameObject.GetComponentInChildren<UIPopupList>().value.ToLower();
					SetUpCondition(tile);
					string[] tileSplitName = gameObject.name.Split('(');
					syntaxElement.NameOfObject = tileSplitName[0];
					break;
				case conditionValue.NEXTTO:
					NextTo nextTo  = new NextTo();
					nextTo.attachedObject = gameObject.GetComponent<ConditionVisuals>();
					syntaxElement = nextTo;
					nextTo.Parameter = GetComponentInChildren<UIPopupList>().GetComponentInChildren<UILabel>().text;
					gameObject.GetComponentInChildren<UIPopupList>().gameObject.GetComponent<ConditionContainer>().condition = nextTo;
					nextTo.face = gameObject.GetComponentInChildren<UIPopupList>().value.ToLower();
					
					SetUpCondition(nextTo);
					string[] nextToSplitName = gameObject.name.Split('(');
					syntaxElement.NameOfObject = nextToSplitName[0];
					break;
				case conditionValue.OPEN_DOOR:
					OpenDoor openDoor = new OpenDoor();
					openDoor.attachedObject = gameObject.GetComponent<ConditionVisuals>();
					syntaxElement = openDoor;
					openDoor.Parameter = GetComponentInChildren<UIPopupList>().GetComponentInChildren<UILabel>().text;
					gameObject.GetComponentInChildren<UIPopupList>().gameObject.GetComponent<ConditionContainer>().condition = openDoor;
					openDoor.face = gameObject.GetComponentInChildren<UIPopupList>().value.ToLower();
					
					SetUpCondition(openDoor);
					string[] openDoorSplit = gameObject.name.Split('(');
					syntaxElement.NameOfObject = openDoorSplit[0];
					break;
				case conditionValue.TOUCHING:
					Touching touch  = new Touching();
					touch.attachedObject = gameObject.GetComponent<ConditionVisuals>();
					syntaxElement = touch;
					touch.Parameter = GetComponentInChildren<UIPopupList>().GetComponentInChildren<UILabel>().text;
					gameObject.GetComponentInChildren<UIPopupList>().gameObject.GetComponent<ConditionContainer>().condition = touch;
					touch.touch = gameObject.GetComponentInChildren<UIPopupList>().value.ToLower();
					SetUpCondition(touch);
					string[] touchingSplitName = gameObject.name.Split('(');
					syntaxElement.NameOfObject = touchingSplitName[0];

					// Touching also turns on the named child of the Player-tagged object, if one
					// is found.
					dalek = GameObject.FindGameObjectWithTag("Player");
					if(dalek != null)
					{
						dalek.transform.FindChild("Dalek_01Space").gameObject.SetActive(true);
					}
					break;
			}
		}
		expandedPosition = transform.localPosition;
		contractedPosition = transform.localPosition;
	}

	/// <summary>
	/// Turns a plain container into an AND/OR one and then destroys this block, which survives only
	/// through the label it hands to the container. labelName is the label to keep.
	/// </summary>
	public void SetConditionType(Condition.ConditionType c,string labelName,string labelCheckName)
	{
		UILabel[] labels = parentContainer.GetComponentsInChildren<UILabel>();
		int foundOriginal = 0;
		// Keeps the first label named labelName plus any "Label" or "NotLabel" and destroys the
		// rest. Dropping AND therefore removes any "OrLabel" and any further "AndLabel".
		foreach(UILabel currentLabel in labels)
		{
			if(currentLabel.gameObject.name == labelName && foundOriginal == 0)
			{
				foundOriginal ++;
			}
			else
			if(currentLabel.gameObject.name != "Label" && currentLabel.gameObject.name != "NotLabel")
			{
				Destroy(currentLabel.gameObject);	
			}
		}
				
		// The second highlight is cloned from the first only once and given the original sprite;
		// after that it is reused and moved to the right slot.
		if(highLight2 == null)
		{
			highLight2 = Instantiate(highLight,new Vector2(0,0),Quaternion.identity) as GameObject;
			highLight2.GetComponent<UI2DSprite>().sprite2D = originalHighlight;
		}
		highLight2.GetComponent<UI2DSprite>().MakePixelPerfect();
		highLight2.transform.parent = parentContainer.transform;
		highLight2.transform.localScale = new Vector3(1,1,1);
		highLight.gameObject.transform.localPosition = AndOrIfHighlightLeftPos;
		highLight2.gameObject.transform.localPosition = AndOrIfHighlightRightPos;
		
		// For If containers the background is widened by the container's width and the old glow is
		// replaced by the AND/OR glow, which is handed to IfCommandVisuals.
		if(parentContainer.syntaxElement is IfCommand)
		{

			Transform backGround = parentContainer.transform.FindChild("Background");
			backGround.GetComponent<UIWidget>().width += parentContainer.transform.GetComponent<UIWidget>().width;
			backGround.transform.localPosition = new Vector3(-400,200,0);
			
			parentContainer.GetComponent<IfCommandVisuals>().highLight2 = highLight2;
			
			Destroy(parentContainer.transform.Find("Glow").gameObject);
			GameObject glow = Instantiate(AndOrHighlight) as GameObject;
			glow.name = "Glow";
			glow.transform.parent = parentContainer.transform;
			glow.transform.localScale = new Vector3(1,1,1);
			glow.transform.localPosition = new Vector3(14,0,0);
			parentContainer.GetComponent<IfCommandVisuals>().glow = glow;
			
		}
		else
		{
			// The doubleSize flag makes sure a Repeat container is widened only once. The width
			// doubles, and the banner and right panel each move a quarter of the new width: width
			// 300 becomes 600, so each moves 150.
			if(!parentContainer.GetComponent<RepeatUntilVisuals>().doubleSize)
				{
				parentContainer.GetComponent<RepeatUntilVisuals>().doubleSize = true;
				parentContainer.transform.GetComponent<UIWidget>().width = parentContainer.transform.GetComponent<UIWidget>().width*2;
				
				Transform bannerTrans = parentContainer.transform.FindChild("Banner");
				Transform rightPanel = parentContainer.transform.FindChild("RightPanel");
				Transform backGround = parentContainer.transform.FindChild("Background");
					
				bannerTrans.localPosition = new Vector3(bannerTrans.localPosition.x - parentContainer.transform.GetComponent<UIWidget>().width/4,bannerTrans.localPosition.y);
				parentContainer.transform.Find("Glow").localPosition = new Vector3(bannerTrans.localPosition.x -15 ,bannerTrans.localPosition.y);
				
				rightPanel.localPosition = new Vector3(rightPanel.localPosition.x + parentContainer.transform.GetComponent<UIWidget>().width/4,rightPanel.localPosition.y);
				backGround.GetComponent<UIWidget>().width = parentContainer.transform.GetComponent<UIWidget>().width;
				
				parentContainer.GetComponent<RepeatUntilVisuals>().highLight2 = highLight2;
			}
		}
		
		Transform notBracket = parentContainer.transform.Find("Not(Clone)");
		
		// When exactly one condition is already inside, each tagged parameter block under this
		// container moves to the left slot and records that origin, so DeleteCondition can find it
		// later.
		if(condition.GetNumberOfConditions() == 1)
		{
			GameObject[] conditions = GameObject.FindGameObjectsWithTag("ConditionWithParam");
			foreach(GameObject item in conditions)
			{
				if(item.transform.parent == parentContainer.transform)
				{
					item.transform.localPosition = AndOrIfLeftConditionPos;
					
					item.GetComponent<ConditionVisuals>().conditionOriginLeft = item.transform.localPosition;
				}
			}
		}
		//if this is a not bracket
		if(notBracket != null)
		{
			// The NOT bracket moves to the left slot at depth 12 with its label at 13, below the
			// depth 14 that ResetDepths gives parameter blocks.
			notBracket.gameObject.GetComponent<UI2DSprite>().depth = 12;
			notBracket.transform.localPosition = AndOrIfLeftNotPos;
			notBracket.gameObject.GetComponent<ConditionVisuals>().notOriginLeft = notBracket.transform.localPosition;
			notBracket.FindChild("NotLabel").GetComponent<UIWidget>().depth = 13;
		}
		
		if(parentContainer.syntaxElement is IfCommand)
		{
			//the container for the full command is assigned the new sprite
			parentContainer.transform.GetComponent<UI2DSprite>().sprite2D = newSprite;
			parentContainer.transform.GetComponent<UIWidget>().MakePixelPerfect();
			//the labelname is moved source/first condition appropriately 
			parentContainer.transform.FindChild("Label").transform.localPosition = new Vector3(-317,48,0);
			// The kept label is moved out of this block into the container before the Destroy
			// below, so it outlives the block.
			UILabel orLabel = gameObject.transform.FindChild(labelName).GetComponent<UILabel>();
			orLabel.transform.parent = parentContainer.transform;
			orLabel.transform.localPosition = new Vector2(14,0);
		}
		else
		if(parentContainer.syntaxElement is RepeatCommand)
		{
			//the container for the full command is assigned the new sprite
			GameObject ifBlock = parentContainer.GetComponent<RepeatUntilVisuals>().ifBlock;
			ifBlock.GetComponent<UI2DSprite>().sprite2D = newSprite;
			ifBlock.GetComponent<UIWidget>().MakePixelPerfect();
			//the labelname is moved source/first condition appropriately 
			ifBlock.transform.localPosition = new Vector2(0,-40);
			UILabel orLabel = gameObject.transform.FindChild(labelName).GetComponent<UILabel>();
			orLabel.transform.parent = parentContainer.transform;
			orLabel.transform.localPosition = new Vector2(14,-40);
		}
		
		
		// The model changes only after the visuals are in place; the block is then removed.
		condition.SetCondition(c);
		
		Destroy(gameObject);
	}

	/// <summary>
	/// Inserts leaf condition c into the container's condition and places the block. With AND/OR, c
	/// replaces slot 1 or 0; otherwise it replaces the only existing condition or is added, and c
	/// is marked NOT or NONE to match the container.
	/// </summary>
	public void SetUpCondition(Condition c)
	{
		
		if(condition.CheckForAndOr())//if there is an or or and
		{
			// During play the side comes from the collider position; while loading, it comes from
			// LeftOfOrAnd, since saved blocks have no meaningful drop position.
			if((transform.collider.transform.TransformPoint(transform.collider.bounds.center).x >= parentContainer.transform.TransformPoint(parentContainer.collider.bounds.center).x && !LoadingIn) || (!LeftOfOrAnd && LoadingIn))//if its on the right
			{
				transform.localPosition = AndOrIfRightConditionPos;
				conditionOriginRight = transform.localPosition;
				condition.ReplaceConditions(c,1);
				
			}
			else
			{
				transform.localPosition = AndOrIfLeftConditionPos;
				conditionOriginLeft = transform.localPosition;
				condition.ReplaceConditions(c,0);
				
			}
		}
		else
		if(condition.CheckForNot())
		{
			transform.localPosition = plainIfConditionPos;
			conditionOriginLeft = transform.localPosition;
			
			if(condition.GetNumberOfConditions() == 1)
			{
				condition.ReplaceConditions(c,0);
			}
			else
			{
				condition.AddCondition(c);
			}
			
			c.SetCondition(Condition.ConditionType.NOT);
		}	
		else
		{
			transform.localPosition = plainIfConditionPos;
			conditionOriginLeft = transform.localPosition;
			if(condition.GetNumberOfConditions() == 1)
			{
				condition.ReplaceConditions(c,0);
			}
			else
			{
				condition.AddCondition(c);
			}
			
			c.SetCondition(Condition.ConditionType.NONE);
			
		}

		// The cast expects a BoxCollider; any other collider type makes the cast throw. Its depth
		// is set to 100.
		BoxCollider boxCollider = (BoxCollider)collider;
		boxCollider.size = new Vector3(boxCollider.size.x, boxCollider.size.y, 100);
		expandedPosition = transform.localPosition;
		contractedPosition = transform.localPosition;
	}

	/// <summary>
	/// Ignores the offset and keeps the block where SetUp placed it; the empty tween and reposition
	/// overrides below do the same.
	/// </summary>
	public override void DetermineExpandedPosition(Vector2 offset)
	{
		expandedPosition = transform.localPosition;
	}
	
	public override void TweenToExpanded(){}
	
	public override void TweenToContracted(){}
	
	public override void Reposition(Vector2 pos){}

	/// <summary>
	/// Parameter blocks go to depth 14 and 15, and other blocks to 11 and 13, so parameters draw
	/// above a NOT bracket. Turning off cloneOnDrag makes the dragged block move itself instead of
	/// a copy.
	/// </summary>
	public override void ResetDepths()
	{
		if(gameObject.tag == "ConditionWithParam")
		{
			GetComponent<UIDragDropItem>().cloneOnDrag = false; //disable the cloning of conditions as it gets reset on success
			GetComponent<UIWidget>().depth = 14;
			if(transform.FindChild ("Label") != null)
			{
				transform.FindChild ("Label").GetComponent<UIWidget>().depth = 15;
			}
		}
		else
		{
			GetComponent<UIDragDropItem>().cloneOnDrag = false;//disable the cloning of conditions as it gets reset on success
			GetComponent<UIWidget>().depth = 11;
			if(transform.FindChild ("Label") != null)
			{
				transform.FindChild ("Label").GetComponent<UIWidget>().depth = 13;
			}
		}
		//if the condition has a dropdown menu
		if(GetComponentInChildren<UIPopupList>() != null)
		{//look at the left drop down and if it is not null then grab the right one to
			// Dropdown colliders are turned off and their depths raised above the block. A
			// two-dropdown block needs both its left and right children.
			if(gameObject.transform.FindChild("DropDownLeft") != null)
			{				
				GameObject leftDropDown = gameObject.transform.FindChild("DropDownLeft").gameObject;
				GameObject rightDropDown = gameObject.transform.FindChild("DropDownRight").gameObject;
				leftDropDown.collider.enabled = false;
				rightDropDown.collider.enabled = false;
				leftDropDown.GetComponent<UI2DSprite>().depth = 15;
				leftDropDown.GetComponentInChildren<UILabel>().depth = 16;
				rightDropDown.GetComponent<UI2DSprite>().depth = 15;
				rightDropDown.GetComponentInChildren<UILabel>().depth = 16;
			}//else just set up the one dropdown menu
			else
			{
				GetComponentInChildren<UIPopupList>().gameObject.GetComponent<UI2DSprite>().depth = 17;
				GetComponentInChildren<UIPopupList>().gameObject.GetComponentInChildren<UILabel>().depth = 18;
				GetComponentInChildren<UIPopupList>().collider.enabled = false;
			}
		}
		// A block still inside the palette raises the palette panel to depth 3; OnDragEnd sets it
		// back to 2.
		if(gameObject.transform.parent != null && gameObject.transform.parent.parent.name ==  "PalettePanel")
		{
			gameObject.transform.parent.parent.GetComponent<UIPanel>().depth = 3;
		}
	}
}
