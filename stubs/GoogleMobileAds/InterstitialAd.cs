// Stand-in for the Google Mobile Ads Unity plugin (GoogleMobileAds.Api): no ads are served; showing an interstitial prints one line.
using System;

namespace GoogleMobileAds.Api
{
    public class InterstitialAd
    {
        private readonly string adUnitId;
        private bool loaded;

        // No load fails and nothing is clicked, so these two are never raised.
#pragma warning disable 0067
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;
#pragma warning restore 0067

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        /// <summary>Loads at once (synchronously): marks the ad loaded and raises OnAdLoaded.</summary>
        public void LoadAd(AdRequest request)
        {
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        /// <summary>
        /// Shows a loaded ad: prints `ad: interstitial ID`, raises OnAdOpening then OnAdClosed.
        /// The ad is used up as it opens, so a load asked for from a handler is kept.
        /// </summary>
        public void Show()
        {
            if (!loaded)
            {
                return;
            }
            loaded = false;
            Console.WriteLine("ad: interstitial " + adUnitId);
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Releases the ad: it is no longer loaded and cannot be shown.</summary>
        public void Destroy()
        {
            loaded = false;
        }
    }
}
