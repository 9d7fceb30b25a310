using UnityEngine;
using System;
using System.Collections.Generic;

public class ActionVisuals : SyntaxVisuals
{
    [SerializeField]
    public GameObject burnObject;

    [SerializeField]
    private GameObject effect;

    [SerializeField]
    public List<AudioClip> speakSounds;

    public enum commandValue { MOVE, TURN_LEFT, TURN_RIGHT, SET_COLOR, BURN, HOVER, WAIT, SHOOT, SPEAK, FUNCTION, DROP };
    public commandValue cv;

    public override void Start()
    {
        base.Start();
        burnObject = GameObject.Find("BurnObject");
    }

    void OnEnable()
    {
        if (syntaxElement != null)
        {
            //for the wait function which has two drop downs
            if (transform.FindChild("DropDownLeft") != null)
            {
                
                Transform dropLeft = transform.FindChild("DropDownLeft");
                // The parameter is a two-digit value split across the two menus, tens on the left
                // and ones on the right, e.g. "37" shows 3 and 7. Integer division already
                // truncates, so the rounding changes nothing.
                dropLeft.GetComponent<UIPopupList>().value =  Mathf.RoundToInt( (Convert.ToInt32(syntaxElement.Parameter) / 10)).ToString();
                Transform dropRight = transform.FindChild("DropDownRight");
                dropRight.GetComponent<UIPopupList>().value = (Convert.ToInt32(syntaxElement.Parameter) % 10).ToString();
            }
            else if (GetComponentInChildren<UIPopupList>() != null)
            {
                //for when the value of the drop down depends on something is the non saved moments
                GetComponentInChildren<UIPopupList>().value = syntaxElement.Parameter;
            }
        }
    }

    public override void RunningVisualsUpdate()
    {
        //update the value of the wait label each frame as the timer updates
        if(labelLeft != null)
        {
            if (cv == commandValue.WAIT || cv == commandValue.MOVE)
            {
                    // Both labels must hold numeric text or the conversion throws; they are read
                    // back each frame, so the labels themselves are the countdown state.
                    int right = System.Convert.ToInt16(labelRight.text);
                    int left = System.Convert.ToInt16(labelLeft.text);

                    //decrement the count down each frame of it changes ten
                    //(with this visual effect the wait function will only go down in ten of second steps)
                    if (right % 10 == 0)
                    {
                        labelLeft.text = (left - 1).ToString();
                        labelRight.text = (9).ToString();
                    }
                    else
                    {
                        labelRight.text = (right - 1).ToString();
                    }
                }
        }
    }

    public override void RunningVisualsReset()
    {
        //reset the wait labels once the program has finished running
        //so the player available to run the the program again
        if(labelLeft != null)
        {
            if (cv == commandValue.WAIT || cv == commandValue.MOVE)
            {
                // Restores the labels from the stored parameter using the same tens/ones split as
                // the drop-downs, e.g. "25" gives 2 and 5.
                labelLeft.text = (Convert.ToInt16(syntaxElement.Parameter) / 10).ToString();
                labelRight.text = (Convert.ToInt16(syntaxElement.Parameter) % 10).ToString();
            }
        }
        
    }

    public override void OnDragEnd()
    {
        base.OnDragEnd();
        //perform start up if drag is a success (and command block has been added to an container
        try
        {
             // An empty string means no preset value, so StartUp reads the value from the block's
             // own drop-downs.
             StartUp(string.Empty);
        }
            //then don't let the command be added
        catch (Exception e) 
        {
            Debug.LogError("Error in OnDragEnd->StartUp" + e.ToString());
            Destroy(gameObject);
            ContractSyntax(true);
            return;
        }

        //resest drag logic
        ResetDepths();
        if (palettePanel != null && palettePanel.GetComponent<UIPanel>() != null)
        {
            // Returns the palette panel to its resting depth once dragging has finished.
            palettePanel.GetComponent<UIPanel>().depth = 2;
        }
    }

