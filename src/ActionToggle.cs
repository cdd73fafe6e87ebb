/*
 * Keeps a boolean target flipping once for each positive action heard from a list of action
 * dispatchers, and forces it off whenever an added ComboResetHandler fires. Its state survives
 * sleep: PrepareForSleep records the target's value and the current combo refresh count, and
 * WakeFromSleep reads them back into nullable fields. Initialize then applies them and wires up
 * listeners. Both consumer and reset handler are created in Awake, so Initialize and the handlers
 * rely on Awake having run first.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Action Components/Action Toggle")]
public class ActionToggle : MonoBehaviour, ISleepable
{
	[SerializeField] ActionGateResetMode ResetMode = ActionGateResetMode.ResetWithCombo;
	public BooleanDispatcher ToToggle;

	/// <summary>
	/// Containers whose Result is null are skipped when subscribing in Initialize.
	/// </summary>
	[SerializeField, IUnifiedContainerAttribute] List<IActionDispatcherContainer> ListenTo;
	ComboResetHandler ResetHandler;
	ActionConsumer Consumer;
	[SerializeField] UniqueID Sleep;

	SleepInitializer Initializer = new SleepInitializer();
	/// <summary>
	/// Null means no value was restored from sleep, so Initialize leaves the target's current state
	/// untouched.
	/// </summary>
	bool? ToggleOn;
	/// <summary>
	/// Combo refresh count saved at sleep time; compared with the live count to detect a combo
	/// reset that happened while asleep.
	/// </summary>
	int? LastComboReset;
	
	public string UniqueID {
		get { return Sleep != null ? Sleep.GUID : null; }
	}

	void Awake()
	{
		Consumer = gameObject.AddComponent<ActionConsumer>();
		ResetHandler = gameObject.AddComponent<ComboResetHandler>();
		ResetHandler.ResetMode = ResetMode;

		// Initialize is handed to the SleepInitializer together with whether this component has a
		// sleep ID; WakeFromSleep reports deserialization to the same initializer after filling
		// ToggleOn and LastComboReset, which Initialize reads.
		Initializer.OnComponentAwake(UniqueID != null, Initialize);
	}

	public void WakeFromSleep(IWakeSurrogate d)
	{
		// Stored as an int, 1 for on and 0 for off, so any positive value reads back as on.
		if(d.CanRetrieveValue("toggled")) ToggleOn = d.RetrieveValue<int>("toggled") > 0;
		if(d.CanRetrieveValue("lastRefresh")) LastComboReset = d.RetrieveValue<int>("lastRefresh");
		
		Initializer.OnComponentDeserialized();
	}

	public void PrepareForSleep(ISleepSurrogate d)
	{
		// The toggled value is written only when a target exists, while lastRefresh is always
		// written.
		if(ToToggle != null) d.WriteInt("toggled", ToToggle.IsEnabled ? 1 : 0);
		d.WriteInt("lastRefresh", GameController.Instance.ComboController.NumComboRefreshes);
	}

	void Initialize()
	{
		// A saved refresh count that differs from the live one in ResetWithCombo mode overrides
		// the restored value with off; e.g. slept at refresh 3, woke at 5, so the toggle comes
		// back off.
		if(LastComboReset != null && ResetHandler.ShouldResetOnWake(LastComboReset.Value)) ToggleOn = false;
		if(ToggleOn != null && ToToggle != null) ToToggle.SetEnabled(this, ToggleOn.Value);

		foreach(var container in ListenTo)
			if(container.Result != null)
				container.Result.AddActionConsumer(Consumer);

		ResetHandler.OnReset += HandleOnReset;
		Consumer.OnPendingActionsDelegate = HandleActions;
	}

	void OnDestroy()
	{
		ResetHandler.OnReset -= HandleOnReset;
		Consumer.OnPendingActionsDelegate = null;
	}

	void HandleActions()
	{
		if(ToToggle != null)
		{
			// Flips once per positive action, so the parity of the count decides the outcome:
			// starting off, 3 actions give on, off, on and end on, while 2 actions end off.
			for(var i = Consumer.ConsumePositiveActions() - 1; i >= 0; --i)
				ToToggle.SetEnabled(this, !ToToggle.IsEnabled);
		}
		else Consumer.ConsumeActions();
	}

	/// <summary>
	/// Any reset forces the target off regardless of its current value.
	/// </summary>
	void HandleOnReset(object sender, System.EventArgs e)
	{
		if(ToToggle != null)
		{
			ToToggle.SetEnabled(this, false);
		}
	}
}
