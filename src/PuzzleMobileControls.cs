using UnityEngine;

public class PuzzleMobileControls : MonoBehaviour 
{
	// Required for PuzzleMobileAction to switch between showing controls for mobile and desktop.

	public bool m_visibleOnMobile = false;
	public bool m_visibleOnDesktop = false;
	public GameObject accessibility;

	// Use this for initialization
	void Start ()
    {
		// On mobile the panel is raised to local y 45, and accessibility follows
		// m_visibleOnMobile.
		if ( IsMobile() )
		{
			accessibility.SetActive( m_visibleOnMobile );
			transform.localPosition = new Vector3( transform.localPosition.x, 45, transform.localPosition.z );
		}
		else
		{
			accessibility.SetActive( m_visibleOnDesktop );
		}
	}
	
	bool IsMobile ()
    {
        return true;
	}
}
