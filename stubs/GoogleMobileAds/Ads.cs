// Stand-in for the Google Mobile Ads plug-in's BannerView, InterstitialAd and RewardBasedVideoAd
// (GoogleMobileAds.Api): no network, an ad loads at once and shows at once; a shown interstitial
// closes, a shown rewarded video reports its reward and then closes. A shown ad prints its ad unit.
using System;

namespace GoogleMobileAds.Api
{
	public class BannerView
	{
		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
		}

		// stand-in only: whether the banner is on screen (the app has one banner)
		public static bool IsShown { get; private set; }

		public void LoadAd(AdRequest request)
		{
			IsShown = true;
		}

		public void Show()
		{
			IsShown = true;
		}

		public void Hide()
		{
			IsShown = false;
		}
	}

	public class InterstitialAd
	{
		public event EventHandler<EventArgs> OnAdClosed;

		readonly string adUnitId;
		bool loaded;

		public InterstitialAd(string adUnitId)
		{
			this.adUnitId = adUnitId;
		}

		public void LoadAd(AdRequest request)
		{
			loaded = true;
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		public void Show()
		{
			if (!loaded) return;
			loaded = false;
			Console.WriteLine("GoogleMobileAds Show: " + adUnitId);
			if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
		}

		public void Destroy()
		{
			loaded = false;
		}
	}

	public class RewardBasedVideoAd
	{
		static readonly RewardBasedVideoAd instance = new RewardBasedVideoAd();

		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<Reward> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdClosed;

		string adUnitId;
		bool loaded;

		RewardBasedVideoAd()
		{
		}

		public static RewardBasedVideoAd Instance { get { return instance; } }

		public void LoadAd(AdRequest request, string adUnitId)
		{
			this.adUnitId = adUnitId;
			loaded = true;
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		public void Show()
		{
			if (!loaded) return;
			loaded = false;
			Console.WriteLine("GoogleMobileAds Show: " + adUnitId);
			if (OnAdRewarded != null) OnAdRewarded(this, new Reward());
			if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
		}
	}
}
