/// <summary>
/// Player factory.
/// </summary>
public interface IPlayerFactory
{
	/// <summary>
	/// Creates a player from the spawn info; the spawner decides when to call it.
	/// </summary>
	IPlayer Spawn(IPlayerSpawnInfo info);
}
