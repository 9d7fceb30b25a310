// Stand-in for the Unity engine: TextMesh, text shown in the world. It keeps the text and its colour; nothing is
// drawn.
namespace UnityEngine
{
	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}
}
