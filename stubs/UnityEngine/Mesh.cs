// Stand-in for the Unity engine: Mesh. It keeps the arrays scripts set (vertices, triangles, uv, colors) and
// computes normals and bounds from them; the getters return copies, as Unity's do. Nothing is uploaded or drawn,
// and Optimize leaves the arrays as they are.
namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		Vector3[] vertexArray = new Vector3[0];
		Vector3[] normalArray = new Vector3[0];
		Vector2[] uvArray = new Vector2[0];
		Color[] colorArray = new Color[0];
		int[] triangleArray = new int[0];
		Bounds meshBounds;

		public Mesh()
		{
		}

		// The copy a MeshFilter makes for itself.
		internal Mesh(Mesh source)
		{
			name = source.name + " Instance";
			vertexArray = source.vertices;
			normalArray = source.normals;
			uvArray = source.uv;
			colorArray = source.colors;
			triangleArray = source.triangles;
			meshBounds = source.meshBounds;
		}

		public Vector3[] vertices
		{
			get { return (Vector3[])vertexArray.Clone(); }
			set { vertexArray = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
		}

		public Vector3[] normals
		{
			get { return (Vector3[])normalArray.Clone(); }
		}

		public Vector2[] uv
		{
			get { return (Vector2[])uvArray.Clone(); }
			set { uvArray = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
		}

		public Color[] colors
		{
			get { return (Color[])colorArray.Clone(); }
			set { colorArray = value == null ? new Color[0] : (Color[])value.Clone(); }
		}

		// Setting the triangles recalculates the bounds, as in Unity.
		public int[] triangles
		{
			get { return (int[])triangleArray.Clone(); }
			set
			{
				triangleArray = value == null ? new int[0] : (int[])value.Clone();
				RecalculateBounds();
			}
		}

		public Bounds bounds
		{
			get { return meshBounds; }
		}

		// The box around the vertices.
		public void RecalculateBounds()
		{
			if (vertexArray.Length == 0)
			{
				meshBounds = new Bounds(Vector3.zero, Vector3.zero);
				return;
			}
			Bounds b = new Bounds(vertexArray[0], Vector3.zero);
			foreach (Vector3 v in vertexArray) b.Encapsulate(v);
			meshBounds = b;
		}

		// Each vertex gets the normalised sum of the face normals of the triangles that use it.
		public void RecalculateNormals()
		{
			Vector3[] sums = new Vector3[vertexArray.Length];
			for (int i = 0; i + 2 < triangleArray.Length; i += 3)
			{
				int a = triangleArray[i], b = triangleArray[i + 1], c = triangleArray[i + 2];
				if (a < 0 || b < 0 || c < 0 || a >= sums.Length || b >= sums.Length || c >= sums.Length) continue;
				Vector3 u = vertexArray[b] - vertexArray[a], v = vertexArray[c] - vertexArray[a];
				Vector3 n = new Vector3(u.y * v.z - u.z * v.y, u.z * v.x - u.x * v.z, u.x * v.y - u.y * v.x);
				sums[a] += n;
				sums[b] += n;
				sums[c] += n;
			}
			for (int i = 0; i < sums.Length; i++) sums[i] = sums[i].normalized;
			normalArray = sums;
		}

		public void Optimize()
		{
		}
	}
}
