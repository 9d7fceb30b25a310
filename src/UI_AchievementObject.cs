/*
 * An achievement tile whose lock panel is removed on unlock. This happens either at once or, after
 * a delay, by enabling the panel's rotation tweens.
 */
using UnityEngine;

public class UI_AchievementObject : MonoBehaviour 
{
	public UILabel titleLabel;
	public UILabel descriptionLabel;
	public UISprite achievementSprite;
	public GameObject lockPanel;
	public UILabel debugProgressLabel;
	public UIPanel progressSlider;
	
	public void SetLock(bool locked, bool animate, float animationDelay)
	{
		// Passing locked = true does nothing in either branch.
		if(animate)
		{
			if(!locked)
			{
				Invoke("UnlockWithAnimation", animationDelay);
			}
		} else
		{
			if(!locked)
			{			
				lockPanel.SetActive(false);
			}
		}
	}
	
	public void UnlockWithAnimation()
	{
		foreach(TweenRotation tween in lockPanel.GetComponentsInChildren<TweenRotation>())
		{
			tween.enabled = true;
		}
	}
}
