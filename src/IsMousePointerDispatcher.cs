/*
 * Boolean dispatcher whose state is set once, in Awake, to whether the injected build
 * configuration selects mouse input. After that it only relays consumer registration and state
 * queries to its BooleanDispatcherLogic.
 */
using UnityEngine;
using ModestTree.Zenject;

public class IsMousePointerDispatcher : MonoBehaviour, IDispatcher<ActionConsumer>, IActionDispatcher, IBooleanDispatcher {

    BooleanDispatcherLogic Logic = new BooleanDispatcherLogic();

    [Inject] public PinballBuildConfigurator Configurator { get; private set; }

    void Awake() {
        // Configurator is filled by this injection and is read on the next line, so the order
        // matters.
        SuperInjector.SuperInject(this);
        Logic.SetEnabled(this, this, Configurator.InputType == PinballInputType.mouse);
    }


    public void AddBooleanConsumer(BooleanConsumer c) {
        Logic.AddBooleanConsumer(c);
    }


    public void RemoveBooleanConsumer(BooleanConsumer c) {
        Logic.RemoveBooleanConsumer(c);
    }


    public void AddActionConsumer(ActionConsumer c) {
        Logic.AddActionConsumer(c);
    }


    public void RemoveActionConsumer(ActionConsumer c) {
        Logic.RemoveActionConsumer(c);
    }


    public bool IsEnabled {
        get {
            return Logic.IsEnabled;
        }
    }

    public ActionDispatcherState CurrentState {
        get {
            return Logic.CurrentState;
        }
    }
}
