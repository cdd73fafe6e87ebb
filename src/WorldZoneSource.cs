using UnityEngine;

/// <summary>
/// Exposes the inspector-assigned world zone through the game-interface lookup.
/// </summary>
public class WorldZoneSource : MonoBehaviour, IWorldZoneSource {

    #region Inspector

    public WorldZone World;

    #endregion


    #region IWorldZoneSource

    public WorldZone WorldZone {
        get { return World; }
    }

    public IWorldZoneSource GameInterface {
        get { return this; }
    }

    #endregion
}
