namespace GoogleMobileAds.Api {
    /// <summary>
    /// Interface for custom in app purchases.
    /// </summary>
    public interface ICustomInAppPurchase {
        /// <summary>
        /// Gets the product id for the product represented by this object.
        /// </summary>
        /// <value>The product id.</value>
        string ProductId { get; }

        /// <summary>
        /// Records the in app purchase resolution.
        /// </summary>
        /// <param name="resolution">The resolution type.</param>
        void RecordResolution(PurchaseResolutionType resolution);
    }
}