    //start up needs to add the command block refer to a container
    public override void StartUp(string dropDown)
    {
        effect = GameObject.FindGameObjectWithTag("Player").transform.FindChild("HoverEffect").gameObject;
        SyntaxContainer[] sc = GameObject.FindObjectsOfType<SyntaxContainer>();
        foreach (SyntaxContainer cont in sc)
        {
            cont.HideLines();
        }
        // Dropping on the trash can or into the 3D scene deletes the block instead of adding it;
        // the old container is repositioned first so the gap closes.
        if (GetComponentInParent<TrashCanButton>() != null || transform.parent.name == "3DSceneSpace")
        {
            if (parentContainer != null)
            {
                parentContainer.rootContainer.RepositionAll();
            }

            if (tcb != null)
            {
                tcb.Delete(gameObject);
            }
            return;
        }

        //reset drop down menus
        if (GetComponentInChildren<EnableDropDownMenu>() != null)
        {
            EnableDropDownMenu[] dropDownMenus = GetComponentsInChildren<EnableDropDownMenu>();
            foreach (EnableDropDownMenu menu in dropDownMenus)
            {
                menu.enable();
            }
        }

        //find the parent 
        //when the new command block is added to the root container due to a drag and drop the parent is
        
        if (gameObject.GetComponent<SyntaxContainer>() == null)
        {
            // A block that is itself a container keeps its existing parentContainer; only plain
            // commands take the transform parent.
            parentContainer = transform.parent.GetComponent<SyntaxContainer>();
        }

        //prevents crashes if there is no parent
        if (parentContainer == null)
        {
            // Without a container the block cannot join a program, so it is destroyed. Execution
            // still continues below, but both later branches need a non-null parentContainer, so
            // neither runs.
            Destroy(gameObject);
            ContractSyntax(true);
        }
        //if the new element is not instantiated from the root container
        if (parentContainer != null && GetComponent<SyntaxContainer>() == null)
        {
            //set refernces to null as an added precaution
            syntaxElement = null;

            InitialiseSyntax();

            AddToSceneList(syntaxElement, parentContainer, gameObject);

            //Get name of command to store in syntaxElement
            string temp = gameObject.name;
            // Unity names clones "Name(Clone)", so only the text before the first bracket is kept.
            string[] name = temp.Split('(');
            syntaxElement.NameOfObject = name[0];

            SetUpContainer();

            //increase box collider size to sandwich the new section in while loops
            ((BoxCollider)collider).size = new Vector3(((BoxCollider)collider).size.x, ((BoxCollider)collider).size.y, 100f);

            //disable auto resize on the widget
            GetComponent<UIWidget>().autoResizeBoxCollider = false;

            //if the prefab is a pop up menu command sandwhich and the dropDown string has not been passed through directly
            if (gameObject.GetComponentInChildren<UIPopupList>() != null && dropDown == string.Empty)
            {
                //if the value of the pop up menu has to correspond with something in the game
                if (gameObject.transform.FindChild("DropDownLeft") != null)
                {
                    //left hand value
                    gameObject.transform.FindChild("DropDownLeft").GetComponent<UIPopupList>().GetComponent<LeftConditionContainer>().se = syntaxElement;
                    labelLeft = gameObject.transform.FindChild("DropDownLeft").GetComponentInChildren<UILabel>();


                    //right hand value
                    gameObject.transform.FindChild("DropDownRight").GetComponent<UIPopupList>().GetComponent<RightConditionContainer>().se = syntaxElement;
                    labelRight = gameObject.transform.FindChild("DropDownRight").GetComponentInChildren<UILabel>();

                    // Recombines the two menus into one parameter, e.g. left 3 and right 7 give
                    // "37".
                    int left = System.Convert.ToInt32(gameObject.transform.FindChild("DropDownLeft").GetComponent<UIPopupList>().value) * 10;
                    int right = System.Convert.ToInt32(gameObject.transform.FindChild("DropDownRight").GetComponent<UIPopupList>().value);
                    syntaxElement.Parameter = (left + right).ToString();

                }
                else
                {
                    gameObject.GetComponentInChildren<UIPopupList>().GetComponent<LeftConditionContainer>().se = syntaxElement;
                    labelLeft = (GetComponentInChildren<UIPopupList>().GetComponentInChildren<UILabel>());
                    syntaxElement.Parameter = GetComponentInChildren<UIPopupList>().GetComponentInChildren<UILabel>().text;
                }
            }
                //else if drop down has been passed through directly
            else if (dropDown != string.Empty)
            {
                //left hand value
                if (gameObject.transform.FindChild("DropDownLeft") != null)
                {
                    // Here the passed value is stored as given, so it must already be the combined
                    // two-digit number.
                    gameObject.GetComponent<SyntaxContainer>().syntaxElement.Parameter = dropDown;
                    gameObject.transform.FindChild("DropDownLeft").GetComponent<UIPopupList>().value = Mathf.RoundToInt((Convert.ToInt32(dropDown) / 10)).ToString();
                    labelLeft = gameObject.transform.FindChild("DropDownLeft").GetComponentInChildren<UILabel>();
                   
                    //right hand value
                    gameObject.transform.FindChild("DropDownRight").GetComponent<UIPopupList>().value = (Convert.ToInt32(dropDown) % 10).ToString();
                    labelRight = gameObject.transform.FindChild("DropDownRight").GetComponentInChildren<UILabel>();
                }
                else if (gameObject.GetComponentInChildren<UIPopupList>() != null)
                {
                    gameObject.GetComponentInChildren<UIPopupList>().value = dropDown;
                    gameObject.GetComponent<SyntaxContainer>().syntaxElement.Parameter = dropDown;
                    syntaxElement.Parameter = gameObject.GetComponentInChildren<UIPopupList>().GetComponentInChildren<UILabel>().text;
                }
            }
                //else if this is a move or wait action assign the default value of 1
            else if (syntaxElement is MoveAction || syntaxElement is WaitAction)
            {
                // Move and wait without a menu default to 1.
                syntaxElement.Parameter = "1";
            }
            DoRepositioning();
           
        }
            //if already instantiated and dropped into a container set up all the references
        else if (parentContainer != null)
        {
            //set it's container to be the parent container
            parentContainer = transform.parent.GetComponent<SyntaxContainer>();
            //if it wasn't been dropped into the root container then it means it's been added to the fifth panel that all movable elements live under
            //when this happens cast the parent container as the root container
            if (parentContainer == null && transform.parent.name == "MovingElements")
            {
                parentContainer = rootContainer.GetComponent<RootSyntaxContainer>();
            }
            if(parentContainer == null)
            {
                if (tcb != null)
                {
                    tcb.Delete(gameObject);
                }
                ContractSyntax(true);
            }
            else
            {
                AddToSceneList(syntaxElement, parentContainer, gameObject);

                SetUpContainer();
                
                //set the parent of the transform for the container
                transform.parent = parentContainer.rootContainer.transform;
                NGUITools.MarkParentAsChanged(gameObject);
                DoRepositioning();
            }
        }
    }

