/// <summary>
/// Lists the market placement names as a sequence of strings.
/// </summary>
public interface IMarketPlacementMapper
{
	System.Collections.Generic.IEnumerable<string> AllPlacements {get;}
}
