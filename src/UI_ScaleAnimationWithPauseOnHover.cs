/*
 * While hovered, the scale tween stops and the scale holds at 1.07; on leave, the tween restarts
 * from its beginning.
 */
using UnityEngine;

public class UI_ScaleAnimationWithPauseOnHover : MonoBehaviour
{	
	void OnHover(bool isOver)
	{
		if (isOver)
		{
			GetComponent<TweenScale>().enabled = false;
			transform.localScale = new Vector3(1.07f, 1.07f, 1.07f);
		}
		else
		{
			GetComponent<TweenScale>().enabled = true;
			GetComponent<TweenScale>().ResetToBeginning();
		}
	}
}
