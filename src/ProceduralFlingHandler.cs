/*
 * Fakes fling input without a pointer. When CanDrag turns true, a coroutine adds drag time each
 * frame while a drag is active, and the charge is read from Config.ChargeCurve at that time.
 * ReleaseTouch turns the charge into an impulse and raises OnFling. With AutomaticDrag a drag
 * starts as soon as dragging is allowed; without it, StartTouch only flags a pending touch for the
 * loop to start. When drag time reaches the curve's last key, Config.AfterCharge decides whether
 * to cancel, fling or keep charging.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Pinball/Procedural Fling Handler")]
public class ProceduralFlingHandler : MonoBehaviour, IFlingHandler, IParameterizedFlingHandler
{
	public bool AutomaticDrag = true;
	
	bool isDragging = false;
	
	bool canDrag = false;
	
	public event FlingEventHandler OnFling;
	
	public FlingHandlerConfig Config;
	
	public FlingHandlerConfig HandlerConfig
	{
		get
		{
			return Config;
		}
	}
	
	public void CancelDrag ()
	{
		isDragging = false;
	
		TimeInDrag = 0.0f;
	}

	public bool IsDragging
	{
		get
		{
			return isDragging;
		}
	}

	public float DraggedChargeAmount
	{
		get
		{
			if (isDragging)
			{
				return Config.ChargeCurve.Evaluate(TimeInDrag);
			}

			return 0.0f;
		}
	}

	public Vector2 DraggedPosition
	{
		get
		{
			return transform.position;
		}
	}
	
	public bool CanDrag
	{
		get
		{
			return canDrag;
		}
		// Enabling drag starts the charge loop, and with AutomaticDrag on a touch too; the loop ends
		// by itself once canDrag becomes false, which cancels a drag in progress.
		set
		{
			if (canDrag != value)
			{
				canDrag = value;
				
				if (canDrag)
				{
					if (AutomaticDrag)
					{
						StartTouch();
					}
					
					this.RescheduleCoroutine("ScheduleTrigger");
				}
				else
				{
					CancelDrag();
				}
			}
		}
	}
	
	void ReleaseDrag ()
	{
		if (isDragging)
		{
			float amount = DraggedChargeAmount;

			if (amount > 0.0f)
			{
				// A charge of 0 gives minFlingImpulse and 1 gives maxFlingImpulse. Mathf.Lerp
				// clamps its parameter, so curve values outside [0,1] are held to those two ends.
				float impulse = Mathf.Lerp(Config.minFlingImpulse, Config.maxFlingImpulse, DraggedChargeAmount);
				
				if (OnFling != null)
				{
					FlingResult result = new FlingResult();
					result.Impulse = impulse;
					// ChargeAmount receives the drag time in seconds, while the impulse comes from
					// the curve value.
					result.ChargeAmount = TimeInDrag;
					OnFling.Invoke(result);
				}
			}
		}
		
		CancelDrag();
	}
	
	/// <summary>
	/// Charging counts as complete at the time of the curve's last key. An empty curve gives 0, so
	/// the after-charge step runs on the first frame of any drag.
	/// </summary>
	float MaxDragTime
	{
		get
		{
			var keys = Config.ChargeCurve.keys;
			if (keys.Length == 0)
			{
				return 0.0f;
			}

			return keys[keys.Length-1].time;
		}
	}
	
	float TimeInDrag = 0.0f;
	
	void BeginDrag()
	{	
		isDragging = true;
	}
	
	bool SimulatePendingTouch = false;
	public void StartTouch ()
	{
		SimulatePendingTouch = true;
	}
	
	public void ReleaseTouch ()
	{
		if (isDragging)
		{
			ReleaseDrag();
		}
		
		SimulatePendingTouch = false;
	}
	
	public void CancelTouch ()
	{
		if (isDragging)
		{
			CancelDrag();
		}
		
		SimulatePendingTouch = false;
	}

	IEnumerator ScheduleTrigger()
	{
		while (canDrag)
		{
			if (IsDragging)
			{
				// Time is added before the begin checks below, so a drag started this frame only
				// begins counting on the next pass.
				TimeInDrag += TimeUtility.UndilatedDeltaTime;
			}
			
			if (AutomaticDrag)
			{
				if (IsDragging && !CanDrag)
				{
					CancelDrag();
				}
				else if (!IsDragging && CanDrag)
				{
					// With AutomaticDrag a new drag starts on the pass after any release or
					// cancel, so charging repeats while CanDrag stays true.
					BeginDrag();
				}
			}
			else
			{
				// The flag is cleared once the drag begins, so one StartTouch starts at most one
				// drag.
				if (CanDrag && !IsDragging && SimulatePendingTouch)
				{
					BeginDrag();
					SimulatePendingTouch = false;
				}
			}
			
			if (CanDrag && IsDragging && TimeInDrag >= MaxDragTime)
			{
				// Perform the afterCharge behavior
				switch (Config.AfterCharge)
				{
				case FlingHandlerConfig.AfterChargeBehaviour.ForceCancel:
					CancelDrag();
					break;
				case FlingHandlerConfig.AfterChargeBehaviour.ForceFling:
					ReleaseDrag();
					break;
				// Keeps the drag going past the last key until ReleaseTouch, CancelTouch or
				// CanDrag turning false ends it.
				case FlingHandlerConfig.AfterChargeBehaviour.KeepCharging:
					break;
				}
			}
			
			yield return null;
		}
	}
}
