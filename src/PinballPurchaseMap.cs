using System.Collections.Generic;

/// <summary>
/// The store SKUs of the golden ticket, the world tickets and the costume packs. The flag each
/// lookup takes is false at every caller and does not change the SKU.
/// </summary>
public class PinballPurchaseMap : IPurchaseMap
{
	public string SkuForGoldenTicket(bool variant)
	{
		return "golden_ticket";
	}

	/// <summary>
	/// Store SKUs are lower case, so the ID is lowered.
	/// </summary>
	public string SkuForWorldId(string worldId, bool variant)
	{
		return "world_" + worldId.ToLowerInvariant();
	}

	public string SkuForCostumeId(string costumePackId, bool variant)
	{
		return "costume_pack_" + costumePackId.ToLowerInvariant();
	}

	/// <summary>
	/// The golden ticket, every world that can be bought and every pack that is not unlocked set
	/// by set.
	/// </summary>
	public IEnumerable<string> AllAvailablePurchaseSkus
	{
		get
		{
			yield return SkuForGoldenTicket(false);
			foreach (var world in GameVarDatabase.AllWorldZones())
			{
				if (world.Availability == WorldZoneAvailability.AvailableOnlyByPurchase || world.Availability == WorldZoneAvailability.AvailableByPurchaseOrWhenPurchasesDisabled)
					yield return SkuForWorldId(world.ID, false);
			}
			foreach (var pack in GameVarDatabase.AllCostumePacks())
			{
				if (pack.PurchaseMode != CostumePackPurchaseMode.SetsIndividuallyUnlockable)
					yield return SkuForCostumeId(pack.ID, false);
			}
		}
	}
}
