/// <summary>
/// Exposes a read-only WorldZone, and is a GameInterfaceSource of itself.
/// </summary>
public interface IWorldZoneSource : GameInterfaceSource<IWorldZoneSource>
{
	WorldZone WorldZone {get;}
}
