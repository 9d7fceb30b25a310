/*
 * Winning subclass whose CheckWinningCondition override always returns false.
 */
using UnityEngine;

public class BurnSandBox : Winning {

    public override bool CheckWinningCondition()
    {
        return false;
    }
}
