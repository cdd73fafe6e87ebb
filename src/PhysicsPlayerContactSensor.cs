/*
 * Reports players entering and leaving this object's zone through a PlayerActionDispatcher. An
 * entry is sent as a plain dispatch, and an exit is sent with IsPositive false.
 */
using UnityEngine;

[AddComponentMenu("FlingPhysics/Player Contact Sensor")]
public class PhysicsPlayerContactSensor : MonoBehaviour
{
    [SerializeField]
    private PlayerActionDispatcher PlayerIsInContactOverride;
    private PhysicsZoneHandler ZoneHandler;

    /// <summary>
    /// If nothing was assigned in the inspector, the first read adds a PlayerActionDispatcher to
    /// this object.
    /// </summary>
    public IPlayerActionDispatcher PlayerIsInContact
    {
        get
        {
            if (PlayerIsInContactOverride == null)
            {
                PlayerIsInContactOverride = this.gameObject.AddComponent<PlayerActionDispatcher>();
            }
            return PlayerIsInContactOverride;
        }
    }

    void Awake()
    {
        ZoneHandler = this.GetOrAddPhysicsZoneHandler();
    }

    void OnEnable()
    {
        ZoneHandler.OnPlayerEnteredZone += HandleOnPlayerEnteredZone;
        ZoneHandler.OnPlayerExitedZone += HandleOnPlayerExitedZone;
    }

    void OnDisable()
    {
        ZoneHandler.OnPlayerEnteredZone -= HandleOnPlayerEnteredZone;
        ZoneHandler.OnPlayerExitedZone -= HandleOnPlayerExitedZone;
    }

    void HandleOnPlayerEnteredZone(PhysicsZoneHandler handler, PhysicsZoneHandlerEventInfo info)
    {
        // Dispatches only if the dispatcher already exists, whether serialized or created by the
        // getter. The event handlers never create one.
        if (PlayerIsInContactOverride != null)
        {
            PlayerIsInContactOverride.Dispatch(info.Player, this);
        }
    }

    void HandleOnPlayerExitedZone(PhysicsZoneHandler handler, PhysicsZoneHandlerEventInfo info)
    {
        if (PlayerIsInContactOverride != null)
        {
            PlayerIsInContactOverride.Dispatch(info.Player, this, new ActionDispatcherState() { IsPositive = false });
        }
    }
}
