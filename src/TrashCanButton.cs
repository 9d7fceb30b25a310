/*
 * Trash can on the timeline. A press toggles the clear-all pop-up, the panel depth and the sprite.
 * Delete destroys the visuals of nested children of IF, repeat and function blocks, unlinks the
 * block from its parent scope, repositions the rest and destroys the object. Update places the
 * pop-up above or below by timeline height.
 */
using UnityEngine;
using System.Collections;

public class TrashCanButton : MonoBehaviour {

    [SerializeField]
    private PlayButton pB;

    [SerializeField]
    private SyntaxContainer rsc;

    [SerializeField]
    private GameObject clearAllPopUp;

    //Acquire reference to timeline and pointer game objects
    [SerializeField]
    private GameObject timeLine;
    /// <summary>
    /// Found in Start as the pop-up's child named Pointer; Update flips it along with the pop-up.
    /// </summary>
    private Transform pointer;

    //make channges to popUp y location when near top of board (Should be the value of the TimeLinePanel height)
    [SerializeField]
    private float popUpY = 203f;

    [SerializeField]
    private float popUpOffSet = 60f;

    /// <summary>
    /// Depth given to the parent panel while the pop-up is open; the inactive depth below restores
    /// it on close.
    /// </summary>
    [SerializeField]
    private int popUpPanelActiveDepth = 5;

    [SerializeField]
    private int popUpPanelInActiveDepth = 1;

    public Sprite pressedSprite;

    /// <summary>
    /// Sprite saved when the pop-up opens and put back when it closes.
    /// </summary>
    public Sprite originalSprite;

    public AudioClip click;

    void Start()
    {
        pointer = clearAllPopUp.transform.FindChild("Pointer");
        StartCoroutine("TurnOffAnchors");
    }

    //waits 1 second then changes the anchoring update, so that the buttons do not jump around because of ios device's differences in resolution. Originally the buttons
    //were in a scroll panel, but deleted scroll panel and changed the update anchoring to remove jumping.

    private System.Collections.IEnumerator TurnOffAnchors()
    {
        yield return new WaitForSeconds(1);
        GetComponent<UIWidget>().updateAnchors = UIRect.AnchorUpdate.OnEnable;
    }

    public void Delete(GameObject g)
    {
        // Uses the first SyntaxContainer on g or its children. Without one, only the repositioning
        // and destruction below happen.
        if (g.transform.GetComponentInChildren<SyntaxContainer>() != null)
        {
            if (g.transform.GetComponentInChildren<SyntaxContainer>().syntaxElement is IfCommand)
            {
                DeleteIf(g.transform.GetComponentInChildren<SyntaxContainer>().syntaxElement);
            }

            if (g.transform.GetComponentInChildren<SyntaxContainer>().syntaxElement is RepeatCommand)
            {
                DeleteRepeat(g.transform.GetComponentInChildren<SyntaxContainer>().syntaxElement);
            }

            if (g.transform.GetComponentInChildren<SyntaxContainer>().syntaxElement is FunctionCommand)
            {
                DeleteFunction(g.transform.GetComponentInChildren<SyntaxContainer>().syntaxElement);
            }

            // Conditions are not removed from the parent scope's child list; every other element
            // is.
            if (!(g.transform.GetComponentInChildren<SyntaxContainer>().syntaxElement is Condition))
            {
                g.transform.GetComponentInChildren<SyntaxContainer>().syntaxElement.parentScope.childElements.Remove(g.GetComponent<SyntaxContainer>().syntaxElement);
            }

        }
        // Repositioning runs before Destroy, and Unity defers Destroy to the end of the frame, so
        // g still exists during RepositionAll.
        rsc.rootContainer.RepositionAll();
        Destroy(g.gameObject);

        rsc.rootContainer.OnDragFinished();
    }

