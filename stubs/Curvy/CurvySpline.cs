// Stand-in of the Curvy spline asset, written from this game's calls: a spline through its CurvySplineSegment children.
using System;
using System.Collections.Generic;
using UnityEngine;

public class CurvySpline : CurvySplineBase
{
    public CurvyInterpolation Interpolation = CurvyInterpolation.CatmullRom;
    // Kochanek-Bartels parameters, used when Interpolation is TCB.
    public float Tension;
    public float Continuity;
    public float Bias;
    // Kept as set: this spline never sleeps, and its up vectors always follow the control points' rotation.
    public bool StayAwakeOnStart;
    public CurvyOrientation Orientation;
    public CurvyInitialUpDefinition InitialUpVector;
    public bool AutoRefreshOrientation = true;
    // Refresh at LateUpdate when control points were added, removed or moved.
    public bool AutoRefresh = true;
    // Approximation samples per segment.
    public int Granularity = 20;

    // The cache that RefreshImmediately builds, in world space: the control points, and the
    // approximation with the distance along it at each sample (samples are evenly spaced in TF).
    Vector3[] mPoints = new Vector3[0];
    Vector3[] mUps = new Vector3[0];
    Vector3[] mScales = new Vector3[0];
    readonly List<Vector3> mApprox = new List<Vector3>();
    readonly List<float> mDistances = new List<float>();
    bool mDirty;

    // The children that carry a CurvySplineSegment, in child order.
    public List<CurvySplineSegment> ControlPoints
    {
        get
        {
            var list = new List<CurvySplineSegment>();
            foreach (Transform child in transform)
            {
                var cp = child.GetComponent<CurvySplineSegment>();
                if (cp != null)
                    list.Add(cp);
            }
            return list;
        }
    }

    public int ControlPointCount { get { return ControlPoints.Count; } }

    public CurvySplineSegment this[int index] { get { return ControlPoints[index]; } }

    // Appends one control point per position (world space), each a new child GameObject.
    public CurvySplineSegment[] Add(params Vector3[] positions)
    {
        var added = new CurvySplineSegment[positions.Length];
        var count = ControlPointCount;
        for (var i = 0; i < positions.Length; i++)
        {
            var go = new GameObject("CP" + (count + i).ToString("D4"));
            go.transform.parent = transform;
            go.transform.position = positions[i];
            added[i] = go.AddComponent<CurvySplineSegment>();
        }
        return added;
    }

    public void Refresh()
    {
        Refresh(true, true, false);
    }

    void Start()
    {
        if (!mIsInitialized)
            RefreshImmediately();
    }

    void LateUpdate()
    {
        if (mDirty || AutoRefresh && ControlPointsChanged())
            RefreshImmediately();
    }

    bool ControlPointsChanged()
    {
        var cps = ControlPoints;
        if (cps.Count != mPoints.Length)
            return true;
        for (var i = 0; i < cps.Count; i++)
            if (cps[i].transform.position != mPoints[i])
                return true;
        return false;
    }

    public override void Refresh(bool refreshLength, bool refreshOrientation, bool skipIfInitialized)
    {
        if (!skipIfInitialized || !mIsInitialized)
            mDirty = true;
    }

    // Length and orientation are always recomputed together.
    public override void RefreshImmediately(bool refreshLength, bool refreshOrientation, bool skipIfInitialized)
    {
        if (skipIfInitialized && mIsInitialized)
            return;
        var cps = ControlPoints;
        mPoints = new Vector3[cps.Count];
        mUps = new Vector3[cps.Count];
        mScales = new Vector3[cps.Count];
        for (var i = 0; i < cps.Count; i++)
        {
            mPoints[i] = cps[i].transform.position;
            mUps[i] = cps[i].transform.up;
            mScales[i] = cps[i].transform.localScale;
        }
        mApprox.Clear();
        mDistances.Clear();
        var samples = SegmentCount * Mathf.Max(1, Granularity);
        for (var i = 0; i <= samples && mPoints.Length > 0; i++)
        {
            var p = Interpolate(samples == 0 ? 0 : i / (float)samples);
            mDistances.Add(i == 0 ? 0 : mDistances[i - 1] + Vector3.Distance(mApprox[i - 1], p));
            mApprox.Add(p);
        }
        mLength = mDistances.Count > 0 ? mDistances[mDistances.Count - 1] : 0;
        mIsInitialized = true;
        mDirty = false;
        OnRefreshEvent(this);
    }

    int SegmentCount { get { return Mathf.Max(0, mPoints.Length - 1); } }

    // Which of `steps` even steps tf falls in, and how far into it.
    static int Step(float tf, int steps, out float frac)
    {
        var f = Mathf.Clamp01(tf) * steps;
        var i = Mathf.Min(Mathf.FloorToInt(f), steps - 1);
        frac = f - i;
        return i;
    }

