/*
 * Left or right arrow for the Dictionary pages. On release it moves currentlyDisplayed one step
 * within the page range and centres the scroll view on that page. Each frame it hides and disables
 * itself at its own end of the range.
 */
using UnityEngine;

public class DictionaryButtons : MonoBehaviour {

    public enum UIScrollViewButtonDirection {left, right}

    public UIScrollView scrollView;
    public UICenterOnChild centerOnChild;
    public Dictionary levelSelection;
	
    public UIScrollViewButtonDirection direction;

    private int currentChild;

    void OnPress(bool isPress)
    {
		// Acts on release only; the press-down event returns at once.
		if (isPress == true)
		{
			return;
		}
		
        if (direction == UIScrollViewButtonDirection.left)
        {
			MoveBy( -1);
        }
        else if (direction == UIScrollViewButtonDirection.right)
        {
            MoveBy(1);
        }
    }

	void MoveBy (int moveAmount) {
		if (levelSelection != null)
		{
			// Example: with 3 pages and page 2 shown, a right step gives Clamp(3, 0, 2) = 2, so
			// nothing moves.
			levelSelection.currentlyDisplayed = Mathf.Clamp(levelSelection.currentlyDisplayed + moveAmount, 0, levelSelection.pages.Length-1);
			centerOnChild.CenterOn(levelSelection.pages[levelSelection.currentlyDisplayed].transform);
		}
	}

    void Update()
    {
		// Without a levelSelection both values stay 0, so both the left and right buttons match
		// the end test and hide.
		int currentlyDisplayed = 0;
		int lengthOfScrollViewGroup = 0;
		bool disableButtons = false;
		
		if (levelSelection != null)
		{
			currentlyDisplayed = levelSelection.currentlyDisplayed;
			lengthOfScrollViewGroup = levelSelection.pages.Length-1;
		}
			
        if (((direction == UIScrollViewButtonDirection.left) && (currentlyDisplayed == 0)) || ((direction == UIScrollViewButtonDirection.right) && (currentlyDisplayed == lengthOfScrollViewGroup)))
        {
            SetEnable(false);
        }
        else if (!disableButtons)
        {
            SetEnable(true);
        }
    }

    void SetEnable(bool p_enable)
    {
        if (GetComponent<UISprite>() != null)
        {
            // Alpha 0 hides the sprite, and the UIButton component is required because it is
            // toggled without a check.
            GetComponent<UISprite>().alpha = p_enable ? 1 : 0;
        }

        GetComponent<UIButton>().enabled = p_enable;
    }

}
