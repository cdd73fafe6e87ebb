// Stand-in of the OpenIAB billing SDK (OnePF): the answer to an inventory query.
using System;

namespace OnePF
{
	/// <summary>
	/// Owns nothing; every SKU that was asked has details with a placeholder price.
	/// </summary>
	public class Inventory
	{
		readonly string[] skus;

		internal Inventory(string[] skus)
		{
			this.skus = skus;
		}

		public SkuDetails GetSkuDetails(string sku)
		{
			return Array.IndexOf(skus, sku) >= 0 ? new SkuDetails("$0.99") : null;
		}

		public bool HasPurchase(string sku)
		{
			return false;
		}
	}
}
