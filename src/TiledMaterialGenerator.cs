/*
 * Fills the first path of the PolygonCollider2D with a mesh whose UVs are the path coordinates
 * divided by m_TextureSpan, so the material tiles once every span units. Start disables the
 * collider only when m_VisualOnly is set; otherwise it keeps colliding.
 */
using UnityEngine;

public class TiledMaterialGenerator : MeshGenerator
{

[SerializeField]

Material m_Material;

[SerializeField]

float m_TextureSpan = 10f;

[SerializeField]

bool m_VisualOnly = true;

// Use this for initialization
void Start()
{
if (m_VisualOnly) {
PolygonCollider2D poly = GetComponent<PolygonCollider2D>();
poly.enabled = false;
}
}

public override void Generate()
{
PolygonCollider2D poly = GetComponent<PolygonCollider2D>();
Vector2[] poly_path = poly.GetPath(0);
Mesh mesh = CreateMeshFromPolyPath(poly_path);
int vertex_count = mesh.vertices.Length;
float uv_factor = 1f / m_TextureSpan;
Vector2[] uvs = new Vector2[vertex_count];
for (int i = 0; i < vertex_count; ++i) {
// For example, with a span of 10, the point (25, -5) gets uv (2.5, -0.5).
uvs[i] = poly_path[i] * uv_factor;
}

mesh.uv = uvs;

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
