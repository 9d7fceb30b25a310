/*
 * Free-play level whose win check always returns false.
 */
using UnityEngine;

public class SandBox : Winning {
	
    public override bool CheckWinningCondition()
    {
        return false;
    }
   
}
