/// <summary>
/// Exposes a read-only CostumePack, and is a GameInterfaceSource of itself.
/// </summary>
public interface ICostumePackSource : GameInterfaceSource<ICostumePackSource>
{
	CostumePack CostumePack {get;}
}
