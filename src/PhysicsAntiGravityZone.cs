/*
 * Holds one anti-gravity handle for each player inside the zone. The handle is created on entry
 * and destroyed on exit. OnEnable first creates handles for players already touching, then
 * subscribes to entry and exit. OnDisable unsubscribes and destroys every handle still held.
 */
using UnityEngine;
using System.Collections.Generic;

public class PhysicsAntiGravityZone :  MonoBehaviour {

    [SerializeField]
    Collider2D ColliderOverride;

    class PhyiscsAntiGravityZoneInfo
    {
        public BooleanHandle AntiGravityHandle;
    }

    PhysicsZoneHandler ZoneHandler;
    /// <summary>
    /// Entries exist only for players counted as inside. Exit or Purge removes them.
    /// </summary>
    Dictionary<IPlayer, PhyiscsAntiGravityZoneInfo> Infos = new Dictionary<IPlayer, PhyiscsAntiGravityZoneInfo>();

    void Awake()
    {

        ZoneHandler = ColliderOverride != null ? ColliderOverride.GetOrAddPhysicsZoneHandler() : this.GetOrAddPhysicsZoneHandler();
    }

    void OnEnable()
    {

        foreach (var player in ZoneHandler.PlayersTouching)
        {
            PlayerEntered(player);
        }
        ZoneHandler.OnPlayerEnteredZone += HandleOnPlayerEnteredZone;
        ZoneHandler.OnPlayerExitedZone += HandleOnPlayerExitedZone;
    }

    void OnDisable()
    {
        ZoneHandler.OnPlayerEnteredZone -= HandleOnPlayerEnteredZone;
        ZoneHandler.OnPlayerExitedZone -= HandleOnPlayerExitedZone;

        Purge();
    }

    void HandleOnPlayerEnteredZone (PhysicsZoneHandler handler, PhysicsZoneHandlerEventInfo info)
    {
        PlayerEntered(info.Player);
    }

    void PlayerEntered(IPlayer p)
    {
        var relegationInfo = new PhyiscsAntiGravityZoneInfo();

        relegationInfo.AntiGravityHandle = p.CreateAntiGravityHandle();
        // Add requires that the player has no entry yet.
        Infos.Add(p, relegationInfo);
    }



    void HandleOnPlayerExitedZone (PhysicsZoneHandler handler, PhysicsZoneHandlerEventInfo info)
    {
        Infos[info.Player].AntiGravityHandle.DestroyHandle();
        Infos.Remove(info.Player);
    }

    void Purge()
    {
        foreach(var info in Infos.Values)
        {
            if(info.AntiGravityHandle != null)
            {
                info.AntiGravityHandle.DestroyHandle();
            }
            // The handle is nulled so a destroyed handle is not held.
            info.AntiGravityHandle = null;
        }
        Infos.Clear();
        
    }
}
