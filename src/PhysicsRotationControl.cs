/*
 * Caps the body's angular speed at MaxRot. It also sets angular drag to the Damping curve, read at
 * the speed as a fraction of MaxRot, times MaxDamping.
 */
using UnityEngine;

public class PhysicsRotationControl : MonoBehaviour
{
    [Range(0, 4500)]
    public float MaxRot = 4500;
    [Range(0, 5)]
    public float MaxDamping = 5;
    public AnimationCurve Damping;

    private Rigidbody2D PhysicsBody;
    
    // Use this for initialization
    void Start()
    {
        PhysicsBody = gameObject.GetComponent<Rigidbody2D>();
    }

    void FixedUpdate()
    {
        if (Mathf.Abs(PhysicsBody.angularVelocity) > MaxRot)
        {
            PhysicsBody.angularVelocity = Mathf.Sign(PhysicsBody.angularVelocity) * MaxRot;
        }
        // Example: at 2250 with MaxRot 4500, the curve is read at 0.5, and the result is
        // multiplied by MaxDamping.
        PhysicsBody.angularDrag = Damping.Evaluate(Mathf.Abs(PhysicsBody.angularVelocity) / MaxRot) * MaxDamping;
    }
}
