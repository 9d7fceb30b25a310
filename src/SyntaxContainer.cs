/*
 * Positions and shows the connector lines, arrowheads and drop-target box drawn around one syntax
 * element's block on a grid. Show, Hide, Highlight and Unhighlight toggle the "Grid" and
 * "GridLeft" child widgets, with alpha 0.5 as the normal look and 1 as highlighted. ConnectTo
 * takes the element's attached targets: the first drives the main horizontal line, and any further
 * ones drive the yes and no branch lines of an IfCommand, each anchored through ExtendLine.
 * AnchorTargetBox fits a widget between a left target and a right target or scope end, and snaps
 * its bottom to a grid row. rootContainer supplies the cell sizes and row positions used
 * throughout.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

public class SyntaxContainer : MonoBehaviour {
    [System.NonSerialized] public SyntaxElement syntaxElement;

    public RootSyntaxContainer rootContainer;
    private GameObject collided;
    
	public void ShowLines () {
        Transform Line = transform.FindChild("GridLeft");
        Transform LineRight = transform.FindChild("Grid");
        if (LineRight != null) {
            LineRight.gameObject.SetActive(true);
            LineRight.gameObject.GetComponent<UIWidget>().alpha = .5f;
        }
        if (Line != null) {
			Line.gameObject.SetActive(true);	
            Line.gameObject.GetComponent<UIWidget>().alpha = .5f;
	    }
	}

    public void HideLines () {
        Transform Line = transform.FindChild("GridLeft");
        Transform LineRight = transform.FindChild("Grid");
		if (LineRight != null) {
			LineRight.gameObject.SetActive(false);
		}

		if (Line != null) {
			Line.gameObject.SetActive(false);				
		}
	}

	public void HighlightLines () {
        Transform Line;
        // When collided is set and this collider's centre x is at or left of the collided
        // object's, the left grid line is highlighted; otherwise, including when collided is null,
        // the right "Grid" line is.
        if (collided != null && collider.transform.TransformPoint(collider.bounds.center).x <= collided.transform.TransformPoint(collided.collider.bounds.center).x ) {
            Line = transform.FindChild("GridLeft"); 
        } else {
            Line = transform.FindChild("Grid");
        }
		if (Line != null) {
            Line.gameObject.GetComponent<UIWidget>().alpha = 1f;
		}
	}

	/// <summary>
	/// Does the same as ShowLines: both lines are reactivated and set back to the half alpha, which
	/// undoes HighlightLines.
	/// </summary>
	public void UnhighlightLines () {
        Transform Line = transform.FindChild("GridLeft");
        Transform LineRight = transform.FindChild("Grid");
            if (LineRight != null) {
                LineRight.gameObject.SetActive(true);
                LineRight.gameObject.GetComponent<UIWidget>().alpha = .5f;
            }
            if (Line != null) {
                Line.gameObject.SetActive(true);
                Line.gameObject.GetComponent<UIWidget>().alpha = .5f;
            }
	}

	private void ExtendLine (Transform line, SyntaxElement.IAttachedObject target, bool branchLines, bool anchorLeftToCommand) {
		UIWidget lineWidget = line.GetComponent<UIWidget>();
		float arrowWidth = 16f;
        bool showing = false;

        if (target == null) {
            float arrowHeight = 12f;
            if (branchLines) {
                lineWidget.rightAnchor.target = lineWidget.leftAnchor.target;
                // Midpoint of the left target plus 64 + cellWidth/2 − 16; with cellWidth 100 that
                // is 98 units.
                lineWidget.rightAnchor.Set(0.5f, 64 + rootContainer.cellWidth * 0.5f - arrowWidth);
                // The great-grandparent is the enclosing block. If it holds a SyntaxContainer, its
                // element is cast to IfCommand, and an AND/OR condition pushes the end further
                // out: relative 0.6 and 4 + cellWidth − 16, so 88 units for cellWidth 100.
                Transform parent = lineWidget.transform.parent.parent.parent;
                if (parent.gameObject.GetComponent<SyntaxContainer>() != null) {
                    IfCommand parentCommand = (IfCommand)parent.gameObject.GetComponent<SyntaxContainer>().syntaxElement;
                    if ((parentCommand.condition.conditionType == Condition.ConditionType.AND || parentCommand.condition.conditionType == Condition.ConditionType.OR)) {
                        lineWidget.rightAnchor.Set(0.6f, 4f + rootContainer.cellWidth - arrowWidth);
                    }
                }
                showing = true;
            }
            else {
                SyntaxElement.IAttachedObject nextTarget = syntaxElement.parentScope.FindAttachedObject();
                if (nextTarget != null && ((SyntaxVisuals)nextTarget).GetComponent<RootSyntaxContainer>() != null) {
                    lineWidget.rightAnchor.target = ((SyntaxVisuals)nextTarget).transform;
                    lineWidget.rightAnchor.Set(1f, -arrowWidth);
                    showing = true;
                }
            }
        }
		else {
			SyntaxVisuals visualTarget = (SyntaxVisuals) target;
			lineWidget.rightAnchor.target = visualTarget.transform;
			lineWidget.rightAnchor.Set(0f, -arrowWidth + visualTarget.GetArrowLeftBorderOffset());
            showing = true;
		}

		// Turning the widget off first keeps a line with no valid end hidden. A shown line goes
		// through an off/on cycle after its anchors have changed.
		lineWidget.gameObject.SetActive(false); 
		if (showing) {
			lineWidget.gameObject.SetActive(true);
        }

        Transform arrowHead = line.parent.FindChild("ArrowHead");
        if (arrowHead != null) {
            UIWidget arrowHeadWidget = arrowHead.GetComponent<UIWidget>();
            arrowHeadWidget.leftAnchor.target = lineWidget.transform;
            // The arrowhead ends 16 units past the line's end and is as wide as its own size. With
            // a width of 24 its left edge sits at −8 and its right edge at +16, so it fills the
            // gap left before the target.
            arrowHeadWidget.leftAnchor.Set(1f, -arrowHeadWidget.localSize.x + arrowWidth);
            arrowHeadWidget.rightAnchor.target = lineWidget.transform;
            arrowHeadWidget.rightAnchor.Set(1f, arrowWidth);
            arrowHeadWidget.gameObject.SetActive(false);
            if (showing) {
                arrowHeadWidget.gameObject.SetActive(true);
            }
        }
	}

    public void AnchorTargetBox (UIWidget targetWidget, Transform leftTarget, float leftTargetRelative, // Left border anchor
                                SyntaxVisuals rightTarget, SyntaxVisuals scopeEndVisuals //right border anchor
                                ) {

        // Start/end blocks use the height of row 0. Any other block uses the row nearest the left
        // target, measured in the root container's space.
        float closestRowLine = this.GetComponent<SyntaxVisuals>() as StartEndVisuals != null ? rootContainer.RowHeight(0) : rootContainer.calculateNearestRowY(rootContainer.transform.InverseTransformPoint(leftTarget.position));
        // Converts that row y from root space into this container's local space, so the box can be
        // placed next to this block.
        float localRow = transform.InverseTransformPoint(rootContainer.transform.TransformPoint(new Vector3(0, closestRowLine, 0))).y;
            
	    // Setup base parameters
	    targetWidget.depth = 200;
        targetWidget.transform.localPosition = new Vector3(transform.localPosition.x, localRow, 
                                                    transform.localPosition.z - 10);

	    // Handle left border
		targetWidget.leftAnchor.target = leftTarget;
		targetWidget.leftAnchor.rect =  targetWidget.leftAnchor.target.GetComponent<UIRect>();
		targetWidget.leftAnchor.relative = leftTargetRelative;
		targetWidget.leftAnchor.absolute = 0;
        if (rightTarget == null) {  // Extend to the default right border
            if (scopeEndVisuals != null) {
                int topAnchorOffset = 0;
                Transform topAnchor = scopeEndVisuals.GetTargetBoxAnchor(out topAnchorOffset);
                targetWidget.rightAnchor.target = topAnchor;
                // The right edge stops 16 units short of the scope end's anchor (relative 1 is set
                // below).
                targetWidget.rightAnchor.absolute = -16;
            }
            else {
                targetWidget.rightAnchor.target = targetWidget.leftAnchor.target;
                // With no scope end, the box reaches one cell width past the left target's right
                // edge.
                targetWidget.rightAnchor.absolute = (int)rootContainer.cellWidth - 0;
            }
            targetWidget.rightAnchor.rect =  targetWidget.rightAnchor.target.GetComponent<UIRect>();
            targetWidget.rightAnchor.relative = 1f;
        } else {    // Anchor to the second available left anchor of some other box
            // The right edge sits flush with the other box's left edge (relative 0, absolute 0).
            targetWidget.rightAnchor.target = rightTarget.transform;
            targetWidget.rightAnchor.rect = rightTarget.GetComponent<UIRect>();
            targetWidget.rightAnchor.relative = 0;
            targetWidget.rightAnchor.absolute = 0;
        }


	    // Handle top border
	    Transform lineAnchor = rootContainer.transform.FindChild("LineAnchor");
	    // Start/end blocks hang the top one cell height above the middle of LineAnchor.
	    if (this.GetComponent<SyntaxVisuals>() as StartEndVisuals != null) {
		    targetWidget.topAnchor.target = lineAnchor;
		    targetWidget.topAnchor.rect =  lineAnchor.GetComponent<UIRect>();
		    targetWidget.topAnchor.relative = 0.5f;
            targetWidget.topAnchor.absolute = (int) rootContainer.cellHeight - 0;
	    }
        else if (scopeEndVisuals != null) {
			int topAnchorOffset = 0;
			Transform topAnchor = scopeEndVisuals.GetTargetBoxAnchor(out topAnchorOffset);
            
            // Check for overlap of a target rectangle with a top anchoor
            float topAnchorBottomBorder = topAnchor.GetComponent<UIRect>().GetSides(targetWidget.transform)[1].y + topAnchorOffset;

            // The top is tied to the scope-end anchor only when half the box height exceeds that
            // side's y. Otherwise the top is left unanchored.
            if (targetWidget.height / 2 > topAnchorBottomBorder) {
                targetWidget.topAnchor.target = topAnchor;
			    targetWidget.topAnchor.rect = targetWidget.topAnchor.target.GetComponent<UIRect>();
			    targetWidget.topAnchor.relative = 1;
			    targetWidget.topAnchor.absolute = topAnchorOffset;
            }
            else {
                targetWidget.topAnchor.target = null;
            }
	    }
        else {
            targetWidget.topAnchor.target = null;
        }

	    // Handle bottom border
	    targetWidget.bottomAnchor.target = lineAnchor;
	    targetWidget.bottomAnchor.rect = lineAnchor.GetComponent<UIRect>();
	    targetWidget.bottomAnchor.relative = 0.5f;
	    // The bottom sits half a cell below the chosen row, measured from LineAnchor's middle. A
	    // row at −200 with cellHeight 80 gives −240.
	    targetWidget.bottomAnchor.absolute = (int) (closestRowLine - rootContainer.cellHeight * 0.5f);

	    // Applies all the anchor settings above in one pass.
	    targetWidget.UpdateAnchors();
	}


	/// <summary>
	/// targets must hold at least one entry. If it holds more than one and a
	/// "NoLine/LineHorizontal" child exists, it must hold three, because targets[2] is read.
	/// </summary>
	public void ConnectTo (SyntaxElement.IAttachedObject[] targets) {
        Transform Lines = transform.FindChild("Lines");

        if (Lines != null) { 
            Transform LineMain = Lines.FindChild("LineHorizontal");

            if (LineMain != null) {
                ExtendLine(LineMain, targets[0], false, true);
            }

            if (targets.Length > 1) {
                LineMain = Lines.FindChild("YesLine/LineHorizontal");     // is used for if and while statements
                if (LineMain != null) {
                    ExtendLine(LineMain, targets[1], true, true);
                }

                LineMain = Lines.FindChild("NoLine/LineVertical");        // is used for if statements
                if (LineMain != null) {
                    UIWidget LineWidget = LineMain.GetComponent<UIWidget>(); 
                    LineWidget.bottomAnchor.target = transform;
                    // The no-branch vertical line drops by cellHeight times the yes branch's
                    // height in cells. With cellHeight 80 and a three-cell branch, the offset is
                    // −240, truncated to int.
                    LineWidget.bottomAnchor.Set(0.5f, -(int)(rootContainer.cellHeight * ((IfCommand)syntaxElement).yesBranch.getHeightInCellsRecursive()));
                    // Uses the same AND/OR check as ExtendLine, so the vertical line lines up with
                    // the branch line's 0.6 anchor.
                    Transform parent = LineWidget.transform.parent.parent.parent;
                    if (parent.gameObject.GetComponent<SyntaxContainer>() != null) {
                        IfCommand parentCommand = (IfCommand)parent.gameObject.GetComponent<SyntaxContainer>().syntaxElement;
                        if ((parentCommand.condition.conditionType == Condition.ConditionType.AND || parentCommand.condition.conditionType == Condition.ConditionType.OR)) {
                            LineWidget.bottomAnchor.Set(0.6f, -(int)(rootContainer.cellHeight * ((IfCommand)syntaxElement).yesBranch.getHeightInCellsRecursive()));
                        }
                    }
                    // The off/on cycle re-enables the widget after its bottom anchor has changed.
                    LineWidget.gameObject.SetActive(false);
                    LineWidget.gameObject.SetActive(true);
                }

                LineMain = Lines.FindChild("NoLine/LineHorizontal");      // is used for if and while statements
                if (LineMain != null) {
                    ExtendLine(LineMain, targets[2], true, false);
                }
            }

            // The Lines group is made visible only after every line in it has been anchored.
            Lines.gameObject.SetActive(true);
        }
    }
}
