/*
 * Declares a win from the bullet and spawn counters, and gives an answer that repeatedly shoots
 * when facing an enemy and turns otherwise. Update refreshes the won flag each frame;
 * CheckWinningCondition only reports it.
 */
using UnityEngine;

public class Junction7 : Winning
{
    public BulletControl bC;
    public SontaranSpawnController spawnController;
    bool won;
	
    public override bool CheckWinningCondition()
    {
        return won;
    }

	// Update is called once per frame
	void Update ()
    {
        // With five bullets counted, check must be exactly 4 to win and below 4 to lose; a bullet
        // count of zero clears the flag, and any other state keeps the previous value.
        if ( bC.bulletCount == 5 && spawnController.check == 4)
        {
            won = true;
        }

        if ( bC.bulletCount == 5 && spawnController.check < 4)
        {
            won = false;
        }

        if (bC.bulletCount == 0)
        {
            won = false;
        }
	}

    public override void WinningSolution(SyntaxElement syntaxElement)
    {

        GameObject incorrectObject = GameObject.Find("IncorrectConditionPopUp").gameObject;
        // Repeat of 100; the shoot-or-turn check inserted next goes into it, and the wait is appended
        // after it.
        ScopeBlock count = new RepeatCommand(false, incorrectObject);
        count.Parameter = "100";
        syntaxElement.insertAtEnd(count);

        IfCommand check = new IfCommand(incorrectObject);
        check.condition = new Condition();
        Facing fac = new Facing();
        fac.face = "Enemy";
        fac.Parameter = "Enemy";
        check.condition.AddCondition(fac);

        syntaxElement.insertAtEnd(check);

        check.insertIntoYes(new ShootAction());
        check.insertIntoNo(new TurnAction(-90));

        SyntaxElement wait = new WaitAction();
        wait.Parameter = "3";
        count.append(wait);
    }
}
