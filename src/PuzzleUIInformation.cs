/*
 * Scene-held references for the puzzle popups: digit sprite lists, medal sprites, the digit and
 * medal widgets, the reward labels, and three statement pools that JunctionInformation picks from
 * by comparing move counts.
 */
using UnityEngine;

public class PuzzleUIInformation : MonoBehaviour
{
    public System.Collections.Generic.List<Sprite> greenNumbers;
    public System.Collections.Generic.List<Sprite> redNumbers;

    public System.Collections.Generic.List<Sprite> medals;

    public UI2DSprite leftWinningNumberGreen;
    public UI2DSprite rightWinningNumberGreen;

    public UI2DSprite leftOpeningNumberGreen;
    public UI2DSprite rightOpeningNumberGreen;

    public UI2DSprite leftNumberRed;
    public UI2DSprite rightNumberRed;

    public UI2DSprite achievement;
    
    public UILabel rewardText;

    public UILabel rewardUnlockedText;

    /// <summary>
    /// Serializable so the statement text and clip pairs can be filled in the Inspector.
    /// </summary>
    [System.Serializable]
    public struct WinStatement
    {
        public string statement;
        public AudioClip clip;
    }

    public WinStatement[] doctorStatementsAboveMoves;
    public WinStatement[] doctorStatementsEqualMoves;
    public WinStatement[] doctorStatementsLessMoves;
    
}
