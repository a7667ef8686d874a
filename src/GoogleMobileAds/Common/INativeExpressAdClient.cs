using System;

using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// An internal interface that provides abstraction for the creation of native express views.
    /// </summary>
    internal interface INativeExpressAdClient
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
        /// Creates the native express ad view.
        /// </summary>
        /// <param name="adUnitId">The ad unit ID.</param>
        /// <param name="adSize">Ad size.</param>
        /// <param name="position">Position on screen.</param>
        void CreateNativeExpressAdView(string adUnitId, AdSize adSize, AdPosition position);

        /// <summary>
        /// Loads an ad.
        /// </summary>
        /// <param name="request">The request to load the ad with.</param>
        void LoadAd(AdRequest request);

        /// <summary>
        /// Shows the native express view on the screen.
        /// </summary>
        void ShowNativeExpressAdView();

        /// <summary>
        /// Hides the native express view from the screen.
        /// </summary>
        void HideNativeExpressAdView();

        /// <summary>
        /// Destroy the native express ad view.
        /// </summary>
        void DestroyNativeExpressAdView();
    }
}
