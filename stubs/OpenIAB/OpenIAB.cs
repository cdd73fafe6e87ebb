// Stand-in of the OpenIAB billing SDK (OnePF): there is no store behind it, and it answers unpaid.
namespace OnePF
{
	/// <summary>
	/// Every purchase is answered as cancelled by the user and nothing is owned; a query gives a
	/// placeholder price for each SKU asked. Answers come at once, through OpenIABEventManager.
	/// </summary>
	public static class OpenIAB
	{
		static bool payNextPurchase;

		/// <summary>
		/// For tests only: the next purchase is answered as paid. Nothing in the game calls this.
		/// </summary>
		public static void PayNextPurchase()
		{
			payNextPurchase = true;
		}

		static string failNextPurchase;

		/// <summary>
		/// For tests only: the next purchase fails with the store's error message, not as a cancel.
		/// </summary>
		public static void FailNextPurchase(string message)
		{
			failNextPurchase = message;
		}

		public static void purchaseProduct(string sku, string developerPayload = "")
		{
			if (payNextPurchase)
			{
				payNextPurchase = false;
				OpenIABEventManager.RaisePurchaseSucceeded(new Purchase(sku));
			}
			else if (failNextPurchase != null)
			{
				// 6 is the store's general error code.
				OpenIABEventManager.RaisePurchaseFailed(6, failNextPurchase);
				failNextPurchase = null;
			}
			else
			{
				// -1005 is the code the SDK gives when the user backs out of the purchase.
				OpenIABEventManager.RaisePurchaseFailed(-1005, "User cancelled");
			}
		}

		public static void queryInventory(string[] inAppSkus)
		{
			OpenIABEventManager.RaiseQueryInventorySucceeded(new Inventory(inAppSkus));
		}
	}
}
