/*
 * Sets up and checks a level whose start program holds one repeat block and whose win is the
 * target standing over a Finish-tagged collider. SetUpStartCommands clones the first configured
 * command from the command list, parents it to the RootScope object, refreshes its visuals and
 * adds its syntax element to the root program. WinningSolution builds the reference answer: a
 * four-pass repeat, followed by a turn and further moves.
 */
using UnityEngine;

public class Junction5 : Winning
{

    [SerializeField]
    private GameObject effect;

    GameObject incorrectConditionObject;

    public override void SetUpStartCommands()
    {
        //create start commands for this level.
        GameObject obj = GameObject.Instantiate(getGameObject(commandsToAdd[0].ToString()), new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity) as GameObject;
        // With cloneOnDrag off, dragging moves this copy instead of duplicating it; its tooltip
        // child is then removed.
        obj.GetComponent<UIDragDropItem>().cloneOnDrag = false;
        GameObject.Destroy(obj.transform.Find("ToolTip").gameObject);
        GameObject root = GameObject.Find("RootScope");
        obj.transform.parent = root.transform;
        //workaround all around but we need to update the sizes.
        obj.GetComponent<RepeatCommandVisuals>().StartUp(string.Empty);
        root.GetComponent<RootSyntaxContainer>().syntaxElement.insertAtEnd(obj.GetComponent<SyntaxContainer>().syntaxElement);
    }

    /// <summary>
    /// Matches names case-insensitively and returns the first hit, or null when none matches.
    /// </summary>
    GameObject getGameObject(string s)
    {
        foreach (GameObject obj in GameObject.Find("CommandList").GetComponent<CommandUnlocking>().allCommands)
        {
            if (obj.name.ToLower() == s.ToLower())
            {
                return obj;
            }
        }
        return null;
    }

	public override bool CheckWinningCondition ()
	{
		// The ray runs along the target's local down axis converted to world space; only the first
		// collider hit counts, so a win needs a Finish collider directly beneath.
		Vector3 fwd = target.transform.TransformDirection( Vector3.down );	
		RaycastHit hit;

        if ( Physics.Raycast (target.transform.position, fwd, out hit ))
        {
            if ( hit.collider.tag == "Finish" )
            {
                return true;
            }
        }

        return false;
    }
	
	public override void WinningSolution(SyntaxElement syntaxElement)
	{

         incorrectConditionObject = GameObject.Find("IncorrectConditionPopUp").gameObject;
         // The repeat is given 4 iterations; the hover and move inserted next go into it, the turn is
         // appended after it and the later steps follow the turn.
         ScopeBlock count = new RepeatCommand(false, incorrectConditionObject);
         count.Parameter = "4";
         syntaxElement.insertAtEnd(count);
         
         syntaxElement.insertAtEnd(new HoverAction(effect));
         
         SyntaxElement move = new MoveAction();
         move.Parameter = "2";
         syntaxElement.insertAtEnd(move);
         
         count.append(new TurnAction(-90));
         
         syntaxElement.insertAtEnd(new MoveAction());
         
         
         SyntaxElement move2 = new MoveAction();
         move2.Parameter = "1";
         syntaxElement.insertAtEnd(move2);

         SyntaxElement wait = new WaitAction();
         wait.Parameter = "3";
         syntaxElement.insertAtEnd(wait);
	 
	}
}
