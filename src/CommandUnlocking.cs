/*
 * Activates the commands listed in commandsToUnlock and lays them out in the command tray. Each
 * name is matched case-insensitively in the allCommands list of the CommandList object, and the
 * name of the match's parent object picks one of six placement rules. Every palette keeps its own
 * running position, tray width and first-placement flag in instance fields, and the first command
 * of a palette gets its tooltip moved by PositionHint. After the loop, RepositionDragger waits for
 * the end of the frame, centres the dragger between the last Buttons entry and the hint button,
 * and moves the timeline collider to match.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CommandUnlocking : MonoBehaviour {

    // Calculate the positions of the set commands
    [SerializeField]
    private List<CommandList.commands> commandsToUnlock; 
    /// <summary>
    /// Lookups read only the allCommands of the CommandUnlocking on the object named CommandList,
    /// so on any other instance this list plays no part in getGameObject.
    /// </summary>
    [SerializeField]
    public List<GameObject> allCommands;

    /// <summary>
    /// Width of the last placed Action or Condition command. Those two palettes space commands
    /// centre to centre, so each step needs half of the previous width as well as half of the new
    /// one.
    /// </summary>
    private int previousActionWidth;
    private int previousConditionWidth;
    public GameObject dragger;
    public GameObject timeLinePanel;
    public GameObject hintButton;
    /// <summary>
    /// Point half the last Buttons widget's width along its local x from its origin;
    /// RepositionDragger converts it to world space through leftObjectTransform.
    /// </summary>
    public Vector3 leftObjectLocal;
    private Transform leftObjectTransform;

	//In Play Scene, the command tray is dynamically 
	// changed to only show the commands that the player
	// has "unlocked"
    private Vector3 positionMovement = new Vector3(545f, 255f, 0f);
    /// <summary>
    /// The Movement, Logic and Functions positions mark where the next command goes and advance by
    /// its full width plus margin after each placement, while the Action and Condition positions
    /// hold the centre of the last placed command.
    /// </summary>
    private Vector3 positionAction = new Vector3(600f, 255f, 0f);
    private Vector3 positionLogic = new Vector3(570f, 255f, 0f);
    private Vector3 positionCondition = new Vector3(560f, 255f, 0f);
    private Vector3 positionFunctions = new Vector3(545f, 255f, 0f);
    /// <summary>
    /// Cursor for the Buttons row. It advances by the width minus twice the margin, so a 100-wide
    /// button moves the next one 90 to the right and neighbours overlap by 10.
    /// </summary>
    private Vector3 commandType = new Vector3(-821f, 400f, 0f);

    public UIWidget commandTray;

    /// <summary>
    /// Holds the first AND or OR placed after another condition. It is static and not cleared here,
    /// so its value is shared by all instances and carries over to later calls.
    /// </summary>
    static GameObject andOR;

	private bool firstMovement = true;
	private bool firstAction = true;
	private bool firstLogic = true;
	private bool firstCondition = true;
	private bool firstFunction = true;

	/// <summary>
	/// Each tray width starts at 40 and grows by the width plus margin of every command placed in
	/// its palette, plus 15 for each IF.
	/// </summary>
	public int commandTrayWidthMovement = 40;
	public int commandTrayWidthAction = 40;
	public int commandTrayWidthLogic = 40;
	public int commandTrayWidthCondition = 40;
	public int commandTrayWidthFunction = 40;

    /// <summary>
    /// The first two offsets are the x values PositionHint gives a tooltip and its pointer; the
    /// next three are fixed y values for REPEAT_UNTIL and stacked AND/OR; the last shifts
    /// SAVED_BUTTON to the right.
    /// </summary>
    private float hintOffsetLocation = 130f;
    private float pointerOffsetLocation = -122f;
    private float repeatUntilYOffset = 241f;
    private float andOrTop = 175f;
    private float andOrBottom = 318f;
    private float myCommandOffset = 30f;

    private int margin = 5;

    static Dictionary<string, int> hs;

    public void UnlockCommands()
    {
        dragger = GameObject.Find("Dragger");
        timeLinePanel = GameObject.Find("TimelinePanel");
        hintButton = GameObject.Find("HintButton");
        commandTray = GameObject.Find("Command Tray").GetComponent<UIWidget>();

        // Refreshes the widget that the hint button's right anchor targets before the hint button
        // itself, so the button's anchors resolve against an updated target.
        hintButton.GetComponent<UIWidget>().rightAnchor.target.GetComponent<UIWidget>().UpdateAnchors();
        hintButton.GetComponent<UIWidget>().UpdateAnchors();

        foreach(CommandList.commands command in commandsToUnlock)
        {
            // Every entry in commandsToUnlock must match the name of an object in allCommands,
            // ignoring case; otherwise getGameObject returns null and SetActive throws.
            GameObject myCommand = getGameObject(command.ToString());
            myCommand.SetActive(true);
            int width;
            // The parent's name picks the layout rule; a command under any other parent is
            // activated but left where it is.
            string palette = myCommand.transform.parent.name;
            if (myCommand.GetComponent<UI2DSprite>() != null)
            {
                width = myCommand.GetComponent<UI2DSprite>().width;
            }
            else
            {
                width = myCommand.GetComponent<UISprite>().width;
            }
            switch (palette) {
    			case "MovementPalette":
                    if (firstMovement)
                    {
                        PositionHint(myCommand);
                        firstMovement = false;
                    }
                    myCommand.transform.localPosition = positionMovement;
                    // Example: a 60-wide command placed at x 545 moves the cursor to 610 for the
                    // next one.
                    positionMovement = new Vector3(positionMovement.x + width + margin, positionMovement.y, positionMovement.z);
                    commandTrayWidthMovement += (width + margin);
    				break;
    			case "ActionPalette":
                    if (firstAction)
                    { // the first placement doesn't have a previous width
                        PositionHint(myCommand);
                        myCommand.transform.localPosition = positionAction;
                        previousActionWidth = width;
                        firstAction = false;
                    }
                    else
                    {
                        // gets the template width and half of this width and adds it to the newly calculated position of the center of the incoming command, plus the margin
                        positionAction = new Vector3(positionAction.x + previousActionWidth / 2 + width / 2 + margin, positionAction.y, positionAction.z);
                        // Example: after a first command of width 80 at 600, a 40-wide one is
                        // centred at 600 + 40 + 20 + 5 = 665; integer division drops the half unit
                        // of an odd width.
                        myCommand.transform.localPosition = positionAction;
                        previousActionWidth = width;
                    }
                    commandTrayWidthAction += (width + margin);
    				break;
    			case "LogicPalette":
                    if (firstLogic)
                    {
                        PositionHint(myCommand);
                        firstLogic = false;
                    }
                    myCommand.transform.localPosition = positionLogic;
                    positionLogic = new Vector3(positionLogic.x + width + margin, positionLogic.y, positionLogic.z);
                    commandTrayWidthLogic += (width + margin);
                    // REPEAT_UNTIL keeps its x but takes the fixed y of 241; passing through
                    // Vector2 also sets z to 0.
                    if (command.ToString() == "REPEAT_UNTIL")
                    {
                        myCommand.transform.localPosition = new Vector2(myCommand.transform.localPosition.x, repeatUntilYOffset);
                    }
                    // IF sits 15 to the right of its slot, and the cursor and tray width gain the
                    // same 15, so the next logic command starts after it.
                    if (command.ToString() == "IF")
                    {
                        int xOffset = 15;
                        myCommand.transform.localPosition = new Vector2(myCommand.transform.localPosition.x + xOffset, myCommand.transform.localPosition.y);
                        commandTrayWidthLogic += xOffset;
                        positionLogic = new Vector3(positionLogic.x + xOffset, positionLogic.y, positionLogic.z);
                    }
    				break;
    			case "ConditionPalette":
                    if (firstCondition)
                    { // the first placement doesn't have a previous width
                        PositionHint(myCommand);
                        firstCondition = false;
                        myCommand.transform.localPosition = positionCondition;
                        previousConditionWidth = width;
                        commandTrayWidthCondition += (width + margin);
                    }
                    else if(command.ToString() == "AND" || command.ToString() == "OR") 
                    {
                        if(andOR == null)
                        {
                            andOR = myCommand;
                            // gets the template width and half of this width and adds it to the newly calculated position of the center of the incoming command, plus the margin
                            positionCondition = new Vector3(positionCondition.x + previousConditionWidth / 2 + width / 2 + margin, positionCondition.y, positionCondition.z);
                            myCommand.transform.localPosition = positionCondition;
                            previousConditionWidth = width;
                            commandTrayWidthCondition += (width + margin);
                        }
                        else
                        {
                            // A second AND or OR stacks on the first: both take the first one's x,
                            // at y 175 and 318. The cursor and tray width stay unchanged, and the
                            // first one's ToolTip child is destroyed.
                            andOR.transform.localPosition = new Vector3(andOR.transform.localPosition.x, andOrTop);
                             myCommand.transform.localPosition = new Vector3(andOR.transform.localPosition.x, andOrBottom);
                            Destroy(andOR.transform.FindChild("ToolTip").gameObject);
                        }

                    } 
                    else
                    {
                        // gets the template width and half of this width and adds it to the newly calculated position of the center of the incoming command, plus the margin
                        positionCondition = new Vector3(positionCondition.x + previousConditionWidth / 2 + width / 2 + margin, positionCondition.y, positionCondition.z);
                        myCommand.transform.localPosition = positionCondition;
                        previousConditionWidth = width;
                        commandTrayWidthCondition += (width + margin);  
                    }
    				break;
    			case "SavedPalette":
                    if (firstFunction)
                    {
                        PositionHint(myCommand);
                        firstFunction = false;
                    }
                    myCommand.transform.localPosition = positionFunctions;
                    positionFunctions = new Vector3(positionFunctions.x + width + margin, positionFunctions.y, positionFunctions.z);
                    commandTrayWidthFunction += (width + margin);
                    // A PlayerPrefs key equal to the object's name switches the saved function to
                    // its FunctionVisuals hasContentSprite.
                    if (PlayerPrefs.HasKey(myCommand.name))
                    {
                        myCommand.GetComponent<UI2DSprite>().sprite2D = myCommand.GetComponent<FunctionVisuals>().hasContentSprite;
                    }
    				break;
    			case "Buttons": //not a palette but acts like one 
                    myCommand.transform.localPosition = commandType;
                    if(command.ToString() == "SAVED_BUTTON")
                    {
                        myCommand.transform.localPosition = new Vector2(myCommand.transform.localPosition.x + myCommandOffset, myCommand.transform.localPosition.y);
                    }
                    commandType = new Vector3(commandType.x + (width - margin * 2), commandType.y, commandType.z);
                    // Each Buttons entry overwrites the reference, so the last one in the list
                    // becomes the left point that RepositionDragger centres the dragger against.
                    leftObjectLocal = new Vector3(myCommand.GetComponent<UIWidget>().width / 2, 0);
                    leftObjectTransform = myCommand.transform;
    				break;
    			}
        }
        StartCoroutine("RepositionDragger");
    }

    private System.Collections.IEnumerator RepositionDragger()
    {
        yield return new WaitForEndOfFrame();

        //update the hint buttons positions
        hintButton.GetComponent<UIWidget>().rightAnchor.target.GetComponent<UIWidget>().UpdateAnchors();
        hintButton.GetComponent<UIWidget>().UpdateAnchors();

        //reset the position of the dragger object
        Vector3 leftObjectWorldTransform = leftObjectTransform.TransformPoint(leftObjectLocal);
        Vector3 hintLocalPosition = hintButton.transform.localPosition;
        Vector3 hintObjectWorld = hintButton.transform.TransformPoint(new Vector3(-(hintButton.GetComponent<UIWidget>().width / 2), 0));

        // The dragger goes to the midpoint between the last Buttons point and the hint button's
        // left edge. For world x 1 and 3 it lands at 2, and a negative midpoint is clamped to 0.
        float newX = ((hintObjectWorld.x + leftObjectWorldTransform.x) / 2);
        if (newX < 0) {
            newX = 0;
        }

        dragger.transform.position = new Vector3(newX, dragger.transform.position.y, dragger.transform.position.z);

        //Reset the size of the box collider to fit properly over the timeline and not overlap with the command tray
        BoxCollider bc = timeLinePanel.GetComponent<BoxCollider>();
        bc.center = new Vector3(dragger.transform.localPosition.x, bc.center.y, bc.center.z);
    }

    /// <summary>
    /// Needs a child named ToolTip that has its own child named Pointer. Both keep their y and get
    /// z 0 from the two-argument Vector3.
    /// </summary>
    private void PositionHint(GameObject t)
    {
        GameObject toolTip = t.transform.FindChild("ToolTip").gameObject;
        toolTip.transform.localPosition = new Vector3(hintOffsetLocation, toolTip.transform.localPosition.y); //130
        Transform pointer = toolTip.transform.FindChild("Pointer");
        pointer.localPosition = new Vector3(pointerOffsetLocation, pointer.localPosition.y);

    }
    
    GameObject getGameObject(string s)
    {
        foreach (GameObject c in GameObject.Find("CommandList").GetComponent<CommandUnlocking>().allCommands)
        {
            if (c.name.ToLower() == s.ToLower())
            {
                return c;
            }
        }
        return null;
    }

}
