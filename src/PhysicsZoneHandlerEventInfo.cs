/*
 * Event payloads for zone events. The base type carries the player, and the collision type adds an
 * averaged contact normal, contact point and relative velocity taken from the Collision2D.
 */
using System;
using UnityEngine;

public class PhysicsZoneHandlerEventInfo : EventArgs
{
    public readonly IPlayer Player;

    public PhysicsZoneHandlerEventInfo(IPlayer player)
    {
        Player = player;
    }
}

public class PhysicsZoneCollisionEventInfo : PhysicsZoneHandlerEventInfo
{
    public readonly Vector2 PlayerNormal;
    public readonly Vector2 ContactLocation;
    public readonly Vector2 RelativeVelocity;

    /// <summary>
    /// The base player is resolved from the collision's game object, not taken from the player
    /// argument.
    /// </summary>
    public PhysicsZoneCollisionEventInfo(Collision2D col, IPlayer player) :
        base(col.gameObject.GetGameInterface<IPlayer>())
    {
        // Normal and location are averages over the collision's contacts, computed by
        // PhysicsUtility.
        PlayerNormal = PhysicsUtility.AverageNormals(col);
        ContactLocation = PhysicsUtility.AverageLocation(col);
        RelativeVelocity = col.relativeVelocity;
    }
}
