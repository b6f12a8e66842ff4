// Stand-in for the Google Mobile Ads Unity plugin (GoogleMobileAds.Api): no ads are served; a banner prints one line when it loads.
using System;

namespace GoogleMobileAds.Api
{
    public class BannerView
    {
        private readonly string adUnitId;
        private readonly AdPosition position;

        // Declared for the scripts' handlers; a stand-in banner is never clicked and no load fails.
#pragma warning disable 0067
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;
#pragma warning restore 0067

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            this.adUnitId = adUnitId;
            this.position = position;
        }

        /// <summary>Loads at once: prints `ad: banner ID at POSITION` and raises OnAdLoaded.</summary>
        public void LoadAd(AdRequest request)
        {
            Console.WriteLine("ad: banner " + adUnitId + " at " + position);
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }
    }
}
