/*
 * Collectible that applies combo modifiers in order. Each player entry permitted by Filter applies
 * the next ComboModifier to the combo controller and dispatches OnCollected. After the last
 * modifier the collectible stops, unless Loop wraps it back to the first. A combo refresh resets
 * the index to 0. IsCollectible mirrors CanCollect and is refreshed every frame while players are
 * inside, on refresh, on wake and at Start when there is no sleep ID. Sleep stores the index and
 * the combo refresh count, and waking resets the index if that count has changed since.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ModestTree;


[AddComponentMenuAttribute("FlingPhysics/Collectible")]
public class PhysicsCollectible : MonoBehaviour ,ISleepable {

    public bool Loop = false;
    public List<ComboModifierInfo> ComboModifiers = new List<ComboModifierInfo>();

    /// <summary>
    /// Index of the next modifier. It equals ComboModifiers.Count once all are used.
    /// </summary>
    int CurrentModifier = 0;

    [IUnifiedContainerAttribute]
    public IPermissionFilterContainer Filter;

    [SerializeField]
    ActionDispatcher OnCollectedDispatcher;

    public ActionDispatcher OnCollected
    {
        get
        {
            if (OnCollectedDispatcher == null)
            {
                OnCollectedDispatcher = gameObject.AddComponent<ActionDispatcher>();

            }
            return OnCollectedDispatcher;
        }
    }

    [SerializeField]
    BooleanDispatcher IsCollectibleOverride;

    public BooleanDispatcher IsCollectible
    {
        get
        {
            if (IsCollectibleOverride == null)
            {
                IsCollectibleOverride = gameObject.AddComponent<BooleanDispatcher>();

            }
            return IsCollectibleOverride;
        }
    }

    [SerializeField]
    UniqueID Sleep;

    bool IsInZone = false;

    PhysicsZoneHandler ZoneHandler;

    void Awake()
    {
        ZoneHandler = this.GetOrAddPhysicsZoneHandler();
    }

    void Start()
    {
        // Objects with a sleep ID are refreshed in WakeFromSleep instead.
        if (UniqueID == null)
            UpdateCollectible();
    }

    /// <summary>
    /// Null when there is no Sleep component or it has no GUID.
    /// </summary>
    public string UniqueID { get { return Sleep != null && Sleep.GUID != null ? Sleep.GUID : null; } }

    public void PrepareForSleep(ISleepSurrogate s)
    {

        s.WriteInt("mod", CurrentModifier);
        // Saved so WakeFromSleep can tell whether a refresh happened while asleep.
        s.WriteInt("lastRefresh", GameController.Instance.ComboController.NumComboRefreshes);
    }

    public void WakeFromSleep(IWakeSurrogate s)
    {
        CurrentModifier = s.TryRetrieveValue<int>("mod", CurrentModifier);

        int curRef = GameController.Instance.ComboController.NumComboRefreshes;
        // A missing key defaults to the current count, so no reset happens.
        int nextRef = s.TryRetrieveValue<int>("lastRefresh", curRef);

        if (nextRef != curRef)
        {
            CurrentModifier = 0;
        }

        UpdateCollectible();

    }

    void OnEnable()
    {
        GameController.Instance.ComboController.OnComboRefresh += HandleOnComboFinished;
        ZoneHandler.OnPlayerEnteredZone += HandleOnPlayerEnteredZone;
    }

    void OnDisable()
    {
        if (GameController.PreexistingInstance != null)
        {
            GameController.PreexistingInstance.ComboController.OnComboRefresh -= HandleOnComboFinished;
        }
        ZoneHandler.OnPlayerEnteredZone -= HandleOnPlayerEnteredZone;

        // Clearing the flag lets the next entry start the loop again.
        IsInZone = false;
        StopCoroutine("WhilePlayerInside");

    }

    void HandleOnComboFinished(ComboController source, ComboEventArgs evt)
    {
        CurrentModifier = 0;
        UpdateCollectible();
    }

    void HandleOnPlayerEnteredZone(PhysicsZoneHandler handler, PhysicsZoneHandlerEventInfo info)
    {
        TryTrigger(info.Player);

        // The flag keeps a second loop from starting while one is running.
        if (!IsInZone)
        {
            StartCoroutine("WhilePlayerInside");
        }
    }

    IEnumerator WhilePlayerInside()
    {
        IsInZone = true;
        while(ZoneHandler.PlayersTouchingCount > 0)
        {
            UpdateCollectible();
            yield return null;
        }
        IsInZone = false;
    }

    void UpdateCollectible()
    {

        IsCollectible.SetEnabled(this, CanCollect);
    }

    void TryTrigger(IPlayer p)
    {
        if (CanCollect)
        {
            // A missing filter permits every player.
            if (Filter.Result == null || Filter.Result.FilterPermits(p.gameObject))
            {

                // CanCollect guarantees the index is in range here.
                var modifier = ComboModifiers[CurrentModifier];

                GameController.Instance.ComboController.ModifyCombo(modifier);

                OnCollected.Dispatch(this);
                CurrentModifier++;
                // With 3 modifiers and Loop on, the index goes 3 to 0. With Loop off it stays at 3
                // and CanCollect is false until a refresh.
                if (Loop && CurrentModifier == ComboModifiers.Count)
                {
                    CurrentModifier = 0;
                }


            }
        }
    }

    bool CanCollect { get { return ComboModifiers != null && CurrentModifier < ComboModifiers.Count; } }
}
