/*
 * Exposes an Inspector-assigned LevelCheckPoint through ILevelCheckpointSource and returns the
 * component itself as its game interface; a Serializable container subclass of IUnifiedContainer
 * is declared for that interface.
 */
using UnityEngine;

public class LevelCheckpointSource : MonoBehaviour, ILevelCheckpointSource, GameInterfaceSource<ILevelCheckpointSource> {

    #region Inspector

    public LevelCheckPoint Checkpoint;

    #endregion


    #region ILevelCheckPointSource

    public LevelCheckPoint LevelCheckpoint {
        get { return Checkpoint; }
    }

    public ILevelCheckpointSource GameInterface {
        get { return this; }
    }

    #endregion
}

[System.Serializable]
public class ILevelCheckpointSourceContainer : IUnifiedContainer<ILevelCheckpointSource> {
    public ILevelCheckpointSourceContainer() { }
}
