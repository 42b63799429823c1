/*
 * Ad-request gender values with explicit codes; Unknown is 0 and the default.
 */
namespace GoogleMobileAds.Api
{
    public enum Gender
    {
        Unknown = 0,
        Male = 1,
        Female = 2,
    }
}
