/*
 * Runs the player's assembled command program and restores the scene afterwards. Releasing the
 * button starts the Play coroutine, resetting any run already in progress first. Play locks input,
 * moves the timeline panel, puts the Player-tagged object back at its saved pose and starts the
 * enemies. It then steps through the syntax tree one steppable at a time, highlighting each step
 * and waiting pauseSpeed seconds. When the loop ends it waits for voice-over audio, asks the
 * Winning component whether the level was won, shows the winning popup if so, and calls Reset.
 * Play and Reset share resetCols, runningCoroutine, ended and insideFunction, so Reset can undo
 * exactly what Play changed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PlayButton : MonoBehaviour
{
    [SerializeField]
    public GameObject target;
    [SerializeField]
    SyntaxContainer rsc;

    [SerializeField]
    private GameObject levelChecker = null;

    [SerializeField]
    private GameObject commandTray;

    [SerializeField]
    private GameObject timeLine;

    [SerializeField]
    private GameObject timeLineGlow;

    [SerializeField]
    private GameObject tardis = null;

    [SerializeField]
    private GameObject winningPopUp;

    [SerializeField]
    private GameObject fastForward;

    [SerializeField]
    private BoxCollider inputBlocker;

    [SerializeField]
    private BoxCollider bin;

    [SerializeField]
    private BoxCollider helpButton;

    [SerializeField]
    private NoCommandDemo NCD;

    [SerializeField]
    private GameObject OpeningPopUpContinueButton;

    [SerializeField]
    private AudioClip backgroundSound;

    private GameObject artron = null;

    [SerializeField]
    private GameObject skipNoCommandDemo;

    [SerializeField]
    private GameObject panelEnds;

    /// <summary>
    /// Captured the first time SetUpDalek finds the Player-tagged object. Every later SetUpDalek
    /// call puts the object back to this position and the rotation below.
    /// </summary>
    private Vector3 targetStarPos;
    private Quaternion targetStarRot;

    private GameObject[] enemies;

    private GameObject junctionInformation;

    [SerializeField]
    private GameObject dalekTable;

    /// <summary>
    /// Local y of the syntax container, recorded in Start. Update compares against it to restore
    /// clipping, and Reset springs the panel back to it.
    /// </summary>
    private float rscStartY;

    /// <summary>
    /// Seconds Play waits after each step. Start sets it to 1.
    /// </summary>
    public float pauseSpeed
    {
        get;
        set;
    }
    /// <summary>
    /// True from the beginning of Play until Reset clears it. OnPress reads it to decide whether a
    /// reset must come before a new run.
    /// </summary>
    public bool runningCoroutine;
    /// <summary>
    /// Set once Play's step loop exits. While it is false and timeScale is not 1, Reset only resets
    /// the fast-forward button.
    /// </summary>
    private bool ended = false;

    [NonSerialized]
    SyntaxElement steppable;
    SyntaxVisuals s;

    /// <summary>
    /// Colliders under the syntax container that Play switched off because they were enabled. Reset
    /// re-enables exactly these and then empties the list.
    /// </summary>
    List<BoxCollider> resetCols = new List<BoxCollider>();
    private float scrollerStartPos;

    /// <summary>
    /// After a press the button's own collider stays off until turnOffTimer passes 1 second, which
    /// blocks a second press during that time.
    /// </summary>
    bool turnOffCollider = false;
    float turnOffTimer = 0f;
    bool tutorial = false;

    private GameObject tutorialObject;

    public AudioClip click;

    /// <summary>
    /// Set while Play is inside a FunctionCommand and the top-level elements are hidden. Reset uses
    /// it to show them again.
    /// </summary>
    public bool insideFunction = false;
    private Vector3 preFunctionTarget;

    /// <summary>
    /// Set by PopUpCloseButton. Update acts on it once the voice-over channel goes quiet.
    /// </summary>
    public bool audioPlaying = false;

    /// <summary>
    /// Running total shared by GetNumberOfCommands and its recursive helpers. It is reset to -2 on
    /// each count.
    /// </summary>
    int count = -2;

    void Start()
    {
        GameObject.Find("CommandUnlocking").GetComponent<CommandUnlocking>().UnlockCommands();

        // Set up the PulseCommand.
        GameObject temp = GameObject.Find("PulseCommand");
        if (temp != null)
            temp.GetComponent<NewCommandsGlow>().SetUpVariables();

        GameObject draggingTutorial = GameObject.Find("DraggingTutorial");
        if (draggingTutorial != null)
            draggingTutorial.GetComponent<CommandDraggingTutorial>().SetUpDraggingTutorial();

        // All later level checks test this Winning component's runtime type name for substrings.
        levelChecker = GameObject.Find("Winning");

        if (levelChecker != null && levelChecker.GetComponent<Winning>().GetType().ToString().Contains("SandBox"))
        {
            // Sandbox levels skip the opening popup. The partial functions for the type are loaded
            // by name, the popup is hidden, the timeline slides in and the help button is dimmed
            // and disabled.
            OpeningPopUpContinueButton.GetComponent<LoadFunction>().LoadInFunction("PuzzleJunctionPartials/" + levelChecker.GetComponent<Winning>().GetType().ToString() + "_Partials");
            OpeningPopUpContinueButton.transform.parent.gameObject.SetActive(false);
            GameObject h;
            h = GameObject.FindGameObjectWithTag("TimeLinePanel");
            h.GetComponent<TweenAlpha>().PlayForward();
            h.GetComponent<TweenPosition>().PlayForward();
            helpButton.gameObject.GetComponent<UIWidget>().alpha = 0.2f;

            helpButton.gameObject.GetComponent<UIButton>().enabled = false;
            helpButton.gameObject.GetComponent<HintButton>().enabled = false;
            helpButton.enabled = false;
        }

        tutorialObject = GameObject.Find("Tutorial");
        if (tutorialObject != null)
        {
            // With a tutorial present, the timeline collider is turned off. The tutorial flag also
            // keeps the help button and bin disabled in Reset.
            tutorialObject.GetComponent<Tutorial>().SetUpVariables();
            timeLine.collider.enabled = false;
            tutorial = true;
        }
        else if (levelChecker != null && !levelChecker.GetComponent<Winning>().GetType().ToString().Contains("6") && !levelChecker.GetComponent<Winning>().GetType().ToString().Contains("7") && !levelChecker.GetComponent<Winning>().GetType().ToString().Contains("2") && !levelChecker.GetComponent<Winning>().GetType().ToString().Contains("3"))
        {
            // With no tutorial, a type name containing none of 6, 7, 2 or 3 also hides the tardis.
            // Otherwise only the timeline glow is hidden.
            tardis.SetActive(false);
            timeLineGlow.SetActive(false);
        }
        else
        {
            timeLineGlow.SetActive(false);
        }

        // Disable the help button for Junction11.
        if (levelChecker != null && levelChecker.GetComponent<Winning>().GetType().ToString().Contains("11"))
        {
            helpButton.collider.enabled = false;
            helpButton.GetComponent<UIButton>().enabled = false;
            helpButton.GetComponent<UIWidget>().alpha = 0.5f;
        }

        if (levelChecker != null && levelChecker.GetComponent<Winning>().GetType().ToString().Contains("9"))
        {
            dalekTable.SetActive(true);
        }

        pauseSpeed = 1.0f;

        enemies = GameObject.FindGameObjectsWithTag("Enemy");
        junctionInformation = GameObject.Find("LevelSpecificData");

        // Taken before any run, so it is the resting position that Reset and Update return to.
        rscStartY = rsc.transform.localPosition.y;

        artron = GameObject.Find("Artron");
        AudioManager.PlayLoop(backgroundSound);
        Messenger.Broadcast("SHOW_OPENING_SCREEN", MessengerMode.DONT_REQUIRE_LISTENER);

        // Started by name, so StopCoroutine("TurnOffAnchors") would be able to stop it.
        StartCoroutine("TurnOffAnchors");
    }

    IEnumerator TurnOffAnchors()
    {
        yield return new WaitForSeconds(1f);

        // After one second, anchors stop updating every frame and only update on enable.
        GetComponent<UIWidget>().updateAnchors = UIRect.AnchorUpdate.OnEnable;
    }

    void Update()
    {

        if (target != null)
        {
            // Once the player object falls below y = -20, a child is shown and the death animation
            // starts. This repeats every frame while it stays below.
            if (target.transform.position.y < -20.0f)
            {
                target.transform.Find("Dalek_01Space").gameObject.SetActive(true);
                target.GetComponent<Dalek>().StartDalekDeathAnimation();
            }
        }

        // Play switches the panel to SoftClip. When no run is active and the container is back
        // within 1 unit of its start y, normal clipping is restored. For example, with a start y
        // of 0 and a current y of 0.4, the difference 0.4 is below 1, so clipping is switched.
        if (Mathf.Abs(rsc.transform.localPosition.y - rscStartY) < 1.0f && rsc.GetComponent<UIPanel>().clipping != UIDrawCall.Clipping.ConstrainButDontClip && !runningCoroutine)
        {
            rsc.GetComponent<UIPanel>().clipping = UIDrawCall.Clipping.ConstrainButDontClip;
        }

        if (turnOffCollider)
        {
            turnOffTimer += Time.deltaTime;
        }

        // Ends the one-second lockout that OnPress starts.
        if (turnOffCollider && turnOffTimer > 1.0f)
        {
            turnOffCollider = false;
            collider.enabled = true;
        }

        // Keeps the help button off for the whole run, even if something re-enables it.
        if (runningCoroutine && helpButton.enabled)
        {
            helpButton.enabled = false;
        }

        // Level 11 voice-over handling. Once the player voice channel is silent, the tardis and
        // subtitles are shown, and the flag is cleared so this happens only once.
        if (audioPlaying && levelChecker != null && levelChecker.GetComponent<Winning>().GetType().ToString().Contains("11") && !AudioManager.IsChannelPlaying(AudioManager.Channel.PlayerVO))
        {
            tardis.SetActive(true);
            ((Junction11)levelChecker.GetComponent<Winning>()).showSubtitles = true;
            audioPlaying = false;
        }
    }

    /// <summary>
    /// Raises the click event.
    /// </summary>
    void OnPress(bool isDown)
    {
        // Acts only on release, not on press down.
        if (!isDown)
        {
            if (tutorial && tutorialObject)
            {
                tutorialObject.GetComponent<Tutorial>().Finish();
            }

            AudioManager.PlayOneShot(click);

            turnOffCollider = true;
            turnOffTimer = 0f;
            collider.enabled = false;

            // During a run at a non-normal time scale the press only calls Reset. While the run
            // has not ended, that call just resets the fast-forward button.
            if (runningCoroutine && Time.timeScale != 1.0f)
            {
                Reset();
            }
            else if (runningCoroutine || NCD.isPlaying)
            {
                Reset();

                StartCoroutine("Play");
            }
            else
            {
                StartCoroutine("Play");
            }
        }
    }

    /// <summary>
    /// Reset this instance.
    /// </summary>
    public void Reset()
    {
        // Fast-forward in progress during a run: only the fast-forward button is reset. The full
        // reset happens when Play itself calls Reset after setting ended.
        if (Time.timeScale != 1.0f && !ended)
        {
            fastForward.GetComponent<FastForwardButton>().Reset();
        }
        else
        {
            // Stopping by name works because Play is always started by its string name.
            StopCoroutine("Play");
            runningCoroutine = false;

            // Reverses Play's input lock. The container's own collider and each collider Play
            // disabled are switched back on.
            if (resetCols.Count > 0)
            {
                rsc.gameObject.collider.enabled = true;
                foreach (BoxCollider col in resetCols)
                {
                    if (col != null)
                    {
                        col.enabled = true;
                    }
                }
                resetCols.Clear();
            }

            // The background loop is restarted only if it is not already looping, so no second
            // loop is added.
            if (!AudioManager.CheckForLoop(backgroundSound))
            {
                AudioManager.PlayLoop(backgroundSound);
            }

            if (NCD.isPlaying)
            {
                NCD.Reset();
            }

            ended = false;

            inputBlocker.enabled = false;

            if (levelChecker != null && !levelChecker.GetComponent<Winning>().GetType().ToString().Contains("SandBox") && !tutorial)
                helpButton.enabled = true;

            if (!tutorial)
                bin.enabled = true;
            fastForward.GetComponent<FastForwardButton>().Reset();
            // Springs the container back to its recorded start y at a stronger pull than the 4
            // used while stepping.
            rsc.GetComponent<SpringPanel>().target = new Vector2(rsc.GetComponent<SpringPanel>().target.x, rscStartY);
            rsc.GetComponent<SpringPanel>().enabled = true;
            rsc.GetComponent<SpringPanel>().strength = 10f;
            if (artron != null)
            {
                artron.transform.GetChild(0).gameObject.SetActive(true);
            }

            // Walks every element of the tree. It clears each action's run state, resets its
            // running visuals and turns off any glow, except on start/end visuals.
            rsc.syntaxElement.Visit((SyntaxElement steppable, int x, int y, SyntaxElement.IAttachedObject[] connectTo) =>
            {
                if (steppable != null)
                {
                    steppable.ResetAction();
                    if (steppable.attachedObject != null)
                    {
                        steppable.attachedObject.RunningVisualsReset();
                    }
                    SyntaxVisuals s = (SyntaxVisuals)(steppable.attachedObject);

                    if (s != null && !(s is StartEndVisuals) && s.glow != null)
                    {
                        s.glow.SetActive(false);
                    }
                }
            }, 0, 0);

            // Shows again every top-level element that Play hid on entering a function, including
            // labels and nested if/repeat elements.
            if (insideFunction)
            {
                foreach (SyntaxElement se in ((ScopeBlock)(rsc.syntaxElement)).childElements)
                {
                    SyntaxVisuals stemp = (SyntaxVisuals)(se.attachedObject);
                    stemp.gameObject.SetActive(true);
                    if (se is StartEndCommand)
                    {
                        ((StartEndVisuals)stemp).label.SetActive(true);
                    }
                    if (se is IfCommand)
                    {
                        se.SetIfElementsEnabled(se, true);
                    }
                    if (se is RepeatCommand)
                    {
                        se.SetRepeatElementsEnabled(se, true);
                    }
                }
            }

            insideFunction = false;

            if (target)
            {
                // Null-checked here, but SetUpDalek below looks the player object up if missing.
                // The bullet reset after it relies on that.
                target.GetComponent<Dalek>().ResetDalekAnimations();
            }
            SetUpDalek();
            target.GetComponent<Dalek>().ResetDalekBullet();
            ResetEnemies();
        }
    }

    /// <summary>
    /// Entry point for other components. Like OnPress, it starts the coroutine by name so PlayStop
    /// and Reset can stop it.
    /// </summary>
    public void PlayStart()
    {
        StartCoroutine("Play");
    }

    public void PlayStop()
    {
        StopCoroutine("Play");
    }

    /// <summary>
    /// Play this instance.
    /// </summary>
    public IEnumerator Play()
    {
        // Locks the editor for the run: the tray, help button and bin are off, and the input
        // blocker is on.
        commandTray.SetActive(false);
        runningCoroutine = true;
        inputBlocker.enabled = true;
        helpButton.enabled = false;
        bin.enabled = false;

        rsc.gameObject.collider.enabled = false;
        // Only colliders that are currently enabled are recorded and disabled, so Reset does not
        // switch on any that were already off.
        BoxCollider[] cols = rsc.gameObject.GetComponentsInChildren<BoxCollider>();
        resetCols.Clear();
        foreach (BoxCollider col in cols)
        {
            if (col.enabled)
            {
                resetCols.Add(col);
                col.enabled = false;
            }
        }

        if (skipNoCommandDemo.activeSelf)
        {
            skipNoCommandDemo.SetActive(false);
        }

        // Soft clipping during the run. Update restores the other mode after the container has
        // settled.
        rsc.GetComponent<UIPanel>().clipping = UIDrawCall.Clipping.SoftClip;
        Vector3 startPos = timeLine.transform.localPosition;

        TimelinePanel tp = timeLine.GetComponent<TimelinePanel>();
        // If the timeline sits above snap position 1, it is lerped there over about one second,
        // starting from its position at this point. For example, at 0.5 s it is halfway. The final
        // assignment then snaps it exactly, because the loop can stop short of t = 1.
        if (timeLine.transform.localPosition.y > tp.snapPositions[1])
        {
            float elapsedTime = 0.0f;
            while (elapsedTime < 1f)
            {
                timeLine.transform.localPosition = Vector3.Lerp(startPos, new Vector3(timeLine.transform.localPosition.x, tp.snapPositions[1], timeLine.transform.localPosition.z), elapsedTime / 1f);
                elapsedTime += Time.deltaTime;
                yield return null;
            }
        }
        timeLine.GetComponent<TimelinePanel>().snapPoint = 1;
        timeLine.GetComponent<TimelinePanel>().up = true;
        timeLine.transform.localPosition = new Vector3(timeLine.transform.localPosition.x, tp.snapPositions[1], timeLine.transform.localPosition.z);


        // The enemy list may still be empty if Start has not found any yet, so it is looked up
        // here before use.
        if (enemies == null)
        {
            ResetEnemies();
        }

        // The run always begins from the saved start pose, which also clears completeingAction.
        SetUpDalek();
        StartEnemies();

        steppable = rsc.syntaxElement.GetFirstSteppable();

        Dalek d = target.GetComponent<Dalek>();
        while (steppable != null)
        {
            // The next step waits until the player object has finished its current action.
            while (d.completeingAction)
            {
                yield return null;
            }

            s = (SyntaxVisuals)(steppable.attachedObject);

            // Running visuals update only for steps with a parameter other than null or "0".
            if (steppable.Parameter != null && steppable.Parameter != "0" && steppable.attachedObject != null)
            {
                steppable.attachedObject.RunningVisualsUpdate();
            }

            // A function call highlights its block, centres on it and stores that position. After
            // the pause it hides top-level elements from the first one onward, stopping at the
            // first already-inactive one, and centres on the next step.
            if (steppable is FunctionCommand)
            {
                s.GetComponent<SyntaxVisuals>().glow.SetActive(true);
                rsc.GetComponent<SpringPanel>().strength = 4;
                rsc.GetComponent<RootSyntaxContainer>().CentreOn(s.transform.localPosition, true);
                preFunctionTarget = s.transform.localPosition;

                s.GetComponent<SyntaxVisuals>().glow.GetComponent<UI2DSprite>().color = new Color(255 / 255.0f, 255 / 255.0f, 255 / 255.0f, 255 / 255.0f);
                s.GetComponent<SyntaxVisuals>().glow.SetActive(true);
                yield return new WaitForSeconds(pauseSpeed);
                s.GetComponent<SyntaxVisuals>().glow.SetActive(false);

                insideFunction = true;
                rsc.GetComponent<SpringPanel>().strength = 4;
                SyntaxVisuals temps = (SyntaxVisuals)(steppable.GetNextSteppable(target).attachedObject);
                if (temps != null)
                {
                    rsc.GetComponent<RootSyntaxContainer>().CentreOn(temps.gameObject.transform.localPosition, true);
                }
                foreach (SyntaxElement se in ((ScopeBlock)(rsc.syntaxElement)).childElements)
                {
                    SyntaxVisuals stemp = (SyntaxVisuals)(se.attachedObject);
                    if (!stemp.gameObject.activeSelf)
                    {
                        break;
                    }
                    stemp.gameObject.SetActive(false);
                    if (se is StartEndCommand)
                    {
                        ((StartEndVisuals)stemp).label.SetActive(false);
                    }
                    if (se is IfCommand)
                    {
                        se.SetIfElementsEnabled(se, false);
                    }
                    if (se is RepeatCommand)
                    {
                        se.SetRepeatElementsEnabled(se, false);
                    }
                }
            }
            else if (!insideFunction)
            {
                // Outside a function, top-level elements that are hidden are shown again and the
                // view centres on the stored position. The loop stops at the first active element,
                // so when nothing is hidden it ends on the first element.
                foreach (SyntaxElement se in ((ScopeBlock)(rsc.syntaxElement)).childElements)
                {
                    SyntaxVisuals stemp = (SyntaxVisuals)(se.attachedObject);
                    if (stemp.gameObject.activeSelf)
                    {
                        break;
                    }
                    rsc.GetComponent<SpringPanel>().strength = 4;
                    rsc.GetComponent<RootSyntaxContainer>().CentreOn(preFunctionTarget, true);
                    stemp.gameObject.SetActive(true);
                    if (se is StartEndCommand)
                    {
                        ((StartEndVisuals)stemp).label.SetActive(true);
                    }
                    if (se is IfCommand)
                    {
                        se.SetIfElementsEnabled(se, true);
                    }
                    if (se is RepeatCommand)
                    {
                        se.SetRepeatElementsEnabled(se, true);
                    }
                }
            }

            // Level 11 ends the run before executing a shoot action once the bullet count reaches
            // 3.
            if (levelChecker != null && levelChecker.GetComponent<Winning>() is Junction11 && target.GetComponentInChildren<BulletControl>().bulletCount == 3 && steppable is ShootAction)
            {
                break;
            }
            // Executes the step on the player object. The completeingAction wait at the top of the
            // loop handles any ongoing action.
            steppable.CompleteAction(target);
            // Ordinary steps are centred and glow for pauseSpeed seconds. Start/end blocks and
            // function calls only wait.
            if ((s != null) && !(s.GetComponent<SyntaxVisuals>() is StartEndVisuals) && !(steppable is FunctionCommand))
            {
                rsc.GetComponent<SpringPanel>().strength = 4;
                rsc.GetComponent<RootSyntaxContainer>().CentreOn(s.transform.localPosition, true);
                s.GetComponent<SyntaxVisuals>().glow.GetComponent<UI2DSprite>().color = new Color(255 / 255.0f, 255 / 255.0f, 255 / 255.0f, 255 / 255.0f);
                s.GetComponent<SyntaxVisuals>().glow.SetActive(true);
                yield return new WaitForSeconds(pauseSpeed);
                s.GetComponent<SyntaxVisuals>().glow.SetActive(false);
            }
            else
            {
                yield return new WaitForSeconds(pauseSpeed);
            }
            // GetNextSteppable receives the player object, so branching steps can choose their
            // successor from its state.
            steppable = steppable.GetNextSteppable(target);

            // Early stop: Junction7 once the bullet count reaches 5, or Junction10 or Junction11
            // once their winning condition holds. The && binds tighter than ||, so levelChecker !=
            // null guards both cases.
            if (levelChecker != null && (target.GetComponentInChildren<BulletControl>().bulletCount == 5 && levelChecker.GetComponent<Winning>() is Junction7 || (levelChecker.GetComponent<Winning>() is Junction11 || levelChecker.GetComponent<Winning>() is Junction10) && levelChecker.GetComponent<Winning>().CheckWinningCondition()))
            {
                break;
            }
        }
        // Marks the run as finished, so the final Reset below does the full restore even at a
        // non-normal time scale.
        ended = true;

        yield return new WaitForSeconds(1f);

        // The result is not checked until player voice-over and any audio cross-fade have
        // finished.
        while (AudioManager.IsChannelPlaying(AudioManager.Channel.PlayerVO) ||
                AudioManager.IsCrossFadePlaying())
        {
            yield return null;
        }

        if (levelChecker != null)
        {
            // Counted before the win check, then passed to the winning screen.
            int numOfCommands = GetNumberOfCommands();
            bool won = levelChecker.GetComponent<Winning>().CheckLevelWon(winningPopUp);

            if (won)
            {
                yield return new WaitForSeconds(1.5f);
                winningPopUp.SetActive(true);

                Messenger.Broadcast("SHOW_WINNING_SCREEN", MessengerMode.DONT_REQUIRE_LISTENER);
                AudioManager.PlayLoop(backgroundSound);

                target.GetComponent<Dalek>().ResetDalekColor();
                junctionInformation.GetComponent<JunctionInformation>().SetUpWinningScreen(numOfCommands);

                yield return new WaitForSeconds(1);
            }
        }

        // Every run that reaches its end finishes here, whether or not it won.
        Reset();
    }

    /// <summary>
    /// Looks up enemies lazily, starts the spawner if a SpawnController exists, and activates each
    /// enemy that is active, passing this object to it.
    /// </summary>
    public void StartEnemies()
    {
        if (enemies == null)
        {
            enemies = GameObject.FindGameObjectsWithTag("Enemy");
        }

        GameObject sc = GameObject.Find("SpawnController");
        if (sc != null)
            sc.GetComponent<SontaranSpawnController>().StartSpawner(this.gameObject);

        foreach (GameObject go in enemies)
        {
            if (go.activeSelf)
            {
                go.GetComponent<Enemy3D>().ActivateActions(this.gameObject);
            }
        }
    }

    /// <summary>
    /// With a spawner present, only the spawner is reset. Otherwise every found enemy, active or
    /// not, stops its actions.
    /// </summary>
    public void ResetEnemies()
    {
        if (enemies == null)
        {
            enemies = GameObject.FindGameObjectsWithTag("Enemy");
        }

        GameObject sc = GameObject.Find("SpawnController");
        if (sc != null)
            sc.GetComponent<SontaranSpawnController>().Reset();
        else
        {
            foreach (GameObject go in enemies)
            {
                go.GetComponent<Enemy3D>().StopActions();
            }
        }
    }

    /// <summary>
    /// Each top-level element adds one to a total that starts at -2, and repeat and if blocks add
    /// their nested elements. For example, top-level A, Repeat{B, C}, D gives -2 + 1 + 1 + 2 + 1 =
    /// 3.
    /// </summary>
    private int GetNumberOfCommands()
    {
        count = -2;
        foreach (SyntaxElement se in ((ScopeBlock)(rsc.syntaxElement)).childElements)
        {
            count++;
            if (se is RepeatCommand)
            {
                GetNumberOfCommandsInRepeat((RepeatCommand)se);
            }

            if (se is IfCommand)
            {
                GetNumberOfCommandsInIf((IfCommand)se);
            }
        }

        return count;
    }

    /// <summary>
    /// Counts every element in both branches and recurses into nested if and repeat blocks.
    /// Counting before or after the recursion gives the same total.
    /// </summary>
    private void GetNumberOfCommandsInIf(IfCommand r)
    {
        foreach (SyntaxElement sec in r.yesBranch.childElements)
        {
            count++;

            if (sec is IfCommand)
            {
                GetNumberOfCommandsInIf((IfCommand)sec);
            }

            if (sec is RepeatCommand)
            {
                GetNumberOfCommandsInRepeat((RepeatCommand)sec);
            }
        }

        foreach (SyntaxElement sec in r.noBranch.childElements)
        {
            if (sec is IfCommand)
            {
                GetNumberOfCommandsInIf((IfCommand)sec);
            }

            if (sec is RepeatCommand)
            {
                GetNumberOfCommandsInRepeat((RepeatCommand)sec);
            }
            count++;
        }
    }

    /// <summary>
    /// Counts each child, but recurses only into if blocks. Elements inside a nested repeat are
    /// therefore not added.
    /// </summary>
    private void GetNumberOfCommandsInRepeat(RepeatCommand i)
    {
        foreach (SyntaxElement sec in i.childElements)
        {
            count++;

            if (sec is IfCommand)
            {
                GetNumberOfCommandsInIf((IfCommand)sec);
            }
        }
    }

    public void SetUpDalek()
    {
        // The first call finds the player object, registers this button on it and saves its start
        // pose.
        if (target == null)
        {
            target = GameObject.FindGameObjectWithTag("Player");
            target.GetComponent<Dalek>().pb = this;
            targetStarPos = target.transform.position;
            targetStarRot = target.transform.localRotation;
        }
        // Every call makes it kinematic, enables its collider, restores the saved pose and clears
        // completeingAction, so Play's wait loop cannot stall on a previous action.
        target.rigidbody.isKinematic = true;
        target.GetComponentInChildren<BoxCollider>().enabled = true;
        target.transform.position = targetStarPos;
        target.transform.localRotation = targetStarRot;
        target.GetComponent<Dalek>().completeingAction = false;
    }
}
