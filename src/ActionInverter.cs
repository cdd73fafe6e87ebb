/*
 * Relays each action event from its ListenTo sources with the positive flag flipped, naming itself
 * as the dispatcher and keeping the original sender. The consumer is created in Awake and
 * subscribed in Start, and its callback is attached only while the component is enabled. Events
 * that arrive while it is disabled wait in the queue and are relayed when it is enabled again,
 * because assigning the callback runs it at once.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Action Dispatchers/Action Inverter")]
public class ActionInverter : MonoBehaviour, IDispatcher<ActionConsumer>, IActionDispatcher {
	[IUnifiedContainer]
	[SerializeField]
	private List<IActionDispatcherContainer> ListenTo;
	
	private ActionConsumer Consumer;
	
	private ActionDispatcherLogic Logic = new ActionDispatcherLogic();
	
	private void Awake() {
		this.Consumer = this.gameObject.AddComponent<ActionConsumer>();
	}
	
	private void Start() {
		this.Consumer.ListenToAll(this.ListenTo);
	}

	private void OnEnable() {
		this.Consumer.OnPendingActionsDelegate = this.HandleActions;
	}
	
	
	private void OnDisable() {
		this.Consumer.OnPendingActionsDelegate = null;
	}
	
	/// <summary>
	/// Drains the whole queue on each call, because the consumer prompts again only after it has
	/// been emptied.
	/// </summary>
	private void HandleActions() {
		foreach (ActionDispatcherEvent e in this.Consumer.ConsumableActions) {
			ActionDispatcherState state = new ActionDispatcherState();
			state.IsPositive = !e.State.IsPositive;
			this.Logic.Dispatch(new ActionDispatcherEvent(this, e.Sender, state));
		}
	}

	public void AddActionConsumer(ActionConsumer c) {
		this.Logic.AddActionConsumer(c);
	}
	
	public void RemoveActionConsumer(ActionConsumer c) {
		this.Logic.RemoveActionConsumer(c);
	}
	
	/// <summary>
	/// Always reports the non-positive default, whatever it last relayed.
	/// </summary>
	public ActionDispatcherState CurrentState {
		get {
			return ActionDispatcherState.Default;
		}
	}
}
