/*
 * Turns incoming actions from the listened dispatchers into a boolean state. Awake creates a
 * consumer registered with every container in ListenTo and points it at HandleEvents. HandleEvents
 * applies each pending event's sender and positivity to the shared BooleanDispatcherLogic, which
 * holds the state and relays it to registered boolean and action consumers. Consumer registration
 * and the state queries pass straight through to that logic, and OnDestroy detaches the handler
 * before cleaning the logic.
 */
using UnityEngine;
using System.Collections.Generic;


[AddComponentMenu("Action Dispatchers/Boolean Flipper Dispatcher")]
public class FlipperBooleanDispatcher : MonoBehaviour, IDispatcher<ActionConsumer>, IActionDispatcher, IBooleanDispatcher {

#region Members

    [SerializeField]
    [IUnifiedContainer]
    List<IActionDispatcherContainer> ListenTo;

    ActionConsumer Consumer;

    BooleanDispatcherLogic Logic = new BooleanDispatcherLogic();

#endregion

#region Callbacks

    void Awake() {
        // Listen
        Consumer = this.AddConsumerListeningToAll(ListenTo);
        // From here on, HandleEvents runs whenever the consumer signals pending actions.
        Consumer.OnPendingActionsDelegate = HandleEvents;
    }

    void OnDestroy() {
        // Clearing the delegate first keeps the consumer from calling back into this destroyed
        // component while the logic is cleaned.
        Consumer.OnPendingActionsDelegate = null;
        Logic.Clean();
    }

#endregion

#region Logic

    void HandleEvents() {
        // Events are applied one by one in the order the consumer yields them, each with its own
        // sender and state.
        foreach (ActionDispatcherEvent e in Consumer.ConsumableActions) {
            Logic.SetEnabled(this, e.Sender, e.State.IsPositive);
        }
    }

#endregion

#region IDispatcherWritable implementation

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
#endregion

#region IBooleanDispatcher implementation


    public bool IsEnabled {
        get {
            return Logic.IsEnabled;
        }
    }

#endregion



#region IActionDispatcher implementation

    public ActionDispatcherState CurrentState {
        get {
            return Logic.CurrentState;
        }
    }

#endregion
}
