/*
 * Declares interstitial ad operations: create, load a request, check loaded, show, destroy.
 */
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common {
	interface IGoogleMobileAdsInterstitialClient {
		void CreateInterstitialAd(string adUnitId);
		
		void LoadAd(AdRequest request);
		
		bool IsLoaded();
		
		void ShowInterstitial();
		
		void DestroyInterstitial();
	}

}
