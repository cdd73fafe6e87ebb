/*
 * Holds the boolean-state building blocks: BooleanConsumer queues incoming events and signals when
 * the queue becomes non-empty. BooleanDispatcherLogic keeps an on/off value and, only when it
 * changes, sends one event to both boolean consumers and plain action consumers. BooleanDispatcher
 * is the scene component wrapping that logic, and the extension subscribes one consumer to many
 * dispatchers at once.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class BooleanConsumer : MonoBehaviour, IEventConsumer<BooleanDispatcherEvent> 
{
	/// <summary>
	/// Assigning a handler while events are already queued invokes it at once, so a handler
	/// attached late still sees earlier events.
	/// </summary>
	public System.Action OnHasPendingActions {
		get { return onHasPendingActions; }
		set {
			onHasPendingActions = value;
			if(HasPendingActions && onHasPendingActions != null) onHasPendingActions();
		}
	}
	public bool HasPendingActions {
		get { return PendingActions.Count > 0; }
	}
	List<BooleanDispatcherEvent> PendingActions = new List<BooleanDispatcherEvent>();
	System.Action onHasPendingActions;

	/// <summary>
	/// Returns only the newest queued event and discards the rest; returns null when nothing is
	/// pending.
	/// </summary>
	public BooleanDispatcherEvent ConsumeActions()
	{
		BooleanDispatcherEvent action = null;
		if(HasPendingActions)
		{
			action = PendingActions[PendingActions.Count-1];
			ConsumeActions(null);
		}

		return action;
	}
	/// <summary>
	/// Appends every queued event in arrival order when a list is given; a null list just clears
	/// the queue.
	/// </summary>
	public void ConsumeActions(List<BooleanDispatcherEvent> appendTo)
	{
		if(appendTo != null) appendTo.AddRange(PendingActions);
		PendingActions.Clear();
	}
	public void ReportAction(BooleanDispatcherEvent evt)
	{
		PendingActions.Add(evt);
		// The callback fires only on the empty-to-one transition, so further events before the
		// queue is consumed don't trigger it again.
		if(onHasPendingActions != null && PendingActions.Count == 1) onHasPendingActions();
	}
}

public static class BooleanConsumerExtensions
{
	public static void ListenToAll(this BooleanConsumer c, IEnumerable<IBooleanDispatcherContainer> Dispatchers)
	{
		// Containers without a Result are filtered out before subscribing.
		foreach(var dispatcher in Dispatchers.Where(d => d.Result != null).Select(d => d.Result))
			dispatcher.AddBooleanConsumer(c);
	}
}

[System.Serializable]
public class IBooleanDispatcherContainer : IUnifiedContainer<IBooleanDispatcher>
{}

public class BooleanDispatcherEvent : ActionDispatcherEvent
{
	public BooleanDispatcherEvent(IBooleanDispatcher dispatcher, Object sender, ActionDispatcherState state) : base(dispatcher, sender, state)
	{}
}

/// <summary>
/// Shared by the boolean dispatcher components; holds the current value plus two consumer lists,
/// one of boolean consumers and one of plain action consumers.
/// </summary>
public class BooleanDispatcherLogic
{
	public void AddBooleanConsumer(BooleanConsumer c)
	{
		Logic.AddActionConsumer(c);
	}
	public void RemoveBooleanConsumer(BooleanConsumer c)
	{
		Logic.RemoveActionConsumer(c);
	}
	public void AddActionConsumer(ActionConsumer c)
	{
		ActionLogic.AddActionConsumer(c);
	}
	public void RemoveActionConsumer(ActionConsumer c)
	{
		ActionLogic.RemoveActionConsumer(c);
	}
	public void Clean()
	{
		ActionLogic.Clean();
		Logic.Clean();
	}

	/// <summary>
	/// Starts false, so setting false before any true dispatches nothing.
	/// </summary>
	public bool IsEnabled { get { return Enabled; } }
	bool Enabled;

	DispatcherLogic<BooleanConsumer,BooleanDispatcherEvent> Logic = new DispatcherLogic<BooleanConsumer,BooleanDispatcherEvent>();
	ActionDispatcherLogic ActionLogic = new ActionDispatcherLogic(); // we also dispatch regular action consumers
	
	public void SetEnabled(IBooleanDispatcher dispatcher, Object sender, bool isEnabled)
	{
		// Setting the same value again is a no-op, which lets callers push the value every frame
		// without flooding consumers.
		if(Enabled != isEnabled)
		{
			Enabled = isEnabled;
			// The event is built after the value changes, so its state carries the new value;
			// boolean consumers receive it before action consumers.
			var evt = new BooleanDispatcherEvent(dispatcher, sender, CurrentState);
			Logic.Dispatch(evt);
			ActionLogic.Dispatch(evt);
		}
	}

	public ActionDispatcherState CurrentState {
		get { return new ActionDispatcherState { IsPositive = IsEnabled }; }
	}
}

[AddComponentMenu("Action Dispatchers/Boolean Dispatcher")]
public class BooleanDispatcher : MonoBehaviour, IDispatcher<ActionConsumer>, IActionDispatcher, IBooleanDispatcher
{
	public bool DebugLogOnChange;
	BooleanDispatcherLogic Logic = new BooleanDispatcherLogic();

	public bool IsEnabled {
		get { return Logic.IsEnabled; }
	}

	public void AddBooleanConsumer(BooleanConsumer c)
	{
		Logic.AddBooleanConsumer(c);
	}
	public void RemoveBooleanConsumer(BooleanConsumer c)
	{
		Logic.RemoveBooleanConsumer(c);
	}
	public void AddActionConsumer(ActionConsumer c)
	{
		Logic.AddActionConsumer(c);
	}
	public void RemoveActionConsumer(ActionConsumer c)
	{
		Logic.RemoveActionConsumer(c);
	}

	/// <summary>
	/// Drops all consumer references from both lists when the component goes away.
	/// </summary>
	void OnDestroy()
	{
		Logic.Clean();
	}

	public void SetEnabled(Object sender, bool isEnabled)
	{
		// Logs only when the value is about to change, matching the cases in which the logic
		// dispatches.
		if(DebugLogOnChange && isEnabled != Logic.IsEnabled)
			Debug.Log("BooleanDispatcher '" + gameObject.name + "' changing to '" + isEnabled + "'");
		Logic.SetEnabled(this, sender, isEnabled);
	}

	public ActionDispatcherState CurrentState {
		get { return Logic.CurrentState; }
	}
}
