/*
 * Gives players who touch a zone the ability to fling, up to MaxFlings times until the combo
 * controller raises OnComboRefresh. FixedUpdate asks each newly touching player for a
 * BooleanHandle through RequestCanFlingHandle, sets the handle's priority and attaches the one
 * ActionConsumer created in Awake. When flings are reported through any handle, the consumer calls
 * HandleFlingUsed, which lowers the remaining count and raises OnFling once per fling.
 * UpdateCanFling works out a zone-wide flag and copies it into every handle. Handles are dropped
 * for players that are destroyed or that are neither touching the zone nor dragging.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("FlingPhysics/Fling Zone")]
public class PhysicsFlingZone : MonoBehaviour
{
    /// <summary>
    /// Zero means unlimited, because UpdateCanFling then ignores FlingsRemaining. With 3, the zone
    /// stays enabled until three flings are consumed.
    /// </summary>
    public int MaxFlings;
    /// <summary>
    /// When set, the zone handler is taken from this collider's object instead of this component's
    /// own object.
    /// </summary>
    public Collider2D ColliderOverride;
    [SerializeField]
    private ActionDispatcher OnFlingOverride;
    [SerializeField]
    private BooleanDispatcher CanFlingOverride;
    [SerializeField]
    private float Priority;
    /// <summary>
    /// Holds at most one handle per player while that player stays in the zone or keeps dragging.
    /// </summary>
    private Dictionary<IPlayer, BooleanHandle> canFlingHandles = new Dictionary<IPlayer, BooleanHandle>();
    /// <summary>
    /// Created in Awake and shared by every player's handle, so flings from all players count
    /// against the same FlingsRemaining.
    /// </summary>
    private ActionConsumer OnFlingUsed;
    private int FlingsRemaining;
    private PhysicsZoneHandler zoneHandler;

    /// <summary>
    /// If nothing was assigned in the inspector, the first read adds an ActionDispatcher to this
    /// object.
    /// </summary>
    public ActionDispatcher OnFling
    {
        get
        {
            if (OnFlingOverride == null)
            {
                OnFlingOverride = this.gameObject.AddComponent<ActionDispatcher>();
            }
            return OnFlingOverride;
        }
    }

    /// <summary>
    /// Holds the dispatcher that Awake ensures exists. Before Awake runs it can be null if nothing
    /// was serialized.
    /// </summary>
    public IBooleanDispatcher CanFlingDispatcher
    {
        get
        {
            return CanFlingOverride;
        }
    }

    /// <summary>
    /// Resolved on first use, so FixedUpdate and UpdateCanFling can run before anything else has
    /// touched it.
    /// </summary>
    private PhysicsZoneHandler ZoneHandler
    {
        get
        {
            if (zoneHandler == null)
            {
                zoneHandler = ColliderOverride != null ? ColliderOverride.GetOrAddPhysicsZoneHandler() : this.GetOrAddPhysicsZoneHandler();
            }
            return zoneHandler;
        }
    }

    void Awake()
    {
        if (CanFlingOverride == null)
        {
            CanFlingOverride = this.gameObject.AddComponent<BooleanDispatcher>();
        }
        OnFlingUsed = this.gameObject.AddComponent<ActionConsumer>();
    }

    void HandleFlingUsed()
    {
        // Returns how many positive actions were queued. Each one is treated as a separate fling.
        int numFlings = OnFlingUsed.ConsumePositiveActions();

        for (int i = 0; i < numFlings; i++)
        {
            // Clamped at zero, so unlimited zones (MaxFlings 0) and extra reports cannot push the
            // count below zero.
            FlingsRemaining = Mathf.Max(0, FlingsRemaining - 1);
            OnFling.Dispatch(this);
        }

        UpdateCanFling();
    }

    // Use this for initialization
    void Start()
    {
        // The count is set here rather than in Awake. OnEnable's UpdateCanFling runs earlier and
        // sees zero, which disables a limited zone until Start refills it.
        FlingsRemaining = MaxFlings;
        UpdateCanFling();
    }

    // Physics events are in FixedUpdate
    void FixedUpdate()
    {
        // Loop through colliders found in this frame
        if (ZoneHandler.PlayersTouchingCount > 0)
        {
            foreach (IPlayer player in ZoneHandler.PlayersTouching)
            {
                if (!canFlingHandles.ContainsKey(player))
                {
                    BooleanHandle flingHandle = player.RequestCanFlingHandle();
                    // A player may return null. It is then left out of the dictionary, so it is
                    // asked again on the next FixedUpdate.
                    if (flingHandle != null)
                    {
                        flingHandle.Priority = Priority;
                        flingHandle.AddActionConsumer(OnFlingUsed);
                        canFlingHandles.Add(player, flingHandle);
                    }
                }
            }
        }

        // The purge test also runs in UpdateCanFling. Here, handles that survive it only receive
        // the current zone-wide flag.
        if (canFlingHandles.Count > 0)
        {
            IBooleanDispatcher enabledDispatcher = CanFlingDispatcher;

            // Removal is deferred to a second pass because the dictionary cannot be changed while
            // its keys are being enumerated.
            List<IPlayer> toPurge = null;
            foreach (IPlayer player in canFlingHandles.Keys)
            {
                // Dragging keeps a handle alive after the player leaves the zone, so a drag that
                // began inside can still be used.
                if (player.HasBeenDestroyed || !(ZoneHandler.PlayerIsTouching(player) || player.IsDragging))
                {
                    if (toPurge == null)
                    {
                        toPurge = new List<IPlayer>();
                    }
                    toPurge.Add(player);
                }
                else
                {
                    canFlingHandles[player].enabled = enabledDispatcher.IsEnabled;
                }
            }

            if (toPurge != null)
            {
                foreach (IPlayer player in toPurge)
                {
                    PurgePlayer(player);
                }
            }
        }
    }

    void OnEnable()
    {
        // Hooked up here and cleared in OnDisable, so flings reported while the component is
        // disabled are not handled.
        OnFlingUsed.OnPendingActionsDelegate = HandleFlingUsed;
        GameController.Instance.ComboController.OnComboRefresh += HandleOnComboFinished;
        UpdateCanFling();
    }

    void OnDisable()
    {
        // Unsubscribes through PreexistingInstance only when a controller exists, rather than
        // going through Instance.
        if (GameController.PreexistingInstance != null)
        {
            GameController.PreexistingInstance.ComboController.OnComboRefresh -= HandleOnComboFinished;
        }
        OnFlingUsed.OnPendingActionsDelegate = null;
        // All handles are destroyed first, so the following update only recomputes the zone-wide
        // flag. That flag is false because the component or its object is no longer active.
        PurgeAllPlayers();
        UpdateCanFling();
    }

    void HandleOnComboFinished(ComboController source, ComboEventArgs evt)
    {
        // A combo refresh restores the full fling count.
        FlingsRemaining = MaxFlings;
        UpdateCanFling();
    }

    void UpdateCanFling()
    {
        // Example: MaxFlings 2 and FlingsRemaining 0, with the object active, gives false.
        // MaxFlings 0 gives true whatever the count.
        CanFlingOverride.SetEnabled(this, this.gameObject.activeInHierarchy && this.enabled && (MaxFlings == 0 || FlingsRemaining > 0));
        if (canFlingHandles.Count > 0)
        {
            List<IPlayer> toPurge = null;
            foreach (IPlayer player in canFlingHandles.Keys)
            {
                if (player.HasBeenDestroyed || !(ZoneHandler.PlayerIsTouching(player) || player.IsDragging))
                {
                    if (toPurge == null)
                    {
                        toPurge = new List<IPlayer>();
                    }
                    toPurge.Add(player);
                }
                else
                {
                    canFlingHandles[player].enabled = CanFlingOverride.IsEnabled;
                }
            }

            if (toPurge != null)
            {
                foreach (IPlayer player in toPurge)
                {
                    PurgePlayer(player);
                }
            }
        }
    }

    /// <summary>
    /// Does nothing for a player that has no handle.
    /// </summary>
    void PurgePlayer(IPlayer p)
    {
        if (canFlingHandles.ContainsKey(p))
        {
            canFlingHandles[p].DestroyHandle();
            canFlingHandles.Remove(p);
        }
    }

    /// <summary>
    /// Destroys every non-null handle, then empties the dictionary after the loop so the
    /// enumeration stays valid.
    /// </summary>
    void PurgeAllPlayers()
    {
        foreach (IPlayer player in canFlingHandles.Keys)
        {
            if (canFlingHandles[player] != null)
            {
                canFlingHandles[player].DestroyHandle();
            }
        }
        canFlingHandles.Clear();
    }
}
