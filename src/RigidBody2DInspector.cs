/*
 * Logs the assigned Collider2D's shapeCount to the console every frame.
 */
using UnityEngine;

public class RigidBody2DInspector : MonoBehaviour
{
    public Collider2D Collider;
    private void Update()
    {
        UnityEngine.Debug.Log(this.Collider.shapeCount);
    }
}
