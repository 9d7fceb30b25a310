// Stand-in for the Unity engine: TextMesh, text shown in the world. Scripts only hold one; nothing is drawn.
namespace UnityEngine
{
	public class TextMesh : Component
	{
	}
}
