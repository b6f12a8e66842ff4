// Stand-in for the Google Mobile Ads Unity plugin (GoogleMobileAds.Api): no ads are served; showing a rewarded video prints one line and rewards at once.
using System;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// The one shared rewarded-video ad. A load completes at once, inside LoadAd.
    /// Admob.cs's ShowRewardBasedVideo calls Show and then requests again; its OnAdLoaded handler shows
    /// only when its show-when-loaded flag is set. Show uses the ad up before it raises its events, so a
    /// Show from one of them finds nothing loaded, and a load asked for there is kept.
    /// </summary>
    public class RewardBasedVideoAd
    {
        private static readonly RewardBasedVideoAd instance = new RewardBasedVideoAd();

        private string adUnitId;
        private bool loaded;

        // No load fails and nothing is clicked, so these two are never raised.
#pragma warning disable 0067
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;
#pragma warning restore 0067

        private RewardBasedVideoAd()
        {
        }

        public static RewardBasedVideoAd Instance
        {
            get { return instance; }
        }

        /// <summary>Keeps the ad unit id, marks the video loaded and raises OnAdLoaded.</summary>
        public void LoadAd(AdRequest request, string adUnitId)
        {
            this.adUnitId = adUnitId;
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        /// <summary>
        /// Shows a loaded video: prints `ad: rewarded ID`, raises OnAdOpening, OnAdStarted,
        /// OnAdRewarded and OnAdClosed. The video is used up as it opens.
        /// </summary>
        public void Show()
        {
            if (!loaded)
            {
                return;
            }
            loaded = false;
            Console.WriteLine("ad: rewarded " + adUnitId);
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            OnAdRewarded?.Invoke(this, new Reward());
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
