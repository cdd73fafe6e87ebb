// Stand-in of the Google Mobile Ads platform client: there is no ad to show, so every load fails.
// UserClosesNextAd is the stand-in's test hook: the next load gets an ad, which shows and which the
// user closes.
namespace GoogleMobileAds.Common
{
    public class InterstitialClient : IGoogleMobileAdsInterstitialClient
    {
        static bool adForNextLoad;
        readonly IAdListener listener;
        bool loaded;

        internal InterstitialClient(IAdListener listener)
        {
            this.listener = listener;
        }

        /// <summary>Test hook: the next load gets an ad; shown, it is closed by the user.</summary>
        public static void UserClosesNextAd()
        {
            adForNextLoad = true;
        }

        public void CreateInterstitialAd(string adUnitId) { }

        public void LoadAd(GoogleMobileAds.Api.AdRequest request)
        {
            loaded = adForNextLoad;
            adForNextLoad = false;
            if (loaded) listener.FireAdLoaded();
            else listener.FireAdFailedToLoad("No fill");
        }

        public bool IsLoaded() { return loaded; }

        public void ShowInterstitial()
        {
            if (!loaded) return;
            loaded = false;
            listener.FireAdOpened();
            listener.FireAdClosing();
            listener.FireAdClosed();
        }

        public void DestroyInterstitial() { }
    }
}