    /// <summary>
    /// Destroys the visuals of the no branch and then the yes branch, recursing first into nested
    /// IF and repeat blocks. The child lists themselves are not changed.
    /// </summary>
    private void DeleteIf(SyntaxElement g)
    {

        foreach (SyntaxElement child in ((IfCommand)g).noBranch.childElements)
        {
            if (child is IfCommand)
            {
                DeleteIf(child);
            }
            if (child is RepeatCommand)
            {
                DeleteRepeat(child);
            }

            // Unlike the repeat and function walks, there is no null check here, so every branch
            // child needs attached visuals.
            var visuals = (SyntaxVisuals) child.attachedObject;
            Destroy(visuals.gameObject);
        }
        foreach (SyntaxElement child in ((IfCommand)g).yesBranch.childElements)
        {
            if (child is IfCommand)
            {
                DeleteIf(child);
            }
            if (child is RepeatCommand)
            {
                DeleteRepeat(child);
            }
            var visuals = (SyntaxVisuals) child.attachedObject;
            Destroy(visuals.gameObject);
        }
    }

    /// <summary>
    /// Destroys each child's visuals, skipping a null one, and recurses only into nested IF blocks.
    /// </summary>
    private void DeleteRepeat(SyntaxElement g)
    {
        foreach (SyntaxElement child in ((RepeatCommand)g).childElements)
        {
            if (child is IfCommand)
            {
                DeleteIf(child);
            }
            var visuals = (SyntaxVisuals) child.attachedObject;
            if (visuals != null)
            {
                Destroy(visuals.gameObject);
            }
        }
    }

    /// <summary>
    /// Destroys each child's visuals, skipping a null one, after recursing into nested IF and
    /// repeat blocks.
    /// </summary>
    private void DeleteFunction(SyntaxElement g)
    {
        foreach (SyntaxElement child in ((FunctionCommand)g).childElements)
        {
            if (child is IfCommand)
            {
                DeleteIf(child);
            }

            if (child is RepeatCommand)
            {
                DeleteRepeat(child);
            }
            var visuals = (SyntaxVisuals) child.attachedObject;
            if (visuals != null)
            {
                Destroy(visuals.gameObject);
            }
        }
    }

    /// <summary>
    /// A press opens the closed pop-up and raises the panel depth so it draws on top; a press on
    /// the open pop-up closes it and restores the depth, sprite and button.
    /// </summary>
    void OnPress(bool isDown)
    {
        if (isDown)
        {
            AudioManager.PlayOneShot(click);
            if (!clearAllPopUp.activeSelf)
            {
                clearAllPopUp.SetActive(true);
                gameObject.transform.parent.GetComponent<UIPanel>().depth = popUpPanelActiveDepth;
                gameObject.GetComponent<UIButton>().enabled = false;
                // The sprite is saved before the swap, so the close branch can restore it.
                originalSprite = gameObject.GetComponent<UI2DSprite>().sprite2D;
                gameObject.GetComponent<UI2DSprite>().sprite2D = pressedSprite;
            }
            else
            {
                clearAllPopUp.SetActive(false);
                gameObject.transform.parent.GetComponent<UIPanel>().depth = popUpPanelInActiveDepth;
                gameObject.GetComponent<UIButton>().enabled = true;
                gameObject.GetComponent<UI2DSprite>().sprite2D = originalSprite;
            } 
        }
    }

    void Update()
    {
        // At or above the fourth snap position, the pop-up moves down and the pointer flips, with
        // scale y -1. Otherwise both are mirrored upward. Example: with pop-up height 200, pointer
        // height 20 and offset 60, the pop-up y is -120 or 120.
        if (timeLine.transform.localPosition.y >= (timeLine.GetComponent<TimelinePanel>().snapPositions[3])) {
            clearAllPopUp.transform.localPosition = new Vector2(clearAllPopUp.transform.localPosition.x, -(clearAllPopUp.GetComponent<UI2DSprite>().height - pointer.GetComponent<UI2DSprite>().height - popUpOffSet));
            pointer.localPosition = new Vector2(pointer.localPosition.x, popUpY);
            pointer.localScale = new Vector2(pointer.localScale.x, -1);
        } else {
            clearAllPopUp.transform.localPosition = new Vector2(clearAllPopUp.transform.localPosition.x, (clearAllPopUp.GetComponent<UI2DSprite>().height - pointer.GetComponent<UI2DSprite>().height - popUpOffSet));
            pointer.localPosition = new Vector2(pointer.localPosition.x, -popUpY);
            pointer.localScale = new Vector2(pointer.localScale.x, 1);
        }
    }

}
