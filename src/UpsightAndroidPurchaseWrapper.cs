using com.cyvetro.Promise;

/// <summary>
/// The purchase service of the build: each purchase goes to the store through OpenIAB.
/// </summary>
public class UpsightAndroidPurchaseWrapper : IPurchaseService
{
	private OpenIABPurchaseService Store;

	public UpsightAndroidPurchaseWrapper(OpenIABPurchaseService store)
	{
		Store = store;
	}

	public IPromise TryPurchaseWithSku(string sku)
	{
		return Store.TryPurchaseWithSku(sku);
	}
}
