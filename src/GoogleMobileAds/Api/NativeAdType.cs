namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Native ad type.
    /// </summary>
    public enum NativeAdType
    {
        /// <summary>
        /// Native ad that uses a template to populate its assets.
        /// </summary>
        CustomTemplate
    }
}
