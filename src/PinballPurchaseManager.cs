using System;
using System.Collections.Generic;
using com.cyvetro.Promise;

/// <summary>
/// Buys the golden ticket, world tickets and costume packs through the bound purchase service and
/// asks the bound information service for their store info. Each purchase is announced with its
/// promise as it begins; recording it in the profile is left to the caller.
/// </summary>
public class PinballPurchaseManager : IPinballPurchaseManager
{
	public event Action<IPromise, string> OnBeginPurchasingWorld;

	public event Action<IPromise, string> OnBeginPurchasingCostumePack;

	public event Action<IPromise> OnBeginPurchasingGoldenTicket;

	private IPurchaseService PurchaseService;
	private IPurchaseInformationService InformationService;
	private PinballPurchaseMap PurchaseMap;

	public PinballPurchaseManager(IPurchaseService purchaseService, IPurchaseInformationService informationService, PinballPurchaseMap purchaseMap)
	{
		PurchaseService = purchaseService;
		InformationService = informationService;
		PurchaseMap = purchaseMap;
	}

	public IPromise<PurchaseableInfo> InfoForCostumePack(string costumePackId)
	{
		return InfoForSku(PurchaseMap.SkuForCostumeId(costumePackId, false));
	}

	public IPromise<PurchaseableInfo> InfoForGoldenTicket()
	{
		return InfoForSku(PurchaseMap.SkuForGoldenTicket(false));
	}

	/// <summary>
	/// Asks for both tickets in one store request.
	/// </summary>
	public IPromise<BuyMenuInfo> CreateBuyMenuInfo(string worldId)
	{
		var result = new Deferred<BuyMenuInfo>();
		var skus = new List<string> { PurchaseMap.SkuForGoldenTicket(false), PurchaseMap.SkuForWorldId(worldId, false) };
		InformationService.InfoForSkus(skus).Done(infos => result.Resolve(new BuyMenuInfo(worldId, infos[0], infos[1]))).Fail(e => result.Reject(e));
		return result;
	}

	public IPromise TryPurchaseCostumePackWithId(string costumePackId)
	{
		var purchase = PurchaseService.TryPurchaseWithSku(PurchaseMap.SkuForCostumeId(costumePackId, false));
		if (OnBeginPurchasingCostumePack != null)
			OnBeginPurchasingCostumePack(purchase, costumePackId);
		return purchase;
	}

	public IPromise TryPurchaseWorldTicketWithId(string worldId)
	{
		var purchase = PurchaseService.TryPurchaseWithSku(PurchaseMap.SkuForWorldId(worldId, false));
		if (OnBeginPurchasingWorld != null)
			OnBeginPurchasingWorld(purchase, worldId);
		return purchase;
	}

	public IPromise TryPurchaseGoldenTicket()
	{
		var purchase = PurchaseService.TryPurchaseWithSku(PurchaseMap.SkuForGoldenTicket(false));
		if (OnBeginPurchasingGoldenTicket != null)
			OnBeginPurchasingGoldenTicket(purchase);
		return purchase;
	}

	private IPromise<PurchaseableInfo> InfoForSku(string sku)
	{
		var result = new Deferred<PurchaseableInfo>();
		InformationService.InfoForSkus(new List<string> { sku }).Done(infos => result.Resolve(infos[0])).Fail(e => result.Reject(e));
		return result;
	}
}
