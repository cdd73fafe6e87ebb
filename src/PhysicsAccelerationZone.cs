/*
 * Speeds up or slows each touching player along its current direction of travel. The force comes
 * from ForceByVelocity at the player's speed and is limited so the speed does not leave the
 * MinVelocity..MaxVelocity band in one physics step.
 */
using UnityEngine;

[AddComponentMenuAttribute("FlingPhysics/Acceleration Zone")]
public class PhysicsAccelerationZone:MonoBehaviour
{

    public float Force = 200.0f;

    /// <summary>
    /// {Range 0 100}
    /// </summary>
    [RangeAttribute(0.0f,100.0f)]
    public float MinVelocity = 0.0f;

    /// <summary>
    /// {Range 0 100}
    /// </summary>
    [RangeAttribute(0.0f, 100.0f)]
    public float MaxVelocity = 100.0f;

    /// <summary>
    /// {Limit 0 1 0 1}
    /// </summary>
    public AnimationCurve ForceByVelocity = AnimationCurve.Linear(0, 1, 1, 1);

    PhysicsZoneHandler ZoneHandler;


    void Awake()
    {
        ZoneHandler = this.GetOrAddPhysicsZoneHandler();
    }

    void FixedUpdate()
    {
        foreach (var player in ZoneHandler.PlayersTouching)
        {
            Vector2 dir = player.Velocity;
            float velocity = dir.magnitude;
            float targetForce = ForceByVelocity.Evaluate(Mathf.InverseLerp(MinVelocity,MaxVelocity,velocity)) * Force;
            Vector2 appliedForce = targetForce * dir.normalized * Time.deltaTime;
            float actualDelta = (Mathf.Sign(targetForce) * appliedForce.magnitude / player.Mass);
            

            float ratio = 1;
            // A resting player has no direction, so ratio stays 1 and no force is applied.
            if(velocity > 0)
            {
                float maxRat = Mathf.Max(1.0f, MaxVelocity / velocity);
                float minRat = Mathf.Min(1.0f, MinVelocity / velocity);

                // If the speed is already above MaxVelocity, maxRat is 1 and only slowing is
                // allowed. Below MinVelocity, minRat is 1 and only speeding up is allowed.
                ratio = Mathf.Min(maxRat, Mathf.Max(minRat, (velocity + actualDelta) / velocity));
            }
                
            player.ApplyForce((player.Velocity * (ratio - 1.0f) / Time.deltaTime) * player.Mass, Time.deltaTime);
        }
    }
}
