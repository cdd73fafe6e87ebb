// Stand-in of the OpenIAB billing SDK (OnePF): the events through which the SDK answers.
using System;

namespace OnePF
{
	public static class OpenIABEventManager
	{
		public static event Action<Purchase> purchaseSucceededEvent;
		public static event Action<int, string> purchaseFailedEvent;
		public static event Action<Inventory> queryInventorySucceededEvent;
		/// <summary>
		/// Never raised here: the stand-in's queries always succeed.
		/// </summary>
		public static event Action<string> queryInventoryFailedEvent;

		internal static void RaisePurchaseSucceeded(Purchase purchase)
		{
			if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase);
		}

		internal static void RaisePurchaseFailed(int errorCode, string message)
		{
			if (purchaseFailedEvent != null) purchaseFailedEvent(errorCode, message);
		}

		internal static void RaiseQueryInventorySucceeded(Inventory inventory)
		{
			if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(inventory);
		}
	}
}
