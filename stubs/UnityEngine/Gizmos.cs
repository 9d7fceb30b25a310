// Stand-in for the Unity engine: Gizmos, the editor's scene-view drawing. There is no scene view: nothing is drawn.
namespace UnityEngine
{
	public static class Gizmos
	{
		public static void DrawWireCube(Vector3 center, Vector3 size)
		{
		}
	}
}
