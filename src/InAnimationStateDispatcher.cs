/*
 * Polls an animator each frame and reports true while the named state plays on the given layer at
 * or past a normalized time threshold. Only transitions are sent. When the computed flag differs
 * from the stored one, a single BooleanDispatcherEvent carrying the new state goes to both the
 * action consumers and the boolean consumers.
 */
using System;
using UnityEngine;

[AddComponentMenu("Action Dispatchers/Boolean In Animation State Dispatcher")]
public class InAnimationStateDispatcher : MonoBehaviour, IDispatcher<ActionConsumer>, IActionDispatcher, IBooleanDispatcher {

    public AnimStateHandle State;
    public float AtOrAboveNormalizedTime;

    /// <summary>
    /// Last dispatched value; it starts false, so nothing is sent until the condition first holds.
    /// </summary>
    bool _isEnabled;

    ActionDispatcherLogic Logic = new ActionDispatcherLogic();
    DispatcherLogic<BooleanConsumer, BooleanDispatcherEvent> BooleanLogic = new DispatcherLogic<BooleanConsumer, BooleanDispatcherEvent>();

    void Update() {
        // With no animator assigned, the state stays at its last value.
        if (State.Parent != null) {
            var info = State.Parent.GetCurrentAnimatorStateInfo(State.Layer);

            // normalizedTime keeps counting across loops: 1.5 is halfway through the second loop,
            // so a threshold of 0.9 stays met after the first pass.
            bool enabled = info.IsName(State.StateName) && info.normalizedTime >= AtOrAboveNormalizedTime;

            if (enabled != _isEnabled) {
                _isEnabled = enabled;
                // The same event object goes to both consumer groups.
                var e = new BooleanDispatcherEvent(this, this, CurrentState);
                Logic.Dispatch(e);
                BooleanLogic.Dispatch(e);
            }
        }
    }


    public void AddActionConsumer(ActionConsumer c) {
        Logic.AddActionConsumer(c);
    }


    public void RemoveActionConsumer(ActionConsumer c) {
        Logic.RemoveActionConsumer(c);
    }


    public void AddBooleanConsumer(BooleanConsumer c) {
        BooleanLogic.AddActionConsumer(c);
    }


    public void RemoveBooleanConsumer(BooleanConsumer c) {
        BooleanLogic.RemoveActionConsumer(c);
    }

    public ActionDispatcherState CurrentState {
        get {
            return new ActionDispatcherState { IsPositive = _isEnabled };
        }
    }


    public bool IsEnabled {
        get {
            return _isEnabled;
        }
    }
}
