/// <summary>
/// Exposes a read-only LevelCheckPoint, and is a GameInterfaceSource of itself.
/// </summary>
public interface ILevelCheckpointSource : GameInterfaceSource<ILevelCheckpointSource>
{
	LevelCheckPoint LevelCheckpoint { get; }
}
