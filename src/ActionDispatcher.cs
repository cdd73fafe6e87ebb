/*
 * Scene component that forwards consumer registration and dispatch to an ActionDispatcherLogic it
 * owns. It reports its state from that logic, which always gives the non-positive default.
 */
using UnityEngine;
using System;
#region FIELDS

[AddComponentMenu("Action Dispatchers/Action Dispatcher")]
public class ActionDispatcher : MonoBehaviour, IDispatcher<ActionConsumer>, IDispatcherWritable<ActionDispatcherEvent>, IActionDispatcher, IActionDispatcherWritable {
	private ActionDispatcherLogic Logic = new ActionDispatcherLogic();
	#endregion
	
	#region METHODS
	/// <summary>
	/// Hands teardown to the owned logic when the component is destroyed.
	/// </summary>
	private void OnDestroy() {
		this.Logic.Clean();
	}
	
	
	public void AddActionConsumer(ActionConsumer c) {
		this.Logic.AddActionConsumer(c);
	}
	
	
	public void RemoveActionConsumer(ActionConsumer c) {
		this.Logic.RemoveActionConsumer(c);
	}
	#endregion
	
	#region IMPLEMENTATIONS

	/// <summary>
	/// Every consumer added through AddActionConsumer receives the event through the shared logic.
	/// </summary>
	public void Dispatch(ActionDispatcherEvent e) {
		this.Logic.Dispatch(e);
	}
	
	
	public ActionDispatcherState CurrentState {
		get {
			return this.Logic.CurrentState;
		}
	}
	#endregion
}
