using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// An internal interface that provides abstraction for the execution of actions
    /// on a native template ad.
    /// </summary>
    internal interface ICustomNativeTemplateClient
    {
        /// <summary>
        /// Gets the native ad's template id.
        /// </summary>
        /// <returns>The native ad's template id.</returns>
        string GetTemplateId();

        /// <summary>
        /// Gets an image as a byte[].
        /// </summary>
        /// <returns>The image.</returns>
        /// <param name="key">The key used to identify the image.</param>
        byte[] GetImageByteArray(string key);

        /// <summary>
        /// Gets all available assets.
        /// </summary>
        /// <returns>The available assets.</returns>
        List<string> GetAvailableAssetNames();

        /// <summary>
        /// Gets a string asset.
        /// </summary>
        /// <returns>The asset.</returns>
        /// <param name="key">The key used to identify the asset.</param>
        string GetText(string key);

        /// <summary>
        /// Performs a click on the ad.
        /// </summary>
        /// <param name="assetName">The key used to identify the clickable asset.</param>
        void PerformClick(string assetName);

        /// <summary>
        /// Records an impression.
        /// </summary>
        void RecordImpression();
    }
}
