namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Type used to indicate the resolution of an in app purchase.
    /// </summary>
    public enum PurchaseResolutionType
    {
        /// <summary>
        /// Indicates a purchase failure.
        /// </summary>
        Failure,

        /// <summary>
        /// Indicates a purchase success.
        /// </summary>
        Success,

        /// <summary>
        /// Indicates a purchase that was cancelled by the user.
        /// </summary>
        Cancelled,

        /// <summary>
        /// Indicates a purchase of an invalid product.
        /// </summary>
        InvalidProduct
    }
}
