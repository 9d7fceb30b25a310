/*
 * Supplies the winning solution by loading a saved full-answer function into syntaxElement without
 * creating visuals.
 */
using UnityEngine;

public class Junction10 : ReachCertainPoint {

    [SerializeField]
    private LoadFunction lf;

    public override void WinningSolution(SyntaxElement syntaxElement)
    {
        syntaxElement = lf.LoadInFunctionNoVisuals("PuzzleJunctionAnswers/Junction10_FullAnswer", syntaxElement);
    }
}
