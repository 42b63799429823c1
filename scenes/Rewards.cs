// Scene "Rewards" (the prize of a won fight: stars, the squad's experience, coins, objects, fragment and player level, then retry or continue).
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Builds the scene on the menu object that GalleryScene returns, adding
    /// DALVIVAN_RewardsManager beside the menu manager. Each part the manager works with is handed
    /// over through Build.Set under a field name written as a string, so renaming one of those
    /// fields means changing the matching string here.
    /// </summary>
    private static void Rewards()
    {
        DALVIVAN_MenuManager menu = GalleryScene(out Transform canvas);
        DALVIVAN_RewardsManager rewards = menu.gameObject.AddComponent<DALVIVAN_RewardsManager>();

        Transform panel = GalleryPanel("Rewards Panel", canvas);
        Build.Set(rewards, "RewardsPanel", panel.gameObject);
        Build.Set(rewards, "StarFX", RewardPart("Star FX", panel));
        // Three stars, "Star 1" to "Star 3". Each gets an Image and a Button on top of the
        // CanvasGroup that RewardPart gives it.
        Transform[] stars = new Transform[3];
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i] = RewardPart("Star " + (i + 1), panel);
            stars[i].gameObject.AddComponent<Image>();
            stars[i].gameObject.AddComponent<Button>();
        }
        Build.Set(rewards, "Stars", stars);

        DALVIVAN_CharacterFrame[] frames = Frames("Character Frame", PartyFrames, Build.Obj("Characters", panel).transform);
        // The manager's Characters gets the frames' transforms, not the frame components, so each
        // frame is converted to its transform before it is set.
        Build.Set(rewards, "Characters", System.Array.ConvertAll(frames, f => f.transform));

        Transform data = RewardPart("Data Panel", panel);
        Build.Set(rewards, "DataPanel", data);
        // Soft and hard coin each hold a single "Text" child for their amount.
        Transform soft = RewardPart("Soft Coin", data);
        Build.Text("Text", soft);
        Build.Set(rewards, "SoftCoin", soft);
        Transform hard = RewardPart("Hard Coin", data);
        Build.Text("Text", hard);
        Build.Set(rewards, "HardCoin", hard);

        Transform objects = Build.Obj("Objects", data).transform;
        // Four object slots. Each has a "Holder" and an "Object" image and a
        // DALVIVAN_ItemRewardController whose Quantity is the "Quantity" text and whose Total is
        // the "Number" text.
        Transform[] slots = new Transform[4];
        for (int i = 0; i < slots.Length; i++)
        {
            slots[i] = RewardPart("Object Slot " + (i + 1), objects);
            Build.Image("Holder", slots[i]);
            Build.Image("Object", slots[i]);
            DALVIVAN_ItemRewardController slot = slots[i].gameObject.AddComponent<DALVIVAN_ItemRewardController>();
            Build.Set(slot, "Quantity", Build.Text("Quantity", slots[i]));
            Build.Set(slot, "Total", Build.Text("Number", slots[i]));
        }
        Build.Set(rewards, "Objects", slots);

        Transform fragment = RewardPart("Character Piece Holder", data);
        Build.Image("Piece", fragment);
        Build.Image("Fill", Build.Obj("Bar", fragment).transform);
        Build.Text("Text", fragment);
        // "Fragment X2" sits inside the fragment holder. The manager gets both: the holder as
        // Fragment and the x2 part as FragmentX2Button.
        Transform x2 = RewardPart("Fragment X2", fragment);
        Build.Button("Button Fragment X2", x2, rewards.ClickFragmentX2, "x2");
        Build.Set(rewards, "Fragment", fragment);
        Build.Set(rewards, "FragmentX2Button", x2.gameObject);

        Transform level = RewardPart("Player Level", data);
        Build.Text("Level", level);
        Build.Image("Fill", Build.Obj("Bar", level).transform);
        Build.Text("Text", level);
        Build.Set(rewards, "PlayerLevel", level);

        // The bar slides in from above with the buttons.
        Transform top = Build.Obj("Top Panel", canvas).transform;
        PlaceMainBar(top, menu);
        Build.Set(rewards, "TopPanel", top);

        Transform nav = Build.Obj("Nav Panel", canvas).transform;
        Button retry = Build.Button("Button Retry", nav, rewards.ReStart, "Retry");
        // The fuel cost text is a child of the retry button, so it sits inside that button.
        Build.Set(rewards, "EnergyText", Build.Text("Fuel Cost", retry.transform));
        Build.Button("Button Continue", nav, () => rewards.ChangeToScene(""), "Continue");
        Build.Set(rewards, "NavPanel", nav);

        GameObject levelUp = Build.Obj("Player Level Up Panel", canvas);
        // Each of the four level up rows gets one "Text" child.
        foreach (string row in new[] { "Level Up Icon", "1Soft", "2Hard", "4Fuel" })
        {
            Build.Text("Text", Build.Obj(row, levelUp.transform).transform);
        }
        // Its listener is added by the rewards manager when the panel opens.
        Build.Button("Button Ok", levelUp.transform, null, "Continue");
        // Built inactive, so the panel is hidden when the scene starts.
        levelUp.SetActive(false);
        Build.Set(rewards, "PlayerLevelUpPanel", levelUp);

        Build.Set(rewards, "PopUpFuel", FuelPopUp(canvas));
    }

    // A part of the screen the rewards manager fades in.
    private static Transform RewardPart(string name, Transform parent)
    {
        // Every reward part carries a CanvasGroup, whose alpha covers the part and all of its
        // children.
        return Build.Obj<CanvasGroup>(name, parent).transform;
    }
}
