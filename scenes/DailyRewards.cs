// Scene "DailyRewards": the panel manager with this month's panel laid in the scene and the panel prefab for other reward panels, each day a "Daily Reward Element"; claiming the day's reward grants it and moves on to the main menu through the menu manager.
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    private static void RegisterDailyRewards()
    {
        Resources.AddPrefab("Daily Rewards Panel", () => RewardsPanel<DailyRewardsPanel>("Daily Rewards Panel", null));
        Resources.AddPrefab("Daily Reward Element", DailyRewardElement);
    }

    private static void DailyRewards()
    {
        Camera();
        Build.Obj<EventSystem>("EventSystem");
        Build.Obj<DALVIVAN_MenuManager>("MenuManager");

        GameObject canvas = MainCanvas("Main Canvas");
        Transform panels = Build.Obj("Panels", canvas.transform).transform;
        // The panel of the month, picked from the twelve month panels by today's month.
        ScriptableRewardsPanelData[] months = new ScriptableRewardsPanelData[12];
        for (int month = 1; month <= 12; month++)
        {
            months[month - 1] = Resources.Load<ScriptableRewardsPanelData>("Data/RewardPanels/Month" + month.ToString("00"));
        }
        GameObject monthly = RewardsPanel<MonthlyRewardsPanel>("Monthly Rewards Panel", panels);
        Build.Set(monthly.GetComponent<MonthlyRewardsPanel>(), "panels", months);

        DailyRewards_PanelManager manager = Build.Obj<DailyRewards_PanelManager>("DailyRewards_PanelManager");
        Build.Set(manager, "panelsContainer", panels);
        Build.Set(manager, "panelPrefab", Build.Prefab("Daily Rewards Panel").GetComponent<DailyRewardsPanel>());
        Build.Set(manager, "sceneToLoadWhenClaimed", "MainMenu");

        Build.Obj<DALVIVAN_AspectRatioManager>("AspectRatioManager");
    }

    // A panel of days: its title, the container the days are laid in and the claim button.
    private static GameObject RewardsPanel<T>(string name, Transform parent) where T : DailyRewardsPanel
    {
        T panel = Build.Obj<T>(name, parent);
        Build.Set(panel, "title", Build.Text("Title", panel.transform));
        Build.Set(panel, "container", Build.Obj("Rewards", panel.transform).transform);
        Button claim = Build.Button("Button Claim", panel.transform, null, "Claim");
        // It pulses to 10% larger and back, a second each way, to be tapped.
        Build.Set(claim.gameObject.AddComponent<DALVIVAN_ScaleAnimation>(), "nextScale", 0.1f);
        Build.Set(panel, "claimButton", claim);
        Build.Set(panel, "dailyRewardPrefab", Build.Prefab("Daily Reward Element"));
        return panel.gameObject;
    }

    // One day: pressable while it is the day to claim, showing the day, the prize's icon and amount, and the icon that rises when claimed.
    private static GameObject DailyRewardElement()
    {
        GameObject root = Build.Obj("Daily Reward Element");
        root.AddComponent<Image>();
        Button button = root.AddComponent<Button>();
        button.interactable = false;
        DailyRewardElement element = root.AddComponent<DailyRewardElement>();
        button.onClick.AddListener(element.Claim);
        element.animator = root.AddComponent<Animator>();
        foreach (string state in new[] { "Idle Reward", "Reward", "Checked" })
        {
            element.animator.AddState(state);
        }
        Build.Set(element, "dayTitle", Build.Text("Day", root.transform));
        Build.Set(element, "icon", Build.Image("Icon", root.transform));
        Build.Image("Icon Up", root.transform);
        Build.Set(element, "amount", Build.Text("Amount", root.transform));
        Build.Set(element, "softcoinIcon", Build.Sprite("Soft Coin"));
        Build.Set(element, "hardcoinIcon", Build.Sprite("Hard Coin"));
        Build.Set(element, "fuelIcon", Build.Sprite("Fuel"));
        return root;
    }
}
