using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Point bank sequencer activates a number of points banks in sequential order, each time the current bank is filled.
/// The sequencer can be filled by configuration of an action dispatcher.
/// </summary>
[AddComponentMenu("Pinball/Point Bank Sequencer")]
public class PointBankSequencer : MonoBehaviour 
{
	PointBank currentBank;
	
	/// <summary>
	/// Gets or sets the current bank to be activated.
	/// </summary>
	/// <description>
	/// When an existing bank is assigned, it unregisters itself from listening to consumers towards 
	/// completion of the bank and listening to enabled/disabled triggers.
	/// 
	/// The new assigned bank is registered, at which time the overall Sequencer can get "CanFill" actions.
	/// </description>
	public PointBank CurrentBank
	{
		get
		{
			return currentBank;
		}
		// The old bank's consumers are removed before the new ones are added, so only the current
		// bank can advance the sequence.
		set
		{
			if (currentBank != null)
			{
				currentBank.CanFill.RemoveBooleanConsumer(CanFillConsumer);
				currentBank.IsFilled.RemoveBooleanConsumer(CurrentBankFilledConsumer);
			}
			
			currentBank = value;
			
			if (currentBank != null)
			{
				currentBank.CanFill.AddBooleanConsumer(CanFillConsumer);
				currentBank.IsFilled.AddBooleanConsumer(CurrentBankFilledConsumer);
				
				// Copies the new bank's state at once instead of waiting for its next change.
				CanFill.SetEnabled(this, currentBank.CanFill.IsEnabled);
			}
		}
	}
	
	/// <summary>
	/// Sequence of point banks controlled by this sequencer.
	/// </summary>
	[SerializeField]
	public List<PointBank> Banks = new List<PointBank>();
	
	/// <summary>
	/// Starts at -1 so the first increment in Start selects bank 0; once every bank is filled it
	/// equals Banks.Count.
	/// </summary>
	int CurrentBankIndex = -1;
	public int NumFilledBanks { get { return CurrentBankIndex; } }
	
	[SerializeField]
	BooleanDispatcher CanFillOverride;
	/// <summary>
	/// A gateway dispatcher that may be activated by the current point bank if applicable.
	/// </summary>
	/// 
	/// Note, this does not interefere with the current state of the current bank's CanFill dispatcher.
	/// 
	public BooleanDispatcher CanFill
	{
		get 
		{
			// Created on first use, so reading CanFill before Awake still works.
			if (CanFillOverride == null)
			{
				CanFillOverride = gameObject.AddComponent<BooleanDispatcher>();
			}
			
			return CanFillOverride;
		}
	}
	
	[IUnifiedContainer]
	[SerializeField]
	List<IActionDispatcherContainer> StartFilling;
	// Consumes actions from StartFilling to begin a "fill" which will increment CurrentBankIndex and screen to the next bank
	// if necessary
	ActionConsumer StartFillingConsumer;
	
	BooleanConsumer CurrentBankFilledConsumer;
	
	BooleanConsumer CanFillConsumer;
	
	[SerializeField]
	BooleanDispatcher OnCompleteDispatcher;
	
	/// <summary>
	/// The consumers must exist before Start, since Start assigns CurrentBank and registers them
	/// with the bank.
	/// </summary>
	void Awake()
	{
		StartFillingConsumer = this.AddConsumerListeningToAll(StartFilling);
		CurrentBankFilledConsumer = gameObject.AddComponent<BooleanConsumer>();
		
		StartFillingConsumer.OnPendingActionsDelegate = OnStartFilling;
		CurrentBankFilledConsumer.OnHasPendingActions = OnIncrement;
		CanFillConsumer = gameObject.AddComponent<BooleanConsumer>();
		CanFillConsumer.OnHasPendingActions = OnCanFillChanged;
	}
	
	void OnDestroy()
	{
		StartFillingConsumer.OnPendingActionsDelegate = null;
		CurrentBankFilledConsumer.OnHasPendingActions = null;
	}
	
	void Start () 
	{
		// Also skips banks that are null or already filled when the scene starts.
		IncrementCurrentBank();
		
		if (CurrentBankIndex == Banks.Count)
		{
			OnCompleteDispatcher.SetEnabled(this, true);
		}
		else
		{
			OnCompleteDispatcher.SetEnabled(this, false);
		}
	}
	
	void OnStartFilling()
	{
		// Don't care how many
		if (StartFillingConsumer.ConsumePositiveActions() > 0 && CurrentBank != null)
		{
			CurrentBank.TryFill();
		}
	}
	
	void OnIncrement()
	{
		// Only a positive filled state advances; the index is clamped first so it stays within the
		// list.
		if (CurrentBankFilledConsumer.ConsumeActions().State.IsPositive)
		{
			CurrentBankIndex = Mathf.Max(0, Mathf.Min(Banks.Count - 1, CurrentBankIndex));
				
			IncrementCurrentBank();
		}
	}
	
	void OnCanFillChanged()
	{
		// Communicates whether the currently selected bank can have its wells fill
		CanFill.SetEnabled(this, CanFillConsumer.ConsumeActions().State.IsPositive);
	}
	
	void IncrementCurrentBank()
	{
		CurrentBankIndex++;
		
		// Null and already filled banks are skipped; if none is left, CurrentBank keeps the last
		// bank.
		while (CurrentBankIndex < Banks.Count && (Banks[CurrentBankIndex] == null || Banks[CurrentBankIndex].IsFilled.IsEnabled))
		{
			CurrentBankIndex++;
		}
		
		if (CurrentBankIndex == Banks.Count)
		{
			OnCompleteDispatcher.SetEnabled(this, true);
		}
		else
		{
			OnCompleteDispatcher.SetEnabled(this, false);
		}
		if (CurrentBankIndex < Banks.Count)
		{
			CurrentBank = Banks[CurrentBankIndex];
		}
	}
}
