/// <summary>
/// Player spawner interface.
/// </summary>
public interface IPlayerSpawner : GameInterfaceSource<IPlayerSpawner>
{
	/// <summary>
	/// Spawns through the given factory so the spawner stays independent of how players are built.
	/// </summary>
	IPlayer SpawnPlayer(IPlayerFactory factory);
}
