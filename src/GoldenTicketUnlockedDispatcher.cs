/*
 * State dispatcher whose condition is that the injected build configuration reports golden ticket
 * availability as Unlocked.
 */
using UnityEngine;
using ModestTree.Zenject;

public class GoldenTicketUnlockedDispatcher : StateDispatcherBase {
    [Inject] public PinballBuildConfigurator BuildConfigurator { get; private set; }

    protected override void Start() {
        // Must precede base.Start, whose UpdateLogic calls CheckUnlocked and reads
        // BuildConfigurator.
        SuperInjector.SuperInject(this);
        base.Start();
    }


    protected override bool CheckUnlocked() {
        if (BuildConfigurator.GoldenTicketAvailability == PinballPurchaseAvailability.Unlocked)
            return true;
        return false;
    }
}
