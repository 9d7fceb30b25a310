/*
 * On release, loads the more-info scene additively over the current one.
 */
using UnityEngine;

public class UI_MoreInfoButton : MonoBehaviour
{
	void OnPress(bool isPress)
	{
		if(isPress)
		{
			return;
		}

		Application.LoadLevelAdditive("MoreInfo");
	}
}
