/// <summary>
/// Stores SKUs, checks whether one is stored, and lists the stored SKUs.
/// </summary>
public interface IPurchaseCache
{
	void CacheSku(string sku);
	bool IsCached(string sku);
	System.Collections.Generic.IEnumerable<string> CachedSkus { get;}
}
