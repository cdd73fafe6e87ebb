using UnityEngine;

/// <summary>
/// A vector field that gives its one vector at every position.
/// </summary>
[AddComponentMenu("FlingPhysics/Constant Vector Field")]
public class ConstantVectorField : MonoBehaviour, IVectorField
{
    public Vector2 Vector;

    public Vector2 VectorAtPosition(Vector2 position)
    {
        return Vector;
    }
}
