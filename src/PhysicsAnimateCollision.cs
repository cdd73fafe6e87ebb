/*
 * Fires the HasCollided trigger when a collision's relative speed exceeds CollisionMax. With the
 * default 0, any moving contact fires it.
 */
using UnityEngine;

[AddComponentMenuAttribute("Animation/Collision -> Trigger Parameter")]
public class PhysicsAnimateCollision : MonoBehaviour {


    public float CollisionMax = 0.0f;


    [LimitAnimParameter(LimitAnimParameterType.Trigger)]
    public AnimParameterSelector HasCollided;


    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.relativeVelocity.magnitude > CollisionMax)
        {
            HasCollided.ApplyTrigger();
        }
    }
	
}
