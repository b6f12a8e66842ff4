using System;
using GoogleMobileAds.Api;
using UnityEngine;

public class Admob : MonoBehaviour {
	//Admob instance
	public static Admob instance;
	//Banner view object
	private BannerView bannerView;
	//Interstitial object
	private InterstitialAd interstitial;
	//Rewarded Video object
	private RewardBasedVideoAd rewardBasedVideo;
	
	//Setting Ad to load immediately
	bool InterstitialShowWhenLoad;
	/// <summary>
	/// Defaults to false, so the reload requested right after a show waits for the next show.
	/// </summary>
	bool RewardBasedVideoShowWhenLoad;
	//Set when the video gives its reward, so the close that follows is not reported as a cancel
	bool RewardBasedVideoRewarded;
	
	//Struct in which we need to put ids from Admob account
	[System.Serializable]
	public struct Admob_IDs{
		public string Banner;
		public string Interstitial;
		public string Rewarded;
	}
	
	//Struct Object
	public Admob_IDs Android;
	
	void Awake()
    {
        // If several instances exist, the last one to wake becomes the static instance.
        instance = this;
    }

    //Start Function
    void Start () {
		//Showing Banner ad as soon as page loads
		ShowBannerAd ();
		
		//Requsting Interstitial ad
		RequestInterstitialAds ();
	}
	
	//Called when the user completes or skips a video, or clicks an ad
	void UserCompletedTheVideo () {
		Debug.Log ("UserCompletedTheVideo");
	}
	void UserCancelTheVideo(){
		Debug.Log ("UserCancelTheVideo");
	}
	void UserClickedOnInterstitial(){
		Debug.Log ("UserClickedOnInterstitial");
	}
	void UserClickedOnBannar(){
		Debug.Log ("UserClickedOnBannar");
	}

	//Show Banner 
	public void ShowBannerAd (){
        // Only the Android IDs are read on every platform.
        string idBanner = Android.Banner;
		//Banner view 
		BannerView banner = new BannerView (idBanner, AdSize.Banner, AdPosition.Top);

        //Event when Ad is loaded
        banner.OnAdLoaded += this.HandleOnAdLoaded;
		//Event when Ad load is failed
		banner.OnAdFailedToLoad += this.HandleOnAdFailedToLoad;
		//Event when Ad is opening
		banner.OnAdOpening += this.HandleOnAdOpened;
		//Event when ad is closed
		banner.OnAdClosed += this.HandleOnAdClosed;
		//Event when Ad is left application
		banner.OnAdLeavingApplication += this.HandleOnAdLeavingApplication;

		//Creating empty banner request
		AdRequest request = new AdRequest.Builder().Build();
		//Load Banner with empty request
		banner.LoadAd (request);
	}

	private void HandleOnAdLoaded (object sender, EventArgs args){
	}

	private void HandleOnAdFailedToLoad (object sender, AdFailedToLoadEventArgs args){
	}

	private void HandleOnAdOpened (object sender, EventArgs args){
		UserClickedOnBannar ();
	}

	private void HandleOnAdClosed (object sender, EventArgs args){
	}

	private void HandleOnAdLeavingApplication (object sender, EventArgs args){
	}

	//Request Interstitial
	public void RequestInterstitialAds () {
		string idInterstitial = Android.Interstitial;
		// Each call replaces the field, so ShowInterstitial and the loaded handler act on this
		// newest ad only.
		interstitial = new InterstitialAd (idInterstitial);
		AdRequest request = new AdRequest.Builder().Build();
		// Called when the ad is closed.
		interstitial.OnAdClosed += Interstitial_OnAdClosed;
		// Called when an ad request has successfully loaded.
		interstitial.OnAdLoaded += Interstitial_OnAdLoaded;
		// Called when an ad request failed to load.
		interstitial.OnAdFailedToLoad += Interstitial_OnAdFailedToLoad;
		// Called when the user leaves the application from the ad.
		interstitial.OnAdLeavingApplication += Interstitial_OnAdLeavingApplication;

		//Load request
		interstitial.LoadAd (request);
	}

