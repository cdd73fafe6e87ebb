/*
 * Combines the positive or negative states of several action dispatchers into one boolean output,
 * GateCleared. The output is enabled when all sources, or any source, are positive, as BooleanMode
 * selects. Feedback latches each source's value. PersistenceMode decides whether a positive is
 * kept until a reset (async modes) or re-read from the source every frame (simultaneous mode).
 * Resets from ResetOn events or the combo reset handler only raise DoReset, which the next Update
 * applies. Setup runs through SleepInitializer after WakeFromSleep has stored any saved values.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[AddComponentMenu("Action Components/Action Gate")]
public class ActionGate : MonoBehaviour, ISleepable {
    #region NESTED CLASS
    private class FeedbackState {
        public bool IsEnabled;
        
        public FeedbackState() {
        }
        
        public FeedbackState(bool isEnabled) {
            this.IsEnabled = isEnabled;
        }
    }
    #endregion
	
	#region FIELDS
	/// <summary>
	/// Saved latched values from WakeFromSleep; Initialize matches them to ListenTo by index and
	/// treats any value above 0 as enabled.
	/// </summary>
	private int[] States;
	[SerializeField]
	[IUnifiedContainer]
	private List<IActionDispatcherContainer> ListenTo;

	[IUnifiedContainer]
	public List<IActionDispatcherContainer> ResetOn;

	[SerializeField]
	private BooleanDispatcher GateClearedOverride;
	
	private ActionConsumer Consumer;
	private ActionConsumer ResetConsumer;
	private ComboResetHandler ResetHandler;
	private bool DoReset;

	public ActionGateBooleanMode BooleanMode;

	[SerializeField]
	private UniqueID Sleep;

	/// <summary>
	/// Latched value for each distinct source, and also the set of sources the gate evaluates.
	/// </summary>
	private Dictionary<IActionDispatcher, FeedbackState> Feedback = new Dictionary<IActionDispatcher, FeedbackState>();

	[SerializeField]
	private ActionGatePersistenceMode PersistenceMode = ActionGatePersistenceMode.AsyncPositiveWithinCombo;

	private SleepInitializer Initializer = new SleepInitializer();

	/// <summary>
	/// Combo refresh count saved at sleep; null when nothing was restored, in which case no wake
	/// reset is checked.
	/// </summary>
	private int? LastComboReset;
	#endregion
	
    /// <summary>
    /// Adds a BooleanDispatcher to this GameObject on first read when none is assigned, so the
    /// output always exists.
    /// </summary>
    public BooleanDispatcher GateCleared
    {
        get
        {
            if (GateClearedOverride == null)
            {
                GateClearedOverride = this.gameObject.AddComponent<BooleanDispatcher>();
            }
            return GateClearedOverride;
        }
    }

	public string UniqueID {
		get {
			return this.Sleep == null ? null : this.Sleep.GUID;
		}
	}

	private void Awake() {
		// The reset consumer is created here, but its callback is attached only in Initialize.
		this.ResetConsumer = this.AddConsumerListeningToAll(this.ResetOn);
		this.ResetHandler = this.gameObject.AddComponent<ComboResetHandler>();
		switch (this.PersistenceMode) {
			case ActionGatePersistenceMode.SimultaneouslyPositive:
				this.ResetHandler.ResetMode = ActionGateResetMode.ResetConstantly; 
				break;
			case ActionGatePersistenceMode.AsyncPositive:
				this.ResetHandler.ResetMode = ActionGateResetMode.NeverReset; 
				break;
			case ActionGatePersistenceMode.AsyncPositiveWithinCombo:
				this.ResetHandler.ResetMode = ActionGateResetMode.ResetWithCombo;
				break;
		}
		
		//Load States
		this.Initializer.OnComponentAwake (this.UniqueID != null, () => {
			this.Initialize();
		});
	}


	/// <summary>
	/// Each saved value is optional; a missing key leaves States or LastComboReset unset, and the
	/// initializer is signalled either way.
	/// </summary>
	public void WakeFromSleep (IWakeSurrogate d) {
		if (d.CanRetrieveValue("states")) {
			this.States = d.RetrieveValues<int>("states");
		}
		if (d.CanRetrieveValue("lastRefresh")) {
			this.LastComboReset = d.RetrieveValue<int>("lastRefresh");
		}
		this.Initializer.OnComponentDeserialized();
	}

	public void PrepareForSleep (ISleepSurrogate d) {
		// Saves each source's latched Feedback value, in dictionary order.
		d.WriteInts("states", (from o in Feedback select o.Value.IsEnabled ? 1 : 0).ToArray());
		// Stores the current combo refresh count so that ShouldResetOnWake can compare against it
		// on wake.
		d.WriteInt("lastRefresh", Singleton<GameController>.Instance.ComboController.NumComboRefreshes);
	}


	/// <summary>
	/// Attaches the reset callback, creates the main consumer, and flags a reset if the saved combo
	/// count calls for one. It then subscribes each ListenTo source and seeds its latch from the
	/// saved value or from the source's current state.
	/// </summary>
	private void Initialize() {
		this.ResetConsumer.OnPendingActionsDelegate = this.HandleReset;
		this.Consumer = this.gameObject.AddComponent<ActionConsumer>();
		// This only raises the flag; the latches are cleared on the next Update, after the sources
		// below have been added.
		if (this.LastComboReset != null && this.ResetHandler.ShouldResetOnWake(this.LastComboReset.Value)) {
			this.DoReset = true;
		}

		List<FeedbackState> loadedStates = null;
		if (this.States != null) {
			loadedStates = this.States.Select(o => new FeedbackState(o>0 ? true : false)).ToList();
		}
		if (this.ListenTo != null) {
			for (int i = 0; i<this.ListenTo.Count; i++) {
				IActionDispatcherContainer container = this.ListenTo[i];
				// Null results and sources already in Feedback are skipped, so a source listed
				// twice is subscribed once and keeps the value from its first position.
				if (container.Result != null && !this.Feedback.ContainsKey(container.Result)) {
					container.Result.AddActionConsumer(this.Consumer);
					// Uses the saved value at the same ListenTo index when there is one; with
					// fewer saved entries than sources, the remaining sources read their current
					// state.
					if (loadedStates != null && i<loadedStates.Count) {
						this.Feedback.Add(container.Result, loadedStates[i]);
					}
					else {
						FeedbackState state = new FeedbackState();
						state.IsEnabled = container.Result.CurrentState.IsPositive;
						this.Feedback.Add(container.Result, state);
					}
				}
			}
		}
	}

	
	private void OnDestroy() {
		this.ResetConsumer.OnPendingActionsDelegate = null;
	}


	private void OnEnable() {
		Singleton<GameController>.Instance.ComboController.OnComboRefresh += this.HandleOnComboReset;
		this.ResetHandler.OnReset += this.HandleOnReset;
	}


	private void OnDisable() {
		if (Singleton<GameController>.PreexistingInstance != null) {
			Singleton<GameController>.PreexistingInstance.ComboController.OnComboRefresh -= this.HandleOnComboReset;
		}
		this.ResetHandler.OnReset -= this.HandleOnReset;
	}


	/// <summary>
	/// Drains every pending reset event and flags a reset only if at least one of them is positive.
	/// </summary>
	private void HandleReset() {
		if (this.ResetConsumer.ConsumePositiveActions() > 0) {
			this.DoReset = true;
		}
	}


	private void HandleOnReset(object sender, System.EventArgs e) {
		this.DoReset = true;
	}
	
	
	/// <summary>
	/// Does nothing until initialized, so events stay queued. After that, each frame clears all
	/// latches if a reset is pending, updates the latches from queued events by mode, and
	/// re-evaluates the output.
	/// </summary>
	private void Update() {
		if (!this.Initializer.IsInitialized) {
			return;
		}
		if (this.DoReset) {
			List<IActionDispatcher> keys = this.Feedback.Keys.ToList();
			foreach (IActionDispatcher source in keys) {
				this.Feedback[source].IsEnabled = false;
			}
			this.DoReset = false;
		}
		switch (this.PersistenceMode) {
			case ActionGatePersistenceMode.AsyncPositive:
			case ActionGatePersistenceMode.AsyncPositiveWithinCombo:
				if (this.Consumer.HasPendingActions) {
					foreach (ActionDispatcherEvent e in this.Consumer.ConsumableActions) {
						// Async modes OR the event into the latch, so a positive source stays
						// enabled until a reset. Example: positive then negative from one source
						// leaves it enabled.
						this.Feedback[e.Dispatcher].IsEnabled = this.Feedback[e.Dispatcher].IsEnabled || e.State.IsPositive;
						// The output is evaluated after each event as well as at the end of
						// Update, so GateCleared can be set several times in one frame.
						this.CheckEnabled();
					}
				}
				break;
			default:
				//SimultaneouslyPositive
				foreach (IActionDispatcher source in this.Feedback.Keys) {
					this.Feedback[source].IsEnabled = source.CurrentState.IsPositive;
				}
				if (this.Consumer.HasPendingActions) {
					foreach (ActionDispatcherEvent e in this.Consumer.ConsumableActions) {
						this.Feedback[e.Dispatcher].IsEnabled = e.State.IsPositive;
						this.CheckEnabled();
					}		
				}
				break;
		}
		this.CheckEnabled();
	}

	/// <summary>
	/// All mode starts true and turns false at the first disabled source; Any mode starts false and
	/// turns true at the first enabled one. With no sources, All gives true and Any gives false.
	/// </summary>
	private void CheckEnabled() {
		bool gateState = this.BooleanMode == ActionGateBooleanMode.All;
		foreach (FeedbackState feedback in this.Feedback.Values) {
			if (this.BooleanMode == ActionGateBooleanMode.All) {
				if (!feedback.IsEnabled) {
					gateState = false;
					break;
				}
			}
			else {
				if (feedback.IsEnabled) {
					gateState = true;
					break;
				}
			}
		}
		if (gateState) {
			this.GateCleared.SetEnabled(this, true);
		}
		else {
			this.GateCleared.SetEnabled(this, false);
		}
	}


	/// <summary>
	/// Only in AsyncPositiveWithinCombo: each latch is set back to its source's current state
	/// rather than cleared, so a source that is still positive stays enabled.
	/// </summary>
	private void HandleOnComboReset(ComboController controller, ComboEventArgs evt) {
		if (this.PersistenceMode == ActionGatePersistenceMode.AsyncPositiveWithinCombo) {
			List<IActionDispatcher> keys = this.Feedback.Keys.ToList();
			foreach (IActionDispatcher source in keys) {
				this.Feedback[source].IsEnabled = source.CurrentState.IsPositive;
			}
		}
	}
}
