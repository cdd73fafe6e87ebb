/// <summary>
/// Starts a purchase for one SKU, returning a promise for the outcome.
/// </summary>
public interface IPurchaseService
{
	com.cyvetro.Promise.IPromise TryPurchaseWithSku(string sku);
}
