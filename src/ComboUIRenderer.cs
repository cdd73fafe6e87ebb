/*
 * Shows the combo's TotalPoints on a TextMesh and drives animator triggers and a tier state from
 * changes since the previous frame. Each Update compares the current result with LastResult, fires
 * the change, increase or decrease triggers, scales the tier state by progress toward the last
 * tier, and then stores the current result.
 */
using System;
using UnityEngine;
using ModestTree.Zenject;

public class ComboUIRenderer : MonoBehaviour 
{    
    public TextMesh Text;

    [LimitAnimParameter(LimitAnimParameterType.Trigger)]
    public AnimParameterSelector ComboChangeTrigger;

    [LimitAnimParameter(LimitAnimParameterType.Trigger)]
    public AnimParameterSelector ComboIncreaseTrigger;
    [LimitAnimParameter(LimitAnimParameterType.Trigger)]
    public AnimParameterSelector ComboDecreaseTrigger;

    public AnimStateHandle ComboTierState;

    /// <summary>
    /// The previous frame's result; every comparison in Update is made against it.
    /// </summary>
    ComboController.ComboResult LastResult;

    void Start()
    {
        LastResult = Singleton<GameController>.Instance.ComboController.CurrentResult;

        if (Text != null)
        {
            Text.text = LastResult.TotalPoints.ToString();
        }
    }

    void Update() 
    {
        var current = Singleton<GameController>.Instance.ComboController.CurrentResult;

        if (Text != null)
        {
            var text = current.TotalPoints.ToString();

            // The text and ComboChangeTrigger are updated only when the shown number changes.
            if (Text.text != text)
            {
                Text.text = text;

                if (ComboChangeTrigger.Parent != null)
                {
                    ComboChangeTrigger.Parent.SetTrigger(ComboChangeTrigger.Name);
                }
            }
        }

        // Fires on every frame in which the result differs from the previous frame's.
        if (!current.Equals( LastResult ))
        {
            ComboChangeTrigger.ApplyTrigger();
        }

        // Equal totals fire neither trigger.
        if(current.TotalPoints > LastResult.TotalPoints)
        {
            ComboIncreaseTrigger.ApplyTrigger();
        }
        else if (current.TotalPoints < LastResult.TotalPoints)
        {
            ComboDecreaseTrigger.ApplyTrigger();
        }
        

        if (ComboTierState.CanSetTimeInState)
        {
            int tierCount = Singleton<GameController>.Instance.ComboController.Tiers.Count;
            // Uses the last tier threshold, or 0 when there are no tiers.
            int tierPoints = tierCount > 0 ? Singleton<GameController>.Instance.ComboController.Tiers[tierCount - 1] : 0;

            // Progress toward the last tier: 30 points with a last tier of 60 gives 0.5, and a
            // threshold of 0 gives 0 so there is no division by zero.
            float timeInState = tierPoints == 0 ? 0f : (current.TotalPoints * 1f / tierPoints);

            ComboTierState.SetTimeInState(timeInState);
        }

        LastResult = current;
    }
}
