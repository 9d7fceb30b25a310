/*
 * Handles the buttons of the function-command editor, with each instance's behaviour chosen by ft.
 * Edit points the shared functionCommand at the function whose label matches, reloads that
 * function's saved steps into the root syntax container, shows the save UI and greys out the My
 * Command button. SAVE stores the container under currentFunction's name, clears it and appends a
 * clone of functionCommand after the start point. CANCEL_SAVE clears the container and restores
 * the button. Update keeps the info and save popups on the side of the button away from the
 * timeline panel.
 */
using UnityEngine;

public class FunctionBehaviourButtons : MonoBehaviour
{
    public enum FunctionType
    {
        START_EDITING_FROM_NEW,
        CANCEL_NEW_FUNCTION,
        CANCEL_SAVE,
        SAVE,
        INFORMATION_POPUP_CLOSE,
        OPEN_SAVE_POPUP,
        EDIT,
        USE,
        TURNOFF
    }

    /// <summary>
    /// Selects which OnClick branch this button runs.
    /// </summary>
    public FunctionType ft;
    [SerializeField]
    RootSyntaxContainer rsc;
    [SerializeField]
    GameObject hintButton;
    [SerializeField]
    GameObject saveButton;
    [SerializeField]
    GameObject saveButtonInformationPopUp;
    [SerializeField]
    GameObject savePopUp;
    [SerializeField]
    UI2DSprite myCommandButton;
    [SerializeField]
    GameObject savePallette;
    [SerializeField]
    GameObject[] functions;
    [SerializeField]
    GameObject timeLine;
    [SerializeField]
    PlayButton pb;

    /// <summary>
    /// Static, so shared by every button instance. USE, TURNOFF and Edit set it, and SAVE and
    /// CANCEL_SAVE clear it. SAVE reads its NameOfObject, so one of the setters must run before a
    /// save.
    /// </summary>
    public static SyntaxElement currentFunction;
    /// <summary>
    /// Template cloned into the root container on SAVE. Edit reads its name first, so it must
    /// already be set, and may retarget it to an entry of functions.
    /// </summary>
    public static GameObject functionCommand;

    /// <summary>
    /// Edit appends the function's label and a "?" to this text. A label "2" gives "…to My Command
    /// 2?".
    /// </summary>
    public string originalText = "Are you sure you want to save this sequence to My Command ";
    /// <summary>
    /// Records which side the popups were last placed on, so Update moves them only when the
    /// timeline crosses its threshold. The info popup and the save popup share this one flag.
    /// </summary>
    bool panelWasInverted = false;

    void OnEnable()
    {
        // Turns the collider back on every time the object is activated.
        collider.enabled = true;
    }

