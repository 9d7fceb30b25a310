using UnityEngine;


//This class sets alpha of the component to zero before any code is executed. This is to stop the sprite appearing on the screen at 100% alpha for one frame. 
public class UIZeroAlphaOnAwake : MonoBehaviour 
{
	/// <summary>
	/// Sprite is checked first; otherwise any widget is hidden.
	/// </summary>
	void Awake()
	{
		if(GetComponent<UISprite>() != null)
		{
			GetComponent<UISprite>().alpha = 0;
		} else
		if(GetComponent<UIWidget>() != null)
		{
			GetComponent<UIWidget>().alpha = 0;
		}
	}
	
}
