/*
 * Runs the command-line tutorial as one coroutine. SetUpVariables finds the scene objects by name
 * and StartTutorial dims and disables every listed button and command, then RunTutorial enables
 * the commands one at a time, showing an instruction for each and pausing until the player acts.
 * The action, COLOR and SPEAK commands each wait for a specific step: a press of the action
 * button, or a given element count in the root scope followed by a choice in the new element's
 * drop-down. At the end only the play button is lit, and once it starts running the tutorial hides
 * its helpers and destroys itself; Finish does the same cleanup early.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Tutorial : MonoBehaviour
{
    /// <summary>
    /// Names in both lists must match objects in the CommandUnlocking list, ignoring case, or
    /// getGameObject returns null and the lookup fails.
    /// </summary>
    [SerializeField] List<CommandList.Buttons> buttonsToGlow;
    [SerializeField] List<CommandList.commands> commandsToGlow;
    /// <summary>
    /// Read in order through instructionCount; the COLOR and SPEAK steps each take one extra entry
    /// and the ending takes one more.
    /// </summary>
    [SerializeField] List<string> instructions = new List<string>();
    [SerializeField] GameObject doctorChat;
    [SerializeField] AudioClip thisIsTheCommandLine;

    int instructionCount = 0;
    int objectCount = 0;

    UILabel doctorChatLabel;

    GameObject currentCommand;

    [SerializeField] GameObject commandTray;

    [SerializeField] int numOfExtraCommandsPastActions = 0; // if there are 3 commands after action commands in the messages list then set this to 3

    GameObject timeLineGlow;

    /// <summary>
    /// Alpha given to commands and buttons that are shown but not usable.
    /// </summary>
    float alphaChange = 0.4f;

    [SerializeField] UnityEngine.Vector3 endPos = new UnityEngine.Vector3(2100, -170, 0);

    /// <summary>
    /// Starts at -1 so the timer in Update stays idle until it is set to zero or above.
    /// </summary>
    float elapsedTime = -1;

    [SerializeField] CommandDraggingTutorial dragTutorial;

    [SerializeField] TutorialHand hand;

    [SerializeField] public AudioClip tardisSound;

    GameObject backButton;
    /// <summary>
    /// The play button, set only near the end of RunTutorial; Finish checks it for null.
    /// </summary>
    GameObject gB;

    bool finished = false;

    /// <summary>
    /// Set from outside to release the wait at the action command; being static it outlives this
    /// object, so Start and OnDestroy clear it.
    /// </summary>
    public static bool pressedAction = false;

    void Start()
    {
        pressedAction = false;
    }

    void OnDestroy()
    {
        pressedAction = false;
    }

    public void SetUpVariables()
    {
        dragTutorial = GameObject.Find("DraggingTutorial").GetComponent<CommandDraggingTutorial>();
        doctorChat = GameObject.Find("Tardis");
        commandTray = GameObject.Find("Command Tray");
        timeLineGlow = GameObject.Find("TimeLineGlow");
        hand = GameObject.Find("TutorialHand").GetComponent<TutorialHand>();
        backButton = GameObject.Find("BackToMenu");

        // Hidden until RunTutorial turns it on.
        timeLineGlow.SetActive(false);
    }

    public void StartTutorial()
    { 
        // Without a chat object nothing is dimmed and the tutorial does not start.
        if (doctorChat != null)
        {
            // RunTutorial first waits one second, so the dimming below is done before any
            // instruction appears.
            StartCoroutine("RunTutorial");
            doctorChat.GetComponent<UISprite>().alpha = 0;

            foreach (CommandList.Buttons o in buttonsToGlow)
            {
                GameObject g = getGameObject(o.ToString());
                g.GetComponent<UIWidget>().alpha = alphaChange;
                g.GetComponent<BoxCollider>().enabled = false;
                g.GetComponent<UIButton>().enabled = false;
            }

            foreach (CommandList.commands o in commandsToGlow)
            {
                GameObject g = getGameObject(o.ToString());
                // Commands without a UIWidget keep their alpha and collider; the drop-down
                // collider is still turned off.
                if (g.GetComponent<UIWidget>() != null)
                {
                    g.GetComponent<UIWidget>().alpha = alphaChange;
                    g.GetComponent<BoxCollider>().enabled = false;
                }

                if (g.transform.FindChild("DropDownParameters"))
                {
                    g.transform.FindChild("DropDownParameters").gameObject.collider.enabled = false;
                }
            }
        }
    }

    void Update()
    {        
        if (elapsedTime >= 0)
        {
            elapsedTime += Time.deltaTime;
        }

        // Once five seconds have passed, the timeline glow is hidden again every frame.
        if (elapsedTime > 5)
        {
            timeLineGlow.SetActive(false);
        }
    }

    IEnumerator RunTutorial()
    {
        yield return new WaitForSeconds(1);

        // Hides the 3D scene view while the command line is taught.
        GameObject.Find("3DSceneSpace").gameObject.SetActive(false);
        doctorChat.GetComponent<TweenAlpha>().enabled = true;
        AudioManager.PlayOneShot(tardisSound);
        yield return new WaitForSeconds(2);

        doctorChatLabel = doctorChat.GetComponentInChildren<UILabel>();
        // point at play button
        hand.actived = true;
        hand.currentPosIndex = 3;
        hand.gameObject.SetActive(true);

        hand.GetComponent<TweenAlpha>().enabled = true;

        timeLineGlow.SetActive(true);

        // beginning instruction
        doctorChatLabel.text = instructions[instructionCount];
        // Instruction 0 is shown outside the loop, so the loop starts at 1.
        instructionCount++;

        yield return new WaitForSeconds(0.5f);

        AudioManager.PlayQueuedOneShot(thisIsTheCommandLine, AudioManager.Channel.PlayerVO);

        yield return new WaitForSeconds(5);

        timeLineGlow.GetComponent<TweenAlpha>().enabled = true;

        // point at commands
        hand.actived = true;
        hand.currentPosIndex = 0;

        // With 8 instructions and numOfExtraCommandsPastActions at 3, an iteration starts only
        // while instructionCount is at most 4, which leaves the last entries for the COLOR and
        // SPEAK steps and the ending. Each iteration also moves objectCount to the next command,
        // so commandsToGlow needs an entry per iteration.
        while (instructionCount <= instructions.Count - 1 - numOfExtraCommandsPastActions)
        {
            //reverse animation 
            doctorChatLabel.GetComponent<TweenAlpha>().PlayReverse();
            // The half-second wait lets the label fade out before its text changes.
            yield return new WaitForSeconds(0.5f);

            //change text while animation is hidden
            doctorChatLabel.text = instructions[instructionCount];
            instructionCount++;

            //play animation
            doctorChatLabel.GetComponent<TweenAlpha>().PlayForward();

            //if not first command turn off previous commands glow
            if (currentCommand != null)
            {
                // Can be a placed COLOR or SPEAK element, as those steps repoint currentCommand.
                currentCommand.transform.Find("Glow").gameObject.SetActive(false);
            }

            //get current command that we are letting the player use
            currentCommand = getGameObject(commandsToGlow[objectCount].ToString());

            if (currentCommand.transform.FindChild("DropDownParameters"))
            {
                currentCommand.transform.FindChild("DropDownParameters").gameObject.collider.enabled = true;
            }

            //make current command visible
            currentCommand.GetComponent<UIWidget>().alpha = 1;
            currentCommand.GetComponent<BoxCollider>().enabled = true;

            //tutorial glow for new command
            currentCommand.transform.Find("Glow").gameObject.SetActive(true);

            //trun off all other commands
            foreach (CommandList.commands o in commandsToGlow)
            {
                // Compared by lowercased name, so the command just lit stays enabled.
                if (o.ToString().ToLower() != currentCommand.name.ToLower())
                {
                    GameObject g = getGameObject(o.ToString());
                    if (g.GetComponent<UIWidget>() != null)
                    {
                        g.GetComponent<UIWidget>().alpha = alphaChange;
                        g.GetComponent<BoxCollider>().enabled = false;
                    }

                    if (g.transform.FindChild("DropDownParameters"))
                    {
                        g.transform.FindChild("DropDownParameters").gameObject.collider.enabled = false;
                    }
                }
            }

            //if we are on action command then set up command tray and draggin tutorial
            if (currentCommand.name.ToLower() == "ACTION_BUTTON".ToLower())
            {
                while (pressedAction == false)
                {                    
                    yield return null;
                }

                //activate command tray
                commandTray.SetActive(true);

                //turn off command we just glowed
                currentCommand.GetComponent<BoxCollider>().enabled = false;
                currentCommand.GetComponent<UIWidget>().alpha = alphaChange;

                //play command drag tutorial animation
                dragTutorial.showDrag = true;
                dragTutorial.StartAnimation();

                //hand pointing
                hand.actived = false;
                hand.GetComponent<TweenAlpha>().PlayReverse();
            }

            //if we are on the color command
            if (currentCommand.name.ToLower() == "COLOR".ToLower())
            {
                RootSyntaxContainer rsc = GameObject.Find("RootScope").GetComponent<RootSyntaxContainer>();

                // The wait ends only when the root scope holds exactly 3 elements.
                while (((ScopeBlock)rsc.syntaxElement).childElements.Count != 3)
                {
                    yield return null;
                }

                //turn off command we just glowed
                currentCommand.GetComponent<UIWidget>().alpha = alphaChange;
                currentCommand.GetComponent<BoxCollider>().enabled = false;
                currentCommand.transform.Find("Glow").gameObject.SetActive(false);

                //turn off dropdown parameters
                if (currentCommand.transform.FindChild("DropDownParameters"))
                {
                    currentCommand.transform.FindChild("DropDownParameters").gameObject.collider.enabled = false;
                }

                //make currentcommand to look for object in scene that we want to tell the user to use
                currentCommand = rsc.gameObject.transform.FindChild("Color(Clone)").gameObject;

                //pause dragging tutorial until we get down to positon tile command we want by
                dragTutorial.showDrag = false;

                //change text in speech box
                doctorChatLabel.GetComponent<TweenAlpha>().PlayReverse();
                yield return new WaitForSeconds(0.5f);

                //change text while animation is hidden
                doctorChatLabel.text = instructions[instructionCount];
                instructionCount++;

                //play animation
                doctorChatLabel.GetComponent<TweenAlpha>().PlayForward();


                //------------------------------
                //hand pointing
                hand.actived = true;
                hand.currentPosIndex = 1;
                hand.GetComponent<TweenAlpha>().PlayForward();

                // The drop-down still reads "CHOOSE" until the player picks a value; the hand is
                // hidden whenever the list is open.
                while (currentCommand.GetComponentInChildren<UIPopupList>().GetComponentInChildren<UILabel>().text == "CHOOSE")
                {
                    if (currentCommand.GetComponentInChildren<UIPopupList>().isOpen)
                    {
                        //hide hand when dropdown is open
                        hand.actived = false;
                        hand.GetComponent<TweenAlpha>().PlayReverse();
                    }

                    yield return null;
                }

                hand.actived = false;
                hand.GetComponent<TweenAlpha>().PlayReverse();

                //wait until player has finished selcting option in drop down list
                while (currentCommand.GetComponentInChildren<UIPopupList>().isOpen)
                {
                    yield return null;
                }

                // Moves the drag animation on to endPos before showing it again.
                dragTutorial.NextCommand(endPos);
                dragTutorial.showDrag = true;
            }

            if (currentCommand.name.ToLower() == "SPEAK".ToLower())
            {
                RootSyntaxContainer rsc = GameObject.Find("RootScope").GetComponent<RootSyntaxContainer>();

                // Same as the COLOR step but for 4 elements and the placed Speak element.
                while (((ScopeBlock)rsc.syntaxElement).childElements.Count != 4)
                {
                    yield return null;
                }

                //turn off command we just glowed
                currentCommand.GetComponent<UIWidget>().alpha = alphaChange;
                currentCommand.GetComponent<BoxCollider>().enabled = false;
                currentCommand.transform.Find("Glow").gameObject.SetActive(false);
                //turn off dropdown parameters
                if (currentCommand.transform.FindChild("DropDownParameters"))
                {
                    currentCommand.transform.FindChild("DropDownParameters").gameObject.collider.enabled = false;
                }

                //make currentcommand to look for object in scene that we want to tell the user to use
                currentCommand = rsc.gameObject.transform.FindChild("Speak(Clone)").gameObject;

                //change text in speech box
                doctorChatLabel.GetComponent<TweenAlpha>().PlayReverse();
                yield return new WaitForSeconds(0.5f);

                //change text while animation is hidden
                doctorChatLabel.text = instructions[instructionCount];
                instructionCount++;

                //play animation
                doctorChatLabel.GetComponent<TweenAlpha>().PlayForward();

                // stop command drag tutorial.
                dragTutorial.StopAllCommandDrags();
                dragTutorial.showDrag = false;

                hand.actived = true;

                if (TargetBox.previousBox != null)
                {
                    // After a drop on a StartEndCommand, the hand's index 2 path is fixed at x =
                    // -260 and the box is cleared so this happens once.
                    if (TargetBox.previousBox.addTo is StartEndCommand)
                    {
                        hand.SetStartPos(-260, 2);
                        hand.SetEndPos(-260, 2);
                        TargetBox.previousBox = null;
                    }
                }

                hand.currentPosIndex = 2;
                hand.GetComponent<TweenAlpha>().PlayForward();

                while (currentCommand.GetComponentInChildren<UIPopupList>().GetComponentInChildren<UILabel>().text == "CHOOSE")
                {
                    if (currentCommand.GetComponentInChildren<UIPopupList>().isOpen)
                    {
                        //hide hand when dropdown is open
                        hand.actived = false;
                        hand.GetComponent<TweenAlpha>().PlayReverse();
                    }

                    yield return null;
                }

                hand.actived = false;
                hand.GetComponent<TweenAlpha>().PlayReverse();

                //wait until player has finished selcting option in drop down list
                while (currentCommand.GetComponentInChildren<UIPopupList>().isOpen)
                {
                    yield return null;
                }
            }

            currentCommand.transform.Find("Glow").gameObject.SetActive(false);
            objectCount++;
        }

        // Only a button named "playbutton" is lit; without one gB stays null and the lines after
        // the loop fail.
        foreach (CommandList.Buttons o in buttonsToGlow)
        {
            if (o.ToString().ToLower() == "playbutton")
            {
                gB = getGameObject(o.ToString());
                gB.transform.Find("Glow").gameObject.SetActive(true);
                gB.GetComponent<UIWidget>().alpha = 1;
                gB.GetComponent<BoxCollider>().enabled = true;
            }
        }

        // Unlike the loop, the text changes here without waiting for the fade-out.
        hand.actived = true;
        hand.GetComponent<TweenAlpha>().PlayForward();

        //reverse animation 
        doctorChatLabel.GetComponent<TweenAlpha>().PlayReverse();

        //change text in speech box
        doctorChatLabel.text = instructions[instructionCount];
        instructionCount++;

        //play animation
        doctorChatLabel.GetComponent<TweenAlpha>().PlayForward();

        hand.currentPosIndex = 4;

        // The tutorial ends only once the play button reports its coroutine is running.
        while (!gB.GetComponent<PlayButton>().runningCoroutine)
        {
            yield return null;
        }

        //turn off play button glow
        gB.transform.Find("Glow").gameObject.SetActive(false);

        //destroy tutorial prefab
        Destroy(gameObject);

        //hand pointing
        hand.actived = false;
        hand.GetComponent<TweenAlpha>().PlayReverse();

        //hide speech box
        doctorChat.GetComponent<TweenAlpha>().PlayReverse();

        //GAPI achievement check
        if (PRIROZA.GAPI_Center.GAPI_CenterInitialised())
        {
            // When the achievement service is initialised, progress for this achievement is set to
            // 100.
            PRIROZA.GAPI_Center.achievements.UpdateAchievementProgress(PRIROZA.GC_Achievements.e_Achievement.Dalek_Commander, 100);
        }

        // The back button is shown again only when the level came from the puzzle selection.
        if (TransitionController.platformerLevel == "PuzzleSelect")
        {
            backButton.gameObject.SetActive(true);
        }

        // Marks the run complete so Finish does nothing afterwards.
        finished = true;
    }

    public void Finish()
    {
        // Skips the rest of the tutorial and gives the same cleanup and achievement as a normal
        // ending, once.
        if (!finished)
        {
            timeLineGlow.SetActive(false);

            StopCoroutine("RunTutorial");

            // turn off play button glow, if the tutorial got as far as turning it on
            if (gB != null)
            {
                gB.transform.Find("Glow").gameObject.SetActive(false);
            }

            // destroy tutorial prefab
            Destroy(gameObject);

            // stop hand pointing
            hand.actived = false;
            // Unlike the normal ending, the hand object is also deactivated.
            hand.gameObject.SetActive(false);

            // hide speech box
            doctorChat.GetComponent<TweenAlpha>().PlayReverse();

            //GAPI achievement check
            if (PRIROZA.GAPI_Center.GAPI_CenterInitialised())
            {
                PRIROZA.GAPI_Center.achievements.UpdateAchievementProgress(PRIROZA.GC_Achievements.e_Achievement.Dalek_Commander, 100);
            }

            if (TransitionController.platformerLevel == "PuzzleSelect")
            {
                backButton.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Linear, case-insensitive search of CommandUnlocking.allCommands; returns the first match or
    /// null.
    /// </summary>
    GameObject getGameObject(string s)
    {
        CommandUnlocking cu = GameObject.Find("CommandList").GetComponent<CommandUnlocking>();
        List<GameObject> buttonArray = cu.allCommands;

        foreach (GameObject g in buttonArray)
        {
            if (g.name.ToLower() == s.ToLower())
            {
                return g;
            }
        }

        return null;
    }
}
