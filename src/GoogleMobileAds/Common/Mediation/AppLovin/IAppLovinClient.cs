/*
 * AppLovin mediation calls that initialize the adapter and set the user consent and age-restricted
 * flags.
 */
namespace GoogleMobileAds.Common.Mediation.AppLovin
{
    public interface IAppLovinClient
    {
        void Initialize();
        void SetHasUserConsent(bool hasUserConsent);
        void SetIsAgeRestrictedUser(bool isAgeRestrictedUser);
    }
}
