/*
 * Highlights the commands newly unlocked for a level and can show an opening chat message.
 * GlowCommands finds each listed command by name. It turns on the pulse of a command with
 * SyntaxVisuals, or queues a command without it in objects for the alpha pulse that Update runs.
 * It also gives each command a hidden copy of the tutorial hand, which Update slides between
 * startPos and endPos. StopGlow and StopGlowCall take a command out of that pulse when it is
 * clicked or loaded. SetUpVariables must run before GlowCommands for the chat to show, because it
 * finds the Tardis object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NewCommandsGlow : MonoBehaviour {

    /// <summary>
    /// Each entry is matched by its enum name, ignoring case, against the command objects.
    /// </summary>
    [SerializeField]
    List<CommandList.commands> commandsToUnlock;

    /// <summary>
    /// Only the first message is shown, and only when it is not empty.
    /// </summary>
    public List<string> doctorChatMessages;

    /// <summary>
    /// When true, the first hand fades out after the chat message and Update stops moving the
    /// hands.
    /// </summary>
    public bool chatHand;

    GameObject hand;
    GameObject doctorChat;
    float glowSpeed = 1.5f;
    public bool ShowDoctorChatOnStart;
    GameObject backButton;

    //temp sound
    public AudioClip tardisSound;

    //reference to the win script
    [SerializeField]
    Winning win;

    /// <summary>
    /// Commands without SyntaxVisuals whose Glow child Update pulses.
    /// </summary>
    List<GameObject> objects = new List<GameObject>();
    /// <summary>
    /// Hands that Update moves every frame; entries that have been destroyed are skipped.
    /// </summary>
    public List<GameObject> hands = new List<GameObject>();
    public Vector3 startPos = new Vector3(25, 300, 0);
    public Vector3 endPos = new Vector3(25, 570, 0);


    public void SetUpVariables()
    {
        doctorChat = GameObject.Find("Tardis");
        backButton = GameObject.Find("BackToMenu");
    }

    /// <summary>
    /// Without a TutorialHand object in the scene no command is highlighted, but the chat can still
    /// start.
    /// </summary>
    public void GlowCommands()
    {
        hand = GameObject.Find("TutorialHand");
        if (hand != null)
        {
            foreach (CommandList.commands c in commandsToUnlock)
            {
                GameObject g = getGameObject(c.ToString());
                if (g.GetComponent<SyntaxVisuals>())
                {
                    g.GetComponent<SyntaxVisuals>().pulseGlow = true;
                }
                else
                {
                    objects.Add(g);
                }

                GameObject tempObj = Instantiate(hand, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
                tempObj.transform.parent = g.transform;
                tempObj.transform.localScale = new Vector3(1, 1, 1);
                tempObj.transform.rotation = new Quaternion(180, tempObj.transform.rotation.y, tempObj.transform.rotation.z, tempObj.transform.rotation.w);
                tempObj.transform.localPosition = new Vector3(0, 0, 0);
                // Hands start hidden; a command with SyntaxVisuals also receives its hand through
                // SetupHand.
                tempObj.SetActive(false);
                if(g.GetComponent<SyntaxVisuals>() != null)
                {
                    g.GetComponent<SyntaxVisuals>().SetupHand(tempObj);
                }
                
                hands.Add(tempObj);
            }
        }

        if (doctorChat != null && ShowDoctorChatOnStart)
        {
            if(doctorChatMessages.Count > 0 && doctorChatMessages[0] != string.Empty)
            StartCoroutine("ShowDoctorChat");
        }
        
    }

    /// <summary>
    /// Shows the first message one second after starting and keeps it for ten seconds. Then it
    /// either passes the chat to Junction9 or fades the chat out.
    /// </summary>
    IEnumerator ShowDoctorChat()
    {
        yield return new WaitForSeconds(1f);
        doctorChat.SetActive(true);
        doctorChat.GetComponent<TweenAlpha>().enabled = true;
        AudioManager.PlayOneShot(tardisSound);
        doctorChat.GetComponentInChildren<UILabel>().text = doctorChatMessages[0];
        yield return new WaitForSeconds(10f);
        
        //Special case for 9
        if (win != null && win.GetType().ToString().Contains("9"))
        {
            ((Junction9)win).Hands(doctorChat);
        }


        else
        {
            GameObject hand = null;

            //for 5th wheel, they need the hand to stay, so we have a boolean
            //to control which ones get deactivated
            if (chatHand)
            {
                //deactivate the hand
                hand = hands[0];
                // hands must hold at least one entry when chatHand is true, or hands[0] throws;
                // clearing the list stops Update moving every hand.
                hands.Clear();
                if (hand != null)
                {
                    hand.GetComponent<TweenAlpha>().from = 1;
                    hand.GetComponent<TweenAlpha>().to = 0;
                    hand.GetComponent<TweenAlpha>().enabled = true;
                }
            }

            doctorChat.GetComponent<TweenAlpha>().PlayReverse();
            yield return new WaitForSeconds(1f);
        }


        

        
    }

    /// <summary>
    /// Glow alpha falls from 1 to 0 over glowSpeed seconds and rises back, so at Time.time 0.75 the
    /// fraction is 0.5 and the alpha is 0.5. Hands take 2 seconds each way, so at 3 seconds they
    /// sit halfway, at y 435.
    /// </summary>
    public void Update()
    {
        foreach (GameObject c in objects)
        {
            GameObject g = c.transform.FindChild("Glow").gameObject;
            float fraction = Mathf.PingPong(Time.time, glowSpeed) / glowSpeed;
            g.SetActive(true);
            g.GetComponent<UIWidget>().alpha = Mathf.Lerp(1, 0, fraction);
        }

        foreach (GameObject c in hands)
        {
            if(c != null)
            {
                float fract = Mathf.PingPong(Time.time, 2) / 2;
                c.transform.localPosition = Vector3.Lerp(startPos, endPos, fract);
            }
            
        }
    }

    /// <summary>
    /// Stop glowing from the palette. This uses the "Current" syntax from NGUI to access which game object has tapped/clicked on it.
    /// </summary>
    public void StopGlow()
    {
        // Stops only the first object whose name matches the clicked object, skipping wait
        // commands. The break right after Remove keeps the foreach from continuing over the
        // changed list.
        if (objects.Find(g => UIButton.current.gameObject))
        {

            foreach (GameObject o in objects)
            {
                if (o.name == UIButton.current.gameObject.name && !o.name.ToLower().Contains("wait"))
                {
                    GameObject glow = o.transform.FindChild("Glow").gameObject;
                    if (glow != null)
                    {
                        glow.GetComponent<UIWidget>().alpha = 1;
                        glow.SetActive(false);

                        objects.Remove(o);
                    }

                    break;
                }
            }
        }
    }

    /// <summary>
    /// stop glowing call, this function is called from the load from function script which sets pulse glow to false not get... s in onclick so the visuals will never switch off... 
    /// this is being called in a place where state is not correct so the visuals do not switch off 
    /// </summary>
    /// <param name="g"></param>
    public void StopGlowCall(GameObject g)
    {
        // Clone names end in "(Clone)", so only the text before the first '(' is compared:
        // "Move(Clone)" matches "move".
        string[] s = g.name.Split('(');
        foreach (GameObject o in objects)
        {
            if (s[0].ToLower() == o.name.ToLower())
            {
                GameObject glow = o.transform.FindChild("Glow").gameObject;
                if (glow != null)
                {
                    glow.GetComponent<UIWidget>().alpha = 1;
                    glow.SetActive(false);
                }

                // The hand that GlowCommands added is found by its default clone name and removed
                // from both the list and the scene.
                Transform t = o.transform.FindChild("TutorialHand(Clone)");
                if (t != null)
                {
                    hands.Remove(t.gameObject);
                    Destroy(t.gameObject);
                }

                objects.Remove(o);
                break;
            }
        }
    }

    /// <summary>
    /// Same case-insensitive lookup as in LoadFunction, but it fetches the CommandList object on
    /// every call; returns null when no name matches.
    /// </summary>
    private GameObject getGameObject(string s)
    {
        foreach (GameObject g in GameObject.Find("CommandList").GetComponent<CommandUnlocking>().allCommands)
        {
            if (g.name.ToLower() == s.ToLower())
            {
                return g;
            }
        }

        return null;
    }


}
