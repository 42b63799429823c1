/*
 * Sets and reads the Vungle consent status as a VungleConsent value.
 */
namespace GoogleMobileAds.Common.Mediation.Vungle
{
    using GoogleMobileAds.Api.Mediation.Vungle;

    public interface IVungleClient
    {
        void UpdateConsentStatus(VungleConsent consentStatus);

        VungleConsent GetCurrentConsentStatus();
    }
}
