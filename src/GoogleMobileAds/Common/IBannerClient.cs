using System;

using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// An internal interface that provides abstraction for the creation of banner views.
    /// </summary>
    internal interface IBannerClient
    {
        /// <summary>
        /// The ad loaded event.
        /// </summary>
        event EventHandler<EventArgs> OnAdLoaded;

        /// <summary>
        /// The ad failed to load event.
        /// </summary>
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        /// <summary>
        /// The ad opening event.
        /// </summary>
        event EventHandler<EventArgs> OnAdOpening;

        /// <summary>
        /// The ad closed event.
        /// </summary>
        event EventHandler<EventArgs> OnAdClosed;

        /// <summary>
        /// The ad leaving application event.
        /// </summary>
        event EventHandler<EventArgs> OnAdLeavingApplication;

        /// <summary>
        /// Creates the banner view.
        /// </summary>
        void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position);

        /// <summary>
        /// Loads an ad.
        /// </summary>
        /// <param name="request">The request to load the ad with.</param>
        void LoadAd(AdRequest request);

        /// <summary>
        /// Shows the banner view on the screen.
        /// </summary>
        void ShowBannerView();

        /// <summary>
        /// Hides the banner view from the screen.
        /// </summary>
        void HideBannerView();

        /// <summary>
        /// Destroy the banner view.
        /// </summary>
        void DestroyBannerView();
    }
}
