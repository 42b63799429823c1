namespace GoogleMobileAds.Common.Mediation.UnityAds
{
    /// <summary>
    /// Common interface for Unity Ads mediated adapters' API calls.
    /// </summary>
    public interface IUnityAdsClient
    {
        /// <summary>
        /// Set's the consent status for the for GDPR.
        /// </summary>
        /// <param name="consent">If set to <c>true</c> consent.</param>
        void SetGDPRConsentMetaData(bool consent);
    }
}