    // The position, or its derivative by the segment's local t, at tf. Catmull-Rom is TCB with all
    // three parameters 0; the end segments repeat their end point as the missing neighbour.
    Vector3 Evaluate(float tf, CurvyInterpolation interpolation, bool derivative)
    {
        if (mPoints.Length < 2)
            return derivative ? Vector3.zero : mPoints.Length == 0 ? transform.position : mPoints[0];
        float t;
        var i = Step(tf, SegmentCount, out t);
        Vector3 p1 = mPoints[i], p2 = mPoints[i + 1];
        if (interpolation == CurvyInterpolation.Linear)
            return derivative ? p2 - p1 : Vector3.LerpUnclamped(p1, p2, t);
        Vector3 p0 = mPoints[Mathf.Max(i - 1, 0)], p3 = mPoints[Mathf.Min(i + 2, mPoints.Length - 1)];
        float T = 0, C = 0, B = 0;
        if (interpolation == CurvyInterpolation.TCB)
        {
            T = Tension;
            C = Continuity;
            B = Bias;
        }
        var d1 = (1 - T) * (1 + B) * (1 + C) * 0.5f * (p1 - p0) + (1 - T) * (1 - B) * (1 - C) * 0.5f * (p2 - p1);
        var d2 = (1 - T) * (1 + B) * (1 - C) * 0.5f * (p2 - p1) + (1 - T) * (1 - B) * (1 + C) * 0.5f * (p3 - p2);
        float t2 = t * t, t3 = t2 * t;
        if (derivative)
            return (6 * t2 - 6 * t) * p1 + (3 * t2 - 4 * t + 1) * d1 + (6 * t - 6 * t2) * p2 + (3 * t2 - 2 * t) * d2;
        return (2 * t3 - 3 * t2 + 1) * p1 + (t3 - 2 * t2 + t) * d1 + (3 * t2 - 2 * t3) * p2 + (t3 - t2) * d2;
    }

    // Per-control-point values blended linearly over the segment.
    Vector3 Blend(Vector3[] values, float tf, Vector3 none)
    {
        if (values.Length < 2)
            return values.Length == 0 ? none : values[0];
        float t;
        var i = Step(tf, values.Length - 1, out t);
        return Vector3.Lerp(values[i], values[i + 1], t);
    }

    public override Vector3 Interpolate(float tf)
    {
        return Evaluate(tf, Interpolation, false);
    }

    public override Vector3 Interpolate(float tf, CurvyInterpolation interpolation)
    {
        return Evaluate(tf, interpolation, false);
    }

    // Along the approximation polyline.
    public override Vector3 InterpolateFast(float tf)
    {
        if (mApprox.Count < 2)
            return Interpolate(tf);
        float frac;
        var i = Step(tf, mApprox.Count - 1, out frac);
        return Vector3.Lerp(mApprox[i], mApprox[i + 1], frac);
    }

    // The control points here carry no user values.
    public override Vector3 InterpolateUserValue(float tf, int index)
    {
        return Vector3.zero;
    }

    public override Vector3 InterpolateScale(float tf)
    {
        return Blend(mScales, tf, Vector3.one);
    }

    public override Vector3 GetOrientationUpFast(float tf)
    {
        return Blend(mUps, tf, Vector3.up).normalized;
    }

    public override Quaternion GetOrientationFast(float tf)
    {
        return Quaternion.LookRotation(GetTangent(tf), GetOrientationUpFast(tf));
    }

    // Normalized; zero where the control points coincide.
    public override Vector3 GetTangent(float tf)
    {
        return Evaluate(tf, Interpolation, true).normalized;
    }

    public override Vector3 GetTangent(float tf, Vector3 position)
    {
        return GetTangent(tf);
    }

    public override Vector3 GetTangentFast(float tf)
    {
        return GetTangent(tf);
    }

    public override float TFToDistance(float tf)
    {
        if (mDistances.Count < 2)
            return 0;
        float frac;
        var i = Step(tf, mDistances.Count - 1, out frac);
        return Mathf.Lerp(mDistances[i], mDistances[i + 1], frac);
    }

    public override float DistanceToTF(float distance)
    {
        if (mDistances.Count < 2 || mLength <= 0)
            return 0;
        distance = Mathf.Clamp(distance, 0, mLength);
        var i = 1;
        while (i < mDistances.Count - 1 && mDistances[i] < distance)
            i++;
        return (i - 1 + Mathf.InverseLerp(mDistances[i - 1], mDistances[i], distance)) / (mDistances.Count - 1);
    }

    // The nearest point on the approximation polyline.
    public override float GetNearestPointTF(Vector3 p)
    {
        if (mApprox.Count < 2)
            return 0;
        float best = float.MaxValue, bestTF = 0;
        for (var i = 0; i < mApprox.Count - 1; i++)
        {
            var a = mApprox[i];
            var ab = mApprox[i + 1] - a;
            var s = ab.sqrMagnitude > 0 ? Mathf.Clamp01(Vector3.Dot(p - a, ab) / ab.sqrMagnitude) : 0;
            var d = (a + ab * s - p).sqrMagnitude;
            if (d < best)
            {
                best = d;
                bestTF = (i + s) / (mApprox.Count - 1);
            }
        }
        return bestTF;
    }

    // Removes every control point.
    public override void Clear()
    {
        foreach (var cp in ControlPoints)
            DestroyImmediate(cp.gameObject);
        RefreshImmediately();
    }

    public override Vector3[] GetApproximation()
    {
        return GetApproximation(false);
    }

    public override Vector3[] GetApproximation(bool local)
    {
        var list = new List<Vector3>();
        GetApproximation(local, list);
        return list.ToArray();
    }

    // Fills cp (cleared first); local gives the spline's local space.
    public override void GetApproximation(bool local, List<Vector3> cp)
    {
        cp.Clear();
        var toLocal = transform.worldToLocalMatrix;
        foreach (var p in mApprox)
            cp.Add(local ? toLocal.MultiplyPoint3x4(p) : p);
    }

    // The tangents at the approximation points.
    public override Vector3[] GetApproximationT()
    {
        return AtSamples(GetTangent);
    }

    public override Vector3[] GetApproximationUpVectors()
    {
        return AtSamples(GetOrientationUpFast);
    }

    Vector3[] AtSamples(Func<float, Vector3> at)
    {
        var result = new Vector3[mApprox.Count];
        for (var i = 0; i < result.Length; i++)
            result[i] = at(result.Length > 1 ? i / (float)(result.Length - 1) : 0);
        return result;
    }
}
