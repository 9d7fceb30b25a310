/*
 * Turns the first path of the PolygonCollider2D into a mesh with a vertical colour gradient: the
 * bottom colour at the lowest point and the top colour at the highest. Start disables the
 * collider, so it only supplies the shape. Generate adds a MeshFilter and a MeshRenderer if they
 * are missing.
 */
using UnityEngine;

public class GradientGenerator : MeshGenerator
{

[SerializeField]
Material m_Material;
[SerializeField]
Color m_TopColor = Color.black;
[SerializeField]
Color m_BottomColor = Color.white;

// Use this for initialization
void Start()
{
PolygonCollider2D poly = GetComponent<PolygonCollider2D>();
poly.enabled = false;
}

public override void Generate()
{
PolygonCollider2D poly = GetComponent<PolygonCollider2D>();
Vector2[] poly_path = poly.GetPath(0);
Mesh mesh = CreateMeshFromPolyPath(poly_path);
float ymin = float.PositiveInfinity;
float ymax = float.NegativeInfinity;
int vertex_count = mesh.vertices.Length;
// Path points are indexed with mesh vertex indices, which relies on CreateMeshFromPolyPath keeping
// one vertex per path point in the same order.
for (int i = 0; i < vertex_count; ++i) {
float y = poly_path[i].y;
ymin = Mathf.Min(ymin,y);
ymax = Mathf.Max(ymax,y);
}

float inv_yspan = 1f / (ymax - ymin);
Color[] colors = new Color[vertex_count];
for (int i = 0; i < vertex_count; ++i) {
float y = poly_path[i].y;
// For example, with ymin 0 and ymax 4, a point at y 1 gets fac 0.25, a quarter of the way toward
// the top colour.
float fac = (y - ymin) * inv_yspan;
colors[i] = Color.Lerp(m_BottomColor,m_TopColor,fac);
}

mesh.colors = colors;
mesh.uv = poly_path;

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
