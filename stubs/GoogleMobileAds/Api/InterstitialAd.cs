// Stand-in of the Google Mobile Ads Unity plugin: an interstitial ad over the platform client, passing
// the client's callbacks on as events.
using System;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
    public class InterstitialAd : IAdListener
    {
        readonly IGoogleMobileAdsInterstitialClient client;

        public event Action AdLoaded;
        public event Action<string> AdFailedToLoad;
        public event Action AdClosed;
        public event Action AdLeftApplication;

        public InterstitialAd(string adUnitId)
        {
            client = new InterstitialClient(this);
            client.CreateInterstitialAd(adUnitId);
        }

        public void LoadAd(AdRequest request) { client.LoadAd(request); }
        public void Show() { client.ShowInterstitial(); }
        public void Destroy() { client.DestroyInterstitial(); }

        void IAdListener.FireAdLoaded() { AdLoaded?.Invoke(); }
        void IAdListener.FireAdFailedToLoad(string message) { AdFailedToLoad?.Invoke(message); }
        /// <summary>
        /// Opening and closing raise no event in this stub, unlike the plugin's interstitial ad,
        /// which offers events for both.
        /// </summary>
        void IAdListener.FireAdOpened() { }
        void IAdListener.FireAdClosing() { }
        void IAdListener.FireAdClosed() { AdClosed?.Invoke(); }
        void IAdListener.FireAdLeftApplication() { AdLeftApplication?.Invoke(); }
    }
}
