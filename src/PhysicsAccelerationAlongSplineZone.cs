/*
 * Steers every player touching the zone along a spline on each physics step. The nearest spline
 * point supplies a tangent direction. The player's speed along that tangent is pushed toward the
 * MinVelocity..MaxVelocity band with a force shaped by ForceByVelocity. A sideways force, shaped
 * by ForceTowardsByDistance, pulls the player back toward the curve. Awake caches the zone
 * handler, and FixedUpdate does nothing until Spline is set.
 */
using UnityEngine;

[AddComponentMenuAttribute("FlingPhysics/Acceleration Along Spline Zone")]
public class PhysicsAccelerationAlongSplineZone : MonoBehaviour {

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

    /// <summary>
    /// Target sideways speed toward the spline, used only while the player drifts away from it.
    /// </summary>
    public float VelocityTowards = 50.0f;
    /// <summary>
    /// Distance from the spline that maps to input 1 of ForceTowardsByDistance.
    /// </summary>
    public float MaxDistance = 1.0f;
    /// <summary>
    /// Cap on the sideways force, scaled by ForceTowardsByDistance.
    /// </summary>
    public float MaxForceTowards = 200.0f;
    public AnimationCurve ForceTowardsByDistance = AnimationCurve.Linear(.2f, 0, 1, 1);

    public bool Bidirectional = true;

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

            // With Bidirectional off, dir keeps the tangent's own direction, so velocity below can
            // be negative and falls into the velocity <= 0 branch.
            if(Vector2.Dot(dir,player.Velocity) < 0 && Bidirectional)
            {
                dir *= -1.0f;
            }

            float velocity = Vector2.Dot(player.Velocity, dir);

            Vector2 baseVel = dir * velocity;

            // InverseLerp clamps to 0..1. With Min 0, Max 100 and speed 25 the curve input is
            // 0.25, and the default flat curve gives targetForce = Force = 200.
            float targetForce = ForceByVelocity.Evaluate(Mathf.InverseLerp(MinVelocity, MaxVelocity, velocity)) * Force;
            Vector2 appliedForce = targetForce * dir * Time.deltaTime;
            // This is one step's speed change. Force 200, dt 0.02 and mass 1 give 4.
            float actualDelta = (Mathf.Sign(targetForce) * appliedForce.magnitude / player.Mass);

            float ratio = 1;
            if (velocity > 0)
            {
                float maxRat = Mathf.Max(1.0f, MaxVelocity / velocity);
                float minRat = Mathf.Min(1.0f, MinVelocity / velocity);

                // ratio multiplies the along-tangent speed, and the new speed may not pass
                // MaxVelocity or drop below MinVelocity. Speed 25 with delta 4 gives 29/25 = 1.16.
                // Speed 98 gives 102/98, capped to 100/98 so the result lands on 100.
                ratio = Mathf.Min(maxRat, Mathf.Max(minRat, (velocity + actualDelta) / velocity));
            }

            // This force changes baseVel by (ratio - 1) in one step. Speed 25, ratio 1.16, dt 0.02
            // and mass 1 give 200 along dir.
            Vector2 stillForce = (baseVel * (ratio - 1.0f) / Time.deltaTime) * player.Mass;
            if (velocity <= 0)
            {
                // At rest or moving backwards there is no speed to scale: the step's change is added
                // along the tangent, up to MaxVelocity, and never pushes the ball further back.
                stillForce = (dir * (Mathf.Clamp(velocity + actualDelta, velocity, MaxVelocity) - velocity) / Time.deltaTime) * player.Mass;
            }
            Vector2 towardsForce = Spline.InterpolateFast(t) - player.Position;
            float distance = towardsForce.magnitude;

            // The tangent rotated 90 degrees, flipped below to face the spline point.
            Vector2 normTowards = new Vector2(-dir.y, dir.x);
            normTowards.Normalize();

            if (Vector2.Dot(towardsForce, normTowards) < 0)
            {
                normTowards *= -1.0f;
            }

            float towardsVelocity = Vector2.Dot(normTowards, player.Velocity);
            Vector2 towardsField = Vector2.zero;

            // A negative value means the player is moving away from the spline. At distance 0.5
            // with MaxDistance 1 the default curve gives 0.375, so the pull is capped at 75.
            if(towardsVelocity < 0)
            {
                float towards = ForceTowardsByDistance.Evaluate(Mathf.InverseLerp(0, MaxDistance, distance)) * MaxForceTowards;
                float towardsVecMag = Mathf.Clamp((VelocityTowards - towardsVelocity) / Time.deltaTime * player.Mass, -towards, towards);

                towardsField = normTowards * towardsVecMag;
            }

            player.ApplyForce(stillForce+towardsField, Time.deltaTime);


        }
    }
}
