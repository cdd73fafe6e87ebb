/*
 * Holds players who enter its physics zone or are spawned at it, and fires them out again. A
 * player who passes a generator's filter is seized and gets a fling-client instance parented under
 * the cannon. On the next Update, each pending client is teleported in and given its hide,
 * control, position-lock and charging handles. Each Update turns the cannon toward the dominant
 * client negotiator's angle or the default angle, and, when no release dispatchers are configured,
 * a recorded fling ejects the player and applies impulse, spin and alignment. Release actions
 * instead eject every held player one frame later, without impulse.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

[AddComponentMenu("Pinball/Cannon")]
public class Cannon : MonoBehaviour, GameInterfaceSource<IReceiver>, IAngle, IPlayerSpawner, IReceiver, GameInterfaceSource<IAngle>, GameInterfaceSource<IPlayerSpawner>
{
	/// <summary>
	/// When left empty, the matching public property adds a dispatcher component on first access.
	/// </summary>
	[SerializeField]
	ActionDispatcher OnPlayerEnterOverride;
	[SerializeField]
	PlayerActionDispatcher PlayerActionOnEnterOverride;
	[SerializeField]
	BooleanDispatcher PlayerInsideCannonOverride;

	/// <summary>
	/// Read at reception: when set, a fling takes its angle from the fling client's own angle
	/// source instead of the cannon's rotation.
	/// </summary>
	public bool Omnidirectional;
	[SerializeField]
	List<CannonClientGeneratorInfo> Generators = new List<CannonClientGeneratorInfo>();
	[SerializeField, IUnifiedContainerAttribute] IAngleSourceContainer DefaultAngle;
	private Quaternion InitialRotation;
	[SerializeField]
	PhysicsZoneHandler ZoneHandlerOverride;
	[SerializeField, IUnifiedContainerAttribute]
	List<IActionDispatcherContainer> ReleaseOverride;
	ActionConsumer Consumer;

	/// <summary>
	/// An entry stays after ejection, with IsInCannon false, until the player stops touching the
	/// zone; meanwhile both generator lookups return null for that player, so it cannot be caught
	/// again.
	/// </summary>
	Dictionary<IPlayer, ClientInfo> CurrentClients = new Dictionary<IPlayer, ClientInfo>();

	[Serializable]
	class CannonClientGeneratorInfo
	{
		public CannonClientGenerator Generator;
		[IUnifiedContainerAttribute] public IPermissionFilterContainer Filter;
		public bool CanGeneratePrefab
		{
			get { return Generator != null && Generator.ClientPrefab != null; }
		}
		public bool HasReceiver
		{
			get { return Generator != null && Generator.OnContactReceiver != null; }
		}
	}
	class ClientInfo
	{
		/// <summary>
		/// Cleared by the first Update after reception, which creates the handles.
		/// </summary>
		public bool Pending = true;
		public CannonClientGenerator Generator;
		/// <summary>
		/// Velocity at entry times the prefab's RetainVelocity; at fling it is multiplied by mass
		/// and added to the impulse.
		/// </summary>
		public Vector2 RetainedVelocity = Vector2.zero;
		public bool IsInCannon = true;
		public FlingClient Client;
		/// <summary>
		/// Written by the OnFling handler and read in Update; only index 0 is used, and Clear drops
		/// any further flings recorded in the same frame.
		/// </summary>
		public List<FlingResult> LastestFlingResult = new List<FlingResult>(1);
		public List<float> LatestFlingAngle = new List<float>(1);
		public BooleanHandle hidePlayerHandle;
		public BooleanHandle chargingHandle;
		public BooleanHandle disablePlayerControlHandle;
		public PositionHandle lockPlayerPositionHandle;
	}

	IReceiver GameInterfaceSource<IReceiver>.GameInterface
	{
		get { return this; }
	}
	IPlayerSpawner GameInterfaceSource<IPlayerSpawner>.GameInterface
	{
		get { return this; }
	}

	public ActionDispatcher OnPlayerEnter
	{
		get
		{
			if (!OnPlayerEnterOverride)
			{
				OnPlayerEnterOverride = gameObject.AddComponent<ActionDispatcher>();
			}

			return OnPlayerEnterOverride;
		}
	}
	public IPlayerActionDispatcher PlayerActionOnEnter
	{
		get
		{
			if (!PlayerActionOnEnterOverride)
			{
				PlayerActionOnEnterOverride = gameObject.AddComponent<PlayerActionDispatcher>();
			}

			return PlayerActionOnEnterOverride;
		}
	}

	public BooleanDispatcher PlayerInsideCannon
	{
		get
		{
			if (!PlayerInsideCannonOverride)
			{
				PlayerInsideCannonOverride = gameObject.AddComponent<BooleanDispatcher>();
			}

			return PlayerInsideCannonOverride;
		}
	}

	public IAngle GameInterface
	{
		get { return this; }
	}
	/// <summary>
	/// Z Euler angle in degrees, as Unity reports it in the 0 to 360 range.
	/// </summary>
	public float Angle
	{
		get { return transform.rotation.eulerAngles.z; }
	}

	float currentFlingCharge = 0f;
	public float CurrentFlingCharge
	{
		get { return currentFlingCharge; }
	}

	/// <summary>
	/// Runs before OnEnable, which needs Consumer to exist to assign its delegate.
	/// </summary>
	void Awake()
	{
		if (ZoneHandlerOverride == null)
		{
			ZoneHandlerOverride = this.GetOrAddPhysicsZoneHandler(true);
		}

		Consumer = this.AddConsumerListeningToAll(ReleaseOverride);
	}
	void OnEnable()
	{
		if (ZoneHandlerOverride != null)
		{
			ZoneHandlerOverride.OnPlayerEnteredZone += this.HandleOnPlayerEnteredZone;
		}

		Consumer.OnPendingActionsDelegate = HandleAction;
	}
	void OnDisable()
	{
		// Ejects every held player without an impulse, so none stays locked while the cannon is
		// disabled.
		PurgeAllPlayers();

		if (ZoneHandlerOverride != null)
		{
			ZoneHandlerOverride.OnPlayerEnteredZone -= this.HandleOnPlayerEnteredZone;
		}

		Consumer.OnPendingActionsDelegate = null;
	}

	/// <summary>
	/// Contact from a player not already held goes to the first eligible generator's receiver, or
	/// to the cannon itself when the generator has none. The enter dispatchers fire here only for
	/// an external receiver, because the cannon's own reception fires them in Update.
	/// </summary>
	private void HandleOnPlayerEnteredZone(PhysicsZoneHandler handler, PhysicsZoneHandlerEventInfo info)
	{
		CannonClientGenerator collisionGenerator = GetCollisionGenerator(info.Player);
		if (collisionGenerator != null)
		{
			IReceiver receiver = collisionGenerator.OnContactReceiver ?? (IReceiver)this;
			if (receiver.CanReceive(info.Player))
			{
				receiver.Receive(info.Player);

				if (receiver != (IReceiver)this && OnPlayerEnterOverride != null)
				{
					OnPlayerEnterOverride.Dispatch(this);
				}
				if (receiver != (IReceiver)this && PlayerActionOnEnterOverride != null)
				{
					PlayerActionOnEnterOverride.Dispatch(info.Player, this);
				}
			}
		}
	}

	void Update()
	{
		currentFlingCharge = 0f;
		// With nobody held, the cannon follows the default angle, and every generator is switched
		// inactive.
		if (CurrentClients.Count == 0)
		{
			if (DefaultAngle.GetGameInterface<IAngle>() != null)
			{
				UpdateAngle(DefaultAngle.Result.GameInterface.Angle);
			}

			for (int i = 0, iend = Generators.Count; i < iend; ++i)
			{
				if (Generators[i].Generator != null)
				{
					Generators[i].Generator.IsActive.SetEnabled(this, false);
				}
			}

			return;
		}

		// Players whose objects were destroyed are ejected, which removes their fling client and
		// turns the inside signal off, then pruned before any per-client work, so nothing below
		// touches a dead key; the dictionary is rebuilt, not edited in place.
		foreach (KeyValuePair<IPlayer, ClientInfo> client in CurrentClients.Where(o => o.Key.HasBeenDestroyed))
		{
			EjectPlayer(client.Key, client.Value);
		}
		CurrentClients = CurrentClients
			.Where(o => !o.Key.HasBeenDestroyed)
			.ToDictionary(pair => pair.Key, pair => pair.Value);

		// Handles are created here rather than in Receive, one frame later, after the player has
		// been teleported to the cannon.
		foreach (KeyValuePair<IPlayer, ClientInfo> client in CurrentClients.Where(o => o.Value.Pending))
		{
			client.Value.Pending = false;

            IPlayer player = client.Key;

            client.Key.TeleportTo(transform.position);

			if (client.Value.Client.HidePlayer)
			{
				client.Value.hidePlayerHandle = player.createHidePlayerHandle();
			}
			client.Value.disablePlayerControlHandle = player.CreateDisableFlingingHandle();
			client.Value.lockPlayerPositionHandle = player.createPositionLockHandle(gameObject.transform.position);
			if (client.Value.Client.IsCharging)
			{
				client.Value.chargingHandle = player.createIsChargingHandle();
			}
			if (OnPlayerEnterOverride != null)
			{
				OnPlayerEnterOverride.Dispatch(this);
			}
			if (PlayerActionOnEnterOverride != null)
			{
				PlayerActionOnEnterOverride.Dispatch(player, this);
			}

			PlayerInsideCannon.SetEnabled(this, true);
		}

		// Lazy query that is re-evaluated on each use, so a client ejected during the loop below
		// drops out of later passes.
		IEnumerable<KeyValuePair<IPlayer, ClientInfo>> activeClients = CurrentClients.Where(c => 
			        c.Value.IsInCannon &&
			        (ZoneHandlerOverride == null || ZoneHandlerOverride.PlayerIsTouching(c.Key)));
		IEnumerable<IChargeAngleNegotiator> clientNegotiator = activeClients.Select(t => t.Value.Client).Cast<IChargeAngleNegotiator>();

		float dominantAngle = Angle;
		if (clientNegotiator.Any())
		{
			IChargeAngleNegotiatorComparer comparer = new IChargeAngleNegotiatorComparer();
			// Ties keep the left operand, so among equal negotiators the earliest in enumeration
			// order wins.
			IChargeAngleNegotiator dominantNegotiator = clientNegotiator.Aggregate((a, b) =>
			{
				int compareResult = comparer.Compare(a, b);
				if (compareResult >= 0) {
                    return a;
                }
				return b;
			});

			// With no angle source on the winner, dominantAngle stays the current Angle.
			if (dominantNegotiator.GameInterface != null) {
				dominantAngle = dominantNegotiator.GameInterface.Angle;
			}
		}
		else if (DefaultAngle.GetGameInterface<IAngle>() != null) {
			dominantAngle = DefaultAngle.Result.GameInterface.Angle;
		}

		UpdateAngle(dominantAngle);

		// Only clients whose control is enabled compete; the highest priority sets
		// currentFlingCharge from its dragged charge, and on equal priority the first one seen
		// keeps it.
		float? maxPriority = null;
		foreach (KeyValuePair<IPlayer, ClientInfo> client in activeClients)
		{
            client.Value.lockPlayerPositionHandle.Position = transform.position;

			if (client.Value.Client.FlingHandler != null)
			{
				if (!client.Key.IsControlDisabled)
				{
					client.Value.Client.FlingHandler.CanDrag = true;

					float priority = client.Value.Client.Priority;
					if (!maxPriority.HasValue || (maxPriority.HasValue && priority > maxPriority.Value))
					{
						maxPriority = priority;
						currentFlingCharge = client.Value.Client.FlingHandler.DraggedChargeAmount;
					}
				}
				else
				{
					client.Value.Client.FlingHandler.CanDrag = false;
				}
			}
      
			// Only without release dispatchers; otherwise recorded flings wait and ScheduleTrigger
			// ejects the player instead.
			if (ReleaseOverride.Count <= 0 && client.Value.LastestFlingResult.Count > 0)
			{
				FlingResult flingResult = client.Value.LastestFlingResult[0];
				client.Value.LastestFlingResult.Clear();

				float withAngle = Angle;
				if (client.Value.LatestFlingAngle.Count > 0)
				{
					withAngle = client.Value.LatestFlingAngle[0];
					client.Value.LatestFlingAngle.Clear();
				}

				// Ejecting first destroys the position-lock and control handles before the impulse
				// is applied.
				EjectPlayer(client.Key, client.Value);
				// Unit vector at withAngle times the fling impulse: at 90 degrees that is (0, 1)
				// times Impulse, straight up. Retained velocity times mass is then added as
				// momentum.
				Vector2 impulse = new Vector2(Mathf.Cos(withAngle * Mathf.Deg2Rad), Mathf.Sin(withAngle * Mathf.Deg2Rad)) * flingResult.Impulse;
				impulse += client.Value.RetainedVelocity * client.Key.Mass;

				client.Key.ApplyImpulse(impulse);
				client.Key.ApplySpin(flingResult.Impulse);
				// Orients the player relative to the fling direction: a 90-degree fling gives an
				// alignment of 0.
				client.Key.AlignTo(withAngle - 90.0f);
			}
		}

		// A generator stays active only while at least one of its clients is still in the cannon.
		foreach (CannonClientGenerator g in Generators.Where(g => g.Generator != null).Select(g => g.Generator))
		{
			if (!CurrentClients.Any(c => c.Value.Generator == g && c.Value.IsInCannon))
			{
				g.IsActive.SetEnabled(this, false);
			}
		}

		// ToArray copies the matches first, because removing from a Dictionary while enumerating
		// it throws InvalidOperationException.
		KeyValuePair<IPlayer, ClientInfo>[] toRemove = CurrentClients.Where(o => !o.Value.IsInCannon && (ZoneHandlerOverride == null || ZoneHandlerOverride.PlayerIsTouching(o.Key) == false)).ToArray();
		foreach (KeyValuePair<IPlayer, ClientInfo> c in toRemove)
		{
			CurrentClients.Remove(c.Key);
		}
	}

	/// <summary>
	/// The spawned player is returned even when no generator accepts it, and is then left free at
	/// the cannon's position.
	/// </summary>
	public IPlayer SpawnPlayer(IPlayerFactory factory)
	{
		IPlayer p = factory.Spawn(new IPlayerSpawnInfo(transform.position));
		p.TeleportTo(transform.position);

		if (CanReceive(p))
		{
			Receive(p);
		}

		return p;
	}
	/// <summary>
	/// Rotates about z by the difference between the target and the current angle. For example,
	/// from 30 to 45 it rotates by 15; from 350 to 10 it rotates by -340, which also lands at 10.
	/// Differences of 0.1 degrees or less are ignored.
	/// </summary>
	private void UpdateAngle(float newAngle)
	{
		float angleDist = Mathf.Abs(Mathf.DeltaAngle(newAngle, transform.rotation.eulerAngles.z));
		if (angleDist > 0.1f)
		{
			Vector3 angles = transform.rotation.eulerAngles;
			angles.x = angles.y = 0f;
			angles.z = newAngle - angles.z;
			transform.Rotate(angles);
		}
	}

	private CannonClientGenerator GetCollisionGenerator(IPlayer p)
	{
		if (CurrentClients.ContainsKey(p))
		{
			return null;
		}

		// Accepts a generator that has a receiver even without a prefab, because a zone contact
		// may be handed to that receiver.
		return Generators.SkipWhile(g => !PassesFilter(g, p) || ((!g.CanGeneratePrefab) && (!g.HasReceiver))).Select(g => g.Generator).FirstOrDefault();
	}
	private CannonClientGenerator GetReceptionGenerator(IPlayer p)
	{
		if (CurrentClients.ContainsKey(p))
		{
			return null;
		}

		// Requires a prefab, because the cannon itself instantiates a fling client.
		return Generators.SkipWhile(g => !PassesFilter(g, p) || (!g.CanGeneratePrefab)).Select(g => g.Generator).FirstOrDefault();
	}
	private bool PassesFilter(CannonClientGeneratorInfo info, IPlayer p)
	{
		// A filter without a result permits every player.
		return info.Filter.Result == null || info.Filter.Result.FilterPermits(p.gameObject);
	}

	public Transform ParentNodeTransform
	{
		get { return GameController.Instance.SceneGraphManager.GetRootTransform(transform); }
	}

	/// <summary>
	/// Throws ArgumentException when no generator fits or the player cannot be seized, so callers
	/// check CanReceive first, as HandleOnPlayerEnteredZone and SpawnPlayer do.
	/// </summary>
	public void Receive(IReceivable r)
	{
		IPlayer player = r.ReceivableInfo.Player;
		CannonClientGenerator g = GetReceptionGenerator(player);
		if (g != null && r.CanBeSiezedBy(this))
		{
			r.SeizeWith(this);

			ClientInfo info = new ClientInfo();
			GameObject prefab = g.ClientPrefab.gameObject;
			FlingClient fc = ((GameObject)GameObject.Instantiate(prefab, transform.position, prefab.transform.rotation)).GetComponent<FlingClient>();
			fc.transform.parent = transform;

			info.Client = fc;
			info.RetainedVelocity = player.gameObject.rigidbody2D.velocity * fc.RetainVelocity;
			info.Generator = g;

			// Captured at reception, so toggling Omnidirectional later does not change this
			// client's fling angle.
			bool wasOmnidirectional = Omnidirectional;

			if (fc.FlingHandler != null)
			{
				// Records the angle at the moment of the fling, for Update to consume.
				fc.FlingHandler.OnFling += (FlingResult flingResult) =>
					{
						if (wasOmnidirectional && fc.GameInterface != null)
						{
							info.LatestFlingAngle.Add(fc.GameInterface.Angle);
						}
						else
						{
							info.LatestFlingAngle.Add(Angle);
						}

						info.LastestFlingResult.Add(flingResult);
					};
			}

			g.IsActive.SetEnabled(this, true);
			CurrentClients.Add(player, info);
		}
		else
		{
			throw new System.ArgumentException("Cannot Receive '" + r + "'");
		}
	}

	public bool CanReceive(IReceivable receivable)
	{
		return receivable.CanBeSiezedBy(this) && GetReceptionGenerator(receivable.ReceivableInfo.Player) != null;
	}

	void PurgeAllPlayers()
	{
		foreach (KeyValuePair<IPlayer, ClientInfo> c in CurrentClients)
		{
			EjectPlayer(c.Key, c.Value);
		}

		CurrentClients.Clear();
	}
	/// <summary>
	/// Does nothing on a second call, because IsInCannon is already false; the dictionary entry is
	/// left for Update to remove.
	/// </summary>
	void EjectPlayer(IPlayer p, ClientInfo info)
	{
		if (info.IsInCannon)
		{
            // A client still pending, received since the last Update, has no handles yet.
            info.disablePlayerControlHandle?.DestroyHandle();
            info.disablePlayerControlHandle = null;

            info.lockPlayerPositionHandle?.DestroyHandle();
            info.lockPlayerPositionHandle = null;

			if (info.Client != null)
			{
				if (info.Client.DoFiredAnimation)
				{
					p.CallExcited();
				}
				if (info.Client.IsCharging)
				{
					info.chargingHandle?.DestroyHandle();
					info.chargingHandle = null;
				}
				if (info.Client.HidePlayer)
				{
					info.hidePlayerHandle?.DestroyHandle();
					info.hidePlayerHandle = null;
				}
				if (info.Client.FlingHandler != null)
				{
					info.Client.FlingHandler.CanDrag = false;
				}
				GameObject.Destroy(info.Client.gameObject);
				info.Client = null;
			}

			info.IsInCannon = false;

			// The inside signal turns off only when no held player remains.
			if (!CurrentClients.Any(pair => pair.Value.IsInCannon))
			{
				PlayerInsideCannon.SetEnabled(this, false);
			}
		}
	}

	private void HandleAction()
	{
		// Any positive action consumed schedules ScheduleTrigger by name.
		if(Consumer.ConsumePositiveActions() > 0)
		{
			this.RescheduleCoroutine("ScheduleTrigger");
		}
	}
	private System.Collections.IEnumerator ScheduleTrigger()
	{
		// Waits one frame, then ejects all held players without applying a fling impulse.
		yield return null;

		foreach (KeyValuePair<IPlayer, ClientInfo> c in CurrentClients)
		{
			EjectPlayer(c.Key, c.Value);
		}
	}
}
