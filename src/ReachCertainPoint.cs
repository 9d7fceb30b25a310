/*
 * Reports a win when a downward ray from the target's position first hits a collider tagged
 * Finish.
 */
using UnityEngine;

public class ReachCertainPoint : Winning
{
    
    public override bool CheckWinningCondition()
    {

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
}
