/*
 * A spline that stands in for another serialized spline. Every query is passed to that spline. The
 * refresh-listener helpers subscribe to it on Start, re-sync the subscription each LateUpdate and
 * detach on disable. On each refresh event from it, this component copies its length and
 * initialized state into the cached fields and raises its own refresh event, so its listeners see
 * the referenced spline's changes.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class CurvySplineReference : CurvySplineBase, CurvyRefreshTarget, CurvySplineListener
{
    [SerializeField]
    private CurvySplineBase Spline;

    public IEnumerable<CurvySplineBase> ListeningToSplines
    {
        // Always a one-element array, which holds null when no spline is assigned. The helpers
        // skip null entries.
        get { return new CurvySplineBase[] { Spline }; }
    }

    public bool DoStayAwakeOnStart
    {
        get
        {
            // Always true, so InitializeRefreshingSplineListener subscribes and never disables
            // this component.
            return true;
        }
    }

    public bool DoRefreshOnChange
    {
        get { return true; }
    }

    void Start()
    {
        CurvyExtensionUtility.InitializeRefreshingSplineListener(this, HandleOnRefresh);
        // Copies the length at once when the referenced spline is already built. Otherwise the
        // cached values wait for its next refresh event.
        if (Spline != null && Spline.IsInitialized)
        {
            mLength = Spline.Length;
            mIsInitialized = true;
        }
    }

    void OnDisable()
    {
        CurvyExtensionUtility.DisableRefreshingSplineListener(this, HandleOnRefresh);
    }

    void LateUpdate()
    {
        // Runs every frame so that a change to the Spline field is picked up. The new spline gets
        // the handler here, and the old one drops it on its next event through
        // HandleRefreshingSplineEvent.
        CurvyExtensionUtility.UpdateRefreshingSplineListener(this, HandleOnRefresh);
    }

    void HandleOnRefresh(CurvySplineBase sender)
    {
        // Events from a spline that is no longer the referenced one are ignored and unsubscribed.
        if (CurvyExtensionUtility.HandleRefreshingSplineEvent(this, HandleOnRefresh, sender))
        {
            mIsInitialized = sender.IsInitialized;
            mLength = sender.Length;
            OnRefreshEvent(this);
        }
    }

    /// <summary>
    /// Leaves the cached length alone. It is updated through HandleOnRefresh or RefreshImmediately.
    /// </summary>
    public override void Refresh(bool refreshLength, bool refreshOrientation, bool skipIfInitialized)
    {
        if (Spline != null)
            Spline.Refresh(refreshLength, refreshOrientation, skipIfInitialized);
    }

    public override void RefreshImmediately(bool refreshLength, bool refreshOrientation, bool skipIfInitialized)
    {
        if (Spline != null)
        {
            Spline.RefreshImmediately(refreshLength, refreshOrientation, skipIfInitialized);
            mLength = Spline.Length;
            mIsInitialized = true;
        }
        else
        {
            mLength = 0;
            mIsInitialized = false;
        }
        // Raised even with no spline, so listeners see the length reset to 0.
        OnRefreshEvent(this);
    }

    #region access to other spline functions

    /// <summary>
    /// Members in this region pass their arguments straight to Spline and return its results, so tf
    /// and distances are in the referenced spline's own parameter range.
    /// </summary>
    public override Vector3 Interpolate(float tf)
    {
        return Spline.Interpolate(tf);
    }

    public override Vector3 Interpolate(float tf, CurvyInterpolation interpolation)
    {
        return Spline.Interpolate(tf, interpolation);
    }

    public override Vector3 InterpolateFast(float tf)
    {
        return Spline.InterpolateFast(tf);
    }

    public override Vector3 InterpolateUserValue(float tf, int index)
    {
        return Spline.InterpolateUserValue(tf, index);
    }

    public override Vector3 InterpolateScale(float tf)
    {
        return Spline.InterpolateScale(tf);
    }

    public override Vector3 GetOrientationUpFast(float tf)
    {
        return Spline.GetOrientationUpFast(tf);
    }

    public override Quaternion GetOrientationFast(float tf)
    {
        return Spline.GetOrientationFast(tf);
    }

    public override Vector3 GetTangent(float tf)
    {
        return Spline.GetTangent(tf);
    }

    public override Vector3 GetTangent(float tf, Vector3 position)
    {
        return Spline.GetTangent(tf, position);
    }

    public override Vector3 GetTangentFast(float tf)
    {
        return Spline.GetTangentFast(tf);
    }

    public override float TFToDistance(float tf)
    {
        return Spline.TFToDistance(tf);
    }

    public override float DistanceToTF(float distance)
    {
        return Spline.DistanceToTF(distance);
    }

    public override float GetNearestPointTF(Vector3 p)
    {
        return Spline.GetNearestPointTF(p);
    }

    public override void Clear()
    {
        Spline.Clear();
    }

    public override Vector3[] GetApproximation()
    {
        return Spline.GetApproximation();
    }

    public override Vector3[] GetApproximation(bool local)
    {
        return Spline.GetApproximation(local);
    }

    public override void GetApproximation(bool local, List<Vector3> cp)
    {
        Spline.GetApproximation(local, cp);
    }

    public override Vector3[] GetApproximationT()
    {
        return Spline.GetApproximationT();
    }

    public override Vector3[] GetApproximationUpVectors()
    {
        return Spline.GetApproximationUpVectors();
    }
    #endregion
}
