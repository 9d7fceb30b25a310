// Stand-in for the Unity engine: SkinnedMeshRenderer. It holds the mesh it would deform and draw; nothing is
// skinned or drawn.
namespace UnityEngine
{
	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
	}
}
