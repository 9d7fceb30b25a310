/*
 * Runs a burning level: every cube in listOfCubes must lose the original texture while every cube
 * in unBurntCubes keeps it. SetUpStartCommands places three starting commands, taken from the
 * first three entries of commandsToAdd, under RootScope: a move, a repeat and a burn, each with
 * clone-on-drag disabled, its tooltip removed and its visuals started. WinningSolution builds the
 * answer: move 2, turn 90, then a five-pass repeat holding move, burn and move, with a wait after
 * it.
 */
using UnityEngine;

public class Junction6 : Winning
{

    [SerializeField]
    private Material originalMaterial;
    
    [SerializeField]
    private GameObject[] listOfCubes;
    [SerializeField]
    private GameObject[] unBurntCubes;

    [SerializeField]
    private GameObject burn;
    
    public override bool CheckWinningCondition()
    {
        // Textures are compared by reference, so a cube passes only while it shows the same
        // texture object as originalMaterial.
        foreach (GameObject cube in unBurntCubes)
        {
            if (cube.renderer.material.mainTexture != originalMaterial.mainTexture)
            {
                return false;
            }
        }

        // A cube in listOfCubes counts as burnt as soon as its texture differs from the original;
        // with both arrays empty the method returns true.
        foreach (GameObject cube in listOfCubes)
        {
            if (cube.renderer.material.mainTexture == originalMaterial.mainTexture)
            {
                return false;
            }
        }

        return true;
    }

   
    public override void WinningSolution(SyntaxElement syntaxElement)
    {
       

        SyntaxElement move = new MoveAction();
        move.Parameter = "2";

        SyntaxElement move2 = new MoveAction();
        move2.Parameter = "1";

        
        SyntaxElement move3 = new MoveAction();
        move3.Parameter = "1";


        syntaxElement.insertAtEnd(move);

        syntaxElement.insertAtEnd(new TurnAction(90));
        
        GameObject incorrectObject = GameObject.Find("IncorrectConditionPopUp").gameObject;
        // The repeat is given 5 iterations; the move, burn and move inserted next go into it, and the
        // wait is appended after it.
        ScopeBlock count = new RepeatCommand(false, incorrectObject);
        count.Parameter = "5";
        syntaxElement.insertAtEnd(count);

        syntaxElement.insertAtEnd(move2);
        syntaxElement.insertAtEnd(new BurnAction(burn));
        
        

        syntaxElement.insertAtEnd(move3);

        SyntaxElement wait = new WaitAction();
        wait.Parameter = "3";
        count.append(wait);


    }

    public override void SetUpStartCommands()
    {

        GameObject root = GameObject.Find("RootScope");

        // Create move command.
        GameObject move1 = GameObject.Instantiate(getGameObject(commandsToAdd[0].ToString()), new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity) as GameObject;
        move1.GetComponent<UIDragDropItem>().cloneOnDrag = false;
        GameObject.Destroy(move1.transform.Find("ToolTip").gameObject);
        move1.transform.parent = root.transform;
        // Setting transform.parent keeps the world scale and can leave a non-unit local scale, so
        // the move and burn blocks are reset to 1.
        move1.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        move1.GetComponent<ActionVisuals>().StartUp(string.Empty);
        // Each insertAtEnd appends to the root program, so the starting program reads move,
        // repeat, burn in that order.
        root.GetComponent<RootSyntaxContainer>().syntaxElement.insertAtEnd(move1.GetComponent<SyntaxContainer>().syntaxElement);

        // Create repeat command.

        GameObject count = GameObject.Instantiate(getGameObject(commandsToAdd[1].ToString()), new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity) as GameObject;
        count.GetComponent<UIDragDropItem>().cloneOnDrag = false;
        GameObject.Destroy(count.transform.Find("ToolTip").gameObject);
        count.transform.parent = root.transform;
        count.GetComponent<RepeatCommandVisuals>().StartUp(string.Empty);
        root.GetComponent<RootSyntaxContainer>().syntaxElement.insertAtEnd(count.GetComponent<SyntaxContainer>().syntaxElement);

        // Create burn command

        GameObject burn = GameObject.Instantiate(getGameObject(commandsToAdd[2].ToString()), new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity) as GameObject;
        burn.GetComponent<ActionVisuals>().Start();
        burn.GetComponent<UIDragDropItem>().cloneOnDrag = false;
        GameObject.Destroy(burn.transform.Find("ToolTip").gameObject);
        burn.transform.parent = root.transform;
        burn.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        burn.GetComponent<ActionVisuals>().StartUp(string.Empty);
        root.GetComponent<RootSyntaxContainer>().syntaxElement.insertAtEnd(burn.GetComponent<SyntaxContainer>().syntaxElement);

    }
    /// <summary>
    /// Case-insensitive name lookup in CommandUnlocking.allCommands; the first match wins, and null
    /// comes back when none matches.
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
}
