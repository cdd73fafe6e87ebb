/*
 * Queues player action events and signals a single callback when work arrives. ReportAction
 * appends an event and calls the callback only when the queue goes from empty to one item. The
 * handler must therefore drain the queue through ConsumableActions before later reports signal
 * again. Assigning a callback while events are waiting calls it at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerActionConsumer : MonoBehaviour, IEventConsumer<PlayerActionDispatcherEvent> {

    Action onPendingActionsDelegate;
    List<PlayerActionDispatcherEvent> PendingActions = new List<PlayerActionDispatcherEvent>();


    public System.Action OnPendingActionsDelegate {
        get { return onPendingActionsDelegate; }
        set {
            onPendingActionsDelegate = value;
            // Covers events that were reported while no handler was assigned.
            if (onPendingActionsDelegate != null && HasPendingActions) {
                onPendingActionsDelegate();
            }
        }
    }

    #region IActionConsumer implementation

    public void ReportAction(PlayerActionDispatcherEvent feedback) {
        PendingActions.Add(feedback);
        // Three reports before a drain call the delegate only once, on the first; after the
        // handler drains all three, the next report calls it again.
        if (onPendingActionsDelegate != null && PendingActions.Count == 1) {
            onPendingActionsDelegate();
        }
    }

    public bool HasPendingActions {
        get {
            return PendingActions.Count > 0;
        }
    }

    public IEnumerable<PlayerActionDispatcherEvent> ConsumableActions {
        get {
            // Each event is removed before it is yielded. Stopping the enumeration early leaves
            // the rest queued, and events reported during iteration are also yielded.
            while (HasPendingActions) {
                var action = PendingActions[0];
                PendingActions.RemoveAt(0);
                yield return action;
            }
        }
    }
    #endregion


}
