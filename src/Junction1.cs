/*
 * Winning check on the program under RootScope. When RootScope has more than one child, it takes
 * the root scope's child elements. It reports a win only when there are exactly four elements and
 * two Color or Speak blocks sit next to each other.
 */
using UnityEngine;
using System.Collections.Generic;

public class Junction1 : Winning {

    LinkedList<SyntaxElement> se;

    public override bool CheckWinningCondition()
    {
        GameObject g = GameObject.Find("RootScope");
        // When this test fails, se keeps the list from an earlier call.
        if (g.transform.childCount > 1)
        {
            se = ((ScopeBlock)g.GetComponent<RootSyntaxContainer>().syntaxElement).childElements;
        }

        if (se != null && se.Count == 4)
        {
            SyntaxVisuals prev = null;
            // Example: Move, Color, Speak, Move wins when Speak is reached; Color, Move, Speak,
            // Move does not.
            foreach (SyntaxElement children in se)
            {
                SyntaxVisuals temp = (SyntaxVisuals)children.attachedObject;
                if (temp.name == "Color(Clone)" || temp.name == "Speak(Clone)")
                {
                    if (prev != null && (prev.name == "Color(Clone)" || prev.name == "Speak(Clone)"))
                        return true;
                    else
                        prev = (SyntaxVisuals)children.attachedObject;
                }
                else
                {
                    prev = (SyntaxVisuals)children.attachedObject;
                }
            }
        }
        return false;
    }
}
