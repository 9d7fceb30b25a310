// Stand-in for NGUI: UISprite, a widget showing a sprite of an atlas by name. There are no atlases: the name is
// kept (scripts use it as state) and MakePixelPerfect keeps the current size, having no art to measure.
using UnityEngine;

public class UISprite : UIBasicSprite
{
	[SerializeField] string sprite = "";

	public string spriteName
	{
		get { return sprite; }
		set { sprite = value; }
	}
}
