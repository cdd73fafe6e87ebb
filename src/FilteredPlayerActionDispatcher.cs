/*
 * Forwards player actions from several dispatchers, keeping only those whose player passes an
 * optional permission filter. A consumer obtained in Awake listens to all ListenTo dispatchers.
 * While enabled, its pending-actions delegate runs HandleAction, which re-dispatches each
 * permitted action as a new event with this component as dispatcher.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Action Dispatchers/PlayerAction Filtered Dispatcher")]
public class FilteredPlayerActionDispatcher : MonoBehaviour, IDispatcher<ActionConsumer>, IActionDispatcher, IPlayerActionDispatcher
{
	[SerializeField, IUnifiedContainerAttribute] List<IPlayerActionDispatcherContainer> ListenTo;
	PlayerActionConsumer Consumer;
	public IPermissionFilterContainer Filter;

	PlayerActionDispatcherLogic Logic = new PlayerActionDispatcherLogic();

	void Awake()
	{
		Consumer = this.AddConsumerListeningToAll(ListenTo);
	}

	void OnEnable()
	{
		// Attached on enable and detached on disable, so forwarding follows the component's
		// enabled state.
		Consumer.OnPendingActionsDelegate = HandleAction;
	}
	void OnDisable()
	{
		Consumer.OnPendingActionsDelegate = null;
	}
	void OnDestroy()
	{
		Logic.Clean();
	}

	public void AddPlayerActionConsumer(PlayerActionConsumer c)
	{
		Logic.AddPlayerActionConsumer(c);
	}
	public void RemovePlayerActionConsumer(PlayerActionConsumer c)
	{
		Logic.RemovePlayerActionConsumer(c);
	}
	public void AddActionConsumer(ActionConsumer c)
	{
		Logic.AddActionConsumer(c);
	}
	public void RemoveActionConsumer(ActionConsumer c)
	{
		Logic.RemoveActionConsumer(c);
	}

	public ActionDispatcherState CurrentState {
		get { return Logic.CurrentState; }
	}

	void HandleAction()
	{
		foreach(var e in Consumer.ConsumableActions)
			if(Filter.Result == null || Filter.Result.FilterPermits(e.Player.gameObject))
				Logic.Dispatch(new PlayerActionDispatcherEvent(e.Player, this, e.Sender, e.State));
	}
}
