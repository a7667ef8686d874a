namespace GoogleMobileAds.Api
{
    /// <summary>
    /// A callback for processing custom in app purchases.
    /// </summary>
    public interface ICustomInAppPurchaseProcessor
    {
        /// <summary>
        /// Processes the in app purchase.
        /// </summary>
        /// <param name="purchase">The purchase that was made.</param>
        void ProcessInAppPurchase(ICustomInAppPurchase purchase);
    }
}
