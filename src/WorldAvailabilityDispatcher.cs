/*
 * Continuous state dispatcher that is unlocked while the build configuration reports
 * AvailabilityMode for the world zone. The zone comes from the override container or, failing
 * that, from an IWorldZoneSource among the parents. Injection and the source lookup both happen in
 * Start before the base Start.
 */
using UnityEngine;
using ModestTree.Zenject;

public class WorldAvailabilityDispatcher : ContinuousStateDispatcherBase {

    [Inject] private PinballBuildConfigurator BuildConfigurator;

    public PinballWorldAvailability AvailabilityMode;

    [SerializeField]
    private IWorldZoneSourceContainer WorldZoneOverride = new IWorldZoneSourceContainer();


    protected override void Start() {
        SuperInjector.SuperInject(this);
        if (WorldZoneOverride.Result == null)
            WorldZoneOverride.Result = gameObject.GetGameInterfaceInParents<IWorldZoneSource>();
        base.Start();
    }

    protected override bool CheckUnlocked() {
	    // Without a zone source or zone the result is false, and the configurator is not
	    // consulted.
	    if (WorldZoneOverride.Result == null || WorldZoneOverride.Result.WorldZone == null)
		    return false;
		
        return BuildConfigurator.GetWorldAvailability(WorldZoneOverride.Result.WorldZone.ID) == AvailabilityMode;
    }
}
