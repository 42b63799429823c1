// Stand-in for Google Mobile Ads' CustomNativeEventArgs (GoogleMobileAds.Api), which only the unused IAdLoaderClient fragment in src/ names: a declaration so it compiles.
using System;

namespace GoogleMobileAds.Api
{
    public class CustomNativeEventArgs : EventArgs
    {
    }
}
