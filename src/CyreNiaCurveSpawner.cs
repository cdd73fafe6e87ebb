using UnityEngine;

/// <summary>
/// Places points relative to a spline, for the curve tools that lay things along it.
/// </summary>
public static class CyreNiaCurveSpawner
{
    /// <summary>
    /// How far a point sits from the spline: DistanceOffset along the spline, DepthOffset along z,
    /// TangentOffset to the side (in the xy plane, to the left of the direction of travel) and
    /// PositionOffset in world space.
    /// </summary>
    public class CurveSpawnerPositionOffsetInfo
    {
        public float DistanceOffset;
        public float DepthOffset;
        public float TangentOffset;
        public Vector3 PositionOffset;

        public CurveSpawnerPositionOffsetInfo(float distanceOffset, float depthOffset, float tangentOffset, Vector3 positionOffset)
        {
            DistanceOffset = distanceOffset;
            DepthOffset = depthOffset;
            TangentOffset = tangentOffset;
            PositionOffset = positionOffset;
        }
    }

    /// <summary>
    /// The world point at tf moved by the offsets, or the same point in the spline's local space
    /// when local is set.
    /// </summary>
    public static Vector3 CalculateCurveOffset(CurvySplineBase spline, float tf, CurveSpawnerPositionOffsetInfo offset, bool local)
    {
        if (offset.DistanceOffset != 0)
            tf = spline.DistanceToTF(spline.TFToDistance(tf) + offset.DistanceOffset);
        var tangent = spline.GetTangent(tf);
        var side = new Vector3(-tangent.y, tangent.x, 0).normalized;
        var p = spline.Interpolate(tf) + side * offset.TangentOffset + Vector3.forward * offset.DepthOffset + offset.PositionOffset;
        return local ? spline.transform.worldToLocalMatrix.MultiplyPoint3x4(p) : p;
    }
}
