/*
 * Controls a physics-driven player body. Other code queues impulses, spins, velocity scales,
 * teleports and angles through the IPlayer methods, and FixedUpdate applies them together once per
 * physics step via ClearPendingPhysics. Handle managers for position lock, disabled flinging,
 * disabled control, fling permission and anti-gravity gate both that queue and whether the fling
 * handler may start a drag. The fling handler's OnFling event drives HandleOnFling, which sets
 * velocity, rotation and spin directly. Main-player status is claimed in Awake and gates costume
 * and scene-graph work.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu( "Pinball/Player Behaviour" )]
public class PlayerBehaviour :
MonoBehaviour,
GameInterfaceSource<ICostumeSource>,
GameInterfaceSource<IReceivable>,
IBumperEventDispatcher,
IPlayer,
IReceivable,
GameInterface,
GameInterfaceSource<IPlayer>
{
	#region Fields
	public AudioObject PerfectFling;
	public AudioObject NormalFling;
	public AudioObject FailedFling;
	public AudioObject FlingCharge;
	public BooleanHandleManager HidePlayer;
	[SerializeField]
	private BooleanHandleManager DisableFlinging;
	[SerializeField]
	private BooleanHandleManager CanFling;
	public BooleanHandleManager IsCharging;
	[SerializeField]
	private BooleanHandleManager DisableControl;
	[SerializeField]
	private PositionHandleManager PositionLock;
	private BooleanHandleManager AntiGravityManager;

	[ImplementsInterface(typeof(IFlingHandler))]
	public MonoBehaviour FlingHandler;
		
	[IUnifiedContainer, SerializeField]
	private IAngleSourceContainer flingAngle;

	public Collider mouseCollider;

	public GameObject CreateOnFling;

	public float TorqueMultiplier = 1f;
	
	[LimitCurve( 0f, 1f, 0f, 1f )]
	public AnimationCurve FlingVelocityScaling = AnimationCurve.Linear( 0f, 0f, 1f, 1f);
	public bool MakeMainPlayer = true;

	/// <summary>
	/// Colliders touched from above; a collider appears more than once if it is entered repeatedly
	/// before it exits.
	/// </summary>
	List<Collider2D> groundCollisions = new List<Collider2D>();


	/// <summary>
	/// Pending change, consumed and reset by ClearPendingPhysics; ScaleVelocity and
	/// ClearCumulativePhysicsChanges also rewrite it.
	/// </summary>
	Vector2 ImpulseToApply = Vector2.zero;
	float SpinToApply = 0f;
	float? AngleToApply;
	bool ActivatedAsMainPlayer;
	/// <summary>
	/// Parallel lists: impulse i is applied at origin i, so both lists are added to and cleared
	/// together.
	/// </summary>
	List<Vector2> DirectionalImpulses = new List<Vector2>();
	List<Vector2> DirectionalImpulseOrigins = new List<Vector2>();
	float VelocityScaleToApply = 1f;
	/// <summary>
	/// Holds at most one target, because TeleportTo clears it before adding.
	/// </summary>
	List<Vector3> TeleportToApply = new List<Vector3>();
	/// <summary>
	/// Toggled after each fling, so successive flings spin in alternating directions.
	/// </summary>
	bool FlipSpin;
	#endregion
	#region Events
	public event BumperEventHandler OnPlayerHitBumper;
	public event System.EventHandler OnPlayerHarmed;
	public event System.EventHandler OnPlayerExcited;
	public event PlayerEvent OnPlayerFling;
	#endregion
	#region GameInterfaceSource
	ICostumeSource GameInterfaceSource<ICostumeSource>.GameInterface
	{
		get
		{
			// Only the main player exposes the shared costume manager; other instances report no
			// costume source.
			if ( IsMainPlayer )
			{
				return Singleton<GameController>.Instance.PlayerStateManager.MainCostumeManager;
			}
			else
			{
				return null;
			}
		}
	}

	IReceivable GameInterfaceSource<IReceivable>.GameInterface
	{
		get { return this; }
	}
	#endregion
	#region PropertiesAndSubobjects
	/// <summary>
	/// When the serialized reference is empty, a child GameObject is created to hold a new manager,
	/// so this getter and the three below never return null.
	/// </summary>
	BooleanHandleManager DisableFlingingManager
	{
		get
		{
			if ( DisableFlinging == null )
			{
				var handleGameObject = new GameObject();
				handleGameObject.transform.SetParent( gameObject.transform, false );
				DisableFlinging = handleGameObject.AddComponent<BooleanHandleManager>();
			}
			return DisableFlinging;
		}
	}

	BooleanHandleManager CanFlingManager
	{
		get
		{
			if ( CanFling == null)
			{
				var handleGameObject = new GameObject();
				handleGameObject.transform.SetParent(gameObject.transform, false);
				CanFling = handleGameObject.AddComponent<BooleanHandleManager>();
			}
			return CanFling;
		}
	}

	BooleanHandleManager DisableControlManager
	{
		get
		{
			if ( DisableControl == null)
			{
				var handleGameObject = new GameObject();
				handleGameObject.transform.SetParent(gameObject.transform, false);
				DisableControl = handleGameObject.AddComponent<BooleanHandleManager>();
			}
			return DisableControl;
		}

	}
	
	PositionHandleManager PositionLockManager
	{
		get
		{
			if ( PositionLock == null)
			{
				var handleGameObject = new GameObject();
				handleGameObject.transform.SetParent( gameObject.transform, false );
				PositionLock = handleGameObject.AddComponent<PositionHandleManager>();
			}
			return PositionLock;
		}

	}

	public IFlingHandler flingHandler
	{
		// A plain cast of the inspector field: a component that does not implement IFlingHandler
		// throws here.
		get { return (IFlingHandler)FlingHandler; }
	}

	float FlingAngle
	{
		get { return flingAngle.GetGameInterface<IAngle>().Angle; }
	}
	#endregion
	public bool IsDestroyer
	{
		get { return true; }
	}
	#region UnityEvents
	void Awake()
	{
		// Only a player that wins the main-player claim activates its scene graph here. Update
		// repeats the check for a player that becomes main later.
		if ( MakeMainPlayer &&
			Singleton<GameController>.Instance.PlayerStateManager.TryDeclareMainPlayer( this ) )
		{
			TryMakeMainPlayer();
		}
	}

	void Start()
	{
	}

	void OnEnable()
	{
		// Subscribing on enable and unsubscribing on disable stops a disabled player from reacting
		// to flings and prevents a double subscription.
		if ( flingHandler != null )
			flingHandler.OnFling += HandleOnFling;
	}

	void OnDisable()
	{
		if ( flingHandler != null )
			flingHandler.OnFling -= HandleOnFling;
	}

	void HandleOnFling( FlingResult r )
	{
		float angle = FlingAngle;

		// Dividing the impulse by mass gives the velocity change along the aim angle.
		var impulseVector =
			new Vector2( Mathf.Cos( angle * Mathf.Deg2Rad ), Mathf.Sin( angle * Mathf.Deg2Rad ) )
				* r.Impulse
				/ rigidbody2D.mass;
		var fullVelocity = rigidbody2D.velocity + impulseVector;

		var initialVelocity = impulseVector;
		var spinVelocity = TorqueMultiplier * r.Impulse / rigidbody2D.inertia * Mathf.Rad2Deg;
		// Alignment maps the dot product of the fling and motion directions from -1..1 to 0..1,
		// and the curve sets how much existing velocity survives. With the default linear curve, a
		// fling straight against the motion keeps only impulseVector, and a fling along it keeps
		// velocity plus impulse. A body at rest gives alignment 0.5.
		var alignment = Vector2.Dot( impulseVector.normalized, rigidbody2D.velocity.normalized ) * 0.5f + 0.5f;
		var scaling = FlingVelocityScaling.Evaluate( alignment );
		var finalVelocity = Vector2.Lerp( initialVelocity, fullVelocity, scaling );
		// Subtracting 90 means a fling at 90 degrees, straight up, leaves the body at rotation 0.
		rigidbody2D.rotation = angle - 90f;
		rigidbody2D.velocity = finalVelocity;
		rigidbody2D.angularVelocity = FlipSpin ? -spinVelocity : spinVelocity;
		FlipSpin = !FlipSpin;
		if ( CreateOnFling != null )
		{
			var Effect = (GameObject)GameObject.Instantiate(CreateOnFling);
			Effect.transform.position = gameObject.transform.position;
			Effect.transform.parent = gameObject.transform;
		}
		// A charge of 1.1 or more plays the perfect-fling sound. ProceduralFlingTeleport always
		// reports 1, so it gets the normal sound.
		if ( r.ChargeAmount < 1.1 )
		{
			NormalFling.Play( transform );
		}
		else
		{
			PerfectFling.Play( transform );
		}
		CanFlingManager.SelectHandle();
		if ( OnPlayerFling != null )
			OnPlayerFling( this );
	}
	#endregion
	#region Physics Callbacks
	void OnCollisionEnter2D( Collision2D col )
	{
		// A contact counts as ground when the reversed average normal lies within 45 degrees of
		// straight down.
		float Angle = Vector2.Angle(averageNormals(col) * -1.0f, new Vector2(0.0f, -1.0f));
		if(Angle < 45.0f)
		{
			groundCollisions.Add(col.collider);
		}
	}

	void OnCollisionExit2D( Collision2D col )
	{//removes ALL instances of the collider, not just the first found
		bool first = groundCollisions.Remove(col.collider);
		while(first)
		{
			first = groundCollisions.Remove(col.collider);
		}
	}

	Vector2 averageNormals(Collision2D col)
	{
		Vector2 Result = new Vector2();
		foreach(ContactPoint2D contact in col.contacts)
			Result += contact.normal;
		// With no contact points the sum stays zero, and Normalize leaves it zero.
		Result.Normalize();
		return Result;
	}
	#endregion
	#region PerFrameUpdates
	private void TryMakeMainPlayer()
	{
		// The flag makes activation run once per instance, although Update calls this every frame
		// for the main player.
		if ( !ActivatedAsMainPlayer )
		{
			ActivatedAsMainPlayer = true;
			var sceneGraphRoot = Singleton<GameController>.Instance.SceneGraphManager.GetRoot(transform);
			if ( sceneGraphRoot != null )
			{
				Singleton<GameController>.Instance.SceneGraphManager.ActivateNode(sceneGraphRoot);
			}
		}
	}

	void Update()
	{
		if ( IsMainPlayer )
		{
			TryMakeMainPlayer();
		}
		if ( flingHandler != null )
		{
			// Pushed every frame so the handler always sees the latest override state.
			flingHandler.CanDrag = canDrag();
			if(flingHandler.IsDragging)
			{
				// The charge sound starts once per drag, while Stop is repeated every frame the
				// player is not dragging.
				if(!startCharge)
				{
					FlingCharge.Play(transform);
					startCharge = true;
				}
			}
			else
			{
				FlingCharge.Stop(transform);
				startCharge = false;
			}
		}
	}
	bool startCharge = false;
	void FixedUpdate()
	{
		// Queued physics is applied first. When locked or under anti-gravity, a force equal and
		// opposite to the scaled weight follows; gravity (0, -9.81), scale 1 and mass 2 give a
		// force of (0, 19.62).
		ClearPendingPhysics();

		if ( PositionLockManager.IsOverriden )
		{
			rigidbody2D.AddForce( Physics2D.gravity * -1f * rigidbody2D.gravityScale * rigidbody2D.mass );
		}

		else if ( AntiGravityManager != null && AntiGravityManager.IsOverriden )
		{
			rigidbody2D.AddForce( Physics2D.gravity * -1f * rigidbody2D.gravityScale * rigidbody2D.mass );
		}
	}

	void ClearPendingPhysics()
	{
		if ( !PositionLockManager.IsOverriden )
		{
			// The trigger flag left by a teleport or a lock is cleared on the next unlocked step,
			// and velocity is zeroed so no motion carries over.
			if ( collider2D.isTrigger )
			{
				collider2D.isTrigger = false;
				rigidbody2D.velocity = Vector2.zero;
				rigidbody2D.WakeUp();
			}

			// A teleport takes precedence over the other pending changes, which stay queued for a
			// later step.
			if ( TeleportToApply.Count > 0 )
				{
					collider2D.isTrigger = true;
					rigidbody2D.transform.position = TeleportToApply[0];
					rigidbody2D.velocity = Vector2.zero;
					TeleportToApply.Clear();
				}
				else
				{
					if ( !Mathf.Approximately( VelocityScaleToApply, 1f ) )
					{
						rigidbody2D.velocity *= VelocityScaleToApply;
						rigidbody2D.angularVelocity *= VelocityScaleToApply;
					}
					VelocityScaleToApply = 1f;

					if ( ImpulseToApply.magnitude > 0f )
					{
						// Uses AddForce in its default force mode over one fixed step: force times
						// fixedDeltaTime equals the queued impulse. For example, impulse (0, 1) at
						// 0.02 s becomes a force of (0, 50).
						rigidbody2D.AddForce( ImpulseToApply / Time.fixedDeltaTime );
					}

					ImpulseToApply = Vector2.zero;

					if ( !Mathf.Approximately( SpinToApply, 0f ) )
					{
						rigidbody2D.AddTorque( TorqueMultiplier * SpinToApply, ForceMode2D.Impulse );
					}

					SpinToApply = 0f;

					for ( int i = 0; i < DirectionalImpulses.Count; i++ )
					{
						rigidbody2D.AddForceAtPosition(
							DirectionalImpulses[i] / Time.fixedDeltaTime,
							DirectionalImpulseOrigins[i] );
					}

					DirectionalImpulses.Clear();
					DirectionalImpulseOrigins.Clear();
				}
		}
		else
		{
			// While locked, the body is a trigger moved kinematically to the locked position and
			// held still.
			collider2D.isTrigger = true;
			rigidbody2D.MovePosition( PositionLockManager.OverriddenPosition );
			rigidbody2D.velocity = Vector2.zero;
			rigidbody2D.angularVelocity = 0f;
		}
		// An alignment request applies even while locked.
		if ( AngleToApply.HasValue )
		{
			rigidbody2D.rotation = AngleToApply.Value;
			AngleToApply = null;
		}
	}

	public void DoDestroy()
	{
		GameObject.Destroy( this.gameObject );
	}

	/// <summary>
	/// Drops queued impulses, spin and scaling, but leaves teleport and angle requests in place.
	/// </summary>
	void ClearCumulativePhysicsChanges()
	{
		DirectionalImpulses.Clear();
		DirectionalImpulseOrigins.Clear();
		ImpulseToApply = Vector2.zero;
		SpinToApply = 0f;
		VelocityScaleToApply = 1f;
	}

	private bool hasUnlimitedDrag()
	{
		return ( Singleton<GameController>.Instance.DebugManager.HasUnlimitedFlings )
			|| ( CanFlingManager != null && CanFlingManager.IsOverriden );
	}

	bool canDrag()
	{
		// Order matters: any disabling override refuses first. A drag already in progress may
		// continue without fling permission, but a new drag needs a fling-permission handle or the
		// debug unlimited-flings flag.
		if ( DisableFlingingManager != null && DisableFlingingManager.IsOverriden )
			return false;

		if ( IsControlDisabled )
			return false;

		if ( PositionLockManager != null && PositionLockManager.IsOverriden )
			return false;

		if ( flingHandler != null && flingHandler.IsDragging )
			return true;

		if ( !hasUnlimitedDrag() )
			return false;

		return true;
	}
	/// <summary>
	/// Raycasts the 3D physics scene from the main camera through the screen point, and is true
	/// only when the first hit is mouseCollider.
	/// </summary>
	bool testTouchOverPlayer(Vector2 input)
	{
		if(!(mouseCollider==null))
		{
			RaycastHit Hit;
			Ray ray = Camera.main.ScreenPointToRay(new Vector3(input.x, input.y));
			if (Physics.Raycast(ray, out Hit) == true)
			{
				if (Hit.collider == mouseCollider)
					return true;
			}
		}

		return false;
	}
	/// <summary>
	/// Finds the point on the camera ray at the player's depth. With the camera at z -10, the
	/// player at z 0 and a ray direction z of 0.8, distRatio is 12.5 and the result lands at z 0.
	/// </summary>
	Vector3 projectPos (Vector2 screenPos)
	{
		var ray = Camera.main.ScreenPointToRay(new Vector3(screenPos.x, screenPos.y));
		float depth = Mathf.Abs (transform.position.z - ray.origin.z);
		float distRatio = depth / ray.direction.z;
		Vector3 result = new Vector3(
			ray.origin.x + ray.direction.x * distRatio,
			ray.origin.y + ray.direction.y * distRatio,
			ray.origin.z + ray.direction.z * distRatio);
		return result;
	}
	#endregion
	#region IPlayer
	public bool AreControlOverridesPresent
	{
		get
		{
			// True when a lock, disabled flinging or disabled control is held; fling permission is
			// not considered.
			return PositionLockManager.IsOverriden || DisableFlingingManager.IsOverriden || IsControlDisabled;
		}
	}

	public bool IsControlDisabled
	{
		get
		{
			return ( DisableControlManager != null && DisableControlManager.IsOverriden );
		}
	}

	public BooleanHandle CreateDisablePlayerControlHandle()
	{
		if ( DisableControlManager != null )
		{
			return DisableControlManager.CreateHandle();
		}
		else
		{
			return null;
		}
	}

	public bool IsAbleToFling
	{
		get { return CanFlingManager.IsOverriden; }
	}

	public bool EquipCostumePiece( CostumePieceInfo info )
	{
		if ( IsMainPlayer )
		{
			Singleton<GameController>.Instance.PlayerStateManager.MainCostumeManager.SendCostume( info );
			return true;
		}
		return false;
	}

	public bool UnequipCostumePiece( CostumeType type )
	{
		// Returns true only for the main player, and only when a piece of that type is equipped.
		if ( IsMainPlayer && Singleton<GameController>.Instance.PlayerStateManager.MainCostumeManager.CostumePieceInfoForType( type ) != null )
		{
			Singleton<GameController>.Instance.PlayerStateManager.MainCostumeManager.UnequipCostume( type );
			return true;
		}
		return false;
	}

	public bool HasBeenDestroyed
	{
		// Relies on Unity's overloaded equality, which reports a destroyed object as equal to
		// null.
		get { return this == null; }
	}

	public BooleanHandle CreateAntiGravityHandle()
	{
		// Created on first request, which is why FixedUpdate checks this manager for null.
		if ( AntiGravityManager == null )
		{
			GameObject gravityGameObject = new GameObject( "AntiGrav" );
			gravityGameObject.transform.parent = transform;
			gravityGameObject.transform.localPosition = Vector3.zero;
			AntiGravityManager = gravityGameObject.AddComponent<BooleanHandleManager>();
		}

		return AntiGravityManager.CreateHandle();
	}

	public Vector3 Position
	{
		get { return transform.position; }
	}

	public float Rotation
	{
		get { return rigidbody2D.rotation; }
	}

	public void DoHarm()
	{
		if ( OnPlayerHarmed != null )
			OnPlayerHarmed( this, new System.EventArgs() );
	}
	
	public void CallExcited()
	{
		if ( OnPlayerExcited != null )
			OnPlayerExcited( this, new System.EventArgs() );
	}

	public IPlayer GameInterface
	{
		get { return this; }
	}

	public void ApplySpin( float Impulse )
	{
		// Spin, impulses, bumps, scaling and teleports are all dropped while a position lock is
		// held.
		if ( !PositionLockManager.IsOverriden )
		{
			SpinToApply += Impulse;
		}
	}

	public void ApplyImpulse( Vector2 Impulse )
	{
		if ( !PositionLockManager.IsOverriden )
		{
			ImpulseToApply += Impulse;
			// Unlike the other requests, an impulse is flushed at once, and every other pending
			// change is applied with it.
			ClearPendingPhysics();
		}
	}

	System.Collections.IEnumerator ScheduleClearPhysics()
	{
		yield return new WaitForFixedUpdate();
		ClearPendingPhysics();
	}

	public void BumpAtPosition( PhysicsBumper source, BumperResult r )
	{
		if ( !PositionLockManager.IsOverriden )
		{
			DirectionalImpulses.Add( r.Impulse );
			DirectionalImpulseOrigins.Add( r.ContactLocation );
		}

		// The bumper event fires even when a lock drops the impulse.
		if ( OnPlayerHitBumper != null )
			OnPlayerHitBumper( source, r );
	}

	public float AngularVelocity
	{
		get { return rigidbody2D.angularVelocity; }
	}

	public float Inertia
	{
		get { return rigidbody2D.inertia; }
	}

	public Vector2 Velocity
	{
		get { return rigidbody2D.velocity; }
	}

	public float Mass
	{
		get { return rigidbody2D.mass; }
	}

	public void ScaleVelocity( float scale )
	{
		if ( !PositionLockManager.IsOverriden )
		{
			// Scales the velocity at the next step as well as every impulse and spin already
			// queued, so two calls with 0.5 give a factor of 0.25. Contact origins are left
			// unchanged.
			VelocityScaleToApply *= scale;
			for ( int i = DirectionalImpulses.Count - 1; i >= 0; i-- )
			{
				DirectionalImpulses[i] *= scale;
			}
			ImpulseToApply *= scale;
			SpinToApply *= scale;
		}
	}

	public void AlignTo( float angle )
	{
		AngleToApply = angle;
	}

	public void TeleportTo( Vector3 location )
	{
		if ( !PositionLockManager.IsOverriden )
		{
			// Queued impulses are cleared so they do not act at the new location, and only the
			// latest target is kept.
			ClearCumulativePhysicsChanges();
			TeleportToApply.Clear();
			TeleportToApply.Add( location );
		}
	}

	public BooleanHandle createHidePlayerHandle()
	{
		return HidePlayer.CreateHandle();
	}

	public BooleanHandle CreateDisableFlingingHandle()
	{
		return DisableFlingingManager.CreateHandle();
	}
	
	public BooleanHandle RequestCanFlingHandle()
	{
		return CanFlingManager.CreateHandle();
	}

	public BooleanHandle createIsChargingHandle()
	{
		return IsCharging.CreateHandle();
	}
	public PositionHandle createPositionLockHandle( Vector3 initialPosition )
	{
		// Queued changes are discarded before the lock takes effect.
		ClearCumulativePhysicsChanges();
		var result = PositionLockManager.CreateHandle();
		result.Position = initialPosition;
		return result;
	}

	public bool IsDragging
	{
		get 
		{
			if (flingHandler != null)
				return flingHandler.IsDragging;
			return false;
		}
	}
	#endregion
	#region IReceivable
	public void SeizeWith( IReceiver r )
	{
		Transform receiverParent = r.ParentNodeTransform;
		// Reparents only when the receiver supplies a different parent. It then snaps z to the
		// receiver's depth, and for the main player activates the receiver's scene graph root.
		if ( receiverParent != null && receiverParent != transform.parent )
		{
			transform.parent = receiverParent;
			Vector3 position = transform.position;
			position.z = receiverParent.position.z;
			if ( transform.position != position )
				transform.position = position;

			if ( IsMainPlayer )
			{
				var SceneGraphController = Singleton<GameController>.Instance.SceneGraphManager;
				var node = SceneGraphController.GetRoot( receiverParent );
				SceneGraphController.ActivateNode( node );
			}
		}
	}

	bool IsMainPlayer
	{
		get
		{
			return this == Singleton<GameController>.Instance.PlayerStateManager.MainPlayer;
		}
	}

	public bool CanBeSiezedBy( IReceiver r )
	{
		return true;
	}

	public IReceivableInfo ReceivableInfo
	{
		get { return new IReceivableInfo( this ); }
	}
	GameObject GameInterface.gameObject
	{
		get
		{
			return gameObject;
		}
	}
	#endregion
}
