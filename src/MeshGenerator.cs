/*
 * A base for mesh generators. It turns a 2D path into a triangulated mesh with one vertex per path
 * point, in path order. Subclasses override Generate, which does nothing here.
 */
using UnityEngine;

public class MeshGenerator : MonoBehaviour
{

	protected Mesh CreateMeshFromPolyPath( Vector2[] _poly_path )
	{
		int path_count = _poly_path.Length;
		Mesh mesh = new Mesh();
		Vector3[] verts = new Vector3[path_count];
		for (int i = 0; i < path_count; ++i) {
			verts[i] = _poly_path[i];
		}

		mesh.vertices = verts;

		Triangulator tr = new Triangulator(_poly_path);
		mesh.triangles = tr.Triangulate();

		return mesh;
	}

	public virtual void Generate()
	{
	}
}
