/*
 * Gives the reference answer for a reach-the-point level as a flat list: wait 2, move 4, turn -90,
 * shoot, turn 90, move 2, turn -90, shoot, move 7, then wait 3.
 */
using UnityEngine;

public class Junction4 : ReachCertainPoint
{
    public override void WinningSolution(SyntaxElement syntaxElement)
    {
        SyntaxElement wait = new WaitAction();
        wait.Parameter = "2";

        SyntaxElement move = new MoveAction();
        move.Parameter = "4";

        syntaxElement.insertAtEnd(wait);
        syntaxElement.insertAtEnd(move);

        syntaxElement.insertAtEnd(new TurnAction(-90));        

        syntaxElement.insertAtEnd(new ShootAction());
        // The 90 turn undoes the -90 turn before it, so the next move continues in the original
        // heading.
        syntaxElement.insertAtEnd(new TurnAction(90));

        SyntaxElement move2 = new MoveAction();
        move2.Parameter = "2";

        syntaxElement.insertAtEnd(move2);
        syntaxElement.insertAtEnd(new TurnAction(-90));
        syntaxElement.insertAtEnd(new ShootAction());

        SyntaxElement move3 = new MoveAction();
        move3.Parameter = "7";

        syntaxElement.insertAtEnd(move3);

        SyntaxElement wait2 = new WaitAction();
        wait2.Parameter = "3";
        syntaxElement.insertAtEnd(wait2);
    }
}
