// The "Main Bar" prefab that every menu scene with a bar lays on its canvas (DALVIVAN_MainBarController with its resources, player panel, quest and achievement panels, the no-hard-coin popup and the claim effects), and the "Level Up Canvas" prefab it shows.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    private static void RegisterMainBar()
    {
        Resources.AddPrefab("Main Bar", MainBarPrefab);
        Resources.AddPrefab("Level Up Canvas", LevelUpCanvas);
    }

    // Lays the "Main Bar" prefab on a scene's canvas, with the scene's own calls on it: each add-resource button opens the shop through the scene's menu manager (the shop reads the key: 0 fuel, 1 hard coin, 2 soft coin, others the vaults), and the player panel's close button hides it.
    private static GameObject PlaceMainBar(Transform canvas, DALVIVAN_MenuManager menu)
    {
        GameObject bar = Build.Place("Main Bar", canvas);
        AddResourceButton(bar, "Soft Coin", menu, 2);
        AddResourceButton(bar, "Hard Coin", menu, 1);
        AddResourceButton(bar, "Tickets", menu, 3);
        AddResourceButton(bar, "Fuel", menu, 0);
        GameObject playerPanel = Build.Child(bar.transform, "Player Panel").gameObject;
        Build.Child(playerPanel.transform, "Button Close").GetComponent<Button>().onClick.AddListener(() => playerPanel.SetActive(false));
        return bar;
    }

    private static void AddResourceButton(GameObject bar, string resource, DALVIVAN_MenuManager menu, int key)
    {
        Transform button = Build.Child(Build.Child(bar.transform, "Resources").Find(resource), "Add Resource Button");
        button.GetComponent<Button>().onClick.AddListener(() => menu.ChangeToSceneFromMainBar(key));
    }

    private static GameObject MainBarPrefab()
    {
        GameObject root = Build.Obj("Main Bar");
        // Faded by the level-up canvas; the menu manager's scene fades leave it out by name.
        root.tag = "fadeWhenLevelUp";
        root.AddComponent<CanvasGroup>();
        DALVIVAN_MainBarController bar = root.AddComponent<DALVIVAN_MainBarController>();
        Transform t = root.transform;

        // The controller's Resources array is by position: tickets, fuel, hard coin, soft coin.
        Transform resources = Build.Obj("Resources", t).transform;
        TextMeshProUGUI softCoin = Resource("Soft Coin", resources);
        TextMeshProUGUI hardCoin = Resource("Hard Coin", resources);
        TextMeshProUGUI tickets = Resource("Tickets", resources);
        TextMeshProUGUI fuel = Resource("Fuel", resources);
        Build.Set(bar, "Resources", new[] { tickets, fuel, hardCoin, softCoin });

        Button playerButton = Build.Button("PlayerLevelButton", t, bar.ActivatePlayerPanel);
        Build.Set(bar, "Level", Build.Text("Level", playerButton.transform));
        Build.Set(bar, "Name", Build.Text("Name", playerButton.transform));
        Build.Set(bar, "playerPanel", PlayerPanel(t));

        Build.Set(bar, "questButtons", new[] { Build.Sprite("Quest Button"), Build.Sprite("Quest Button Notification") });
        BarButton("Quests Button", t, bar.OnOpenQuestsPanel);
        BarButton("Achievements Button", t, bar.OnOpenAchievementsPanel);
        Build.Set(bar, "ButtonHome", Build.Button("Button Home", t, bar.GoToMainMenu).gameObject);

        QuestsPopUp(t, bar);
        AchievementsPopUp(t, bar);
        NoHardCoinPopUp(t);

        Build.Obj("FX_Claim", t).SetActive(false);
        GameObject fragment = Build.Obj("FX_Fragment", t);
        Build.Image("Fragment", fragment.transform);
        Build.Image("Fragment Glow", fragment.transform);
        fragment.SetActive(false);
        Build.Image("FX_WhitePanel", t).gameObject.SetActive(false);

        Build.Set(bar, "levelUpCanvasPrefab", Build.Prefab("Level Up Canvas"));
        return root;
    }

    // A currency with its amount and the add button that only shows after the tutorial.
    private static TextMeshProUGUI Resource(string name, Transform resources)
    {
        Transform resource = Build.Obj(name, resources).transform;
        Build.Image("Icon", resource);
        TextMeshProUGUI amount = Build.Text("Amount", resource);
        Build.Button("Add Resource Button", resource, null, "+");
        return amount;
    }

    private static GameObject PlayerPanel(Transform bar)
    {
        GameObject panel = Build.Obj("Player Panel", bar);
        Build.Text("LevelText", panel.transform);
        Build.Image("Fill Bar", panel.transform);
        Build.Text("FillText", panel.transform);
        // Its listener (ClickLevelUp) is added by the controller at run time.
        Button levelUp = Build.Button("Button LevelUp", panel.transform);
        Build.Text("ButtonLevelUpText", levelUp.transform);
        Build.Button("Button Close", panel.transform, null, "X");
        panel.SetActive(false);
        return panel;
    }

    // A main bar button with its notification badge, which the controller lights.
    private static void BarButton(string name, Transform bar, UnityEngine.Events.UnityAction onClick)
    {
        Button button = Build.Button(name, bar, onClick);
        Build.Obj("Notification Label Hability", button.transform).SetActive(false);
    }

    private static void QuestsPopUp(Transform bar, DALVIVAN_MainBarController controller)
    {
        GameObject panel = Build.Obj("PopUpQuests", bar);
        Build.Obj("Arrow", panel.transform);
        CompletedAmount("Quests-CompletedAmount", panel.transform);
        Build.Text("Quests-TimeText", panel.transform);
        Build.Obj<DALVIVAN_LimitQuestMovement>("Quests-SubGrid", panel.transform);
        // Shown when every quest is done; the quests manager wires its button (ClickReset).
        GameObject reset = Build.Obj("Quests-Reset", panel.transform);
        Build.Button("Button Reset", reset.transform, null, "Reset");
        reset.SetActive(false);
        Build.Button("Button Close", panel.transform, controller.OnCloseQuestsPanel, "X");
        panel.SetActive(false);
    }

    private static void AchievementsPopUp(Transform bar, DALVIVAN_MainBarController controller)
    {
        GameObject panel = Build.Obj("PopUp Achievements", bar);
        Build.Obj("Arrow", panel.transform);
        CompletedAmount("Achievements-CompletedAmount", panel.transform);
        Build.Obj<DALVIVAN_LimitQuestMovement>("Achievements-SubGrid", panel.transform);
        Build.Button("Button Close", panel.transform, controller.OnCloseAchievementsPanel, "X");
        panel.SetActive(false);
    }

    private static void CompletedAmount(string name, Transform parent)
    {
        Transform amount = Build.Obj(name, parent).transform;
        Build.Text("AmountText", amount);
        Build.Image("Fill Bar", amount);
    }

    // Opened by the quests manager (reset or level-up short of hard coin), which wires its buttons.
    private static void NoHardCoinPopUp(Transform bar)
    {
        GameObject pop = Build.Obj("Quests-NoHardCoin", bar);
        Build.Text("Text Buy", pop.transform);
        Build.Text("Number", pop.transform);
        Build.Button("Button", pop.transform, null, "Buy");
        Build.Button("Button Exit", pop.transform, null, "X");
        pop.SetActive(false);
    }

    // The player's level-up panel: the new level, the prize's soft coin, hard coin and fuel, and the button that closes it.
    private static GameObject LevelUpCanvas()
    {
        GameObject root = Build.Obj("Level Up Canvas");
        root.AddComponent<DALVIVAN_LevelUpCanvas>();
        Transform icon = Build.Obj("Level Up Icon", root.transform).transform;
        Build.Text("Level", icon);
        foreach (string prize in new[] { "1Soft", "2Hard", "4Fuel" })
        {
            Transform item = Build.Obj(prize, root.transform).transform;
            Build.Image("Icon", item);
            Build.Text("Amount", item);
        }
        Build.Button("Button Close", root.transform, null, "OK");
        return root;
    }
}
