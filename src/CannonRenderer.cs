/*
 * Drives a cannon's animator from a Cannon component. While the renderer is visible, a per-frame
 * coroutine copies the cannon's current fling charge into a float parameter and, when the charging
 * state is active, into that state's playback time. Separately, an action consumer registered on
 * the cannon's player-inside dispatcher fires a trigger for each non-positive action it receives.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Pinball/Cannon Renderer")]
public class CannonRenderer : MonoBehaviour
{
	public Cannon ObserveCannon;

	public AnimStateHandle				ChargingStateHandle;
	[LimitAnimParameter(LimitAnimParameterType.Float)]
	public AnimParameterSelector		ChargeAmount;
	[LimitAnimParameter(LimitAnimParameterType.Trigger)]
	public AnimParameterSelector		OnFire; 

	private ActionConsumer Consumer;

	void Awake()
	{
		// The consumer is created here so that OnEnable can assign its delegate. It is registered
		// with the dispatcher only if ObserveCannon is already set when Awake runs.
		Consumer = this.gameObject.AddComponent<ActionConsumer>();

		if(ObserveCannon != null)
		{
			ObserveCannon.PlayerInsideCannon.AddActionConsumer (Consumer);
		}
	}

	void OnEnable()
	{
		Consumer.OnPendingActionsDelegate = this.OnPlayerInsideCannon;
	}

	void OnDisable()
	{
		Consumer.OnPendingActionsDelegate = null;
	}

	void OnBecameVisible()
	{
		this.RescheduleCoroutine ("Rotate");
	}

	void OnBecameInvisible()
	{
		this.StopCoroutine ("Rotate");
	}

	IEnumerator Rotate()
	{
		while(true)
		{
			if(ObserveCannon != null)
			{
				// Play back charge on state
				if(ChargingStateHandle.IsInSelectedState)
				{
					ChargingStateHandle.SetTimeInState(ObserveCannon.CurrentFlingCharge);
				}

				ChargeAmount.ApplyFloat(ObserveCannon.CurrentFlingCharge);
			}

			yield return null;
		}
	}

	void OnPlayerInsideCannon()
	{
		foreach(ActionDispatcherEvent evt in Consumer.ConsumableActions)
		{
			// Positive actions are skipped; only non-positive ones fire the trigger, once per
			// action.
			if(!evt.State.IsPositive)
			{
				OnFire.ApplyTrigger();
			}
		}
	}
}
