/*
 * One-shot dispatcher. The first Resolve stores an event and delivers it to every registered
 * consumer; later Resolve calls are ignored. A consumer added after resolution receives the stored
 * event immediately. Delivery removes the consumer from the list, so each consumer gets the event
 * at most once; before resolution, consumers simply wait in the list. CurrentState becomes
 * positive on resolution.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[AddComponentMenu("Action Dispatchers/Promise Dispatcher")]
public class PromiseDispatcher : MonoBehaviour, IDispatcher<ActionConsumer>, IActionDispatcher, IPromiseDispatcher {

    List<ActionConsumer> Consumers = new List<ActionConsumer>();
    ActionDispatcherEvent Resolved;


    bool isResolved;
    public bool IsResolved {
        get {
            return isResolved;
        }
    }

    #region IActionDispatcher implementation

    void OnDestroy() {
        Consumers.Clear();
    }

    public void AddActionConsumer(ActionConsumer c) {
        // Null and duplicate registrations are ignored.
        if (c != null && !Consumers.Contains(c)) {
            // New consumers are inserted at the front while DoDispatch walks from the back, so
            // consumers are served in the order they registered.
            Consumers.Insert(0, c);
            if (isResolved) {
                // For a late subscriber, this delivers the stored event and removes it from the
                // list straight away.
                DoDispatch(Resolved);
            }
        }
    }

    public void RemoveActionConsumer(ActionConsumer c) {
        // Unknown consumers are ignored; since duplicates are never added, one removal is enough.
        var i = Consumers.IndexOf(c);
        if (i >= 0) {
            Consumers.RemoveAt(i);
        }
    }
    #endregion

    public void Resolve(Object sender) {
        if (!isResolved) {
            isResolved = true;
            // The event is built after isResolved is set, so the CurrentState it captures is
            // positive.
            Resolved = new ActionDispatcherEvent(this, sender, CurrentState);
            DoDispatch(Resolved);
        }
    }
    public void Resolve(ActionDispatcherEvent e) {
        if (!isResolved) {
            isResolved = true;
            Resolved = e;
            DoDispatch(Resolved);
        }
    }

    void DoDispatch(ActionDispatcherEvent e) {
        // Walks backwards so that RemoveAt does not skip entries. Null entries are pruned whether
        // or not the promise is resolved.
        for (int i = Consumers.Count - 1; i >= 0; i--) {
            var c = Consumers[i];
            if (c != null) {
                // Before resolution, live consumers stay listed. Once resolved, each consumer is
                // sent the stored Resolved event and dropped.
                if (IsResolved) {
                    c.ReportAction(Resolved);
                    Consumers.RemoveAt(i);
                }
            }
            else {
                Consumers.RemoveAt(i);
            }
        }
    }


    #region IActionDispatcher implementation

    public ActionDispatcherState CurrentState {
        get {
            return new ActionDispatcherState { IsPositive = IsResolved };
        }
    }
    #endregion
}
