// Stand-in of the Curvy spline asset, written from this game's calls: the base that splines and spline references share.
using System.Collections.Generic;
using UnityEngine;

public abstract class CurvySplineBase : MonoBehaviour
{
    public delegate void RefreshEvent(CurvySplineBase sender);

    // Raised after every refresh that recomputed the spline's data.
    public event RefreshEvent OnRefresh;

    protected float mLength;
    protected bool mIsInitialized;

    public float Length { get { return mLength; } }
    public bool IsInitialized { get { return mIsInitialized; } }

    // TF runs from 0 at the first control point to 1 at the last; positions are in world space.
    public abstract Vector3 Interpolate(float tf);
    public abstract Vector3 Interpolate(float tf, CurvyInterpolation interpolation);
    public abstract Vector3 InterpolateFast(float tf);
    public abstract Vector3 InterpolateUserValue(float tf, int index);
    public abstract Vector3 InterpolateScale(float tf);
    public abstract Vector3 GetOrientationUpFast(float tf);
    public abstract Quaternion GetOrientationFast(float tf);
    public abstract Vector3 GetTangent(float tf);
    public abstract Vector3 GetTangent(float tf, Vector3 position);
    public abstract Vector3 GetTangentFast(float tf);
    public abstract float TFToDistance(float tf);
    public abstract float DistanceToTF(float distance);
    public abstract float GetNearestPointTF(Vector3 p);
    public abstract void Clear();
    public abstract Vector3[] GetApproximation();
    public abstract Vector3[] GetApproximation(bool local);
    public abstract void GetApproximation(bool local, List<Vector3> cp);
    public abstract Vector3[] GetApproximationT();
    public abstract Vector3[] GetApproximationUpVectors();

    // Refresh defers the work to the next Update; RefreshImmediately does it now. With
    // skipIfInitialized an initialized spline is left as it is.
    public abstract void Refresh(bool refreshLength, bool refreshOrientation, bool skipIfInitialized);
    public abstract void RefreshImmediately(bool refreshLength, bool refreshOrientation, bool skipIfInitialized);

    public void RefreshImmediately()
    {
        RefreshImmediately(true, true, false);
    }

    // The CurvyRefreshTarget form: refreshes at once, an initialized spline only when forced.
    public bool Refresh(bool forceRefresh)
    {
        RefreshImmediately(true, true, !forceRefresh);
        return true;
    }

    protected void OnRefreshEvent(CurvySplineBase sender)
    {
        if (OnRefresh != null)
            OnRefresh(sender);
    }

    public Vector3 MoveByAngle(ref float tf, ref int direction, float angle, CurvyClamping clamping, float stepSize)
    {
        return this.MoveByAngleAlgorithm(ref tf, ref direction, angle, clamping, stepSize, false);
    }
}
