/*
 * Republishes the negation of another boolean dispatcher's state. A BooleanConsumer added in Awake
 * listens to the source; when events arrive it drains them and recomputes its own value from the
 * source's CurrentState rather than from the events. Events that arrive while disabled stay
 * queued, and re-enabling re-syncs and fires the handler for them.
 */
using UnityEngine;

public class BooleanInverter : MonoBehaviour, IDispatcher<ActionConsumer>, IActionDispatcher, IBooleanDispatcher
{
	[IUnifiedContainerAttribute, SerializeField]
	IBooleanDispatcherContainer DispatcherToInvert;
	BooleanConsumer Consumer;

	BooleanDispatcherLogic Logic = new BooleanDispatcherLogic();

	void Awake()
	{
		Consumer = gameObject.AddComponent<BooleanConsumer>();
		if(DispatcherToInvert.Result != null)
			DispatcherToInvert.Result.AddBooleanConsumer(Consumer);
		// With no source assigned the value stays false and nothing is dispatched.
		UpdateLogic();
	}

	void OnEnable()
	{
		UpdateLogic();
		// Assigned after UpdateLogic; the setter runs PendingActions immediately if events queued
		// while disabled.
		Consumer.OnHasPendingActions = PendingActions;
	}

	void OnDisable()
	{
		Consumer.OnHasPendingActions = null;
	}

	void PendingActions()
	{
		Consumer.ConsumeActions();
		UpdateLogic();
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

	public bool IsEnabled {
		get { return Logic.IsEnabled; }
	}
	
	public ActionDispatcherState CurrentState {
		get { return Logic.CurrentState; }
	}

	void UpdateLogic()
	{
		if(DispatcherToInvert.Result != null)
			Logic.SetEnabled(this, this, !DispatcherToInvert.Result.CurrentState.IsPositive);
	}
}
