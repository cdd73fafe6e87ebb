/// <summary>
/// Fetches info for SKU lists asynchronously; separately checks one SKU in a local cache.
/// </summary>
public interface IPurchaseInformationService
{
	com.cyvetro.Promise.IPromise<System.Collections.Generic.IList<PurchaseableInfo>> InfoForSkus(System.Collections.Generic.IList<string> skus);
	bool IsSkuPurchasedInLocalCache(string sku);
}
