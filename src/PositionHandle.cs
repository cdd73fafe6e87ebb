using System;
using UnityEngine;

public class PositionHandle : MonoBehaviour 
{
    public Vector3 Position;
	public float Priority;

    public void DestroyHandle()
    {
        // Unity's overloaded equality makes this false once the component is destroyed, so a
        // repeated call does nothing. Disabled at once, so the manager stops counting it before the
        // deferred destroy.
        if (this != null)
        {
            enabled = false;
            UnityEngine.Object.Destroy(this);
        }
    }
}
