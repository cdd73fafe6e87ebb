/*
 * Fires resets either every frame or on each combo refresh, according to ResetMode; other modes
 * never reset here. Each reset is sent as an action to subscribed action consumers and raised as
 * the OnReset event. ShouldResetOnWake lets a restored component decide whether a combo refresh
 * happened while it was asleep.
 */
using UnityEngine;
using System;

public class ComboResetHandler : MonoBehaviour, IDispatcher<ActionConsumer>, IActionDispatcher
{
	public ActionGateResetMode ResetMode;

	ActionDispatcherLogic DispatcherLogic = new ActionDispatcherLogic();

	public event EventHandler OnReset;

	void OnEnable()
	{
		GameController.Instance.ComboController.OnComboRefresh += HandleOnComboReset;
	}
	void OnDisable()
	{
		// Unsubscribes through PreexistingInstance and skips it when that is null.
		if(GameController.PreexistingInstance != null)
			GameController.PreexistingInstance.ComboController.OnComboRefresh -= HandleOnComboReset;		
	}

	void Update()
	{
		if(ResetMode == ActionGateResetMode.ResetConstantly)
			DoReset();
	}

	void HandleOnComboReset(ComboController source, ComboEventArgs evt)
	{
		if(ResetMode == ActionGateResetMode.ResetWithCombo) DoReset();
	}

	void DoReset()
	{
		// Consumers get the action before OnReset listeners run.
		DispatcherLogic.Dispatch(this, this);
		if(OnReset != null) OnReset(this, new EventArgs());
	}

	public bool ShouldResetOnWake(int lastComboRefresh)
	{
		// True only in ResetWithCombo mode when the count changed; e.g. saved 3 and live 3 give
		// false, saved 3 and live 4 give true.
		if(ResetMode == ActionGateResetMode.ResetWithCombo && lastComboRefresh != GameController.Instance.ComboController.NumComboRefreshes)
			return true;
		return false;
	}
	
	public void AddActionConsumer(ActionConsumer c)
	{
		DispatcherLogic.AddActionConsumer(c);
	}
	public void RemoveActionConsumer(ActionConsumer c)
	{
		DispatcherLogic.RemoveActionConsumer(c);
	}

	public ActionDispatcherState CurrentState {
		get { return DispatcherLogic.CurrentState; }
	}
}
