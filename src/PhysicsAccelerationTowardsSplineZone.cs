/*
 * Scales each touching player's speed along the nearest spline tangent toward the
 * MinVelocity..MaxVelocity band. The force comes from ForceByVelocity, applied on every physics
 * step. Unlike the along-spline zone, dir always follows the player's motion and no sideways pull
 * is added. Nothing runs until Spline is set.
 */
using UnityEngine;

[AddComponentMenuAttribute("FlingPhysics/Acceleration Along Spline Zone")]
public class PhysicsAccelerationTowardsSplineZone : MonoBehaviour {

    /// <summary>
    /// {Hide}
    /// </summary>
    public CurvySplineBase Spline;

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

    public float MaxDistance = 1.0f;
    public AnimationCurve ForceByDistance = AnimationCurve.Linear(0, 0, 1, 1);

    PhysicsZoneHandler ZoneHandler;


    

    void Awake()
    {
        ZoneHandler = this.GetOrAddPhysicsZoneHandler();


        
    }

    void FixedUpdate()
    {
        if (Spline == null)
            return;

        Spline.RefreshImmediately();
        foreach (var player in ZoneHandler.PlayersTouching)
        {
            float t = Spline.GetNearestPointTF(player.Position);
            Vector2 dir = Spline.GetTangentFast(t);
            dir.Normalize();

            // Always flipped to match the motion, so the along-tangent speed is never negative.
            if(Vector2.Dot(dir,player.Velocity) < 0)
            {
                dir *= -1.0f;
            }

            float velocity = Vector2.Dot(player.Velocity, dir);

            Vector2 baseVel = dir * velocity;
            // distance holds the along-tangent speed and is used as that speed below.
            float distance = velocity;


            float targetForce = ForceByVelocity.Evaluate(Mathf.InverseLerp(MinVelocity, MaxVelocity, distance)) * Force;
            Vector2 appliedForce = targetForce * dir.normalized * Time.deltaTime;
            // The change is the step force over mass, with the sign of the force kept.
            float actualDelta = (Mathf.Sign(targetForce) * appliedForce.magnitude / player.Mass);

            float ratio = 1;
            // At zero speed ratio stays 1, so a resting player gets no force.
            if (distance > 0)
            {
                float maxRat = Mathf.Max(1.0f, MaxVelocity / distance);
                float minRat = Mathf.Min(1.0f, MinVelocity / distance);

                ratio = Mathf.Min(maxRat, Mathf.Max(minRat, (distance + actualDelta) / distance));
            }

            // This is the speed change (ratio - 1) * baseVel turned into a force over one step.
            // Ratio 1.16 at speed 25 with dt 0.02 and mass 1 gives 200.
            player.ApplyForce((baseVel * (ratio - 1.0f) / Time.deltaTime) * player.Mass, Time.deltaTime);


        }
    }
}
