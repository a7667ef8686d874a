namespace GoogleMobileAds.Api
{
    /// <summary>
    /// A callback for processing in app purchases set up with the default
    /// handling process.
    /// </summary>
    public interface IDefaultInAppPurchaseProcessor
    {
        /// <summary>
        /// Android public key used to verify purchases.
        /// </summary>
        /// <returns>The billing provider public key.</returns>
        string AndroidPublicKey { get; }

        /// <summary>
        /// This callback is invoked when an In App Purchase is initiated.
        /// </summary>
        /// <returns><c>true</c> if this purchase should continue to be processed; otherwise, <c>false</c>.</returns>
        /// <param name="sku">The product id that is being purchased.</param>
        bool IsValidPurchase(string sku);

        /// <summary>
        /// This callback is invoked when an In App Purchase has been completed.
        /// </summary>
        /// <param name="result">The result value of the purchase.</param>
        void ProcessCompletedInAppPurchase(IInAppPurchaseResult result);
    }
}
