using System;
using UnityEngine;
using GoogleMobileAds.Api;
using com.cyvetro.Promise;

/// <summary>
/// Shows AdMob interstitial ads; the placement names the ad unit. The ad shows as soon as it has
/// loaded. Following the ad out of the app resolves the promise; closing it rejects with
/// UserClosedAdException, and a failed load rejects with the load error.
/// </summary>
public class AdMobService : Singleton<AdMobService>, IAdMobService
{
	public IPromise LoadAd(string placement)
	{
		var result = new Deferred();
		var ad = new InterstitialAd(placement);
		ad.AdLoaded += () => ad.Show();
		ad.AdFailedToLoad += message =>
		{
			ad.Destroy();
			result.Reject(new Exception("Failed to load ad: " + message));
		};
		ad.AdLeftApplication += () => result.Resolve();
		ad.AdClosed += () =>
		{
			ad.Destroy();
			result.Reject(new UserClosedAdException());
		};
		ad.LoadAd(new AdRequest());
		return result;
	}
}
