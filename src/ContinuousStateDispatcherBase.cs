/*
 * Base for dispatchers whose boolean state is recomputed from CheckUnlocked every frame. Because
 * SetEnabled dispatches only on change, per-frame polling sends events only on transitions.
 * Subclasses overriding Start or Update need to call the base versions, or the state stops
 * updating.
 */
using UnityEngine;

public abstract class ContinuousStateDispatcherBase : MonoBehaviour, IDispatcher<ActionConsumer>, IActionDispatcher, IBooleanDispatcher
{
	public bool IsEnabled {
		get { return Logic.IsEnabled; }
	}
	/// <summary>
	/// Set by Start, so an OnEnable that runs before the first Start skips evaluation.
	/// </summary>
	bool firstDispatch;
	
	protected abstract bool CheckUnlocked();
	
	BooleanDispatcherLogic Logic = new BooleanDispatcherLogic();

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
	
	public ActionDispatcherState CurrentState {
		get { return Logic.CurrentState; }
	}

	void OnEnable()
	{
		if(firstDispatch) UpdateLogic(); // Only needed for when one state component wakes before this one.
	}
	
	protected virtual void Start()
	{
		firstDispatch = true;
		UpdateLogic();
	}

	protected virtual void Update()
	{
		UpdateLogic();
	}

	/// <summary>
	/// Uses this component as both dispatcher and sender.
	/// </summary>
	protected void UpdateLogic()
	{
		Logic.SetEnabled(this, this, CheckUnlocked());
	}
}
