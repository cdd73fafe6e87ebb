/// <summary>
/// Asynchronous store operations for costume packs, world tickets and the golden ticket, plus
/// buy-menu info for a world id; each returns a promise, and the info calls carry a result.
/// </summary>
public interface IPinballPurchaseManager
{
	com.cyvetro.Promise.IPromise<PurchaseableInfo> InfoForCostumePack(string costumePackId);
	com.cyvetro.Promise.IPromise TryPurchaseCostumePackWithId(string costumePackId);
	com.cyvetro.Promise.IPromise TryPurchaseWorldTicketWithId(string costumePackId);
	com.cyvetro.Promise.IPromise<PurchaseableInfo> InfoForGoldenTicket();
	com.cyvetro.Promise.IPromise TryPurchaseGoldenTicket();
	com.cyvetro.Promise.IPromise<BuyMenuInfo> CreateBuyMenuInfo(string worldId);
}
