/*
 * Shows the sequencer's current PointBank. The text shows the points still needed, and is blank
 * when the bank is filled or there is none. Animator parameters receive the normalized count, the
 * counting and can-fill flags, and the sequencer's filled-bank count.
 */
using UnityEngine;

[AddComponentMenu("Animation/Renderer Point Bank")]
public class RendererPointBank : MonoBehaviour 
{
	public PointBankSequencer BankSequencer;
	public LocalizedStringSource Text;
	
	public AnimStateHandle NormalizedCount;
	[LimitAnimParameter(LimitAnimParameterType.Bool)]
	public AnimParameterSelector IsCounting;
	[LimitAnimParameter(LimitAnimParameterType.Bool)]
	public AnimParameterSelector CanFill;
	[LimitAnimParameter(LimitAnimParameterType.Int)]
	public AnimParameterSelector NumFilledBanks;
	private float CurrentCount;
	
	public AnimatorStateInfo info;
	public AnimationState stateTest;
	
	PointBank CurrentBank
	{
		get
		{
			if (BankSequencer != null && BankSequencer.CurrentBank != null)
			{
				return BankSequencer.CurrentBank;
			}
			else
			{
				return null;
			}
		}
	}
	
	int PointsRemaining
	{
		get
		{
			if (CurrentBank != null)
			{
				return CurrentBank.PointsRequired - CurrentBank.PointsInBank;
			}
			else
			{
				return 0;
			}
		}
	}
	
	void Awake()
	{
		// Text must be set here, because Update writes to it on every frame.
		Text = this.GetOrAddComponentReference<LocalizedStringSource>(ref Text);
	}
	
	void Update()
	{
		if (CurrentBank != null)
		{
			if (CurrentBank.IsFilled.IsEnabled)
			{
				Text.String = string.Empty;
			}
			else
			{
				// Rounds up the unfilled fraction times the requirement; 10 required at 0.25
				// normalized shows 8, from 7.5 rounded up.
				Text.String = Mathf.CeilToInt((1.0f - CurrentBank.NormalizedCount) * CurrentBank.PointsRequired).ToString();
			}
		}
		else
		{
			Text.String = string.Empty;
		}
		
		if (CurrentBank != null)
		{
			if (NormalizedCount.CanSetTimeInState)
			{
				float count = CurrentBank.NormalizedCount;
				
				NormalizedCount.SetTimeInState(count);
			}
			IsCounting.ApplyBool(CurrentBank.IsCounting);
			CanFill.ApplyBool(CurrentBank.CanFill.IsEnabled);
		}
		
		if (BankSequencer != null)
		{
			// NumFilledBanks is the sequencer's current index. It is -1 before the sequencer's
			// Start runs and Banks.Count once every bank is filled.
			NumFilledBanks.ApplyInteger(BankSequencer.NumFilledBanks);
		}
	}
}
