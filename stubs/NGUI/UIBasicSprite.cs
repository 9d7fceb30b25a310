// Stand-in for NGUI: UIBasicSprite, the base of the widgets that show an image, with the way the image fills the
// rectangle (simple or sliced). Nothing is drawn; the type is kept for callers that read it.
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
	public enum Type
	{
		Simple,
		Sliced
	}

	[SerializeField] Type spriteType = Type.Simple;

	public Type type
	{
		get { return spriteType; }
		set { spriteType = value; }
	}
}
