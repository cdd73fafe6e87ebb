/*
 * Forwards incoming action events to the output of one gate in an ordered list, chosen by
 * CurrentIndex. Positive events from IncrementOn move the index forward, wrapping when Loop is set
 * and stopping at the last gate otherwise. Each gate's IsActive flag marks which gate is current.
 * A combo reset puts the index back to 0. The index is saved across sleep, and handlers are
 * attached only after the initializer finishes, so restored state is in place before any event is
 * handled.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[AddComponentMenu("Action Components/Action Sequential Switch")]
public class ActionSequentialSwitch : MonoBehaviour, ISleepable {
    #region NESTED CLASS
    [System.Serializable]
    public class SequentialGate {
        public ActionDispatcher ActionOutputOverride;
        public BooleanDispatcher IsActiveOverride;
    }
	#endregion
	
	#region FIELDS
	[SerializeField]
	[IUnifiedContainer]
	private List<IActionDispatcherContainer> ActionInput;

	[SerializeField]
	private List<SequentialGate> Sequence = new List<SequentialGate>();

	[IUnifiedContainer]
	[SerializeField]
	private List<IActionDispatcherContainer> IncrementOn;
	
	public ActionGateResetMode ResetGate = ActionGateResetMode.NeverReset;
	private ComboResetHandler ResetHandler;

	public bool Loop;
	
	[SerializeField]
	private UniqueID Sleep;
	
	/// <summary>
	/// Index of the gate that receives forwarded actions.
	/// </summary>
	private int CurrentIndex;

	private ActionConsumer ActionInputConsumer;
	private ActionConsumer IncrementActionConsumer;

	private SleepInitializer Initializer = new SleepInitializer();
	private int? LastComboReset;
	#endregion
	
	#region METHODS

	public string UniqueID {
		get {
			return this.Sleep != null ? this.Sleep.GUID : null;
		}
	}

	#region UNITY
	private void Awake() {
		this.IncrementActionConsumer = this.gameObject.AddComponent<ActionConsumer>();
		this.IncrementActionConsumer.ListenToAll(this.IncrementOn);
		this.ActionInputConsumer = this.gameObject.AddComponent<ActionConsumer>();
		this.ActionInputConsumer.ListenToAll(this.ActionInput);
		this.ResetHandler = this.gameObject.AddComponent<ComboResetHandler>();
		this.ResetHandler.ResetMode = this.ResetGate;

		// Missing gate outputs are filled with components added to this GameObject, so every gate
		// has both dispatchers before use.
		foreach (SequentialGate g in this.Sequence) {
			if (g.IsActiveOverride == null) {
				g.IsActiveOverride = this.gameObject.AddComponent<BooleanDispatcher>();
			}
			if (g.ActionOutputOverride == null) {
				g.ActionOutputOverride = this.gameObject.AddComponent<ActionDispatcher>();
			}
		}
		this.Initializer.OnComponentAwake (this.UniqueID != null, () => {
			this.FinishInitializing();
		});
	}

	public void WakeFromSleep (IWakeSurrogate d) {
		// Keeps the current index when no saved value exists.
		this.CurrentIndex = d.TryRetrieveValue("index", this.CurrentIndex);
		if (d.CanRetrieveValue("lastRefresh")) {
			this.LastComboReset = d.RetrieveValue<int>("lastRefresh");
		}
		this.Initializer.OnComponentDeserialized();
	}

	public void PrepareForSleep (ISleepSurrogate d) {
		d.WriteInt("index", this.CurrentIndex);
		d.WriteInt("lastRefresh", Singleton<GameController>.Instance.ComboController.NumComboRefreshes);
	}


	/// <summary>
	/// Applies a wake-time reset if ShouldResetOnWake calls for one, publishes the active gate,
	/// then attaches the handlers. Assigning a consumer callback runs it at once if events queued
	/// up during loading.
	/// </summary>
	private void FinishInitializing() {
		if (this.LastComboReset != null && this.ResetHandler.ShouldResetOnWake(this.LastComboReset.Value)) {
			this.DoResetCombo();
		}
		this.UpdateGate();
		this.ResetHandler.OnReset += this.HandleOnReset;
		this.IncrementActionConsumer.OnPendingActionsDelegate = this.HandleOnIncrementAction;
		this.ActionInputConsumer.OnPendingActionsDelegate = this.HandleActionInput;
	}
	
	
	private void OnDestroy() {
		this.ResetHandler.OnReset -= this.HandleOnReset;
		this.IncrementActionConsumer.OnPendingActionsDelegate = null;
		this.ActionInputConsumer.OnPendingActionsDelegate = null;
	}
	#endregion
	
	/// <summary>
	/// With no gates, events are drained and dropped; otherwise each one is re-sent with its sender
	/// and state through the current gate's output.
	/// </summary>
	private void HandleActionInput() {
		if (this.Sequence.Count == 0) {
			this.ActionInputConsumer.ConsumeActions();
		}
		else {
			foreach (ActionDispatcherEvent e in this.ActionInputConsumer.ConsumableActions) {
				this.Sequence[this.CurrentIndex].ActionOutputOverride.Dispatch(e.Sender, e.State);
			}
		}
	}
	
	/// <summary>
	/// Adds all the positive increment events at once. Example with 3 gates at index 2 and two
	/// positives: the index becomes 4, then 1 when looping or 2 otherwise.
	/// </summary>
	private void HandleOnIncrementAction() {
		this.CurrentIndex += this.IncrementActionConsumer.ConsumePositiveActions();
		if (this.Sequence.Count == 0) {
			this.CurrentIndex = 0;
		}
		else if (this.Loop) {
			this.CurrentIndex = this.CurrentIndex % this.Sequence.Count;
		}
		else {
			this.CurrentIndex = Mathf.Min(this.CurrentIndex, this.Sequence.Count - 1);
		}
		this.UpdateGate();
	}
	

	private void HandleOnReset(object sender, System.EventArgs e) {
		this.DoResetCombo();
	}
	
	private void DoResetCombo() {
		this.CurrentIndex = 0;
		this.UpdateGate();
	}
	
	/// <summary>
	/// Enables only the current gate's flag and disables the rest.
	/// </summary>
	public void UpdateGate() {
		for (int i = 0; i < this.Sequence.Count; i++) {
			if (this.CurrentIndex == i) {
				this.Sequence[i].IsActiveOverride.SetEnabled(this, true);
			}
			else {
				this.Sequence[i].IsActiveOverride.SetEnabled(this, false);
			}
		}
	}
	
	/// <summary>
	/// Throws for an index outside Sequence, as the list indexer does.
	/// </summary>
	public BooleanDispatcher IsActiveDispatcher(int index) {
		return this.Sequence[index].IsActiveOverride;
	}
	#endregion
}
