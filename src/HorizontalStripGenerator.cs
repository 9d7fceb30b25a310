/*
 * Extrudes the EdgeCollider2D's polyline downward by m_Height into a strip of quads. The texture
 * repeats horizontally every m_TextureSpan units. Start disables the collider, so it only supplies
 * the shape.
 */
using UnityEngine;

public class HorizontalStripGenerator : MeshGenerator
{

[SerializeField]

Material m_Material;

[SerializeField]

float m_TextureSpan = 10f;

[SerializeField]

float m_Height = 50f;

// Use this for initialization
void Start()
{
EdgeCollider2D edge = GetComponent<EdgeCollider2D>();
edge.enabled = false;
}

public override void Generate()
{
EdgeCollider2D edge = GetComponent<EdgeCollider2D>();
Vector2[] points = edge.points;
int point_count = points.Length;
float uv_factor = 1f / m_TextureSpan;
Vector3 base_offset = new Vector3(0f,-m_Height,0f);

// Triangles
int[] tris = new int[(point_count - 1) * 6];

// Vertices
Vector3[] verts = new Vector3[point_count * 2];

// UVs
Vector2[] uvs = new Vector2[point_count * 2];

// Setup mesh data

// Points
for (int i = 0; i < point_count; ++i) {
Vector3 v3 = points[i];
// Even vertices lie on the edge line and odd ones lie m_Height below it. The v coordinate runs
// from 1 at the top to 0.05 at the bottom.
verts[2 * i] = v3;
verts[2 * i + 1] = v3 + base_offset;
// With a span of 10, a point at x 25 gets u 2.5, so the texture has repeated two and a half times.
float x = v3.x * uv_factor;
uvs[2 * i] = new Vector2(x,1f);
uvs[2 * i + 1] = new Vector2(x,0.05f);
if (i < point_count - 1) {
// Each segment i joins vertices 2i to 2i+3 with two triangles. For example, i=1 gives (2,3,4) and
// (3,5,4).
tris[6 * i] = 2 * i;
tris[6 * i + 1] = 2 * i + 1;
tris[6 * i + 2] = 2 * i + 2;
tris[6 * i + 3] = 2 * i + 1;
tris[6 * i + 4] = 2 * i + 3;
tris[6 * i + 5] = 2 * i + 2;
}
}

// Create mesh
Mesh mesh = new Mesh();
mesh.vertices = verts;
mesh.uv = uvs;
mesh.triangles = tris;
mesh.RecalculateNormals();
mesh.RecalculateBounds();
mesh.Optimize();

MeshFilter mf = GetComponent<MeshFilter>();
if (mf == null) {
mf = gameObject.AddComponent<MeshFilter>();
}
mf.mesh = mesh;

MeshRenderer mr = GetComponent<MeshRenderer>();
if (mr == null) {
mr = gameObject.AddComponent<MeshRenderer>();
}
mr.material = m_Material;
}
}
