using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds a mesh by sweeping StartMesh along Spline. StartMesh's vertices are a cross-section in
/// the spline's frame (x to the side, y along the up vector); a copy is placed at every
/// approximation point, and neighbouring vertices are joined to the next copy by two triangles.
/// LineStampGenerator's two-vertex line so becomes a strip Depth below the path.
/// </summary>
[ExecuteInEditMode]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class CyreNiaPathMeshBuilder : MonoBehaviour, CurvyRefreshTarget
{
    public CurvySplineBase Spline;

    private Mesh mMesh;
    private readonly List<Vector3> points = new List<Vector3>();

    public Mesh StartMesh { get; set; }

    /// <summary>
    /// Rebuilds on every call; without an initialized spline the mesh stays as it was and false is
    /// returned.
    /// </summary>
    public bool Refresh(bool forceRefresh)
    {
        if (!Spline.IsInitialized)
            return false;
        if (mMesh == null)
        {
            mMesh = GetComponent<MeshFilter>().mesh;
            mMesh.name = "Path Mesh (Generated)";
        }
        mMesh.Clear();

        var stamp = StartMesh.vertices;
        var stampUV = StartMesh.uv;
        Spline.GetApproximation(false, points);
        var tangents = Spline.GetApproximationT();
        var ups = Spline.GetApproximationUpVectors();
        int rings = points.Count, count = stamp.Length;

        var verts = new Vector3[rings * count];
        var uvs = new Vector2[rings * count];
        var tris = new int[(rings - 1) * (count - 1) * 6];
        var toLocal = transform.worldToLocalMatrix;
        // V is the distance along the path.
        float v = 0;
        for (int i = 0; i < rings; i++)
        {
            if (i > 0)
                v += Vector3.Distance(points[i - 1], points[i]);
            var frame = Quaternion.LookRotation(tangents[i], ups[i]);
            for (int j = 0; j < count; j++)
            {
                var k = i * count + j;
                verts[k] = toLocal.MultiplyPoint3x4(points[i] + frame * new Vector3(stamp[j].x, stamp[j].y, 0));
                uvs[k] = new Vector2(stampUV[j].x, v);
                if (i > 0 && j > 0)
                {
                    var t = ((i - 1) * (count - 1) + j - 1) * 6;
                    tris[t] = k - count - 1;
                    tris[t + 1] = k - 1;
                    tris[t + 2] = k - count;
                    tris[t + 3] = k - count;
                    tris[t + 4] = k - 1;
                    tris[t + 5] = k;
                }
            }
        }
        mMesh.vertices = verts;
        mMesh.uv = uvs;
        mMesh.triangles = tris;
        mMesh.RecalculateBounds();
        return true;
    }
}
