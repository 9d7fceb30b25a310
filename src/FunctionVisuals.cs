/*
 * Handles a function block in the code editor. Clicking the block under RootScope, or dropping it,
 * takes the function name as the object name before "(" and makes the matching scene object the
 * current function command. It opens one of two pop-ups, chosen by whether PlayerPrefs holds a key
 * with that name, and dims and disables the play button. On drag end, StartUp deletes a block
 * dropped on the trash can or the 3D scene space. Otherwise it registers a new FunctionCommand, or
 * re-registers a moved block under its new container. An exception there destroys the block and
 * contracts the syntax.
 */
using UnityEngine;


// This script is attached to each function or method for command sprites in the scene
public class FunctionVisuals : SyntaxVisuals {
    public Sprite hasContentSprite;
    [SerializeField]
    private GameObject hasContentPopUp;
    [SerializeField]
    private GameObject emptyPopUp;

    public override void RunningVisualsUpdate()
    {
    }
    public override void RunningVisualsReset()
    {
    }


    // When this block is clicked we will open a Preview window for the method
    void OnClick()
    {
        if (transform.parent.name == "RootScope")
        {
            string s = gameObject.name;
            // "Jump(Clone)" splits into "Jump" and "Clone)"; index 0 is the function name.
            string[] stringarray = s.Split('(');
            syntaxElement.NameOfObject = stringarray[0];
            // The lookup runs only when the name differs. If Find returns null, the previous
            // function command stays current.
            if (FunctionBehaviourButtons.functionCommand.name != stringarray[0])
            {
                GameObject temp = GameObject.Find(stringarray[0]);
                if (temp != null)
                    FunctionBehaviourButtons.functionCommand = temp;
            }
        
            // An existing PlayerPrefs key under the function name selects the has-content pop-up.
            // Both branches leave the play button half transparent and unclickable.
            if (!PlayerPrefs.HasKey(stringarray[0]))
            {
                emptyPopUp.SetActive(true);
                //Disable the Run button if there is not anything to execute
                playButton.GetComponent<UIWidget>().alpha = .5f;
                playButton.collider.enabled = false;
                playButton.GetComponent<UIButton>().enabled = false;
            }
            else
            {
                hasContentPopUp.SetActive(true);
                playButton.GetComponent<UIWidget>().alpha = .5f;
                playButton.collider.enabled = false;
                playButton.GetComponent<UIButton>().enabled = false;
            }
        }
    }

    public override void StartUp(string dropDown)
    {

        // Insertion lines are hidden in every container before the drop is handled.
        SyntaxContainer[] containers = FindObjectsOfType<SyntaxContainer>();
        
        foreach (SyntaxContainer container in containers)
        {
            container.HideLines();
        }

        //Delete if it's dropped on the trash can
        if (GetComponentInParent<TrashCanButton>() != null || transform.parent.name == "3DSceneSpace")
        {
            if (parentContainer != null)
                parentContainer.rootContainer.RepositionAll();

            if (tcb != null)
                tcb.Delete(gameObject);

            return;
        }

        if (GetComponentInChildren<EnableDropDownMenu>() != null)
        {
            EnableDropDownMenu[] dropDownMenus = GetComponentsInChildren<EnableDropDownMenu>();
            foreach (EnableDropDownMenu menu in dropDownMenus)
            {
                menu.enable();
            }
        }



            // A block with no SyntaxContainer of its own takes its parent's container. A null
            // result means the drop landed outside any container.
            if (gameObject.GetComponent<SyntaxContainer>() == null)
                parentContainer = transform.parent.GetComponent<SyntaxContainer>();

            // Destroy takes effect later in the frame. Both branches below require a container, so
            // neither runs after it.
            if (parentContainer == null)
            {
                Destroy(gameObject);
                SyntaxVisuals.ContractSyntax(true);
            }

            if (parentContainer != null && gameObject.GetComponent<SyntaxContainer>() == null)
            {
                // A newly placed block gets a fresh FunctionCommand tied to the play button, named
                // like the click path.
                syntaxElement = new FunctionCommand(playButton);
                string s = gameObject.name;
                string[] stringarray = s.Split('(');
                syntaxElement.NameOfObject = stringarray[0];
                GameObject temp = GameObject.Find(stringarray[0]);
                if (temp != null)
                    FunctionBehaviourButtons.functionCommand = temp;


                if (!PlayerPrefs.HasKey(stringarray[0]))
                {
                    emptyPopUp.SetActive(true);
                }
                else
                {
                    hasContentPopUp.SetActive(true);                        
                }
                playButton.GetComponent<UIWidget>().alpha = .5f;
                playButton.collider.enabled = false;
                playButton.GetComponent<UIButton>().enabled = false;

                AddToSceneList(syntaxElement, parentContainer, gameObject);

                SetUpContainer();

                ((BoxCollider)collider).size = new Vector3(((BoxCollider)collider).size.x, ((BoxCollider)collider).size.y, 100f);
                GetComponent<UIWidget>().autoResizeBoxCollider = false;

                // The whole root layout is repositioned before this block's own DoRepositioning.
                parentContainer.rootContainer.RepositionAll();

                DoRepositioning();
            }
            else if (parentContainer != null)
            {
                // For a moved block the parent is read again. A parent named MovingElements falls
                // back to the root container.
                parentContainer = transform.parent.GetComponent<SyntaxContainer>();
                if (parentContainer == null && transform.parent.name == "MovingElements")
                {
                    parentContainer = rootContainer.GetComponent<RootSyntaxContainer>();
                }

                if (parentContainer == null)
                {
                    if (tcb != null)
                    {
                        tcb.Delete(gameObject);
                    }
                    SyntaxVisuals.ContractSyntax(true);
                }
                else
                {
                    AddToSceneList(syntaxElement, parentContainer, gameObject);
                    SetUpContainer();
                    // The block is reparented to the root container's transform, and
                    // MarkParentAsChanged lets NGUI refresh the widget's panel.
                    transform.parent = parentContainer.rootContainer.transform;
                    NGUITools.MarkParentAsChanged(gameObject);
                    DoRepositioning();
                }
            }
  

    }


    public override void OnDragEnd()
    {

        base.OnDragEnd();
        // Any exception from StartUp removes the half-placed block instead of leaving it in the
        // scene.
        try
        {
            StartUp("");
        }
        catch (System.Exception ex)
        {
            Debug.LogError("Error in OnDragEnd->StartUp" + ex.ToString());
            Destroy(gameObject);
            SyntaxVisuals.ContractSyntax(true);
        }

    }
}
