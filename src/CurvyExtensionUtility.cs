/*
 * Helpers for Curvy splines used by the spawner and mesh-generator code. The Create2DOutline
 * overloads sample a spline and return 2D points: either the spline's own approximation points, or
 * the points where the tangent has turned by a given angle, or a ring of points offset to both
 * sides by a width. Points are put into a chosen transform's local space, and a repeated closing
 * point is removed. The listener helpers attach and detach a refresh handler on the splines a
 * CurvySplineListener reports. The Compare helpers let Regenerator subclasses copy changed
 * settings and flag that a rebuild is needed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Vector2 = UnityEngine.Vector2;

public static class CurvyExtensionUtility
{
    #region spline utility

    // could also use spline.MinValue/MaxValue should more control over the min/max checking is needed (snap distance thresh hold).
    public static bool IsClosed(CurvySplineBase spline)
    {
        // actually spline.IsClosed does return false when the first and last control point are not exactly the same!
        return spline.Interpolate(0f) == spline.Interpolate(1f);
    }

    #region Create2DOutline

    /// <summary>
    /// Uses Unity's Vector2 == operator, so end points that differ only by a tiny rounding amount
    /// still count as the same point.
    /// </summary>
    private static bool IsClosed(Vector2 first, Vector2 last)
    {
        return first == last;
    }

    /// <summary>
    /// Creates a optimized outline (only the required vertices) without any conversion into a local space.
    /// Should be used when any GetApproximation() is not sufficient.
    /// </summary>
    /// <param name="spline"></param>
    /// <returns></returns>
    public static Vector2[] Create2DOutline(CurvySplineBase spline)
    {
        // With a null transform, the points stay exactly as GetApproximation(true) returns them.
        return Create2DOutline(spline, null);
    }

    /// <summary>
    /// Creates a optimized outline (only the required vertices) from the local approximation of the spline.
    /// Should be used when any GetApproximation() is not sufficient.
    /// </summary>
    /// <param name="spline"></param>
    /// <param name="local">If not null, all vertices get converted from world to local space.</param>
    /// <returns></returns>
    public static Vector2[] Create2DOutline(CurvySplineBase spline, Transform local)
    {
        var a = spline.GetApproximation(true);

        // If the last approximation point repeats the first, it is dropped. For example, 9 points
        // on a closed loop give an 8-point outline.
        var outline = new Vector2[IsClosed(a[0], a[a.Length-1]) ? a.Length-1 : a.Length];

        // Each index is filled on its own, so the loop direction doesn't matter. Assigning the
        // Vector3 to a Vector2 drops z, so the outline lies in the xy plane.
        for (var i = outline.Length - 1; i >= 0; i--)
        {
            if (local != null)
                outline[i] = local.worldToLocalMatrix.MultiplyPoint3x4(a[i]);
            else
                outline[i] = a[i];
        }

        return outline;
    }

    /// <summary>
    /// Creates a outline by using MoveByAngle, where the minimum exceeded angle >= angleDiff, transformed into local space.
    /// </summary>
    /// <param name="spline"></param>
    /// <param name="angleDiff"></param>
    /// <returns></returns>
    public static Vector2[] Create2DOutline(CurvySplineBase spline, float angleDiff)
    {
        // Uses the spline's own transform as the local space.
        return Create2DOutline(spline, angleDiff, spline.transform);
    }

    /// <summary>
    /// Creates a outline by using MoveByAngle, where the minimum exceeded angle >= angleDiff, transformed into local space.
    /// </summary>
    /// <param name="spline"></param>
    /// <param name="angleDiff"></param>
    /// <param name="local">Points will be converted into this local space.</param>
    /// <returns></returns>
    public static Vector2[] Create2DOutline(CurvySplineBase spline, float angleDiff, Transform local)
    {
        if (local == null)
            local = spline.transform;

        var tFirst = 0f;
        int direction = 1;

        var result = new List<Vector2>();
        // The start point at t = 0 is added here because each MoveByAngle call yields only the
        // next point along the curve.
        result.Add(local.worldToLocalMatrix.MultiplyPoint3x4(spline.Interpolate(0)));


        // The loop ends once MoveByAngle has advanced tFirst to 1 or past it. Direction 1 walks
        // the spline forward.
        while (tFirst < 1f)
        {
            var p = spline.MoveByAngle(ref tFirst, ref direction, angleDiff, CurvyClamping.Clamp, 0.0005f);
            result.Add(local.worldToLocalMatrix.MultiplyPoint3x4(p));
        }

        // On a closed spline the walk ends where it began, so the duplicate end point is removed.
        if (IsClosed(result[0], result[result.Count - 1]))
            result.RemoveAt(result.Count - 1);

        return result.ToArray();
    }

    /// <summary>
    /// Like Create2DOutline(CurvySplineBase spline, float angleDiff, Transform local) but with width.
    /// Currently only for validation (e.g. 2DCollider generation)
    /// </summary>
    /// <param name="spline"></param>
    /// <param name="angleDiff"></param>
    /// <param name="width"></param>
    /// <param name="local"></param>
    /// <returns></returns>
    public static Vector2[] Create2DOutline(CurvySplineBase spline, float angleDiff, float width, Transform local)
    {
        if (local == null)
            local = spline.transform;

        var tFirst = 0f;
        int direction = 1;

        var result = new List<Vector2>();
        CyreNiaCurveSpawner.CalculateCurveOffset(spline, 0f, new CyreNiaCurveSpawner.CurveSpawnerPositionOffsetInfo(0f, 0f, width * 0.5f, Vector3.zero), false);
        // Points at +width/2 are inserted at the front and points at -width/2 are appended, so the
        // array runs one side backward and then the other side forward. With stations t0, t1 and
        // t2 the result is [P2, P1, P0, M0, M1, M2], which forms a closed ring.
        result.Insert(0, CalculateOffset(spline, 0, width * 0.5f, local));
        result.Add(CalculateOffset(spline, 0, -width * 0.5f, local));

        while (tFirst < 1f)
        {
            // Only the updated tFirst is used here. The offset points are then computed again at
            // that parameter.
            spline.MoveByAngle(ref tFirst, ref direction, angleDiff, CurvyClamping.Clamp, 0.0005f);
            result.Insert(0, CalculateOffset(spline, tFirst, width * 0.5f, local));
            result.Add(CalculateOffset(spline, tFirst, -width * 0.5f, local));
        }

        return result.ToArray();
    }

    /// <summary>
    /// Gets the curve point shifted by tangentOffset from CyreNiaCurveSpawner and converts it with
    /// local's worldToLocalMatrix.
    /// </summary>
    private static Vector3 CalculateOffset(CurvySplineBase spline, float t, float tangentOffset, Transform local)
    {
        var pointLocal = CyreNiaCurveSpawner.CalculateCurveOffset(spline, t, new CyreNiaCurveSpawner.CurveSpawnerPositionOffsetInfo(0, 0, tangentOffset, Vector3.zero), false);
        return local.worldToLocalMatrix.MultiplyPoint3x4(pointLocal);
    }

    #endregion

    /// <summary>
    /// Copies the z of the first control point's world position onto every later control point. The
    /// first point itself is left as it is. The spline is refreshed once, after all points are
    /// moved, and not at all when it has no control points.
    /// </summary>
    public static void AlignPositionsTo2D(CurvySpline spline)
    {
        if (spline.ControlPointCount > 0)
        {
            var first = spline.ControlPoints[0].Transform.position;
            for (var i = 1; i < spline.ControlPointCount; i++)
            {
                var tmp = spline.ControlPoints[i].Position;
                tmp.z = first.z;
                spline.ControlPoints[i].Position = tmp;
            }
            spline.Refresh();
        }
    }

    /// <summary>
    /// Sets every control point to the same fixed rotation of -90 degrees about x, then refreshes
    /// the spline once.
    /// </summary>
    public static void AlignUpVectorsTo2D(CurvySpline spline)
    {
        foreach (var cp in spline.ControlPoints)
            cp.Transform.rotation = Quaternion.Euler(-90, 0, 0);
        spline.Refresh();
    }
    #endregion

    #region CurvySplineRefreshingListener utility

    /// <summary>
    /// With DoStayAwakeOnStart the handler is subscribed to each non-null spline and the target
    /// refreshes itself. Otherwise the target is disabled if it is a MonoBehaviour, and nothing is
    /// subscribed.
    /// </summary>
    public static void InitializeRefreshingSplineListener(CurvySplineListener target, CurvySplineBase.RefreshEvent refreshListener)
    {
        if (target.DoStayAwakeOnStart)
        {
            var splines = target.ListeningToSplines;
            if (splines != null)
            {
                foreach (var spline in splines)
                {
                    if (spline != null)
                    {
                        // Forces a spline that isn't initialized yet to build now, so its data is
                        // ready before the target's first refresh.
                        if (!spline.IsInitialized)
                            spline.RefreshImmediately(true, true, true);
                        spline.OnRefresh += refreshListener;
                    }
                }

                if (target.DoStayAwakeOnStart)
                    target.Refresh(false);
            }
        }
        else
        {
            var mb = target as MonoBehaviour;
            if (mb != null)
                mb.enabled = false;
        }
    }

    /// <summary>
    /// Removing the handler before adding it again means repeated calls, such as one per frame,
    /// keep at most one subscription from this pair. When DoRefreshOnChange is false, the handler
    /// stays detached.
    /// </summary>
    public static void UpdateRefreshingSplineListener(CurvySplineListener target, CurvySplineBase.RefreshEvent refreshListener)
    {
        var splines = target.ListeningToSplines;
        if (splines == null)
            return;

        foreach (var spline in splines)
        {
            if (spline != null)
            {
                // just in case of DoRefreshOnChange has been changed.
                spline.OnRefresh -= refreshListener;

                // connect again
                if (target.DoRefreshOnChange)
                    spline.OnRefresh += refreshListener;
            }
        }
    }

    public static void DisableRefreshingSplineListener(CurvySplineListener target, CurvySplineBase.RefreshEvent refreshListener)
    {
        var splines = target.ListeningToSplines;
        if (splines == null)
            return;

        foreach (var spline in splines)
        {
            if (spline != null)
                // anyway, disconnect ...
                spline.OnRefresh -= refreshListener;
        }
    }

    /// <summary>
    /// A spline that raises the event but is no longer listed gets the handler removed on that
    /// first event, so switching splines needs no explicit unsubscribe. Returns true only for
    /// splines still listed.
    /// </summary>
    public static bool HandleRefreshingSplineEvent(CurvySplineListener target, CurvySplineBase.RefreshEvent refreshListener, CurvySplineBase sender)
    {
        if (!target.ListeningToSplines.Contains(sender))
        {
            sender.OnRefresh -= refreshListener; // stop listening ...
            return false;
        }
        return true;
    }
    #endregion

    #region Compare functions for conditional modifications

    /// <summary>
    /// Each Compare helper overwrites toModify only when it differs from source. hasBeenModified is
    /// only ever set to true, never reset, so a chain of calls reports whether any one of them
    /// changed something. The ScriptableObject receiver lets callers write this.CompareFloat(...).
    /// </summary>
    public static void CompareBools(this ScriptableObject o, ref bool toModify, bool source, ref bool hasBeenModified)
    {
        if (toModify != source)
        {
            toModify = source;
            hasBeenModified = true;
        }
    }

    public static void CompareInt(this ScriptableObject o, ref int toModify, int source, ref bool hasBeenModified)
    {
        if (toModify != source)
        {
            toModify = source;
            hasBeenModified = true;
        }
    }

    public static void CompareFloat(this ScriptableObject o, ref float toModify, float source, ref bool hasBeenModified)
    {
        if (toModify != source)
        {
            toModify = source;
            hasBeenModified = true;
        }
    }

    public static void CompareVector2(this ScriptableObject o, ref Vector2 toModify, Vector2 source, ref bool hasBeenModified)
    {
        if (toModify != source)
        {
            toModify = source;
            hasBeenModified = true;
        }
    }

    /// <summary>
    /// A null curve counts as having 0 keys. If the key counts match, keys are compared from last
    /// to first and the loop stops at the first difference. Two null curves compare equal and leave
    /// toModify null. A null source copies an empty key array into a new or existing curve.
    /// </summary>
    public static void CompareAnimationCurve(this ScriptableObject o, ref AnimationCurve toModify, AnimationCurve source, ref bool hasBeenModified)
    {
        var differs = false;
        var i = toModify != null ? toModify.length : 0;
        var sourceLength = source != null ? source.length : 0;
        if (i != sourceLength)
            differs = true;
        else
        {
            i--;
            while (i >= 0)
            {
                if (!toModify[i].Equals(source[i]))
                {
                    differs = true;
                    break;
                }
                i--;
            }
        }
        if (differs)
        {
            if (toModify == null)
                toModify = new AnimationCurve();
            toModify.keys = source != null ? source.keys : new Keyframe[0];
            hasBeenModified = true;
        }
    }

    /// <summary>
    /// Uses UnityEngine.Object comparison, so a reference to a destroyed object compares equal to
    /// null.
    /// </summary>
    public static void CompareReferenceEquals(this ScriptableObject o, ref Object toModify, Object source, ref bool hasBeenModified)
    {
        if (toModify != source)
        {
            toModify = source;
            hasBeenModified = true;
        }
    }

    #endregion

    #region Spline base utility

    /// <summary>
    /// Steps tf along the spline in steps of stepSize, adding up the angle between each pair of
    /// successive tangents. It returns the position where the total first reaches angle. tf and
    /// direction are updated in place so the caller can continue from there. With fast set, the
    /// Fast variants of interpolation and tangent are used.
    /// </summary>
    public static Vector3 MoveByAngleAlgorithm(this CurvySplineBase spline, ref float tf, ref int direction, float angle, CurvyClamping clamping, float stepSize, bool fast)
    {
        // Only Clamp and Loop are handled. PingPong logs an error and returns Vector3.zero without
        // moving tf.
        if (clamping == CurvyClamping.PingPong)
        {
            Debug.LogError("CurvySplineBase.MoveByAngle: PingPong clamping isn't supported!");
            return Vector3.zero;
        }

        // a <1 angle doesn't make sense
        angle = Mathf.Max(1f, angle);

        float accumulatedAngle = 0f;
        var posA = fast ? spline.InterpolateFast(tf) : spline.Interpolate(tf);
        var tanA = fast ? spline.GetTangentFast(tf) : spline.GetTangent(tf);
        // Caps the walk at 10000 steps. With the minimum stepSize of 1/10000, that is enough to
        // cross the whole 0..1 range once.
        var iter = 10000;

        // just for safety a minimum of steps .
        stepSize = Mathf.Max(1f / iter, stepSize);

        while (iter-- > 0)
        {
            var tfNext = tf + stepSize * direction;

            // Under Clamp, stepping past an end sets tf to exactly 0 or 1 and returns that end
            // point, which is what ends the outline loops. Under Loop, tf wraps around by 1.
            if (tfNext > 1)
            {
                if (clamping == CurvyClamping.Loop)
                {
                    tfNext = tfNext - 1;
                }
                else // must be clamp, see above
                {
                    tf = 1;
                    return fast ? spline.InterpolateFast(1) : spline.Interpolate(1);
                }
            }
            else if (tfNext < 0)
            {
                if (clamping == CurvyClamping.Loop)
                {
                    tfNext = tfNext + 1;
                }
                else // must be clamp, see above
                {
                    tf = 0;
                    return fast ? spline.InterpolateFast(0) : spline.Interpolate(0);
                }
            }

            var posB = fast ? spline.InterpolateFast(tfNext) : spline.Interpolate(tfNext);
            var tanB = fast ? spline.GetTangentFast(tfNext) : spline.GetTangent(tfNext);
            var diffAngle = Vector3.Angle(tanA, tanB);
            var aggregate = diffAngle + accumulatedAngle;
            // For example, with angle 10, stepSize 0.0005 and tangents turning 1 degree per step,
            // the tenth step gives an aggregate of 10. It returns with tf advanced by 0.005.
            if (aggregate >= angle)
            {
                tf = tfNext;
                return fast ? spline.InterpolateFast(tf) : spline.Interpolate(tf);
            }
            accumulatedAngle = aggregate;
            tanA = tanB;
            posA = posB;
            tf = tfNext;
        }
        // Reached only when the step cap runs out before the angle is met. Returns the last
        // sampled position, with tf already at that sample.
        return posA;
    }
    #endregion
}
