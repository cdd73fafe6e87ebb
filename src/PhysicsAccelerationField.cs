/*
 * Drives each touching player toward a target velocity on every physics step. The target is the
 * sum of all TargetVelocityFields sampled at the player's position. The force needed to reach it
 * within one step is clamped to the length of the summed MaxAppliedForceFields. Containers with no
 * Result are skipped, and the zone handler comes from the inspector or is fetched in Awake.
 */
using UnityEngine;
using System.Collections.Generic;
using ModestTree;

[AddComponentMenuAttribute("FlingPhysics/Acceleration Field")]
public class PhysicsAccelerationField : MonoBehaviour {


    [SerializeField]
    PhysicsZoneHandler ZoneHandlerOverride = null;

    [SerializeField]
    [IUnifiedContainerAttribute]
    List<IVectorFieldContainer> TargetVelocityFields = new List<IVectorFieldContainer>();

    [SerializeField]
    [IUnifiedContainerAttribute]
    List<IVectorFieldContainer> MaxAppliedForceFields = new List<IVectorFieldContainer>();

    void Awake()
    {
        if (ZoneHandlerOverride == null)
        {
            ZoneHandlerOverride = this.GetOrAddPhysicsZoneHandler();
        }
    }

    void FixedUpdate()
    {

        // The loop is skipped entirely when nobody is in the zone.
        if (ZoneHandlerOverride.PlayersTouchingCount > 0)
        {

            foreach (var player in ZoneHandlerOverride.PlayersTouching)
            {
                Vector2 vel = Vector2.zero;
                foreach (var fieldContainer in TargetVelocityFields)
                {
                    if (fieldContainer.Result != null)
                    {
                        vel += fieldContainer.Result.VectorAtPosition(player.Position);
                    }
                }

                Vector2 velDelta = vel - player.Velocity;

                Vector2 maxForce = Vector2.zero;
                foreach (var fieldContainer in MaxAppliedForceFields)
                {
                    if (fieldContainer.Result != null)
                    {
                        maxForce += fieldContainer.Result.VectorAtPosition(player.Position);
                    }
                }

                // A target of (10,0) from rest with dt 0.02 and mass 1 asks for (500,0). A summed
                // max field of (3,4) caps it to (5,0). With no max-force fields the cap is 0, so
                // no force is applied.
                Vector2 appliedForce = Vector2.ClampMagnitude((velDelta / Time.deltaTime) * player.Mass, maxForce.magnitude);

                player.ApplyForce(appliedForce, Time.deltaTime);

            }

        }

    }
}
