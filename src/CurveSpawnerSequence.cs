using System;
using UnityEngine;

/// <summary>
/// Serializable, so Unity stores it inline inside the component field that holds it.
/// </summary>
[Serializable]
public class CurveSpawnerSequence
{
    /// <summary>
    /// Prefab, that is spawned to cover this portion of the curve.
    /// </summary>
    public GameObject Prefab;
    /// <summary>
    /// Absolute distance of curve, that is separately covered.
    /// </summary>
    public float Distance;
    /// <summary>
    /// Angle in degrees of rotation along the curve.
    /// </summary>
    public Vector3 Twist;
}
