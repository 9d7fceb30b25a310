/*
 * At Start, shows or hides this object using the mobile or desktop flag, whichever IsMobile
 * selects.
 */
using UnityEngine;

public class UI_ToggleForMobile : MonoBehaviour
{
	public bool m_visibleOnMobile;
	public bool m_visibleOnDesktop;
	
	void Start()
	{
		if (IsMobile())
		{
			gameObject.SetActive(m_visibleOnMobile);
		}
		else
		{
			gameObject.SetActive(m_visibleOnDesktop);
		}
	}
	
	private bool IsMobile()
	{
        return true;
    }
}
