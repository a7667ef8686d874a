using System;
using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Banner, interstitial, skippable video and rewarded video ads. No ad shows while disabledAds is
/// set; a rewarded video that can't show reports a failed result at once.
/// </summary>
public static class AdManager {

	public enum EventSenderType {
		None,
		RewardedVideoButton
	}

	public delegate void OnRewardedVideoFinishedEvent(EventSenderType senderType, bool success);

	/// <summary>
	/// Raised when a rewarded video closes, with success when it was watched to its reward.
	/// </summary>
	public static OnRewardedVideoFinishedEvent onRewardedVideoFinished;

	// The app's ad units.
	const string bannerAdUnitId = "banner";
	const string interstitialAdUnitId = "interstitial";
	const string skippableVideoAdUnitId = "skippable-video";
	const string rewardedVideoAdUnitId = "rewarded-video";

	static BannerView banner;
	static InterstitialAd interstitial;
	static InterstitialAd skippableVideo;
	static RewardBasedVideoAd rewardedVideo;
	static EventSenderType rewardedVideoSender;
	static bool rewardedVideoRewarded;
	static bool lastScheduledAdWasVideo;
	static bool _disabledAds;

	static AdManager() {
		rewardedVideo = RewardBasedVideoAd.Instance;
		rewardedVideo.OnAdRewarded += RewardedVideo_OnAdRewarded;
		rewardedVideo.OnAdClosed += RewardedVideo_OnAdClosed;
		rewardedVideo.OnAdFailedToLoad += RewardedVideo_OnAdFailedToLoad;
	}

	public static bool disabledAds {
		get {
			return _disabledAds;
		}
		set {
			_disabledAds = value;
			if (value) {
				HideOrDestroyBanner();
			}
		}
	}

	public static int skippableVideoShowCount { get; set; }

	public static void Init() {
		Debugger.Log("AdManager :: Init");
		LoadIntestitial();
		skippableVideo = RequestInterstitial(skippableVideoAdUnitId);
		LoadRewardedVideo();
	}

	static AdRequest CreateRequest() {
		return new AdRequest.Builder().Build();
	}

	#region Banner
	public static void LoadOrShowBanner() {
		if (disabledAds) {
			return;
		}
		if (banner == null) {
			banner = new BannerView(bannerAdUnitId, AdSize.Banner, AdPosition.Bottom);
			banner.LoadAd(CreateRequest());
		}
		banner.Show();
	}

	public static void HideOrDestroyBanner() {
		if (banner != null) {
			banner.Hide();
		}
	}
	#endregion

	#region Interstitial and skippable video
	public static void LoadIntestitial() {
		if (interstitial == null) {
			interstitial = RequestInterstitial(interstitialAdUnitId);
		}
	}

	public static void ShowSkippableVideo() {
		skippableVideo = ShowInterstitial(skippableVideo, skippableVideoAdUnitId);
	}

	/// <summary>
	/// Alternates between an interstitial and a skippable video.
	/// </summary>
	public static void ShowScheduledAd() {
		if (disabledAds) {
			return;
		}
		if (lastScheduledAdWasVideo) {
			interstitial = ShowInterstitial(interstitial, interstitialAdUnitId);
		} else {
			ShowSkippableVideo();
		}
		lastScheduledAdWasVideo = !lastScheduledAdWasVideo;
	}

	public static bool LastScheduledAdsWasVideo() {
		return lastScheduledAdWasVideo;
	}

	static InterstitialAd RequestInterstitial(string adUnitId) {
		InterstitialAd ad = new InterstitialAd(adUnitId);
		// A shown ad can't show again, so it is released once closed.
		ad.OnAdClosed += delegate { ad.Destroy(); };
		ad.LoadAd(CreateRequest());
		return ad;
	}

	/// <summary>
	/// Shows the ad when it has loaded and returns the ad to keep: a new request in place of a shown
	/// or missing one.
	/// </summary>
	static InterstitialAd ShowInterstitial(InterstitialAd ad, string adUnitId) {
		if (!disabledAds && ad != null && ad.IsLoaded()) {
			ad.Show();
			ad = null;
		}
		if (ad == null) {
			ad = RequestInterstitial(adUnitId);
		}
		return ad;
	}
	#endregion

	#region Rewarded video
	static void LoadRewardedVideo() {
		rewardedVideo.LoadAd(CreateRequest(), rewardedVideoAdUnitId);
	}

	public static void ShowRewardedVideo(EventSenderType senderType = EventSenderType.None) {
		Debugger.Log("AdManager :: ShowRewardedVideo :: {0}", senderType);
		if (!disabledAds) {
			if (!rewardedVideo.IsLoaded()) {
				LoadRewardedVideo();
			}
			if (rewardedVideo.IsLoaded()) {
				rewardedVideoSender = senderType;
				rewardedVideoRewarded = false;
				rewardedVideo.Show();
				return;
			}
		}
		RaiseRewardedVideoFinished(senderType, false);
	}

	static void RewardedVideo_OnAdRewarded(object sender, Reward reward) {
		rewardedVideoRewarded = true;
	}

	static void RewardedVideo_OnAdClosed(object sender, EventArgs args) {
		bool success = rewardedVideoRewarded;
		rewardedVideoRewarded = false;
		// The next video is requested before the result goes out, so a handler can show it.
		LoadRewardedVideo();
		RaiseRewardedVideoFinished(rewardedVideoSender, success);
	}

	static void RewardedVideo_OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args) {
		Debugger.LogWarning("AdManager :: rewarded video failed to load");
	}

	static void RaiseRewardedVideoFinished(EventSenderType senderType, bool success) {
		Debugger.Log("AdManager :: onRewardedVideoFinished :: {0} {1}", senderType, success);
		if (onRewardedVideoFinished != null) {
			onRewardedVideoFinished(senderType, success);
		}
	}
	#endregion
}
