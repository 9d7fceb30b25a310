// Stand-in for NGUI: UITexture, a widget showing a texture through a UV rectangle. Nothing is drawn; the texture
// and the rectangle are kept for callers.
using UnityEngine;

public class UITexture : UIBasicSprite
{
	[SerializeField] Texture texture;
	[SerializeField] Rect uv = new Rect(0f, 0f, 1f, 1f);

	public Texture mainTexture
	{
		get { return texture; }
		set { texture = value; }
	}

	public Rect uvRect
	{
		get { return uv; }
		set { uv = value; }
	}
}
