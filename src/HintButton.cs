/*
 * Shows hints one by one when the hint button is released. At Start, a scene HintList, if present,
 * replaces the inspector list. Each accepted release hides the back button, shows the next hint in
 * the tardis bubble and starts the demo. HintTimer keeps the button disabled until showHint turns
 * false, then restores the UI. Update places the solve popup on the side away from the timeline
 * panel, using the same rule as the function popups.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HintButton : MonoBehaviour
{
    [SerializeField]
    Sprite defaultSprite;
    [SerializeField]
    GameObject tardis;
    [SerializeField]
    List<string> hints = new List<string>();
    [SerializeField]
    GameObject solvePopUp;
    [SerializeField]
    GameObject skipDalekdemoButton;
    [SerializeField]
    GameObject returnToPlatformerButton;
    [SerializeField]
    PlayButton playButton;
    [SerializeField]
    GameObject backButton;
    [SerializeField]
    GameObject tweenAlphaObject;

    [SerializeField]
    TimelinePanel timeLine;

    public bool showHint = false;
    public bool resetBackButton = false;
    public bool secondRound = false;
    [SerializeField]
    public AudioClip tardisSound;
    public AudioClip click;

    /// <summary>
    /// Index of the next hint to show. It stops at the last entry, so with three hints the presses
    /// show 0, 1, 2, 2, and so on.
    /// </summary>
    int hintNum;
    bool panelWasInverted = false;

    void Start()
    {
        GameObject hintList = GameObject.Find("HintList");
        if (hintList != null)
        {
            hints.Clear();
            foreach (string s in hintList.GetComponent<HintList>().hints)
            {
                hints.Add(s);
            }
        }
        // After one second, anchors are set to update only on enable.
        StartCoroutine("TurnOffAnchors");
    }

    IEnumerator TurnOffAnchors()
    {
        yield return new WaitForSeconds(1);
        GetComponent<UIWidget>().updateAnchors = UIRect.AnchorUpdate.OnEnable;
    }

    void OnPress(bool isPressed)
    {
        // Acts only on release, and only while the widget's alpha is above 0.8, so a faded button
        // ignores presses.
        if (GetComponent<UIWidget>().alpha > 0.8f && !isPressed)
        {
            if (backButton.activeSelf)
            {
                // Remembers that the back button was hidden, so HintTimer can restore its alpha.
                resetBackButton = true;
                backButton.transform.FindChild("ReturnToMainMenuPopUp").gameObject.SetActive(false);
                backButton.GetComponent<UIWidget>().alpha = 0;
            }
            GameObject obj = GameObject.Find("HandPointing");
            if (obj != null)
            {
                if (obj.GetComponent<HandPointingJunction2>())
                {
                    obj.GetComponent<HandPointingJunction2>().showHands = false;
                    obj.GetComponent<HandPointingJunction2>().deactivateChat = false;
                }
                if (obj.GetComponent<HandPointingJunction3>())
                {
                    obj.GetComponent<HandPointingJunction3>().showHands = false;
                    obj.GetComponent<HandPointingJunction3>().deactivateChat = false;
                }
            }
            // If the scene's Winning type name contains "9", any TutorialHand clone is destroyed.
            if (FindObjectOfType(typeof(Winning)).GetType().ToString().Contains("9"))
            {
                GameObject go = GameObject.Find("TutorialHand(Clone)");
                if (go)
                {
                    Destroy(go);
                }
            }

            if(skipDalekdemoButton.activeSelf)
            {
                skipDalekdemoButton.SetActive(false);
                playButton.Reset();
            }

            AudioManager.PlayOneShot(click);
            AudioManager.PlayOneShot(tardisSound);
            // Only the first press activates the tardis, enables its tween and logs the help event
            // with the level name.
            if(hintNum == 0)
            {
                tardis.SetActive(true);
                tardis.GetComponent<TweenAlpha>().enabled = true;
                string levelName = GameObject.Find("Winning").GetComponent<Winning>().GetType().Name;
                StatLogger.LogEvent("game_click", "help", "game_level_name", levelName);
            }
            skipDalekdemoButton.SetActive(true);
            skipDalekdemoButton.GetComponent<NoCommandDemo>().StartDemo();

            tardis.GetComponent<TweenAlpha>().PlayForward();
            showHint = true;
            StartCoroutine("HintTimer");
            // Throws if hints is empty.
            tardis.GetComponentInChildren<UILabel>().text = hints[hintNum];
            // The solve popup appears from the second press onward.
            if (hintNum >= 1)
            {
                solvePopUp.SetActive(true);
            }
            if (hintNum < hints.Count - 1)
            {
                hintNum++;
            }
            // In the second round, the return-to-platformer button fades out and gets its original
            // sprite back.
            if(secondRound)
            {
                returnToPlatformerButton.GetComponent<TweenAlpha>().PlayReverse();
                returnToPlatformerButton.transform.GetChild(0).gameObject.SetActive(false);
                returnToPlatformerButton.GetComponent<UI2DSprite>().sprite2D = returnToPlatformerButton.GetComponent<ReturnToPlatform>().originalSprite;
                returnToPlatformerButton.GetComponent<UIButton>().enabled = true;
            }
        }
    }

    /// <summary>
    /// Disables the collider and polls each frame while showHint is true. Then it fades the tardis,
    /// re-enables the collider and restores the sprite. After two scaled seconds it shows the
    /// return button, unless the back button is being restored, and restores the back button if it
    /// was hidden.
    /// </summary>
    IEnumerator HintTimer()
    {
        gameObject.GetComponent<BoxCollider>().enabled = false;
        while (showHint)
        {
            yield return null;
        }
        tardis.GetComponent<TweenAlpha>().PlayReverse();
        gameObject.GetComponent<BoxCollider>().enabled = true;
        gameObject.GetComponent<UI2DSprite>().sprite2D = defaultSprite;
        yield return new WaitForSeconds(2);
        if(secondRound && !resetBackButton)
        {
            returnToPlatformerButton.GetComponent<TweenAlpha>().PlayForward();
            returnToPlatformerButton.GetComponent<UIWidget>().alpha = 1;
        }
        if (resetBackButton)
        {
            backButton.GetComponent<UIWidget>().alpha = 1;
        }
    }

    void Update()
    {
        if (solvePopUp != null && solvePopUp.activeSelf)
        {
            Transform tempPointer = solvePopUp.transform.FindChild("Pointer");
            TimelinePanel tp = timeLine.GetComponent<TimelinePanel>();
            // Same midpoint test as the function popups. Crossing it flips the popup between above
            // and below the button.
            bool panelIsInverted = timeLine.transform.localPosition.y >= 0.5f*(tp.snapPositions[3] + tp.snapPositions[2]);

            if (panelWasInverted != panelIsInverted)
            {
                if (panelIsInverted)
                {
                    solvePopUp.transform.localPosition =  new Vector2(solvePopUp.transform.localPosition.x, -(solvePopUp.GetComponent<UI2DSprite>().height / 2 + tempPointer.GetComponent<UI2DSprite>().height + transform.GetComponentInParent<UIWidget>().height / 2));
                    tempPointer.localPosition = new Vector2(tempPointer.localPosition.x, Mathf.Abs(tempPointer.localPosition.y));
                    tempPointer.localScale = new Vector2(tempPointer.localScale.x, -1);


                }
                else
                {
                    solvePopUp.transform.localPosition = new Vector2(solvePopUp.transform.localPosition.x, solvePopUp.GetComponent<UI2DSprite>().height / 2 + tempPointer.GetComponent<UI2DSprite>().height + transform.GetComponentInParent<UIWidget>().height / 2);
                    tempPointer.localPosition = new Vector2(tempPointer.transform.localPosition.x, -Mathf.Abs(tempPointer.localPosition.y));
                    tempPointer.localScale = new Vector2(tempPointer.localScale.x, 1);
                }

                panelWasInverted = panelIsInverted;
            }


        }
    }
}
