// Stand-in for the Unity engine: SpriteRenderer. It keeps the sprite and the tint colour; nothing is drawn.
namespace UnityEngine
{
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}
}
