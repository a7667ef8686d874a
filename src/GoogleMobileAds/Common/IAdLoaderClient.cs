using System;

using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// An internal interface that provides abstraction for the creation
    /// and loading of ad loader ad types.
    /// </summary>
    internal interface IAdLoaderClient
    {
        /// <summary>
        /// The ad failed to load event.
        /// </summary>
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        /// <summary>
        /// The custom native template event.
        /// </summary>
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        /// <summary>
        /// Loads the ad.
        /// </summary>
        /// <param name="request">The network request.</param>
        void LoadAd(AdRequest request);
    }
}
