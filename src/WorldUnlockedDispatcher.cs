/*
 * Reports unlocked when the world zone it resolves is marked Unlocked by the injected build
 * configurator. Start injects dependencies and, if no zone source was set, finds one in the
 * parents before base.Start runs.
 */
using UnityEngine;
using ModestTree;
using ModestTree.Zenject;

public class WorldUnlockedDispatcher:StateDispatcherBase
{

    [Inject]
    PinballBuildConfigurator BuildConfigurator;

    [SerializeField]
    IWorldZoneSourceContainer WorldZoneOverride = new IWorldZoneSourceContainer();

    protected override void Start()
    {
        SuperInjector.SuperInject(this);
        if (WorldZoneOverride.Result == null)
        {
            WorldZoneOverride.Result = gameObject.GetGameInterfaceInParents<IWorldZoneSource>();
        }
        base.Start();
    }
    protected override bool CheckUnlocked()
    {
        // With no source or no zone the result is locked.
        if (WorldZoneOverride.Result == null || WorldZoneOverride.Result.WorldZone == null)
        {
            return false;
        }
        return BuildConfigurator.GetWorldAvailability(WorldZoneOverride.Result.WorldZone.ID) == PinballWorldAvailability.Unlocked;
    }
}
