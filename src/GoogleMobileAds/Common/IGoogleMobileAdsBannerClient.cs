/*
 * Declares banner ad operations: create at a size and position, load a request, show, hide and
 * destroy.
 */
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common {
	interface IGoogleMobileAdsBannerClient {
		void CreateBannerView(string adUnitId, AdSize adSize,
		                      AdPosition position);
		
		void LoadAd(AdRequest request);
		
		void ShowBannerView();
		
		void HideBannerView();
		
		void DestroyBannerView();
	}
}
