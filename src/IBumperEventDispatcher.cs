/// <summary>
/// Offers a single event, OnPlayerHitBumper, which is raised with a BumperEventHandler.
/// </summary>
public interface IBumperEventDispatcher
{
	event BumperEventHandler OnPlayerHitBumper;
}
