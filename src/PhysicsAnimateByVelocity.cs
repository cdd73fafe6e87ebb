/*
 * Each frame, copies a 2D body's angular velocity and linear speed into two animator float
 * parameters. The body is the assigned PhysicsBody, or the first Rigidbody2D found in the parents
 * at Start.
 */
using UnityEngine;

[AddComponentMenuAttribute("Animation/Animate By Physics Velocity")]
public class PhysicsAnimateByVelocity : MonoBehaviour {

    /// <summary>
    /// {Range 0 1 0 1}
    /// </summary>
    [LimitAnimParameter(LimitAnimParameterType.Float)]
    public AnimParameterSelector AngularVelocityAnimationParameter;

    /// <summary>
    /// {Range 0 1 0 1}
    /// </summary>
    [LimitAnimParameter(LimitAnimParameterType.Float)]
    public AnimParameterSelector VelocityAnimationParameter;

    public Rigidbody2D PhysicsBody;

    // Use this for initialization
    void Start()
    {
        if(PhysicsBody == null)
        {
            PhysicsBody = GetComponentInParent<Rigidbody2D>();
        }
	}

    void Update()
    {
        // Without a body no parameter is written.
        if (PhysicsBody != null)
        {
            AngularVelocityAnimationParameter.ApplyFloat(PhysicsBody.angularVelocity);
            VelocityAnimationParameter.ApplyFloat(PhysicsBody.velocity.magnitude);
        }
    }
}
