// Stand-in for Google Mobile Ads' AdRequest (GoogleMobileAds.Api), which only the unused IAdLoaderClient fragment in src/ names: a declaration so it compiles.
namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
    }
}
