using System;
using System.Collections.Generic;
using System.Linq;
using com.cyvetro.Promise;
using ModestTree.Zenject;
using OnePF;
using UnityEngine;

/// <summary>
/// Store info and purchases through the OpenIAB billing SDK. The SDK answers through events, in
/// the order it was asked, so each request keeps its deferred until its answer comes. SKUs the
/// store reports as owned go into the purchase cache.
/// </summary>
public class OpenIABPurchaseService : MonoBehaviour, IPurchaseInformationService
{
	/// <summary>
	/// The code OpenIAB reports when the user backs out of the store's purchase dialog.
	/// </summary>
	const int USER_CANCELLED = -1005;

	[Inject]
	public IPurchaseCache PurchaseCache { get; private set; }

	private Deferred PendingPurchase;

	private Queue<KeyValuePair<IList<string>, Deferred<IList<PurchaseableInfo>>>> PendingQueries = new Queue<KeyValuePair<IList<string>, Deferred<IList<PurchaseableInfo>>>>();

	void Awake()
	{
		SuperInjector.SuperInject(this);
	}

	void OnEnable()
	{
		OpenIABEventManager.purchaseSucceededEvent += HandlePurchaseSucceeded;
		OpenIABEventManager.purchaseFailedEvent += HandlePurchaseFailed;
		OpenIABEventManager.queryInventorySucceededEvent += HandleQueryInventorySucceeded;
		OpenIABEventManager.queryInventoryFailedEvent += HandleQueryInventoryFailed;
	}

	void OnDisable()
	{
		OpenIABEventManager.purchaseSucceededEvent -= HandlePurchaseSucceeded;
		OpenIABEventManager.purchaseFailedEvent -= HandlePurchaseFailed;
		OpenIABEventManager.queryInventorySucceededEvent -= HandleQueryInventorySucceeded;
		OpenIABEventManager.queryInventoryFailedEvent -= HandleQueryInventoryFailed;
	}

	/// <summary>
	/// Resolves with one info per SKU, in the order asked.
	/// </summary>
	public IPromise<IList<PurchaseableInfo>> InfoForSkus(IList<string> skus)
	{
		var query = new Deferred<IList<PurchaseableInfo>>();
		PendingQueries.Enqueue(new KeyValuePair<IList<string>, Deferred<IList<PurchaseableInfo>>>(skus, query));
		OpenIAB.queryInventory(skus.ToArray());
		return query;
	}

	public bool IsSkuPurchasedInLocalCache(string sku)
	{
		return PurchaseCache.IsCached(sku);
	}

	/// <summary>
	/// The store shows one purchase at a time. Rejects with PurchaseCancelledException when the
	/// user backs out, and with the store's message on any other failure.
	/// </summary>
	public IPromise TryPurchaseWithSku(string sku)
	{
		PendingPurchase = new Deferred();
		OpenIAB.purchaseProduct(sku);
		return PendingPurchase;
	}

	void HandlePurchaseSucceeded(Purchase purchase)
	{
		PurchaseCache.CacheSku(purchase.Sku);
		PendingPurchase.Resolve();
	}

	void HandlePurchaseFailed(int errorCode, string message)
	{
		PendingPurchase.Reject(errorCode == USER_CANCELLED ? new PurchaseCancelledException() : new Exception(message));
	}

	void HandleQueryInventorySucceeded(Inventory inventory)
	{
		var query = PendingQueries.Dequeue();
		var infos = new List<PurchaseableInfo>();
		foreach (var sku in query.Key)
		{
			if (inventory.HasPurchase(sku))
				PurchaseCache.CacheSku(sku);
			infos.Add(new PurchaseableInfo(inventory.GetSkuDetails(sku).Price, inventory.HasPurchase(sku)));
		}
		query.Value.Resolve(infos);
	}

	void HandleQueryInventoryFailed(string error)
	{
		PendingQueries.Dequeue().Value.Reject(new Exception(error));
	}
}
