/*
 * Consent states with fixed codes 0 to 2; UNKNOWN is the default.
 */
namespace GoogleMobileAds.Api.Mediation.Vungle
{
    public enum VungleConsent
    {
        UNKNOWN = 0,
        ACCEPTED = 1,
        DENIED = 2
    }
}