	//Function to show Interstitial with condition
	public void ShowInterstitial () {
		//Checking the Interstitial is lodded or not
			if (interstitial.IsLoaded ()) {
				//Show Interstitial
				interstitial.Show ();
			//Requesting new Interstitial
			RequestInterstitialAds ();
		}
	}
	
	//Called when an ad request has successfully loaded
	private void Interstitial_OnAdLoaded (object sender, EventArgs e) {
		// InterstitialShowWhenLoad defaults to false, so a load only shows on its own when that
		// flag is set.
		if (interstitial.IsLoaded () & InterstitialShowWhenLoad) {
				interstitial.Show ();
			}
		}
		
		//Called when an ad request has successfully closed
		void Interstitial_OnAdClosed (object sender, EventArgs e)
		{
			((InterstitialAd)sender).Destroy ();
	}
	
	//Called when an ad request failed to load.
	void Interstitial_OnAdFailedToLoad(object sender, EventArgs e)
	{
		// Retries at once with no delay or limit; each retry builds a new interstitial with its own
		// handlers, so the failed one is destroyed first.
		((InterstitialAd)sender).Destroy ();
		RequestInterstitialAds ();
		
	}
	
	//Called when the user leaves the application from the ad
	void Interstitial_OnAdLeavingApplication(object sender, EventArgs e)
	{
		UserClickedOnInterstitial ();
	}

	//Request Rewarded Video with event handlers
	public void RequestRewardBasedVideo () {

        string idRewardedVideo = Android.Rewarded;
		// The rewarded object is one shared instance, so its handlers are attached only on the
		// first request and repeated requests do not add them again.
		if (rewardBasedVideo == null) {
			rewardBasedVideo = RewardBasedVideoAd.Instance;
			rewardBasedVideo.OnAdLoaded += this.HandleRewardBasedVideoLoaded;
			rewardBasedVideo.OnAdFailedToLoad += this.HandleRewardBasedVideoFailedToLoad;
			rewardBasedVideo.OnAdOpening += this.HandleRewardBasedVideoOpened;
			rewardBasedVideo.OnAdStarted += this.HandleRewardBasedVideoStarted;
			rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
			rewardBasedVideo.OnAdClosed += this.HandleRewardBasedVideoClosed;
			rewardBasedVideo.OnAdLeavingApplication += this.HandleRewardBasedVideoLeftApplication;
		}


		AdRequest request = new AdRequest.Builder().Build();
		// The ad unit ID goes with each load because the shared instance is not tied to one ID.
		rewardBasedVideo.LoadAd(request, idRewardedVideo);
	}

	//Show Rewarded Video
	public void ShowRewardBasedVideo () {
		// The field stays null until RequestRewardBasedVideo has run, and Start never calls it, so
		// a request must come before the first show.
		if (rewardBasedVideo.IsLoaded ()){
			rewardBasedVideo.Show();
			RequestRewardBasedVideo ();
		}
	}

	//Rewarded Video event handlers

	private void HandleRewardBasedVideoLoaded (object sender, EventArgs args){
		if(rewardBasedVideo.IsLoaded() & RewardBasedVideoShowWhenLoad){
			rewardBasedVideo.Show();
		}
	}

	private void HandleRewardBasedVideoFailedToLoad (object sender, AdFailedToLoadEventArgs args){
		RequestRewardBasedVideo ();
	}

	private void HandleRewardBasedVideoOpened (object sender, EventArgs args){
	}

	private void HandleRewardBasedVideoStarted (object sender, EventArgs args){
	}
	private void HandleRewardBasedVideoClosed (object sender, EventArgs args){
		// A close is a cancel only when no reward was given since the last close.
		if (!RewardBasedVideoRewarded)
			UserCancelTheVideo ();
		RewardBasedVideoRewarded = false;
	}
	private void HandleRewardBasedVideoRewarded (object sender, Reward args){
		RewardBasedVideoRewarded = true;
		UserCompletedTheVideo ();
	}
	private void HandleRewardBasedVideoLeftApplication (object sender, EventArgs args){
	}
}
