/*
 * Dispatcher logic for action events whose CurrentState is always the default, non-positive state.
 */
using UnityEngine;

public class ActionDispatcherLogic : DispatcherLogic<ActionConsumer, ActionDispatcherEvent> {
	#region PROPERTIES
	public ActionDispatcherState CurrentState {
		get {
			return ActionDispatcherState.Default;
		}
	}
	#endregion
}
