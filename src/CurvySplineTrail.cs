/*
 * Records the object's recent world positions, newest first and capped at MaxDistance of path
 * length, and bends a child CurvySpline through them each frame. Awake builds the spline with
 * controlPoints points stacked at the start position and, if Mesh is set, clones it as a child
 * bound to that spline. Update trims the history, spaces the inner control points at equal path
 * lengths along it and pins the last point to the oldest history entry.
 */
using UnityEngine;
using System.Collections.Generic;
public class CurvySplineTrail : MonoBehaviour
{		
	/// <summary>
	/// The current position is not stored here; each Update measures it against index 0 and inserts
	/// it once it has moved past MinHistoryDistance.
	/// </summary>
	List<Vector3> PositionHistory = new List<Vector3>();
	public float MaxDistance;
	
	CurvySpline Spline;
	GameObject SplineObject;
	
	public CyreNiaQuickLine Mesh;
	GameObject TrailMesh;
	
	[HideInInspector]
	public float MaxRecordedLength;

	/// <summary>
	/// Update indexes control point controlPoints - 1 and divides by controlPoints - 1, so at least
	/// two are needed.
	/// </summary>
	public int controlPoints = 5;


	public float MinHistoryDistance = 0.1f;
	
	void Awake()
	{
		MaxRecordedLength = MaxDistance;
		
		SplineObject = new GameObject();
		SplineObject.transform.parent = transform;
		SplineObject.transform.localPosition = Vector3.zero;
		
		Spline = SplineObject.AddComponent<CurvySpline>();
		Spline.Interpolation = CurvyInterpolation.TCB;
		Spline.Bias = 0f;
		Spline.Tension = -0.5f;
		Spline.StayAwakeOnStart = true;
		Spline.Orientation = CurvyOrientation.None;
		Spline.InitialUpVector = CurvyInitialUpDefinition.ControlPoint;
		
		Spline.AutoRefreshOrientation = false;
		Spline.AutoRefresh = true;
		Spline.Granularity = 4;

		Vector3[] PointsArray = new Vector3[controlPoints];
		for (int i = 0; i < controlPoints; i++)
		{
			PointsArray[i] = transform.position;
		}
		Spline.Add(PointsArray);
		Spline[0].transform.rotation = Quaternion.Euler(new Vector3(-90, 0, 0));
		if (Mesh != null)
		{ 
			TrailMesh = (GameObject)Instantiate(Mesh.gameObject, transform.position, transform.rotation);
			TrailMesh.transform.parent = transform;
			// Sets the world rotation to identity so the mesh does not inherit the parent's
			// rotation; Update repeats this every frame.
			TrailMesh.transform.rotation = Quaternion.Euler(0, 0, 0);
			TrailMesh.GetComponent<CyreNiaQuickLine>().Spline = Spline;
		}
	}

	void Start()
	{
		if (PositionHistory.Count == 0)
		{
			PositionHistory.Add(transform.position);
		}
	}
	
	float CalculateGlobalDistance()
	{
		if (PositionHistory.Count == 0)
			return 0f;
		
		float globalDistance = Vector3.Distance(transform.position, PositionHistory[0]);
		
		for (int i = 0; i < PositionHistory.Count - 1; i++)
		{
			globalDistance += Vector3.Distance(PositionHistory[i], PositionHistory[i + 1]);
		}
		
		return globalDistance;
	}

	void Update()
	{
		float LocalDistance = 0f;

		// Ensure Points are in history
		if (PositionHistory.Count == 0)
		{
			PositionHistory.Add(transform.position);
		}
		else
		{
			Matrix4x4 ToLocal = transform.worldToLocalMatrix;
			Vector3 PreviousPosition = Vector3.zero; // compare to 0,0,0 because we are using the local matrix
			// Add points to the start of the history
			if (Vector3.Distance(PreviousPosition, ToLocal.MultiplyPoint3x4(PositionHistory[0])) > MinHistoryDistance)
				PositionHistory.Insert(0, transform.position);
			
			// Update the position of each history point
			for (int i = 0; i < PositionHistory.Count; i++)
			{
				// Transform to trail local space
				Vector3 CurrentHistoryPoint = ToLocal.MultiplyPoint3x4(PositionHistory[i]);
				
				LocalDistance += Vector3.Distance(CurrentHistoryPoint, PreviousPosition);
				// Check if position is beyond max distance
				if (LocalDistance > MaxDistance)
				{
					// Example: with 8 units reached at the previous point, a 4-unit gap and
					// MaxDistance 10, LocalDistance is 12, so this point moves 2 units back toward
					// the previous one and the path ends at exactly 10.
					Vector3 DirectionNormal = (PreviousPosition - CurrentHistoryPoint).normalized;
					Vector3 OvershotDistance = DirectionNormal * (LocalDistance - MaxDistance);
					// Reduce Length to Max Distance
					PositionHistory[i] = transform.localToWorldMatrix.MultiplyPoint3x4(CurrentHistoryPoint + OvershotDistance);
					LocalDistance = MaxDistance;
					// Remove all history points beyond max distance
					if (i < PositionHistory.Count - 1)
					{
						PositionHistory.RemoveRange(i+1 , PositionHistory.Count - 1 - i);
					}
					break;
				}
				PreviousPosition = CurrentHistoryPoint;
			}
		}

		// Control point 0 is not repositioned here; placement starts at 1 and walks the world path
		// length in PointDistance.
		float PointDistance = 0f;
		int ControlPoint = 1;
		for (int i = 0; i < PositionHistory.Count; i++)
		{
			if (i == 0)
			{
				PointDistance += Vector3.Distance(PositionHistory[i], transform.position);
			}
			else
			{
				PointDistance += Vector3.Distance(PositionHistory[i], PositionHistory[i - 1]);
			}

			//mark position for control point. Need to find the distance between where I am at this moment, and the first point.
			float WorldDistance = CalculateGlobalDistance();
			// Mathf.Pow with exponent 1 leaves the ratio unchanged, so the targets are even
			// fractions of the total length. With 5 control points and a 20-unit path, points 1, 2
			// and 3 go at 5, 10 and 15.
			float ControlDistance = Mathf.Pow(ControlPoint / (float)(controlPoints - 1), 1) * WorldDistance;
			while (PointDistance > ControlDistance && ControlPoint < (controlPoints - 1))
			{
				Vector3 OvershotDistance;
				// Each control point is pulled back from history point i toward its newer
				// neighbour by the amount the walk overshot its target, so it lands at the exact
				// path length.
				CurvySplineSegment CP = Spline.ControlPoints[ControlPoint];
                if (i == 0)
                {
                    OvershotDistance = transform.position - PositionHistory[i];
                    OvershotDistance = OvershotDistance.normalized * (PointDistance - ControlDistance);

                } else
                {
                    OvershotDistance = PositionHistory[i - 1] - PositionHistory[i];
                    OvershotDistance = OvershotDistance.normalized * (PointDistance - ControlDistance);
                }
                CP.Position = PositionHistory[i] + OvershotDistance;
				ControlPoint++;
				ControlDistance = Mathf.Pow(ControlPoint / (float)(controlPoints - 1), 1) * WorldDistance;
			}
		}

		//update the last control point to mark the end of the history
		Spline.ControlPoints[controlPoints - 1].Position = PositionHistory[PositionHistory.Count - 1];
		if (TrailMesh != null)
			TrailMesh.transform.rotation = Quaternion.Euler(0, 0, 0);
	}
}
