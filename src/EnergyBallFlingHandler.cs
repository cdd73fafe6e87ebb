/*
 * Turns a touch-and-hold into a charged fling. Touch events from a TouchDispatcher only set or
 * clear flags. Update starts the drag on the following frame when dragging is allowed, accumulates
 * undilated hold time, applies the config's after-charge rule once the charge curve's last key is
 * reached, and tracks the aim angle. Releasing evaluates the charge curve, lerps an impulse
 * between the config's minimum and maximum, and raises OnFling. Both a release and a cancel end in
 * CancelDrag, which resets the charge.
 */
using UnityEngine;

[AddComponentMenu("Pinball/Energy Ball Fling Handler")]
public class EnergyBallFlingHandler : MonoBehaviour, IFlingHandler, IParameterizedFlingHandler, GameInterfaceSource<IAngle>
{
	#region Configuration
	[SerializeField]
	private FlingHandlerConfig config;
	public bool			CanAim = true;
	#endregion

	#region IDashHandler
	/// <summary>
	/// Set from outside; when false, Update cancels any drag in progress.
	/// </summary>
	private bool		canDrag;
	private bool		isDragging;
	/// <summary>
	/// Undilated seconds the current drag has lasted; this is the input to the charge curve.
	/// </summary>
	private float		timeDragging;
	/// <summary>
	/// Records a touch-down until Update can start the drag, so drags always begin inside Update.
	/// </summary>
	private bool		pendingTouch;
	/// <summary>
	/// Updated each dragging frame and handed out as the aim interface.
	/// </summary>
	private EnergyBallAngle		Angle = new EnergyBallAngle();

	private TouchDispatcher		touchDispatcher;

	public event FlingEventHandler OnFling;

	private class EnergyBallAngle : IAngle, GameInterfaceSource<IAngle>
	{
		private float	angle;

		public float Angle
		{
			get
			{
				return angle;
			}
			set
			{
				angle = value;
			}
		}

		public IAngle GameInterface
		{
			get
			{
				return this;
			}
		}
	}
	public IAngle	GameInterface
	{
		get
		{
			// The angle is exposed only while a drag is in progress and aiming is allowed;
			// otherwise callers get null.
			if(IsDragging && CanAim)
			{
				return Angle;
			}

			return null;
		}
	}

	public FlingHandlerConfig Config
	{
		get
		{
			// Without an assigned config, a default instance is created once and kept.
			if(config == null)
			{
				config = ScriptableObject.CreateInstance<FlingHandlerConfig>();
			}
			
			return config;
		}
	}
	
