/*
 * Runs a scripted hint sequence. ShowHands hides the chat box and takes the message and hand lists
 * from the NewCommandsGlow on "PulseCommand". StartHandAnimations then starts AnimateHands, which
 * steps through three messages: it waits for CommandButtonAnimations.motion, then for a hover on
 * "wait", then bounces a hand until the Wait drop-downs change. Turning showHands off makes Update
 * hide the hands and stop the coroutine, so ShowHands has to run first or the message list is
 * still empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HandPointingJunction3 : MonoBehaviour
{
    [SerializeField] GameObject doctorChat;

    NewCommandsGlow NCG;

    List<string> messages = new List<string>();
    List<GameObject> handList = new List<GameObject>();

    /// <summary>
    /// Position in messages; AnimateHands reads entries 0, 1 and 2 in turn, so a non-empty list
    /// needs at least three messages.
    /// </summary>
    int index = 0;
    public bool showHands = true;
    bool running = false;
    public bool pointAtWait = false;

    GameObject hand;
    GameObject backbutton;

    public bool deactivateChat = true;

    /// <summary>
    /// Ends of the hand's bounce over the Wait drop-downs, in the local space of the placed Wait
    /// command.
    /// </summary>
    Vector3 startPos = new Vector3(25, 300, 0);
    Vector3 endPos = new Vector3(25, 570, 0);

    float timeTillActiveButton = 0;
    bool increaseTime = false;

    public void ShowHands()
    {
        doctorChat = GameObject.Find("Tardis");
        // Cleared here so the first wait in AnimateHands holds until motion is set true again.
        CommandButtonAnimations.motion = false;
        doctorChat.SetActive(false);

        NCG = GameObject.Find("PulseCommand").GetComponent<NewCommandsGlow>();

        messages = NCG.doctorChatMessages;
        handList = NCG.hands;
    }

    public void StartHandAnimations()
    {
        backbutton = GameObject.Find("BackToMenu");
        StartCoroutine("AnimateHands");
        running = true;
    }

    void Update()
    {
        // hide the hands when showHands is false
        if (!showHands && running == true)
        {
            foreach (GameObject h in handList)
            {
                h.SetActive(false);
            }
                        
            StopCoroutine("AnimateHands");
            
            if (deactivateChat)
            {
                doctorChat.GetComponent<TweenAlpha>().PlayReverse();
            }

            // Starts a count that stops once it passes 1.5 seconds, after which the counter is
            // parked at -1.
            increaseTime = true;

            running = false;
        }

        if (increaseTime)
        {
            timeTillActiveButton += Time.deltaTime;
        }

        if (timeTillActiveButton > 1.5f)
        {
            increaseTime = false;
            timeTillActiveButton = -1;
        }
    }

    IEnumerator AnimateHands()
    {
        // With no messages the whole sequence is skipped and the coroutine ends after one frame.
        if (messages.Count > 0)
        {
            doctorChat.SetActive(true);

            doctorChat.GetComponent<TweenAlpha>().enabled = true;
            doctorChat.GetComponentInChildren<UILabel>().text = messages[index];
            handList[handList.Count - 1].SetActive(true);

            while (!CommandButtonAnimations.motion)
            {
                yield return null;
            }

            //--------------------------------------
            index++;
            doctorChat.GetComponentInChildren<UILabel>().text = messages[index];

            // move on if player has pointed at the wait command
            while (!pointAtWait)
            {
                // Checked every frame; the name match ignores case. A true pointAtWait set from
                // outside skips this wait.
                pointAtWait = UICamera.hoveredObject != null && UICamera.hoveredObject.name.ToLower() == "wait";
                yield return null;
            }

            //---------------------------------------
            // change ui text
            index++;
            doctorChat.GetComponentInChildren<UILabel>().text = messages[index];

            // point at the wait command parameters
            hand = GameObject.Find("Wait(Clone)").transform.FindChild("TutorialHand(Clone)").gameObject;
            UILabel left = hand.transform.parent.FindChild("DropDownLeft").GetComponentInChildren<UILabel>();
            UILabel right = hand.transform.parent.FindChild("DropDownRight").GetComponentInChildren<UILabel>();

            while (pointAtWait)
            {
                // point at the drop downs
                float lerp = Mathf.PingPong(Time.time, 2) / 2;
                hand.transform.localPosition = Vector3.Lerp(startPos, endPos, lerp);

                // reset hand when player changes the wait parameters
                if (left.text != "0" || right.text != "1")
                {
                    pointAtWait = false;
                    hand.SetActive(false);

                    doctorChat.GetComponent<TweenAlpha>().PlayReverse();
                }

                yield return null;
            }
        }

        yield return null;
    }
}
