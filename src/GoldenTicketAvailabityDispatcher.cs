/*
 * Continuous state dispatcher that counts as unlocked while the build's golden ticket availability
 * equals AvailabilityMode; the configurator is injected in Start before the base Start runs.
 */
using UnityEngine;
using ModestTree.Zenject;

public class GoldenTicketAvailabityDispatcher : ContinuousStateDispatcherBase {

    public PinballPurchaseAvailability AvailabilityMode;

    [Inject] public PinballBuildConfigurator BuildConfigurator { get; private set; }

    protected override void Start() {
        SuperInjector.SuperInject(this);
        base.Start();
    }


    protected override bool CheckUnlocked() {
        if (BuildConfigurator.GoldenTicketAvailability == AvailabilityMode)
            return true;
        return false;
    }
}
