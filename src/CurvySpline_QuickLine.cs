/*
 * Builds a flat ribbon mesh along a spline's approximation points, covering the stretch between
 * FromTF and ToTF, with Width, Offset and a UV mode as settings. Start, Update and OnDisable keep
 * the spline-refresh callback registered through CurvyExtensionUtility. Update calls
 * Refresh(false) every frame, and spline events call Refresh(true). Refresh rebuilds only when the
 * CyreNiaQuickLineInfo snapshot in LastInfo reports a change or the rebuild is forced.
 * GetEndPoints interpolates the two ends, and ComputePerpendicular gives the sideways direction in
 * the XY plane at each point.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
///  <p>Render a custom mesh along a spline.</p>
/// </summary>
[ExecuteInEditMode()]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class CyreNiaQuickLine : MonoBehaviour,CurvyRefreshTarget,CurvySplineListener {


	/// <summary>
	/// Chooses how V coordinates are scaled once the strip's accumulated length is known.
	/// </summary>
	public enum MeshUV {
		/// <summary>
		///     <p>The UVs are stretched vertically along the mesh (
		///         <b>Default</b>)
		///     </p>
		/// </summary>
		StretchV = 0,
		/// <summary>
		///     <p>The UV's together with the ‘UV Parameter’ value form the basis for the tiling settings of an applied texture.
		///     </p>
		/// </summary>
		Absolute = 1
	}

	/// <summary>
	/// Instance taken from the MeshFilter, cleared on every rebuild and destroyed in OnDestroy.
	/// </summary>
	private Mesh mMesh;
	private MeshFilter mMeshFilter;
	public MeshUV UV;
	public float UVParameter = 1;
	public float Width = 1;
	public float Offset;
	public CurvySplineBase Spline;
	/// <summary>
	/// FromTF and ToTF are fractions of the approximation point list, not spline distance; FromTF
	/// greater than ToTF walks the points backwards and flips the winding.
	/// </summary>
	[Range(0, 1)] public float FromTF;
	[Range(0, 1)] public float ToTF = 1;
    public CyreNiaQuickLineInfo LastInfo;



    /// <summary>
    /// Reused between rebuilds and reallocated only when the needed size changes.
    /// </summary>
    private Vector3[] verts;
	private int[] tris;
	private Vector2[] uvs;
	/// <summary>
	/// Refilled by Spline.GetApproximation on each rebuild.
	/// </summary>
	private readonly List<Vector3> points = new List<Vector3>();

	#region IRefreshDispatcher

	/// <summary>
	///     Returns this object as array with 1 element containing the
	///     referenced <i>Spline</i>
	/// </summary>
	public IEnumerable<CurvySplineBase> ListeningToSplines {
		get {
			// The single-element array is rewritten on each get, so it reflects the current
			// Spline.
			splineArray[0] = Spline;
			return splineArray;
		}
	}

	public bool DoStayAwakeOnStart {
		get { return true; }
	}

	public bool DoRefreshOnChange {
		get { return true; }
	}

	#endregion


	private CurvySplineBase[] splineArray = new CurvySplineBase[1];

	private void OnDisable() {
		// Unregister from Spline
		CurvyExtensionUtility.DisableRefreshingSplineListener(this, OnSplineRefresh);
	}


	private void Start() {
		// Register to splines
		CurvyExtensionUtility.InitializeRefreshingSplineListener(this, OnSplineRefresh);
	}


	private void Update() {
		// Register to splines, unregister from old splines, update registration
		CurvyExtensionUtility.UpdateRefreshingSplineListener(this, OnSplineRefresh);

		// Without a forced refresh, this only rebuilds when a setting differs from LastInfo.
		Refresh(false);
	}


	private void OnDestroy() {
		Regenerator<CyreNiaQuickLine>.CleanUp(ref LastInfo);
		if (mMesh != null)
			DestroyImmediate(mMesh);
	}

	private void OnSplineRefresh(CurvySplineBase spline) {
		if (CurvyExtensionUtility.HandleRefreshingSplineEvent(this, OnSplineRefresh, spline))
			Refresh(true);
	}

	/// <summary>
	/// Returns false when nothing changed and the call is not forced; otherwise it returns true,
	/// even if the spline is missing and the mesh is only cleared.
	/// </summary>
	public bool Refresh(bool forceRefresh) {
		if (!Regenerator<CyreNiaQuickLine>.UpdateInfo(this,ref LastInfo, this) && !forceRefresh)
			return false;
		if (mMesh)
			mMesh.Clear();

		if (!Spline || !Spline.IsInitialized || Spline.Length == 0) return true;

		// Get a Mesh
		if (mMesh == null || GetComponent<MeshFilter>().sharedMesh == null) {
			mMesh = GetComponent<MeshFilter>().mesh;
			mMesh.hideFlags = HideFlags.HideInHierarchy;
			mMesh.name = "CurvyFillMesh";
		}

		Spline.GetApproximation(false, points);

		if (points.Count > 1) {
			// Convert world coordinates to local space

			var transformMatrix = transform.worldToLocalMatrix;


			// Compute start and end points + perpendicular
			int? startIndex = null;
			int? endIndex = null;
			Vector3 startPos,
				startPerp,
				endPos,
				endPerp;
			GetEndPoints(points, out startIndex, out startPos, out startPerp, out endIndex, out endPos, out endPerp);

			// Compute indices to process
			var splinePointCount = 2;

			if (startIndex != null && endIndex != null)
				splinePointCount += Mathf.Abs((int) startIndex - (int) endIndex) + 1;

			// Initialize arrays
			if (verts == null || verts.Length != splinePointCount*2)
				verts = new Vector3[splinePointCount*2];
			if (uvs == null || uvs.Length != splinePointCount*2)
				uvs = new Vector2[splinePointCount*2];
			if (tris == null || tris.Length != (splinePointCount - 1)*2*3)
				tris = new int[(splinePointCount - 1)*2*3];

			// Each strip row is a vertex pair at pos plus and minus perp times half the width, and
			// the whole row is shifted by perp times Offset.
			var perp = startPerp;
			var tangent = perp*Mathf.Abs(Width*0.5f);
			var pos = transformMatrix.MultiplyPoint3x4(startPos) - perp*Offset;
			var v1Pos = pos + tangent;
			var v2Pos = pos - tangent;
			float lastV = 0;

			// Generate Mesh
			for (var i = 1; i < splinePointCount; i++) {
				Vector3 tPos;
				if (i < splinePointCount - 1) {
					var factor = FromTF <= ToTF ? 1 : -1;
					// Index 1 maps to startIndex; later indices step by plus or minus one toward
					// endIndex.
					var index = (int) startIndex + factor*(i - 1);
					perp = ComputePerpendicular(index, points);
					tPos = transformMatrix.MultiplyPoint3x4(points[index]);
				}
				else {
					perp = endPerp;
					tPos = transformMatrix.MultiplyPoint3x4(endPos);
				}
				tangent = perp*Mathf.Abs(Width*0.5f);
				var tP = tPos - perp*Offset;
				var v3Pos = tP + tangent;
				var v4Pos = tP - tangent;
				var baseIndex = i*2;
				var baseIndicesIndex = i*2 + 1;
				var pastIndex = (i - 1)*2;
				var pastIndicesIndex = (i - 1)*2 + 1;

				verts[baseIndex] = v3Pos;
				verts[baseIndicesIndex] = v4Pos;


				verts[pastIndex] = v1Pos;
				verts[pastIndicesIndex] = v2Pos;

				// V grows by the distance between consecutive row centres in local units, so
				// texture density follows the actual spacing.
				var dist = Vector3.Distance(pos, tP);

				uvs[pastIndex] = new Vector2(0, lastV);
				uvs[pastIndicesIndex] = new Vector2(1, lastV);
				uvs[baseIndex] = new Vector2(0, lastV + dist);
				uvs[baseIndicesIndex] = new Vector2(1, lastV + dist);
				lastV += dist;

				// The winding is mirrored for a reversed walk, so faces keep the same side facing
				// out.
				if (FromTF <= ToTF) {
					tris[(i - 1)*6] = baseIndex;
					tris[(i - 1)*6 + 1] = baseIndicesIndex;
					tris[(i - 1)*6 + 2] = pastIndex;
					tris[(i - 1)*6 + 3] = (baseIndicesIndex);
					tris[(i - 1)*6 + 4] = pastIndicesIndex;
					tris[(i - 1)*6 + 5] = pastIndex;
				}
				else {
					tris[(i - 1)*6] = baseIndex;
					tris[(i - 1)*6 + 1] = pastIndex;
					tris[(i - 1)*6 + 2] = baseIndicesIndex;
					tris[(i - 1)*6 + 3] = (baseIndicesIndex);
					tris[(i - 1)*6 + 4] = pastIndex;
					tris[(i - 1)*6 + 5] = pastIndicesIndex;
				}

				v1Pos = v3Pos;
				v2Pos = v4Pos;
				pos = tP;
			}

			// If the total length is about zero, nothing is assigned and the mesh stays cleared.
			if (lastV > 0.0001f) {
				if (UV == MeshUV.Absolute) {
					// In Absolute mode, V is divided by UVParameter, so the texture repeats every
					// UVParameter units; Stretch maps V from 0 to UVParameter over the whole
					// length.
					var vVal = UVParameter;
					for (var i = uvs.Length - 1; i >= 0; i--)
						uvs[i] = new Vector2(uvs[i].x, uvs[i].y/vVal);
				}
				else {
					// Stretch: 1 over the whole distance
					var vVal = UVParameter/lastV;
					for (var i = uvs.Length - 1; i >= 0; i--)
						uvs[i] = new Vector2(uvs[i].x, uvs[i].y*vVal);
				}

				// Apply
				mMesh.vertices = verts;
				mMesh.uv = uvs;
				mMesh.triangles = tris;
			}
		}
        return true;
	}

	private void GetEndPoints(List<Vector3> points, out int? startIndex, out Vector3 startPos, out Vector3 startPerp,out int? endIndex, out Vector3 endPos, out Vector3 endPerp ) {
		startIndex = null;
		endIndex = null;

		// Example with 5 points and TF 1: f is 4, index1 is clamped to 3, index2 is 4 and t is 1,
		// so the end lands exactly on the last point.
		float f = Mathf.Clamp01(FromTF)*(points.Count - 1);
		var index1 = Mathf.Clamp(Mathf.FloorToInt(f), 0, points.Count - 2);
		var index2 = Mathf.Min(points.Count - 1, index1 + 1);
		var t = Mathf.InverseLerp(index1,index2, f);
		startPos = Vector3.Lerp(points[index1], points[index2], t);
		startPerp = Vector3.Slerp(ComputePerpendicular(index1, points), ComputePerpendicular(index2, points), t);
		var fromIndex1 = index1;
		var fromIndex2 = index2;


		f = Mathf.Clamp01(ToTF) * (points.Count - 1);
		index1 = Mathf.Clamp(Mathf.FloorToInt(f), 0, points.Count - 2);
		index2 = Mathf.Min(points.Count - 1, index1 + 1);
		t = Mathf.InverseLerp(index1,index2, f);
		endPos = Vector3.Lerp(points[index1], points[index2], t);
		endPerp = Vector3.Slerp(ComputePerpendicular(index1, points), ComputePerpendicular(index2, points), t);



		// Inner points are used only when start and end fall in different (clamped) segments; TF 1 is
		// in the last one. Otherwise both indices stay null and the strip is a single quad between
		// the two interpolated ends.
		if (points.Count > 2 && index1 != fromIndex1) {
			// In the ascending case the inner points run from fromIndex2 up to index1. In the
			// descending case, with 11 points and TFs of 0.75 and 0.25, they run from 7 down to 3.
			startIndex = FromTF<ToTF ? fromIndex2 : fromIndex1;
			endIndex = FromTF<ToTF ? index1 : index2;
		}

	}

	/// <summary>
	/// Only x and y are used. End points take the heading of their single adjacent segment, while
	/// interior points take the shortest-way average of the incoming and outgoing headings.
	/// </summary>
	private Vector3 ComputePerpendicular(int i, List<Vector3> points) {
		Vector2 perpendicular;
		// A list with one point or none yields a zero perpendicular.
		if (points.Count <= 1) {
			perpendicular = Vector2.zero;
		}
			// Last
		else if (i == points.Count - 1) {
			perpendicular = points[i] - points[i - 1];
			perpendicular.Normalize();
		}
			// First
		else if (i == 0) {
			perpendicular = points[i + 1] - points[i];
			perpendicular.Normalize();
		}
		else {
			var p1 = points[i] - points[i - 1];
			var angle1Rad = Mathf.Atan2(p1.y, p1.x);
			var angle1 = angle1Rad*Mathf.Rad2Deg;

			var p2 = points[i + 1] - points[i];
			var angle2Rad = Mathf.Atan2(p2.y, p2.x);
			var angle2 = angle2Rad*Mathf.Rad2Deg;

			var interpolatedAngle = Mathf.LerpAngle(angle1, angle2, 0.5f)*Mathf.Deg2Rad;
			perpendicular = new Vector2(Mathf.Cos(interpolatedAngle), Mathf.Sin(interpolatedAngle));
		}
		// Turns the heading (x,y) into (-y,x), a quarter turn counterclockwise, with z set to 0.
		return new Vector3(-perpendicular.y, perpendicular.x, 0);
	}

}

/// <summary>
/// Holds the settings from the last rebuild, which Refresh compares against the component.
/// </summary>
public class CyreNiaQuickLineInfo : Regenerator<CyreNiaQuickLine> {

    public int UV;
    public float FromTF;
	public float UVParameter = 1;
	public float Width = 1;
	public float Offset = 1;
	public float ToTF = 1;
	

    /// <summary>
    /// All six comparisons run on every call, sharing one changedValue flag, and the method returns
    /// true if any of them set it.
    /// </summary>
    public override bool UpdateInfo(CyreNiaQuickLine newInfo) {
        bool changedValue = false;
        CurvyExtensionUtility.CompareInt(this, ref UV, (int)newInfo.UV, ref changedValue);
		CurvyExtensionUtility.CompareFloat(this, ref UVParameter, newInfo.UVParameter, ref changedValue);
		CurvyExtensionUtility.CompareFloat(this, ref Width, newInfo.Width, ref changedValue);

		CurvyExtensionUtility.CompareFloat(this, ref Offset, newInfo.Offset, ref changedValue);

		CurvyExtensionUtility.CompareFloat(this, ref FromTF, newInfo.FromTF, ref changedValue);
		CurvyExtensionUtility.CompareFloat(this, ref ToTF, newInfo.ToTF, ref changedValue);






		if (changedValue)
        {
            return true;
        }
        return false;
    }
}