    void OnClick()
    {
        switch (ft)
        {
            case FunctionType.START_EDITING_FROM_NEW:
                // Clears the container before Edit loads a function, so loaded steps are not mixed
                // with what was already there.
                Delete();
                Edit();
                break;
            case FunctionType.CANCEL_NEW_FUNCTION:
                // The function object sits three levels above this button. It goes back under
                // 3DSceneSpace, is restarted with an empty string, and the play button is made
                // usable again.
                GameObject go = transform.parent.parent.parent.gameObject;
                go.transform.parent = GameObject.Find("3DSceneSpace").transform;
                go.GetComponent<FunctionVisuals>().StartUp(string.Empty);
                pb.GetComponent<UIWidget>().alpha = 1;
                pb.collider.enabled = true;
                pb.GetComponent<UIButton>().enabled = true;
                break;
            case FunctionType.CANCEL_SAVE:
                // Hides this popup and swaps the save button back for the hint button. It then
                // empties the container and undoes the greying Edit applied to the My Command
                // button.
                transform.parent.gameObject.SetActive(false);
                saveButton.SetActive(false);
                hintButton.SetActive(true);
                currentFunction = null;
                Delete();

                myCommandButton.GetComponent<CommandButtonAnimations>().enabled = true;
                myCommandButton.gameObject.GetComponent<UIButton>().enabled = true;
                myCommandButton.gameObject.collider.enabled = true;
                myCommandButton.alpha = 1;
                break;
            case FunctionType.SAVE:
                // Saving has to happen before Delete below, because Delete empties the container
                // being saved. The play button is dimmed because the container is left empty.
                transform.parent.parent.parent.GetComponentInParent<SaveFunction>().SaveCommandsToPlayerPref(currentFunction.NameOfObject);
                functionCommand.GetComponent<UI2DSprite>().sprite2D = functionCommand.GetComponent<FunctionVisuals>().hasContentSprite;
                savePopUp.SetActive(false);
                saveButton.SetActive(false);
                hintButton.SetActive(true);
                currentFunction = null;
                pb.GetComponent<UIWidget>().alpha = 0.5f;
                pb.collider.enabled = false;
                pb.GetComponent<UIButton>().enabled = false;
                Delete();


                // Places one copy of the function as a single step. cloneOnDrag is off, so
                // dragging this copy moves it instead of spawning more copies. Its tooltip child
                // is removed.
                GameObject tmp = Instantiate(functionCommand, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
                tmp.transform.parent = rsc.gameObject.transform;
                tmp.transform.localScale = new Vector3(1, 1, 1);
                tmp.GetComponent<UIDragDropItem>().cloneOnDrag = false;

                Destroy(tmp.transform.FindChild("ToolTip").gameObject);

                // Runs the drop handling as if the copy had just been dragged in.
                tmp.GetComponent<FunctionVisuals>().OnDragEnd();

                GameObject start = GameObject.Find("StartPoint");
                // Links the copy after the StartPoint element. RepositionAll then lays out the
                // container.
                start.GetComponent<SyntaxVisuals>().syntaxElement.append(tmp.GetComponent<SyntaxVisuals>().syntaxElement);
                rsc.RepositionAll();

                myCommandButton.GetComponent<CommandButtonAnimations>().enabled = true;
                myCommandButton.gameObject.GetComponent<UIButton>().enabled = true;
                myCommandButton.gameObject.collider.enabled = true;
                myCommandButton.alpha = 1;
                break;
            case FunctionType.INFORMATION_POPUP_CLOSE:
                saveButtonInformationPopUp.SetActive(false);
                break;
            case FunctionType.OPEN_SAVE_POPUP:
                savePopUp.SetActive(true);
                saveButtonInformationPopUp.SetActive(false);
                break;
            case FunctionType.EDIT:
                Delete();
                Edit();
                break;
            case FunctionType.USE:
                // Loads the function's saved content into its own syntax element, which is cast to
                // ScopeBlock. The cast throws if the element is of another type.
                transform.parent.gameObject.SetActive(false);
                SyntaxElement s = transform.parent.parent.parent.GetComponent<FunctionVisuals>().syntaxElement;
                currentFunction = s;
                transform.parent.parent.GetComponentInParent<LoadFunction>().LoadInFunctionFromPref(s.NameOfObject, (ScopeBlock)s);
                pb.GetComponent<UIWidget>().alpha = 1;
                pb.collider.enabled = true;
                pb.GetComponent<UIButton>().enabled = true;
                break;
            case FunctionType.TURNOFF:
                // Branches on the object's name. HasContentPopUp, two levels below the function,
                // loads the function the same way USE does. EmptyFunctionPopUp returns the
                // function to the 3D scene, like CANCEL_NEW_FUNCTION. Any other name does nothing.
                if (gameObject.name == "HasContentPopUp")
                {
                    gameObject.SetActive(false);
                    SyntaxElement s1 = transform.parent.parent.GetComponent<FunctionVisuals>().syntaxElement;
                    currentFunction = s1;
                    transform.parent.parent.GetComponentInParent<LoadFunction>().LoadInFunctionFromPref(s1.NameOfObject, (ScopeBlock)s1);
                    pb.GetComponent<UIWidget>().alpha = 1;
                    pb.collider.enabled = true;
                    pb.GetComponent<UIButton>().enabled = true;
                }
                else if (gameObject.name == "EmptyFunctionPopUp")
                {
                    pb.GetComponent<UIWidget>().alpha = 1;
                    pb.collider.enabled = true;
                    pb.GetComponent<UIButton>().enabled = true;
                    GameObject g = transform.parent.parent.gameObject;
                    g.transform.parent = GameObject.Find("3DSceneSpace").transform;
                    g.GetComponent<FunctionVisuals>().StartUp(string.Empty);
                }
                break;
        }
    }

    /// <summary>
    /// Shared by EDIT and START_EDITING_FROM_NEW, after Delete. It enables play, hides the popup,
    /// and reads the function's Label text to use as its number.
    /// </summary>
    private void Edit()
    {
        pb.GetComponent<UIWidget>().alpha = 1;
        pb.collider.enabled = true;
        pb.GetComponent<UIButton>().enabled = true;
        transform.parent.gameObject.SetActive(false);
        SyntaxElement s = transform.parent.parent.parent.GetComponent<FunctionVisuals>().syntaxElement;
        currentFunction = s;
        string numberOfSavedFunction = transform.parent.parent.parent.FindChild("Label").GetComponent<UILabel>().text;

        // When functionCommand points at a different function, it is switched to this one before
        // the editing UI below opens.
        if (!functionCommand.name.Contains(numberOfSavedFunction))
        {
            // The first entry of functions whose name contains the label text wins. If none
            // matches, functionCommand is left unchanged.
            foreach (GameObject g in functions)
            {
                if (g.name.Contains(numberOfSavedFunction))
                {
                    functionCommand = g;
                    break;
                }
            }
        }

        // The label text is shown on the save button and in the save confirmation question.
        saveButton.transform.FindChild("SaveNumber").GetComponent<UILabel>().text = numberOfSavedFunction;

        savePopUp.transform.FindChild("Label").GetComponent<UILabel>().text = originalText + numberOfSavedFunction + "?";

        // Unlike USE, this load passes only the name.
        transform.parent.parent.GetComponentInParent<LoadFunction>().LoadInFunctionFromPref(s.NameOfObject);

        saveButtonInformationPopUp.SetActive(true);
        saveButton.SetActive(true);
        hintButton.SetActive(false);

        // Locks the My Command button while editing. It is reset, its tray is hidden, its
        // animation, button and collider are turned off, and its alpha is set to 0.5. SAVE and
        // CANCEL_SAVE turn these back on.
        myCommandButton.GetComponent<CommandButtonAnimations>().Reset();
        myCommandButton.GetComponent<CommandButtonAnimations>().commandTray.SetActive(false);
        myCommandButton.GetComponent<CommandButtonAnimations>().enabled = false;
        myCommandButton.gameObject.GetComponent<UIButton>().enabled = false;
        myCommandButton.gameObject.collider.enabled = false;
        myCommandButton.alpha = 0.5f;
    }

    /// <summary>
    /// Clears the root element's children, then walks the child objects from last to index 1, so
    /// index 0 is never touched. PanelEnds and LineAnchor are kept, and their StartEndVisuals are
    /// moved back to startPos and rerun Start. Every other child is destroyed.
    /// </summary>
    private void Delete()
    {
        ((ScopeBlock)rsc.syntaxElement).childElements.Clear();

        int count = rsc.transform.childCount;
        for (int i = count - 1; i > 0; i--)
        {
            if (rsc.transform.GetChild(i).name != "PanelEnds" && rsc.transform.GetChild(i).name != "LineAnchor")
            {
                Destroy(rsc.transform.GetChild(i).gameObject);
            }
            else
            {
                StartEndVisuals[] gameObjects = rsc.transform.GetChild(i).GetComponentsInChildren<StartEndVisuals>();
                foreach (StartEndVisuals g in gameObjects)
                {
                    g.gameObject.transform.localPosition = g.startPos;
                    g.Start();
                }
            }
        }
    }

    void Update()
    {
        if (saveButtonInformationPopUp != null && saveButtonInformationPopUp.activeSelf)
        {
            Transform tempPointer = saveButtonInformationPopUp.transform.FindChild("Pointer");
            TimelinePanel tp = timeLine.GetComponent<TimelinePanel>();
            // The threshold is the midpoint of snapPositions[2] and [3], so the array needs at
            // least four entries. With 100 and 300 the midpoint is 200, and a panel y of 200 or
            // more counts as inverted.
            bool panelIsInverted = timeLine.transform.localPosition.y >= 0.5f * (tp.snapPositions[3] + tp.snapPositions[2]);

            if (panelWasInverted != panelIsInverted)
            {
                if (panelIsInverted)
                {
                    // Puts the popup below the button: half the popup height, plus the pointer
                    // height, plus half the parent widget height. With 80, 20 and 60 that is y =
                    // -(40+20+30) = -90. The pointer is moved to positive y and flipped with scale
                    // -1.
                    saveButtonInformationPopUp.transform.localPosition = new Vector2(saveButtonInformationPopUp.transform.localPosition.x, -(saveButtonInformationPopUp.GetComponent<UI2DSprite>().height / 2 + tempPointer.GetComponent<UI2DSprite>().height + transform.GetComponentInParent<UIWidget>().height / 2));
                    tempPointer.localPosition = new Vector2(tempPointer.localPosition.x, Mathf.Abs(tempPointer.localPosition.y));
                    tempPointer.localScale = new Vector2(tempPointer.localScale.x, -1);
                }
                else
                {
                    // The mirror case: the popup goes above at +90 in the same example, and the
                    // pointer goes below it, unflipped.
                    saveButtonInformationPopUp.transform.localPosition = new Vector2(saveButtonInformationPopUp.transform.localPosition.x, saveButtonInformationPopUp.GetComponent<UI2DSprite>().height / 2 + tempPointer.GetComponent<UI2DSprite>().height + transform.GetComponentInParent<UIWidget>().height / 2);
                    tempPointer.localPosition = new Vector2(tempPointer.transform.localPosition.x, -Mathf.Abs(tempPointer.localPosition.y));
                    tempPointer.localScale = new Vector2(tempPointer.localScale.x, 1);
                }

                panelWasInverted = panelIsInverted;
            }
        }

        // Same placement rule as above, applied to the save confirmation popup.
        if (savePopUp != null && savePopUp.activeSelf)
        {
            Transform tempPointer = savePopUp.transform.FindChild("Pointer");
            TimelinePanel tp = timeLine.GetComponent<TimelinePanel>();
            bool panelIsInverted = timeLine.transform.localPosition.y >= 0.5f * (tp.snapPositions[3] + tp.snapPositions[2]);

            if (panelWasInverted != panelIsInverted)
            {
                if (panelIsInverted)
                {
                    savePopUp.transform.localPosition = new Vector2(savePopUp.transform.localPosition.x, -(savePopUp.GetComponent<UI2DSprite>().height / 2 + tempPointer.GetComponent<UI2DSprite>().height + transform.GetComponentInParent<UIWidget>().height / 2));
                    tempPointer.localPosition = new Vector2(tempPointer.localPosition.x, Mathf.Abs(tempPointer.localPosition.y));
                    tempPointer.localScale = new Vector2(tempPointer.localScale.x, -1);
                }
                else
                {
                    savePopUp.transform.localPosition = new Vector2(savePopUp.transform.localPosition.x, savePopUp.GetComponent<UI2DSprite>().height / 2 + tempPointer.GetComponent<UI2DSprite>().height + transform.GetComponentInParent<UIWidget>().height / 2);
                    tempPointer.localPosition = new Vector2(tempPointer.transform.localPosition.x, -Mathf.Abs(tempPointer.localPosition.y));
                    tempPointer.localScale = new Vector2(tempPointer.localScale.x, 1);
                }

                panelWasInverted = panelIsInverted;
            }
        }
    }
}
