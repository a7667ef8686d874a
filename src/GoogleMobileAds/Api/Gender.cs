/*
 * Unknown comes first, so default(Gender) and unset fields read Unknown.
 */
namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Gender used for ad targeting.
    /// </summary>
    public enum Gender
    {
        Unknown,
        Male,
        Female
    }
}
