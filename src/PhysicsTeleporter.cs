/*
 * Links two teleporters. When a player enters this zone, the player is recorded here, and
 * ReceivePlayer is called on OtherTeleporter. That call activates the receiver's scene root, locks
 * the player to the receiver's position, and stores the camera's heading offset and angles. The
 * receiver's Update, once its own zone reports the player touching, releases the lock and jumps
 * the camera using the stored values. CanTeleport is true only while a partner is set and no
 * player is recorded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PhysicsTeleporter : MonoBehaviour
{
    public PhysicsTeleporter OtherTeleporter;
    [SerializeField]
    private BooleanDispatcher CanTeleportOverride;
    PhysicsZoneHandler Handler;
    /// <summary>
    /// Entries made on the sending side have no lock handle, while entries made by ReceivePlayer
    /// carry one until the player arrives.
    /// </summary>
    Dictionary<IPlayer, PhysicsTeleporterInfo> InTeleporter = new Dictionary<IPlayer, PhysicsTeleporterInfo>();

    public BooleanDispatcher CanTeleport
    {
        get
        {
            if (CanTeleportOverride == null)
            {
                CanTeleportOverride = this.gameObject.AddComponent<BooleanDispatcher>();
            }
            return CanTeleportOverride;
        }
    }

    // Use this for initialization
    void Awake()
    {
        Handler = this.GetOrAddPhysicsZoneHandler();
    }

    void OnEnable()
    {
        Handler.OnPlayerEnteredZone += HandleOnPlayerEnteredZone;
    }

    void OnDisable()
    {
        Handler.OnPlayerEnteredZone -= HandleOnPlayerEnteredZone;
    }

    void HandleOnPlayerEnteredZone(PhysicsZoneHandler handler, PhysicsZoneHandlerEventInfo info)
    {
        // The receiver already holds an entry for the arriving player, so entering its zone does
        // not send the player straight back.
        if (OtherTeleporter != null && !InTeleporter.ContainsKey(info.Player))
        {
            InTeleporter.Add(info.Player, new PhysicsTeleporterInfo());
            OtherTeleporter.ReceivePlayer(info.Player);
        }
    }

    void Update()
    {
        // Keys are copied first because entries are removed inside the loop.
        IPlayer[] players = new IPlayer[InTeleporter.Count];
        InTeleporter.Keys.CopyTo(players, 0);

        foreach (IPlayer player in players)
        {
            // An entry without a lock, or one whose lock has been released, is removed once the
            // player stops touching.
            if (!Handler.PlayerIsTouching(player) && InTeleporter[player].ReceivingFixedPositionHandle == null)
            {
                InTeleporter.Remove(player);
            }
            else if (Handler.PlayerIsTouching(player) && InTeleporter[player].ReceivingFixedPositionHandle != null)
            {
                InTeleporter[player].ReceivingFixedPositionHandle.DestroyHandle();
                InTeleporter[player].ReceivingFixedPositionHandle = null;

                ICameraTargetInfoSource lastTargetInfoSource = GameController.Instance.CameraManager.MainCamera.CurrentTargetInfo; 
                if (lastTargetInfoSource != null)
                {
                    // Make the camera jump
                    CameraTargetInfo adjustedTargetInfo = lastTargetInfoSource.TargetInfo;
                    // Shifts the captured camera position by the offset stored on receipt and
                    // restores the stored angles, so the camera keeps its framing around the
                    // player.
                    adjustedTargetInfo.CapturePosition += InTeleporter[player].HeadingOffset;
                    adjustedTargetInfo.CaptureEulers = InTeleporter[player].Eulers;
                    GameController.Instance.CameraManager.MainCamera.JumpTo(adjustedTargetInfo);
                }
            }
        }

        CanTeleport.SetEnabled(this, OtherTeleporter != null && InTeleporter.Count == 0);
    }

    public void ReceivePlayer(IPlayer player)
    {
        // The receiver's scene root is activated before the player is locked to its position.
        SceneNode root = GameController.Instance.SceneGraphManager.GetRoot(transform);
        if (root != null)
        {
            GameController.Instance.SceneGraphManager.ActivateNode(root);
        }

        // Store the camera position
        PhysicsTeleporterInfo info = new PhysicsTeleporterInfo();
        info.ReceivingFixedPositionHandle = player.createPositionLockHandle(transform.position);

        CameraHeading currentHeading = GameController.Instance.CameraManager.MainCamera.CurrentHeading;
        ICameraTargetInfoSource lastTargetInfoSource = GameController.Instance.CameraManager.MainCamera.CurrentTargetInfo; 
        info.Eulers = currentHeading.CameraEulers;
        if (lastTargetInfoSource != null)
        {
            CameraHeading fixedTargetHeading = CameraHeading.FromTargetInfo(((Component)GameController.Instance.CameraManager.MainCamera).camera, lastTargetInfoSource.TargetInfo);
            // The offset stays zero when the camera has no current target info.
            info.HeadingOffset = currentHeading.CameraPosition - fixedTargetHeading.CameraPosition;
        }
        // Dictionary.Add throws if this teleporter already holds an entry for the player.
        InTeleporter.Add(player, info);
    }

    class PhysicsTeleporterInfo
    {
        public PositionHandle ReceivingFixedPositionHandle;
        public Vector3 HeadingOffset;
        public Vector3 Eulers;
    }
}
