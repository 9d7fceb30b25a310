// Stand-in for the Unity engine: MeshFilter, which holds the mesh a MeshRenderer draws. Reading mesh gives the
// filter its own copy of a shared mesh, once (an empty new mesh when there is none), as Unity does.
using System;

namespace UnityEngine
{
	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		[NonSerialized] Mesh ownMesh;

		public Mesh mesh
		{
			get
			{
				if (sharedMesh == null) sharedMesh = new Mesh();
				else if (sharedMesh != ownMesh) sharedMesh = new Mesh(sharedMesh);
				ownMesh = sharedMesh;
				return sharedMesh;
			}
			set
			{
				sharedMesh = value;
				ownMesh = value;
			}
		}
	}
}
