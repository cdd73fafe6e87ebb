using System;
using UnityEngine;

public class PositionHandle : MonoBehaviour 
{
    public Vector3 Position;
	public float Priority;

    public void DestroyHandle()
    {
        // Unity's overloaded equality makes this false once the component is destroyed, so a
        // repeated call does nothing.
        if (this != null)
        {
            // Stops counting at once, so a lock released this frame no longer holds the player.
            enabled = false;
            UnityEngine.Object.Destroy(this);
        }
    }
}
