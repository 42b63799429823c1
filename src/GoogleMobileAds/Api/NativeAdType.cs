/*
 * A single native ad type, CustomTemplate, which is 0 and so the default.
 */
namespace GoogleMobileAds.Api
{
    public enum NativeAdType
    {
        CustomTemplate = 0,
    }
}
