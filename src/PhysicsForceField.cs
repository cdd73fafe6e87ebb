/*
 * Each physics step, adds up the vectors of every configured vector field at each touching
 * player's position. The sum is applied to that player as a force scaled by the step time.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("FlingPhysics/Force Field")]
public class PhysicsForceField : MonoBehaviour
{
    [SerializeField]
    private Collider2D ColliderOverride;
    private PhysicsZoneHandler ZoneHandler;
    [IUnifiedContainer]
    [SerializeField]
    private List<IVectorFieldContainer> VectorFields = new List<IVectorFieldContainer>();

    void Awake()
    {
        if (ColliderOverride != null)
        {
            ZoneHandler = ColliderOverride.GetOrAddPhysicsZoneHandler();
        }
        else
        {
            ZoneHandler = this.GetOrAddPhysicsZoneHandler();
        }
    }

    void FixedUpdate()
    {
        // Loop through colliders found in this frame
        foreach (IPlayer player in ZoneHandler.PlayersTouching)
        {
            // The sum starts at zero for each player, so a player with no usable fields gets a
            // zero force.
            Vector2 vec = Vector2.zero;
            foreach (IVectorFieldContainer vectorField in VectorFields)
            {
                // Containers with no Result contribute nothing.
                if (vectorField.Result != null)
                {
                    vec += vectorField.Result.VectorAtPosition(player.Position);
                }
            }

            // Inside FixedUpdate, Time.deltaTime returns the fixed timestep.
            player.ApplyForce(vec, Time.deltaTime);
        }
    }
}
