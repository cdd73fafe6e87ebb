/// <summary>
/// What the buy menu of one world shows: the world and the store's info for its ticket and for
/// the golden ticket.
/// </summary>
public class BuyMenuInfo
{
	public readonly string worldId;
	public readonly PurchaseableInfo GoldenTicketInfo;
	public readonly PurchaseableInfo WorldInfo;

	public BuyMenuInfo(string worldId, PurchaseableInfo goldenTicketInfo, PurchaseableInfo worldInfo)
	{
		this.worldId = worldId;
		GoldenTicketInfo = goldenTicketInfo;
		WorldInfo = worldInfo;
	}
}
