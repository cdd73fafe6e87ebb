// Stand-in of the Curvy spline asset, written from this game's calls: a control point, a child of its spline.
using UnityEngine;

public class CurvySplineSegment : MonoBehaviour
{
    // The world position; a spline with AutoRefresh follows a moved point at its next Update.
    public Vector3 Position
    {
        get { return transform.position; }
        set { transform.position = value; }
    }

    public Transform Transform { get { return transform; } }
}
