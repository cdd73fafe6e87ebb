/*
 * Turns placement requests into granted costume-pack rewards or, when no placement is found, an ad
 * gated by a cooldown timer. The constructor starts the timer and subscribes to world and
 * costume-pack purchases, whose completion extends it, so ads wait after purchases and after each
 * shown ad.
 */
using UnityEngine;
using System;
using ModestTree.Zenject;
using com.cyvetro.services;
using com.cyvetro.Promise;

public class PinballMarketManager : IPinballMarketService {

	private static String COSTUME_PACK_REWARD_ROOT = "com_cyvetro_pinballcritters_reward_costume_pack_";

	public float InitialAdDelay = 30.0f;
	public float AfterAdDelay = 2.0f;
	/// <summary>
	/// Defaults to zero, so a completed purchase adds no delay unless this is set.
	/// </summary>
	public float PurchaseDelay;

	private IUpsightMarketService MarketService;
	private IAdMobService AdmobService;
	private AdCacheService CacheService;
	private PinballLocalizationService LocalizationService;
	
	/// <summary>
	/// Field initializers run before this body, so InitialAdDelay is 30 here; a value assigned to
	/// the field after construction does not change this first delay.
	/// </summary>
	public PinballMarketManager(IUpsightMarketService marketService, AdCacheService cacheService, PinballLocalizationService localizationService, PinballPurchaseManager purchaseManager, [InjectOptional] IAdMobService adMobService)
	{
		MarketService = marketService;
		AdmobService = adMobService;
		CacheService = cacheService;
		LocalizationService = localizationService;
		// Start the cache ad timer on start so that the first ad doesn't happen right away.
		if (!CacheService.HasCachedAd) {
			CacheService.ExtendDelay(InitialAdDelay);
		}

		purchaseManager.OnBeginPurchasingWorld += HandleOnBeginPurchasingWorld;
		purchaseManager.OnBeginPurchasingCostumePack += HandleOnBeginPurchasingCostumePack;
	}

	void HandleOnBeginPurchasingCostumePack (IPromise p, string id)
	{
		p.Done(delegate {
			CacheService.ExtendDelay(PurchaseDelay);
		});
	}

	void HandleOnBeginPurchasingWorld (IPromise p, string id)
	{
		p.Done(delegate {
			CacheService.ExtendDelay(PurchaseDelay);
		});
	}

	public IPromise LoadPlacement(string placement) {
		Debug.Log("Checking for Upsight Placement '" + placement + "'...");
		return MarketService.LoadPlacement(placement).Then(
			payload => {
				IPromise p = new Deferred().Resolve();
				foreach (var r in payload.Rewards) {
					// Reward names with this prefix carry the costume pack id after it.
					if (r.Name.StartsWith(COSTUME_PACK_REWARD_ROOT)) {
						var pack = r.Name.Substring(COSTUME_PACK_REWARD_ROOT.Length);
						PlayerProfileManager.Instance.Current.UnlockCostumePack(pack);
						// Alerts are chained onto one promise, which is returned, rather than
						// started all at once.
						p = p.Then(()=>AlertBox.Alert(LocalizationService.GetLocalizedString("costumeUnlockedTitle"), LocalizationService.GetLocalizedString("costumeUnlockedBody", LocalizationService.GetCostumePackName(pack)), LocalizationService.GetLocalizedString("okay")));
					}
				}
				return p;
			},
			e => {
				Debug.Log("No Upsight Placement for '" + placement + "', loading an ad instead..");
				var minutesRemaining = CacheService.MinutesRemaining;
				// An ad is tried only when the timer has run out; a closed ad extends the timer
				// like a finished one, while other ad errors leave it unchanged.
				if (Mathf.Approximately(minutesRemaining, 0f)) {
					if (AdmobService != null) {
						var p = AdmobService.LoadAd(placement);
						p.Done(() => {
							CacheService.ExtendDelay(AfterAdDelay);
						}).Fail((Exception adError) => {
							if (adError is UserClosedAdException) {
								CacheService.ExtendDelay(AfterAdDelay);
							} else {
								Debug.Log("Error showing ad: " + adError.Message);
							}
						});
						return p;
					} else {
						Debug.Log("No ad service found");
						return new Deferred().Reject(new NoAdmobPlacementException());
					}
				}
				Debug.Log("Not showing an ad because there were still " + minutesRemaining + " minutes remaining on ad timer");
				return new Deferred().Reject(new NoAdmobPlacementException());
			}
		);
	}
}
