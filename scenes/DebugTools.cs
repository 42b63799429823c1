// The tester's tools laid in the main menu: the cheat panel (a button for each DALVIVAN_HaxManager method, with the sample analytics events) and the ads test panel (TestAdsImplementation's three buttons).
using UnityEngine;

public static partial class Scenes
{
    private static void DebugTools(Transform canvas)
    {
        DebugPanel(canvas);
        AdsPanel(canvas);
    }

    // A button for each cheat; those that take an amount pass the one written on the button.
    private static void DebugPanel(Transform canvas)
    {
        DALVIVAN_HaxManager hax = Build.Obj<DALVIVAN_HaxManager>("Debug Panel", canvas);
        Transform panel = hax.transform;
        Build.Button("Button Add Soft Coin", panel, () => hax.AddSoftCoin(1000), "+1000 Soft Coin");
        Build.Button("Button Add Hard Coin", panel, () => hax.AddHardCoin(100), "+100 Hard Coin");
        Build.Button("Button Add Tickets", panel, () => hax.AddTickets(10), "+10 Tickets");
        Build.Button("Button Add Experience", panel, () => hax.AddExperience(100), "+100 Experience");
        Build.Button("Button Add Level", panel, hax.AddLevel, "+1 Level");
        Build.Button("Button Add Objects", panel, hax.AddObjects, "+Objects");
        Build.Button("Button Add Fragments", panel, hax.AddFragments, "+Fragments");
        Build.Button("Button Complete All", panel, hax.CompleteAll, "Complete All");
        Build.Button("Button Fill Fuel", panel, hax.FillFuel, "Fill Fuel");
        Build.Button("Button New Game", panel, hax.PreparenewGame, "New Game");
        Build.Obj<DALVIVAN_GA_SampleEvent>("GA Sample Event", panel);
    }

    // The three ad buttons; TestAdsImplementation wires them itself at Start.
    private static void AdsPanel(Transform canvas)
    {
        TestAdsImplementation ads = Build.Obj<TestAdsImplementation>("Ads Test Panel", canvas);
        Transform panel = ads.transform;
        Build.Set(ads, "rewardedVideoButton", Build.Button("Button Rewarded Video", panel, null, "Rewarded Video"));
        Build.Set(ads, "intersitialVideoButton", Build.Button("Button Interstitial", panel, null, "Interstitial"));
        Build.Set(ads, "bannerVideoButton", Build.Button("Button Banner", panel, null, "Banner"));
    }
}
