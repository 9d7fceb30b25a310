/*
 * Sets up the paged dictionary view. A moment after Start, PopulateView sizes each page to the
 * panel's view, moves the pages under the child UIGrid, lays them out and hides the parent object.
 * Setting currentlyDisplayed also drives the blocker tween and selects a level button.
 */
using UnityEngine;

public class Dictionary : MonoBehaviour
{	
	public UIWidget[] pages;
	public TweenAlpha blockerTween;
	public UILevelSelectionManager selectionManager;

	private int _currentlyDisplayed;
	[HideInInspector]public bool generatedDynamically = false;

	public int currentlyDisplayed {
		get {
			return _currentlyDisplayed;
		} set {
			if (blockerTween != null) {
				// Plays the blocker forward only on page 2 when m_maxLevel is 8. Otherwise it
				// plays in reverse, and selects button value*4, so page 2 selects button 8.
				if (value == 2 && m_maxLevel == 8) 
				{
					blockerTween.PlayForward();
				}
				else
				{
                    blockerTween.PlayReverse();
                }
				selectionManager.SelectButton(selectionManager.buttons[value*4]);
			}
			_currentlyDisplayed = value;
		}
	}

	private int m_maxLevel;

	void Start ()
	{	
		// Delays PopulateView by 0.01 seconds instead of running it inside Start.
		Invoke("PopulateView", 0.01f);
	}

	private void PopulateView ()
	{
		// Does nothing when already generated, when there are no pages or when no child UIGrid
		// exists.
		if (generatedDynamically || pages == null || pages.Length < 1 || GetComponentInChildren<UIGrid>() == null)
		{
			return;
		}
		
		Vector2 viewSize;
        viewSize = GetComponent<UIPanel>().GetViewSize();

		GetComponentInChildren<UIGrid>().cellWidth = viewSize.x;
		GetComponentInChildren<UIGrid>().cellHeight = viewSize.y;
		for (int i = 0; i < pages.Length; i ++)
		{
			pages[i].width = (int)viewSize.x; 
			pages[i].height = (int)viewSize.y; 
			pages[i].transform.parent = GetComponentInChildren<UIGrid>().transform;
			pages[i].transform.localPosition = new Vector2(pages[i].transform.localPosition.x, 0);
		}
        GetComponentInChildren<UIGrid>().Reposition();
		gameObject.transform.localPosition = Vector3.zero;

		transform.parent.gameObject.SetActive(false);
		
	}
	
}
