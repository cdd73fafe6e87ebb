/*
 * Fling handler that fires on its own. When CanDrag becomes true and AutomaticDrag is set, it
 * restarts ScheduleTrigger. That coroutine waits until the main camera reaches its target,
 * triggers a scene graph load, waits for loading to end, then raises OnFling. The impulse comes
 * from the config's charge curve evaluated at a fixed drag time of 1.
 */
using UnityEngine;

public class ProceduralFlingTeleport : MonoBehaviour, IFlingHandler , IParameterizedFlingHandler
{
	private bool canDrag;
	public FlingHandlerConfig Config;
	[SerializeField]
	private ActionDispatcher OnLoadDispatcher;
	public bool AutomaticDrag = true;

	private float TimeInDrag = 1f;

	public event FlingEventHandler OnFling;
	    
	public void CancelDrag()
	{

	}

	public bool IsDragging
	{
		get { return true; }
	}

	public float DraggedChargeAmount
	{
		get
		{
			float t = TimeInDrag;
			return Config.ChargeCurve.Evaluate( t );
		}
	}

	public Vector2 DraggedPosition
	{
		get { return transform.position; }
	}

	public bool CanDrag
	{
		get
		{
			return canDrag;
		}
		set
		{
			// Only a change of value restarts the coroutine, so repeated true assignments do not
			// reschedule it.
			if ( canDrag != value )
			{
				canDrag = value;
				if ( canDrag && AutomaticDrag )
				{
					this.RescheduleCoroutine( "ScheduleTrigger" );
				}
			}
		}
	}

	public FlingHandlerConfig HandlerConfig
	{
		get { return Config; }
	}

	public ActionDispatcher OnLoad
	{
		get
		{
			if ( OnLoadDispatcher == null )
			{
				OnLoadDispatcher = gameObject.AddComponent<ActionDispatcher>();
			}
			return OnLoadDispatcher;
		}
	}

	private void ReleaseDrag()
	{
		float val = DraggedChargeAmount;
		if ( val > 0f )
		{
			// Lerp clamps the charge, so a curve value of 0.5 gives the midpoint between min and
			// max impulse, and values above 1 give the max.
			float Impulse = Mathf.Lerp( Config.minFlingImpulse, Config.maxFlingImpulse, DraggedChargeAmount );

			if ( OnFling != null )
				OnFling( new FlingResult()
				{
					Impulse = Impulse,
					ChargeAmount = TimeInDrag
				} );
		}
		CancelDrag();
	}

	private float MaxDragTime
	{
		get
		{
			// Time of the curve's last key, or 0 for an empty curve.
			var keyframes = Config.ChargeCurve.keys;
			if ( keyframes.Length == 0 )
				return 0f;
			return keyframes[keyframes.Length - 1].time;
		}
	}

	private System.Collections.IEnumerator ScheduleTrigger()
	{
		var handle = Singleton<GameController>.Instance.CameraManager.MainCamera;
		while ( !handle.CameraPositionMatchesTarget )
		{
			yield return null;
		}
		Singleton<GameController>.Instance.SceneGraphManager.TriggerLoad();
		while ( Singleton<GameController>.Instance.SceneGraphManager.Loading )
		{
			yield return null;
		}
		ReleaseDrag();
	}
}
