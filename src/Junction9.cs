/*
 * Loads this level's reference answer from a stored function and handles the tutorial hand's
 * message panel. Hands shows secondMessage in the given chat panel and remembers it;
 * DeactivateHands fades that panel and the hand, then Hold hides the hand after one second.
 */
using UnityEngine;
using System.Collections;

public class Junction9 : ReachCertainPoint
{
    [SerializeField]
    private LoadFunction lf;
    GameObject dc;
    public string secondMessage;

    public override void WinningSolution(SyntaxElement syntaxElement)
    {
        // Reassigning the parameter only changes the local copy of the reference.
        syntaxElement = lf.LoadInFunctionNoVisuals("PuzzleJunctionAnswers/Junction9_FullAnswer", syntaxElement);
    }

    public void Hands(GameObject doctorChat)
    {
        dc = doctorChat;
        doctorChat.GetComponentInChildren<UILabel>().text = secondMessage;
    }

    /// <summary>
    /// Before Hands has run there is no chat panel to fade yet; the hand fades all the same.
    /// </summary>
    public void DeactivateHands(GameObject hand)
    {
        if (dc != null) dc.GetComponent<TweenAlpha>().PlayReverse();
        hand.GetComponent<TweenAlpha>().from = 1;
        hand.GetComponent<TweenAlpha>().to = 0;
        hand.GetComponent<TweenAlpha>().enabled = true;
        StartCoroutine(Hold(hand));
    }

    IEnumerator Hold(GameObject h)
    {
        yield return new WaitForSeconds(1.0f);
        h.SetActive(false);
    }
}
