/*
 * Copies a camera dimension's smooth time and maximum velocity onto a SmoothDamper's settings.
 */
using UnityEngine;

public static class SmoothDamperExtensions
{
    public static void SetFromCameraDimension<T>(this SmoothDamper<T> d, CameraConfigDimension dimension)
    {
        d.SmoothTime = dimension.SmoothTime;
        d.MaxSpeed = dimension.MaxVelocity;
    }
}
