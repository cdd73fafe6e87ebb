public enum BuyMenuPurchaseResult
{
	/// <summary>
	/// The golden ticket opens every world; the silver ticket is the ticket of one world.
	/// </summary>
	PurchasedGoldenTicket,
	PurchasedSilverTicket
}
