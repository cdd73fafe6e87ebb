/*
 * Refreshes the game's combo whenever a player enters this zone, listening only while the
 * component is enabled.
 */
using UnityEngine;

public class PhysicsRefreshComboZone : MonoBehaviour
{
    PhysicsZoneHandler Handler;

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
        GameController.Instance.ComboController.RefreshCombo();
    }
}
