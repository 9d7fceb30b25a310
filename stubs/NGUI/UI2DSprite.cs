// Stand-in for NGUI: UI2DSprite, a widget showing a Unity Sprite. Nothing is drawn; MakePixelPerfect gives the
// widget the sprite's size in pixels.
using UnityEngine;

public class UI2DSprite : UIBasicSprite
{
	[SerializeField] Sprite sprite;

	public Sprite sprite2D
	{
		get { return sprite; }
		set { sprite = value; }
	}

	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (sprite == null) return;
		Rect r = sprite.rect;
		width = (int)Mathf.Floor(r.width + 0.5f);
		height = (int)Mathf.Floor(r.height + 0.5f);
	}
}
