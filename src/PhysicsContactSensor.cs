/*
 * Each frame, sets PlayerIsInContact on while any player touches the zone and off otherwise.
 */
using UnityEngine;
using ModestTree;


[AddComponentMenuAttribute("FlingPhysics/Contact Sensor")]
public class PhysicsContactSensor :MonoBehaviour {


    [SerializeField]
    BooleanDispatcher PlayerIsInContactOverride;

    public BooleanDispatcher PlayerIsInContact
    {
        get
        {
            if (PlayerIsInContactOverride == null)
            {
                PlayerIsInContactOverride = this.gameObject.AddComponent<BooleanDispatcher>();
            }

            return PlayerIsInContactOverride;
        }
    }

    PhysicsZoneHandler ZoneHandler;

    void Awake()
    {
        ZoneHandler = this.GetOrAddPhysicsZoneHandler();

        
    }

    void Update()
    {
        // Update reads the field and not the property, so no dispatcher is added here. One exists
        // only if assigned or created by reading PlayerIsInContact.
        if (PlayerIsInContactOverride != null)
        {
            PlayerIsInContactOverride.SetEnabled(this, ZoneHandler.PlayersTouchingCount > 0);
        }
    }

}
