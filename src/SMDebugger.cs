/*
 * Logs the XY extent of this object's skinned mesh vertices. Z is dropped when converting to
 * Vector2.
 */
using UnityEngine;

public class SMDebugger : MonoBehaviour {
    public void EditorPrintBounds()
    {
        SkinnedMeshRenderer renderer = GetComponent<SkinnedMeshRenderer>();
        Mesh mesh = renderer.sharedMesh;
        
        Vector3[] verts = mesh.vertices;
        
        // Seeded with the extreme float values, so a mesh with no vertices logs MaxValue to
        // MinValue.
        Vector3 minV = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
        Vector3 maxV = new Vector3(float.MinValue, float.MinValue, float.MinValue);
        
        foreach ( Vector3 v in verts )
        {
            minV = Vector3.Min(minV, v);
            maxV = Vector3.Max(maxV, v);
        }
        
        Vector2 min = minV;
        Vector2 max = maxV;
        Debug.Log(gameObject.name + " Bounds: " + min + " => " + max);
    }
}
