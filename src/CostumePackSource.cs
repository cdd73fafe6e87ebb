using UnityEngine;

/// <summary>
/// Exposes the inspector-assigned costume pack through the game-interface lookup.
/// </summary>
public class CostumePackSource : MonoBehaviour, ICostumePackSource {

    #region Inspector

    public CostumePack Pack;

    #endregion


    #region ICostumePackSource

    public CostumePack CostumePack {
        get { return Pack; }
    }

    public ICostumePackSource GameInterface {
        get { return this; }
    }

    #endregion
}
