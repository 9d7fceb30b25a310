/*
 * A left or right arrow that pages a level selection view or, if none is set, an achievement
 * scroll view. A release moves the page index by one within its range and centres that page. Every
 * frame, Update dims and disables the arrow at its matching end, and also while the achievement
 * view is animating.
 */
using UnityEngine;

public class UIScrollViewButton : MonoBehaviour 
{
	public UIScrollView scrollView;
	public UICenterOnChild centerOnChild;
	public UILevelSelectionScrollView levelSelection;
	public UI_AchievementScrollView achievementScrollView;
	
	private int currentChild;

	public UIScrollViewButtonDirection direction;
	
	public enum UIScrollViewButtonDirection{
		left = 0,
		right = 1
	}
	
	void OnPress(bool isPress)
	{
		if(isPress) return;
		
		if(direction == UIScrollViewButtonDirection.left)
		{
			MoveBy(-1);
		} else
		if(direction == UIScrollViewButtonDirection.right)
		{
			MoveBy(1);
		}
	}
	
	void MoveBy(int moveAmount)
	{
		if(levelSelection != null)
		{			
			// The clamp keeps repeated presses on the first or last page.
			levelSelection.currentlyDisplayed = Mathf.Clamp(levelSelection.currentlyDisplayed + moveAmount, 0, levelSelection.pages.Length - 1);
			centerOnChild.CenterOn(levelSelection.pages[levelSelection.currentlyDisplayed].transform);
			
			
		} else
		if(achievementScrollView != null)
		{
			achievementScrollView.currentlyDisplayed = Mathf.Clamp(achievementScrollView.currentlyDisplayed + moveAmount, 0, achievementScrollView.pages.Length - 1);
			centerOnChild.CenterOn(achievementScrollView.pages[achievementScrollView.currentlyDisplayed].transform);
		}
		
		
	}
	
	void Update()
	{
		int currentlyDisplayed = 0;
		int numberShown = 0;
		bool isAnimating = false;
		if(levelSelection != null)
		{
			currentlyDisplayed = levelSelection.currentlyDisplayed;
			// Last page index: with 3 pages it is 2, and the right arrow is disabled there.
			numberShown = levelSelection.pages.Length - 1;
		}
		else if(achievementScrollView != null)
		{
			currentlyDisplayed = achievementScrollView.currentlyDisplayed;
			numberShown = achievementScrollView.pages.Length - 1;
			if(achievementScrollView.IsAnimating())
			{
				SetEnable(false);
				isAnimating = true;
			}
		}
		
		if((direction == UIScrollViewButtonDirection.left && currentlyDisplayed == 0) || (direction == UIScrollViewButtonDirection.right && currentlyDisplayed == numberShown))
		{
			SetEnable(false);
		}
		else if(!isAnimating)
		{
			SetEnable(true);
		}
	}
	
	private void SetEnable(bool p_enable)
	{
		if(GetComponent<UISprite>() != null) 
			GetComponent<UISprite>().alpha = p_enable ? 1.0f : 0.5f;
		GetComponent<UIButton>().enabled = p_enable;
		
		if(GetComponent<BoxCollider>() != null)
			GetComponent<BoxCollider>().enabled = p_enable;
	}
}
