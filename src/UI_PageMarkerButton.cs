/*
 * On release, centres the achievement scroll view on page index unless its unlock animation queue
 * is still running.
 */
using UnityEngine;

public class UI_PageMarkerButton : MonoBehaviour
{

	public UI_AchievementScrollView achievementScroll;
	[HideInInspector] public int index;

	void OnPress (bool isPress)
	{
		if (isPress) {
			return;
		}

		if (!achievementScroll.IsAnimating ()) {
			achievementScroll.CenterOn (index);
		}
	}
}
