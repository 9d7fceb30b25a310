/*
 * Gives the reference answer for a reach-the-point level: move 3, wait 2, move 2, turn, wait 3,
 * move 3, then a final wait; the win check is inherited from ReachCertainPoint.
 */
using UnityEngine;

public class Junction3 : ReachCertainPoint
{
    public override void WinningSolution(SyntaxElement syntaxElement)
    {
        SyntaxElement move = new MoveAction();
        move.Parameter = "3";
        SyntaxElement wait = new WaitAction();
        wait.Parameter = "2";
        SyntaxElement move2 = new MoveAction();
        move2.Parameter = "2";

        syntaxElement.insertAtEnd(move);
        syntaxElement.insertAtEnd(wait);
        syntaxElement.insertAtEnd(move2);

        syntaxElement.insertAtEnd(new TurnAction(-90));

        SyntaxElement wait2 = new WaitAction();
        wait2.Parameter = "3";

        SyntaxElement move3 = new MoveAction();
        move3.Parameter = "3";

        syntaxElement.insertAtEnd(wait2);
        syntaxElement.insertAtEnd(move3);

        // A closing wait of 3 ends the answer, as in the other junction answers.
        SyntaxElement wait3 = new WaitAction();
        wait3.Parameter = "3";
        syntaxElement.insertAtEnd(wait3);
    }

   
}
