/*
 * Ends the current combo whenever a player enters the zone. It listens only while enabled.
 */
using UnityEngine;

public class PhysicsEndComboZone : MonoBehaviour {


    PhysicsZoneHandler Handler;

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
        GameController.Instance.ComboController.EndCombo();
    }

}
