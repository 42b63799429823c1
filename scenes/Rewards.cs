// Scene "Rewards" (the prize of a won fight: stars, the squad's experience, coins, objects, fragment and player level, then retry or continue) and the fuel pop-up it shares with "LevelFailed".
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    private static void Rewards()
    {
        Camera();
        Build.Obj<EventSystem>("EventSystem");

        GameObject canvas = Build.Obj("Canvas");
        canvas.tag = "mainCanvas";
        canvas.AddComponent<CanvasScaler>();

        GameObject menuManager = Build.Obj("MenuManager(NotSingleton)");
        DALVIVAN_MenuManager menu = menuManager.AddComponent<DALVIVAN_MenuManager>();
        DALVIVAN_RewardsManager rewards = menuManager.AddComponent<DALVIVAN_RewardsManager>();

        Transform panel = FadedPanel("Rewards Panel", canvas.transform);
        Build.Set(rewards, "RewardsPanel", panel.gameObject);
        Build.Set(rewards, "StarFX", Faded("Star FX", panel));
        Transform[] stars = new Transform[3];
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i] = Faded("Star " + (i + 1), panel);
            stars[i].gameObject.AddComponent<Image>();
            stars[i].gameObject.AddComponent<Button>();
        }
        Build.Set(rewards, "Stars", stars);

        Transform squad = Build.Obj("Characters", panel).transform;
        Transform[] frames = new Transform[4];
        for (int i = 0; i < frames.Length; i++)
        {
            frames[i] = RewardCharacterFrame("Character Frame " + (i + 1), squad);
        }
        Build.Set(rewards, "Characters", frames);

        Transform data = Faded("Data Panel", panel);
        Build.Set(rewards, "DataPanel", data);
        Transform soft = Faded("Soft Coin", data);
        Build.Text("Text", soft);
        Build.Set(rewards, "SoftCoin", soft);
        Transform hard = Faded("Hard Coin", data);
        Build.Text("Text", hard);
        Build.Set(rewards, "HardCoin", hard);

        Transform objects = Build.Obj("Objects", data).transform;
        Transform[] slots = new Transform[4];
        for (int i = 0; i < slots.Length; i++)
        {
            slots[i] = Faded("Object Slot " + (i + 1), objects);
            Build.Image("Holder", slots[i]);
            Build.Image("Object", slots[i]);
            DALVIVAN_ItemRewardController slot = slots[i].gameObject.AddComponent<DALVIVAN_ItemRewardController>();
            Build.Set(slot, "Quantity", Build.Text("Quantity", slots[i]));
            Build.Set(slot, "Total", Build.Text("Number", slots[i]));
        }
        Build.Set(rewards, "Objects", slots);

        Transform fragment = Faded("Character Piece Holder", data);
        Build.Image("Piece", fragment);
        Build.Image("Fill", Build.Obj("Bar", fragment).transform);
        Build.Text("Text", fragment);
        Transform x2 = Faded("Fragment X2", fragment);
        Build.Button("Button Fragment X2", x2, rewards.ClickFragmentX2, "x2");
        Build.Set(rewards, "Fragment", fragment);
        Build.Set(rewards, "FragmentX2Button", x2.gameObject);

        Transform level = Faded("Player Level", data);
        Build.Text("Level", level);
        Build.Image("Fill", Build.Obj("Bar", level).transform);
        Build.Text("Text", level);
        Build.Set(rewards, "PlayerLevel", level);

        // The bar slides in from above with the buttons.
        Transform top = Build.Obj("Top Panel", canvas.transform).transform;
        PlaceMainBar(top, menu);
        Build.Set(rewards, "TopPanel", top);

        Transform nav = Build.Obj("Nav Panel", canvas.transform).transform;
        Button retry = Build.Button("Button Retry", nav, rewards.ReStart, "Retry");
        Build.Set(rewards, "EnergyText", Build.Text("Fuel Cost", retry.transform));
        Build.Button("Button Continue", nav, () => rewards.ChangeToScene(""), "Continue");
        Build.Set(rewards, "NavPanel", nav);

        GameObject levelUp = Build.Obj("Player Level Up Panel", canvas.transform);
        foreach (string row in new[] { "Level Up Icon", "1Soft", "2Hard", "4Fuel" })
        {
            Build.Text("Text", Build.Obj(row, levelUp.transform).transform);
        }
        // Its listener is added by the rewards manager when the panel opens.
        Build.Button("Button Ok", levelUp.transform, null, "Continue");
        levelUp.SetActive(false);
        Build.Set(rewards, "PlayerLevelUpPanel", levelUp);

        Build.Set(rewards, "PopUpFuel", FuelPopUp(canvas.transform));

        // The scene's copies: each hands the scene to the surviving manager and removes itself.
        Build.Obj<DALVIVAN_AspectRatioManager>("AspectRatioManager");
        Build.Obj<DALVIVAN_AudioManager>("AudioManager");
    }

    // A panel the menu manager fades in when the scene starts and out when it leaves.
    private static Transform FadedPanel(string name, Transform parent)
    {
        Transform panel = Faded(name, parent);
        panel.gameObject.tag = "fadeWhenLevelUp";
        return panel;
    }

    private static Transform Faded(string name, Transform parent)
    {
        return Build.Obj<CanvasGroup>(name, parent).transform;
    }

    // A squad member's frame: portrait, class badge, frame, five stars, level and experience bar.
    private static Transform RewardCharacterFrame(string name, Transform parent)
    {
        Transform frame = Faded(name, parent);
        DALVIVAN_CharacterFrame controller = frame.gameObject.AddComponent<DALVIVAN_CharacterFrame>();
        Build.Set(controller, "DefaultFrame", Build.Sprite("Default Frame"));
        Build.Image("Frame", frame);
        Build.Image("Character", frame);
        Build.Image("Class Badge", frame);
        Build.Obj("Add", frame);
        Transform stars = Build.Obj("Star Holder", frame).transform;
        for (int i = 0; i < 5; i++)
        {
            Build.Obj<Image>("Star", stars).gameObject.AddComponent<Button>();
        }
        Build.Text("Level", frame);
        Build.Image("Fill", Build.Obj("Experience bar", frame).transform);
        Build.Text("Experience text", frame);
        Build.Obj("Experience Bar complete", frame);
        Build.Text("Level up label", frame, "Level Up!").gameObject.SetActive(false);
        return frame;
    }

    // The fuel pop-up: a full refill for hard coin or a part for a rewarded video.
    private static GameObject FuelPopUp(Transform parent)
    {
        DALVIVAN_PopUpFuelController popUp = Build.Obj<DALVIVAN_PopUpFuelController>("PopUp Fuel", parent);
        Build.Set(popUp, "timeToGetFuelText", Build.Text("Time To Fuel", popUp.transform));
        Button hard = Build.Button("Button Hard Coin", popUp.transform);
        hard.gameObject.AddComponent<CanvasGroup>();
        Build.Set(popUp, "hardCoinValueText", Build.Text("Price", hard.transform));
        Build.Set(popUp, "fuelWithHardCoinText", Build.Text("Fuel", hard.transform));
        Build.Set(popUp, "buttonHardCoin", hard);
        Transform video = Build.Obj("Video", popUp.transform).transform;
        Button videoButton = Build.Button("Button Video", video);
        Build.Set(popUp, "fuelWithVideoText", Build.Text("Fuel", videoButton.transform));
        Build.Set(popUp, "buttonVideo", videoButton);
        Build.Button("Button Close", popUp.transform, () => popUp.gameObject.SetActive(false), "Close");
        return popUp.gameObject;
    }
}
