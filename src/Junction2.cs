/*
 * Declares the level won when the Switch-tagged object's material at index 4 is green, and gives
 * the reference answer: move one, turn, shoot twice, then wait.
 */
using UnityEngine;

public class Junction2 : Winning
{
    public override bool CheckWinningCondition()
    {
        GameObject target = GameObject.FindGameObjectWithTag("Switch");
        // Index 4 needs at least five materials on that renderer, and FindGameObjectWithTag
        // returns a single object, so only one switch is checked.
        if (target.renderer.materials[4].color == Color.green) return true;
        return false;
    }

    public override void WinningSolution(SyntaxElement syntaxElement)
    {
        MoveAction move1 = new MoveAction();
        move1.Parameter = "1";
        syntaxElement.insertAtEnd(move1);

        syntaxElement.insertAtEnd(new TurnAction(-90));
        syntaxElement.insertAtEnd(new ShootAction());
        syntaxElement.insertAtEnd(new ShootAction());

        SyntaxElement wait = new WaitAction();
        wait.Parameter = "3";
        syntaxElement.insertAtEnd(wait);

    }

    /// <summary>
    /// Case-insensitive name lookup of a command prefab; returns the first match or null.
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
