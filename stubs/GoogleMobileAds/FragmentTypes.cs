// Stand-in for Google Mobile Ads types that only the unused fragments in src/GoogleMobileAds name (AdRequest, AdFailedToLoadEventArgs, CustomNativeEventArgs): declarations so they compile.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
    }

    public class CustomNativeEventArgs : EventArgs
    {
    }
}
