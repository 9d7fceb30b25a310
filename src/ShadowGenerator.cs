/*
 * Draws a shadow over the first path of the PolygonCollider2D. A flat-coloured main mesh covers
 * the shape, and two child meshes fade that colour to transparent over m_FadeWidth beyond the
 * shape's left and right sides. Generate first destroys every existing child, then builds the main
 * mesh, finds the side edges by walking from the lowest and highest vertices, and builds one child
 * per side. The children copy the sorting layer and order of this object's MeshRenderer, which
 * GenerateMain creates if it is missing, so the main mesh must be generated before the edges.
 */
using UnityEngine;

public class ShadowGenerator : MeshGenerator
{

[SerializeField]

Material m_Material;

[SerializeField]

Color m_Color = new Color(0f,0f,0f,0.25f);

[SerializeField]

float m_FadeWidth = 1f;

/// <summary>
/// Positions of the four path indices in the array that FindEdges returns.
/// </summary>
enum EdgeIndex
{
LeftStart,
LeftEnd,
RightStart,
RightEnd,
}

// Use this for initialization
void Start()
{
PolygonCollider2D poly = GetComponent<PolygonCollider2D>();
poly.enabled = false;
}

public override void Generate()
{

// Destroy all children! And their children, etc.
DestroyChildren();
PolygonCollider2D poly = GetComponent<PolygonCollider2D>();
Vector2[] poly_path = poly.GetPath(0);
GenerateMain(poly_path);

int[] ixs = FindEdges(poly_path);
GenerateEdge(poly_path,ixs[(int)EdgeIndex.LeftStart],ixs[(int)EdgeIndex.LeftEnd],-1f);
GenerateEdge(poly_path,ixs[(int)EdgeIndex.RightStart],ixs[(int)EdgeIndex.RightEnd],1f);
}

void DestroyChildren()
{
int child_count = gameObject.transform.childCount;
// Children are gathered first because destroying them one by one changes childCount and the child
// indices. In the editor DestroyImmediate is used, since Destroy cannot run outside play mode.
GameObject[] children = new GameObject[child_count];
for (int i = 0; i < child_count; ++i) {
children[i] = gameObject.transform.GetChild(i).gameObject;
}

for (int i = 0; i < child_count; ++i) {
if (Application.isEditor) {
DestroyImmediate(children[i]);
} else {
Destroy(children[i]);
}
}
}

void GenerateMain(Vector2[] _poly_path)
{
Mesh mesh = CreateMeshFromPolyPath(_poly_path);
int vertex_count = mesh.vertices.Length;
Color[] colors = new Color[vertex_count];
for (int i = 0; i < vertex_count; ++i) {
colors[i] = m_Color;
}

mesh.colors = colors;
mesh.uv = _poly_path;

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

/// <summary>
/// Finds the lowest and highest vertices; on ties, the first one wins. The left edge spans from a
/// forward walk from the lowest vertex to a backward walk from the highest. The right edge spans
/// from a forward walk from the highest vertex to a backward walk from the lowest.
/// </summary>
int[] FindEdges(Vector2[] _poly_path)
{
float max_height = float.NegativeInfinity;
float min_height = float.PositiveInfinity;
int min_height_index = 0;
int max_height_index = 0;
int vert_count = _poly_path.Length;
for (int i = 0; i < vert_count; ++i) {
Vector2 v = _poly_path[i];
if (v.y < min_height) {
min_height_index = i;
min_height = v.y;
}

if (v.y > max_height) {
max_height_index = i;
max_height = v.y;
}
}

int[] result = new int[4];
result[(int)EdgeIndex.LeftStart] = FindVertical(_poly_path,min_height_index,1);
result[(int)EdgeIndex.LeftEnd] = FindVertical(_poly_path,max_height_index,-1);
result[(int)EdgeIndex.RightStart] = FindVertical(_poly_path,max_height_index,1);
result[(int)EdgeIndex.RightEnd] = FindVertical(_poly_path,min_height_index,-1);
return result;
}

/// <summary>
/// Walks the closed path from _index in direction _sign and returns the last vertex before the
/// first segment steeper than 45 degrees, or _index if there is none. At step 0 the point is
/// compared with itself, so that step never counts as steep. For example, on (0,0),(5,0),(5,3)
/// walking forward from 0, the vertical segment from 1 to 2 stops the walk, and the result is 1.
/// </summary>
int FindVertical(Vector2[] _poly_path,int _index,int _sign)
{
int inv_index = _index;
Vector2 last_point = _poly_path[_index];
int vert_count = _poly_path.Length;
for (int i = 0; i < vert_count; ++i) {
int new_index = (_index + vert_count + _sign * i) % vert_count;
Vector2 new_point = _poly_path[new_index];
Vector2 diff = new_point - last_point;
if (Mathf.Abs(diff.y / diff.x) > 1f) {
return inv_index;
}
last_point = new_point;
inv_index = new_index;
}

return _index;
}

void GenerateEdge(Vector2[] _poly_path,int _start,int _end,float _sign)
{
int vert_count = _poly_path.Length;
// Counts the vertices from _start to _end inclusive, going forward with wrap-around. For example,
// start 6, end 1 and 8 vertices gives (1-6+8)%8+1 = 4, which covers vertices 6, 7, 0 and 1.
int path_count = ((_end - _start + vert_count) % vert_count) + 1;
Vector3[] vertices = new Vector3[path_count * 2];
Vector2[] uvs = new Vector2[path_count * 2];
Color[] colors = new Color[path_count * 2];
int[] triangles = new int[(path_count - 1) * 6];
Color empty = m_Color;
empty.a = 0f;
Vector3 diff = new Vector3(_sign * m_FadeWidth,0f,0f);
for (int i = 0; i < path_count; ++i) {
int point_index = (_end - i + vert_count) % vert_count;
vertices[2 * i] = _poly_path[point_index];
// The outer vertex is pushed sideways by the fade width: left for sign -1, right for sign +1.
vertices[2 * i + 1] = vertices[2 * i] + diff;
uvs[2 * i] = vertices[2 * i];
uvs[2 * i + 1] = vertices[2 * i + 1];
colors[2 * i] = m_Color;
// The inner vertex keeps the shadow colour and the outer one has alpha 0, so the strip fades
// outward.
colors[2 * i + 1] = empty;
if (i != 0) {
// Each step after the first closes the quad between vertex pairs i-1 and i with two triangles.
int tr = 2 * (i - 1);
triangles[tr * 3 + 0] = 2 * i - 1;
triangles[tr * 3 + 1] = 2 * i - 2;
triangles[tr * 3 + 2] = 2 * i;
++tr;
triangles[tr * 3 + 0] = 2 * i;
triangles[tr * 3 + 1] = 2 * i + 1;
triangles[tr * 3 + 2] = 2 * i - 1;
}
}

Mesh mesh = new Mesh();
mesh.vertices = vertices;
mesh.triangles = triangles;
mesh.colors = colors;
mesh.uv = uvs;
mesh.RecalculateNormals();
mesh.RecalculateBounds();
mesh.Optimize();

// Create child
GameObject go = new GameObject();
go.transform.parent = transform;
// A zero local offset lines up the child's vertices, which are path coordinates in this object's
// local space, with the main mesh.
go.transform.localPosition = Vector3.zero;
go.name = "EdgeShadow";
MeshFilter mf = go.AddComponent<MeshFilter>();
mf.mesh = mesh;
MeshRenderer mr_parent = GetComponent<MeshRenderer>();
MeshRenderer mr = go.AddComponent<MeshRenderer>();
mr.sortingLayerID = mr_parent.sortingLayerID;
mr.sortingOrder = mr_parent.sortingOrder;
mr.material = m_Material;
}
}
