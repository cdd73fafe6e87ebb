/*
 * Mirrors the game's combo controller into animator parameters. Each frame it compares the current
 * combo result with the previous frame's, fires the increase trigger when total points rose, and
 * writes the tier as an integer. A refresh event from the controller sets the reset trigger and
 * clears any pending increase trigger.
 */
using UnityEngine;

[AddComponentMenu("Animation/Combo Renderer")]
public class ComboRenderer : MonoBehaviour
{
	[LimitAnimParameter(LimitAnimParameterType.Trigger)]
	public AnimParameterSelector	ComboIncreaseTrigger;
	[LimitAnimParameter(LimitAnimParameterType.Trigger)]
	public AnimParameterSelector	ComboResetTrigger;
	[LimitAnimParameter(LimitAnimParameterType.Int)]
	public AnimParameterSelector	ComboTierState;
	ComboController.ComboResult LastResult;

	void OnEnable()
	{
		GameController.Instance.ComboController.OnComboRefresh += HandleOnComboReset;
		// Seeding LastResult here means the first Update compares against the live result, so
		// enabling mid-combo does not fire an increase.
		LastResult = GameController.Instance.ComboController.CurrentResult;
	}
	void OnDisable()
	{
		if(GameController.PreexistingInstance)
		{
			GameController.PreexistingInstance.ComboController.OnComboRefresh -= HandleOnComboReset;
		}
	}

	void HandleOnComboReset (ComboController source, ComboEventArgs evt)
	{
		if(ComboResetTrigger.Parent != null)
		{
			ComboResetTrigger.Parent.SetTrigger(ComboResetTrigger.Name);
		}
		if(ComboIncreaseTrigger.Parent != null)
		{
			ComboIncreaseTrigger.Parent.ResetTrigger(ComboIncreaseTrigger.Name);
		}
	}

	void Update()
	{
		var result = GameController.Instance.ComboController.CurrentResult;

		// For example, 120 points last frame and 150 now fires the trigger, while equal or lower
		// totals do nothing.
		if(result.TotalPoints > LastResult.TotalPoints)
		{
			if(ComboIncreaseTrigger.Parent != null)
			{
				ComboIncreaseTrigger.Parent.SetTrigger(ComboIncreaseTrigger.Name);
			}
		}

		if(ComboTierState.Parent != null)
		{
			ComboTierState.Parent.SetInteger(ComboTierState.Name, result.Tier);
		}

		LastResult = result;
	}
}
