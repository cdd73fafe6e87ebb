/*
 * Builds a two-vertex line mesh at height -Depth, spanning length along x and centred on offset.
 * It hands the mesh to the builder as its start mesh and refreshes the builder, but only when
 * LastInfo reports a changed setting or forceRefresh is set.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LineStampGenerator : MonoBehaviour, CurvyRefreshTarget
{
    public CyreNiaPathMeshBuilder builder;

    public float Depth;
    public bool StayAwakeOnStart;
		
	public float length = 1;
	public float offset = -0.5f;
	
    public LineStampGeneratorInfo LastInfo;
	
	public bool Refresh(bool forceRefresh)
	{
        if (Regenerator<LineStampGenerator>.UpdateInfo(this, ref LastInfo, this) || forceRefresh)
		{
		    if (builder == null)
		        return true;
		    
		    Vector3[] vertices = new Vector3[2];
		    // For example, length 1 and offset -0.5 put the vertices at x = -1 and x = 0.
		    vertices[0] = new Vector3(offset-length*0.5f, -Depth, 0);
		    vertices[1] = new Vector3(offset+length*0.5f, -Depth, 0);

			var mesh = new Mesh();
			mesh.Clear ();
			
			mesh.vertices = vertices;
			mesh.uv = new[] { new Vector2(0,0), new Vector2(1,0)};
			mesh.RecalculateBounds();
			mesh.name = "Line Stamp Mesh (Generated)";
		    
            builder.StartMesh = mesh;
            builder.Refresh(true);
    
			return true;
		}
		return false;
	}
}
