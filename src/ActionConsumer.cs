/*
 * Queues action events reported by dispatchers and lets its owner drain them in arrival order. The
 * owner's callback runs when the queue goes from empty to one event, or at once when the callback
 * is assigned while events are already waiting. The owner is therefore prompted once per batch and
 * must drain the queue to be prompted again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
#region FIELDS

public class ActionConsumer : MonoBehaviour, IEventConsumer<ActionDispatcherEvent> {
	private Action onPendingActionsDelegate;
	
	private List<ActionDispatcherEvent> PendingActions = new List<ActionDispatcherEvent>();
	#endregion
	
	#region PROPERTIES
	public Action OnPendingActionsDelegate {
		get {
			return this.onPendingActionsDelegate;
		}
		set {
			this.onPendingActionsDelegate = value;
			if (this.onPendingActionsDelegate != null && this.HasPendingActions) {
				this.onPendingActionsDelegate.Invoke();
			}
		}
	}
	
	
	public void ReportAction(ActionDispatcherEvent feedback) {
		this.PendingActions.Add(feedback);
		if (this.onPendingActionsDelegate != null && this.PendingActions.Count == 1) {
			this.onPendingActionsDelegate.Invoke();
		}
	}
	
	
	public bool HasPendingActions {
		get {
			return this.PendingActions.Count > 0;
		}
	}
	
	
	/// <summary>
	/// Each event is removed from the front only when the enumerator reaches it, so stopping the
	/// loop early leaves the rest queued. The loop condition is rechecked on every step, so events
	/// reported during the loop are yielded too.
	/// </summary>
	public IEnumerable<ActionDispatcherEvent> ConsumableActions {
		get {
			while (this.HasPendingActions) {
				ActionDispatcherEvent e = this.PendingActions[0];
				this.PendingActions.RemoveAt(0);
				yield return e;
			}
			yield break;
		}
	}
	#endregion
}
