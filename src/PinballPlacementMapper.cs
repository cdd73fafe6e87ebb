using System.Collections.Generic;

/// <summary>
/// Pinball critters specific implementation of IMarketPlacementMapper. This class is responsible for resolving the
/// games' publicly shared placements to the internal placement names defined in the Upsight dashboard,
/// allowing pinball critters level designers to control the mapping of placements such that we could
/// choose to point multiple public placements to the same internal publisher placement without a client update.
/// 
/// A list of placements must also be provided here.
/// </summary>
public class PinballPlacementMapper : IMarketPlacementMapper {

	public PinballPlacementMapper()
	{
	}

	/// <summary>
	/// Every placement comes from the game variable database, so the list can change without code
	/// changes.
	/// </summary>
	public IEnumerable<string> AllPlacements
	{
		get {
			return GameVarDatabase.AllPlacements();
		}
	}
}