    //method for pop up menu commands for instantiating
    //refer to Loop, Switch, or Function menus for examples
    public override void SetUpFunction(string popUpValue)
    {
        effect = GameObject.FindGameObjectWithTag("Player").transform.FindChild("HoverEffect").gameObject;
        //when it is instantiated in 3d space it has to be cast with it's parent container as null
        syntaxElement = null;

        //This is done to make the start of each system a little more generic 
        InitialiseSyntax();
        SetUpContainer();

        // Resets scale that may have been inherited from the palette.
        gameObject.transform.localScale = new Vector3(1, 1, 1);

        //assign values
        if (gameObject.transform.FindChild("DropDownLeft") != null)
        {
            gameObject.GetComponent<SyntaxContainer>().syntaxElement.Parameter = popUpValue;
            gameObject.transform.FindChild("DropDownLeft").GetComponent<UIPopupList>().value = Mathf.RoundToInt((Convert.ToInt32(popUpValue) / 10)).ToString();
            gameObject.transform.FindChild("DropDownRight").GetComponent<UIPopupList>().value = (Convert.ToInt32(popUpValue) % 10).ToString();

        }
        else if (gameObject.GetComponentInChildren<UIPopupList>() != null)
        {
            gameObject.GetComponentInChildren<UIPopupList>().value = popUpValue;
            gameObject.GetComponent<SyntaxContainer>().syntaxElement.Parameter = popUpValue;
        }
    }

    //method to see if command has been added
    public override bool Added()
    {
        if (parentContainer != null)
        {
            return true;
        }
        return false;
    }

    public void InitialiseSyntax()
    {
        switch (cv)
        {
            case commandValue.MOVE:
                syntaxElement = new MoveAction();
                break;
            case commandValue.TURN_LEFT:
                // Left is -90 degrees and right is +90.
                syntaxElement = new TurnAction(-90);
                break;
            case commandValue.TURN_RIGHT:
                syntaxElement = new TurnAction(90);
                break;
            case commandValue.SET_COLOR:
                syntaxElement = new SetColorAction();
                break;
            case commandValue.BURN:
                syntaxElement = new BurnAction(burnObject);
                break;
            case commandValue.HOVER:
                syntaxElement = new HoverAction(effect);
                break;
            case commandValue.DROP:
                syntaxElement = new DropAction(effect);
                break;
            case commandValue.WAIT:
                syntaxElement = new WaitAction();
                break;
            case commandValue.SHOOT:
                syntaxElement = new ShootAction();
                break;
            case commandValue.SPEAK:
                syntaxElement = new SpeakAction(speakSounds);
                break;
        }
    }
}
