/*
 * State dispatcher that becomes unlocked once the current profile has seen the world zone. The
 * zone comes from the override container, with an IWorldZoneSource among the parents as the
 * fallback.
 */
using UnityEngine;

public class SeenWorldDispatcher : StateDispatcherBase {

    public IWorldZoneSourceContainer WorldZoneOverride = new IWorldZoneSourceContainer();

    /// <summary>
    /// Awake runs before the base Start, so the fallback source is in place before the first
    /// CheckUnlocked.
    /// </summary>
    void Awake() {
        if (WorldZoneOverride.Result == null)
            WorldZoneOverride.Result = gameObject.GetGameInterfaceInParents<IWorldZoneSource>();
    }

    protected override bool CheckUnlocked() {
        if (WorldZoneOverride.Result != null && WorldZoneOverride.Result.WorldZone != null) {
            return PlayerProfileManager.Instance.Current.CheckSeenWorld(WorldZoneOverride.Result.WorldZone.ID);
        }

        return false;
    }
}