	public bool CanDrag
	{
		get
		{
			return canDrag;
		}
		set
		{
			canDrag = value;
		}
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
			return getActualDragAmount();
		}
	}

	public Vector2 DraggedPosition
	{
		get 
		{
			return getDragPos();
		}
	}
	#endregion

	#region IParameterizedFlingHandler
	public FlingHandlerConfig HandlerConfig
	{
		get { return Config; }
	}
	#endregion

	#region Unity Lifecycles
	void Awake()
	{
		this.touchDispatcher = this.GetOrAddComponent<TouchDispatcher>();
	}

	void OnEnable()
	{
		touchDispatcher.TouchDown       += HandleTouchDown;
		touchDispatcher.TouchCanceled   += onTouchCancel;
		touchDispatcher.TouchReleased   += onTouchRelease;
	}
	
	void OnDisable()
	{
		touchDispatcher.TouchDown       -= HandleTouchDown;
		touchDispatcher.TouchCanceled   -= onTouchCancel;
		touchDispatcher.TouchReleased   -= onTouchRelease;
	}

	void Update()
	{
		// Start the drag if there is a pending action
		if(pendingTouch && CanDrag && !isDragging)
		{
			beginDrag();
			pendingTouch = false;
		}
		else if(	// Cancel the drag if dragging is no longer possible
			!CanDrag || 
			!touchDispatcher.IsTouching
			)
		{
			// This also runs every idle frame while touching is impossible; with no drag in
			// progress it only resets the charge time.
			CancelDrag();
		}

		if(IsDragging)
		{
			// Update drag state
			timeDragging += TimeUtility.UndilatedDeltaTime;

			// MaxDragTime is the time of the curve's last key. For example, keys at 0 and 1.5
			// apply the rule after 1.5 seconds; an empty curve applies it at once.
			if(timeDragging >= MaxDragTime)
			{
				switch(Config.AfterCharge)
				{
				case FlingHandlerConfig.AfterChargeBehaviour.ForceCancel:
					CancelDrag();
					break;
				case FlingHandlerConfig.AfterChargeBehaviour.ForceFling:
					ReleaseDrag();
					break;
					// Do nothing if we should keep dragging.
				case FlingHandlerConfig.AfterChargeBehaviour.KeepCharging:
					break;
				}
			}

			Angle.Angle = getDragAngle();
		}
		else
		{
			timeDragging = 0;
		}
	}

	void beginDrag()
	{
		isDragging = true;
	}

	public void CancelDrag()
	{
		isDragging = false;

		resetCharge();
	}
	void HandleTouchDown (TouchDispatcher source)
	{
		pendingTouch = true;
	}

	private void onTouchRelease (TouchDispatcher source)
	{
		// A release before Update has started the drag only drops the pending flag and fires
		// nothing.
		if(isDragging)
		{
			ReleaseDrag();
		}

		pendingTouch = false;
	}

	private void onTouchCancel (TouchDispatcher source)
	{
		if(isDragging)
		{
			CancelDrag();
		}

		pendingTouch = false;
	}
	#endregion

	#region Firing
	public void ReleaseDrag()
	{
		if(isDragging)
		{
			float dragAmount = getActualDragAmount();
			// Mathf.Lerp clamps its factor to 0..1. For example, a minimum of 10, a maximum of 30
			// and a curve value of 0.5 give an impulse of 20.
			float impulseAmount = Mathf.Lerp(Config.minFlingImpulse, Config.maxFlingImpulse, getActualDragAmount());

			// Dispatch the event if we actually fling.
			if(dragAmount > 0)
			{
				if(OnFling != null)
				{
					var evt = new FlingResult();
					evt.Impulse = impulseAmount;
					evt.ChargeAmount = timeDragging;
					OnFling(evt);
				}
			}

		}
		CancelDrag();
	}
	#endregion

	#region Drag Maths
	/// <summary>
	/// Returns the angle, in degrees, of the vector from the touch point toward this object. For
	/// example, a touch directly below the object gives 90.
	/// </summary>
	private float getDragAngle()
	{
		Vector3 pos = transform.position;
		Vector3 drag = projectPos(touchDispatcher.LatestTouchPos);
		
		var focus = pos - drag;
		
		var result = Mathf.Atan2(focus.y, focus.x) * Mathf.Rad2Deg;
		
		return result;
	}

	private void resetCharge()
	{
		timeDragging = 0;
	}

	/// <summary>
	/// Returns 0 outside a drag, which also keeps DraggedChargeAmount at 0 then.
	/// </summary>
	private float getActualDragAmount()
	{
		if(isDragging)
		{
			return Config.ChargeCurve.Evaluate(timeDragging);
		}
		
		return 0;
	}
	
	private float MaxDragTime
	{
		get
		{
			var keys = Config.ChargeCurve.keys;
			
			if(keys.Length == 0)
			{
				return 0;
			}
			
			return keys[keys.Length - 1].time;
		}
	}

	/// <summary>
	/// While dragging, position plus diff is simply the projected touch point in 2D; otherwise it
	/// is this object's position. Either way z comes back as 0.
	/// </summary>
	private Vector3 getDragPos()
	{
		Vector2 position = transform.position;
		
		if(IsDragging)
		{
			Vector2 drag = projectPos(touchDispatcher.LatestTouchPos);
			Vector2 diff = drag - position;
			
			return position + diff;
		}
		else
		{
			return position;
		}
	}
	#endregion

	#region 2D Projections
	/// <summary>
	/// Casts a ray from the main camera and moves along it until its z has changed by the gap
	/// between the camera and this object. For example, camera z -10, object z 0 and ray
	/// z-direction 0.5 give a factor of 20 and a point at z 0.
	/// </summary>
	private Vector3 projectPos(Vector2 screenPos)
	{
		Ray ray = Camera.main.ScreenPointToRay (new Vector3 (screenPos.x, screenPos.y));
		float distance = Mathf.Abs(transform.position.z - ray.origin.z);
		
		float factor = distance / ray.direction.z;
		Vector3 pos = new Vector3(
			ray.origin.x + ray.direction.x * factor,
			ray.origin.y + ray.direction.y * factor,
			ray.origin.z + ray.direction.z * factor
			);
		
		return pos;
	}

	#endregion
}
