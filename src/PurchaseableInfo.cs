/// <summary>
/// What the store says about one SKU: its display price and whether the player already owns it.
/// </summary>
public class PurchaseableInfo
{
	public readonly string Price;
	public readonly bool IsPurchased;

	public PurchaseableInfo(string price, bool isPurchased)
	{
		Price = price;
		IsPurchased = isPurchased;
	}
}
