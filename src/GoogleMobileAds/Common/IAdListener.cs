/*
 * Declares one callback per ad lifecycle event, including load failure with a message.
 */
namespace GoogleMobileAds.Common {
	interface IAdListener {
		void FireAdLoaded();
		void FireAdFailedToLoad(string message);
		void FireAdOpened();
		void FireAdClosing();
		void FireAdClosed();
		void FireAdLeftApplication();
	}
}
