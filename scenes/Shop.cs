// Scene "Shop": DALVIVAN_ShopMenu and DALVIVAN_ShopAssistant on "MenuManager(NotSingleton)" with the panels (item and character vaults, soft coin, hard coin, fuel), their info popups, the vault openings, the shop bar, the main bar and the "Car" the character vault shows.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Vault tiers in id order. Index 0, 1 and 2 is the id of each item vault and character vault,
    /// and it names their popups and openings, so every one of those lists follows this order.
    /// </summary>
    private static readonly string[] VaultNames = { "Bronze", "Silver", "Gold" };
    // Panels in the order of the shop bar and of the panel indexes ShopMenu moves between.
    private static readonly string[] ShopPanelNames = { "Vaults", "SoftCoin", "HardCoin", "Fuel" };

    /// <summary>
    /// Adds ShopMenu and ShopAssistant to the gallery's menu object. It then passes the shop each
    /// part it builds, by field name, through Build.Set.
    /// </summary>
    private static void Shop()
    {
        DALVIVAN_MenuManager menu = GalleryScene(out Transform canvas);
        DALVIVAN_ShopMenu shop = menu.gameObject.AddComponent<DALVIVAN_ShopMenu>();
        menu.gameObject.AddComponent<DALVIVAN_ShopAssistant>();

        Build.Set(shop, "Panels", ShopPanels(canvas, shop));
        GameObject bar = ShopBar(canvas, shop);
        Build.Set(shop, "ShopBar", bar);
        // Read back from the bar just built, so the order of ShopBarItems is the order of the bar
        // buttons, which is the order of ShopPanelNames.
        Build.Set(shop, "ShopBarItems", bar.GetComponentsInChildren<DALVIVAN_ShopBarItem>());
        Build.Set(shop, "MainBar", PlaceMainBar(canvas, menu));
        Build.Set(shop, "PopUps", ShopPopUps(canvas));
        Build.Set(shop, "VaultAnimations", VaultAnimations(canvas));
        Build.Set(shop, "UIAnimations", UIAnimations(canvas));
        Build.Set(shop, "Car", Build.Obj("Car"));
        Build.Set(shop, "SoftCoinSprite", Build.Sprite("Soft Coin"));
        Build.Set(shop, "HardCoinSprite", Build.Sprite("Hard Coin"));
        Build.Set(shop, "EnergySprite", Build.Sprite("Fuel"));
    }

    // Child 0 holds the arrows; children 1-4 are the panels, each with the shop items it sells.
    private static GameObject ShopPanels(Transform canvas, DALVIVAN_ShopMenu shop)
    {
        GameObject panels = GalleryPanel("Panels", canvas).gameObject;
        GameObject arrows = Build.Obj("Arrows", panels.transform);
        Build.Button("Arrow Back", arrows.transform, shop.AdvancePanelBackward);
        Build.Button("Arrow Forward", arrows.transform, shop.AdvancePanelForward);

        GameObject vaults = Build.Obj("Panel Vaults", panels.transform);
        GameObject itemVaults = Build.Obj("Item Vaults", vaults.transform);
        for (int i = 0; i < VaultNames.Length; i++)
        {
            // The item from ShopItem has the id i. The first vault's video button reads "Open" and
            // the other two read "Watch video".
            Transform item = ShopItem("Vault " + VaultNames[i], itemVaults.transform, DALVIVAN_ShopItem.ShopItemType.ITEM_VAULT, i);
            Build.Button("Button Video", item, null, i == 0 ? "Open" : "Watch video");
            // Stretched over the vault, and so over the video button, while the vault waits for its
            // time; child 0 shows the time left. The info button stays on top of it.
            GameObject locked = Build.Obj("Locked Button", item);
            RectTransform lockArea = locked.AddComponent<Image>().rectTransform;
            lockArea.anchorMin = Vector2.zero;
            lockArea.anchorMax = new Vector2(1f, 1f);
            Build.Text("Time Left", locked.transform);
            // ShopItem creates the "Advisor Button" before any other child. Moving it to the last
            // index makes it draw after the locked button, and so over it, because later siblings
            // in a UI hierarchy draw on top.
            item.Find("Advisor Button").SetSiblingIndex(item.childCount - 1);
            // Added after the move, so the alert image ends up as the last child, above the
            // advisor button.
            Build.Image("Alert Button", item);
        }
        GameObject characterVaults = Build.Obj("Character Vaults", vaults.transform);
        for (int i = 0; i < VaultNames.Length; i++)
        {
            // Character vaults get only a plain button with an empty label: no video button, no
            // lock.
            Transform item = ShopItem("Character Vault " + VaultNames[i], characterVaults.transform, DALVIVAN_ShopItem.ShopItemType.CHARACTER_VAULT, i);
            Build.Button("Button", item, null, "");
        }

        GameObject softCoin = Build.Obj("Panel SoftCoin", panels.transform);
        // One item per entry of SOFTCOIN_PACKS. Its id is the entry's index, and each item gets an
        // "Advisor" badge.
        for (int i = 0; i < ShopItems.SOFTCOIN_PACKS.Length; i++)
        {
            Transform item = ShopItem("SoftCoin Pack " + i, softCoin.transform, DALVIVAN_ShopItem.ShopItemType.SOFT_COIN, i);
            Build.Button("Button", item, null, "");
            Build.Text("Coins Text", item);
            Advisor(item);
        }

        GameObject hardCoin = Build.Obj("Panel HardCoin", panels.transform);
        // Hard coin packs are split into two rows. Row 1 always holds ids 0 to 2, whatever the
        // array's length. Row 2 runs from 3 to the end of HARDCOIN_PACKS: with 6 packs it holds 3,
        // 4 and 5, and with three or fewer it is empty. Only row 2's packs get the badge.
        for (int row = 0; row < 2; row++)
        {
            GameObject packs = Build.Obj("Row " + (row + 1), hardCoin.transform);
            for (int i = row * 3; i < (row == 0 ? 3 : ShopItems.HARDCOIN_PACKS.Length); i++)
            {
                Transform item = ShopItem("HardCoin Pack " + i, packs.transform, DALVIVAN_ShopItem.ShopItemType.HARD_COIN, i);
                Build.Button("Button", item, null, "");
                Build.Text("Amount", item);
                if (row == 1)
                {
                    Advisor(item);
                }
            }
        }

        GameObject fuel = Build.Obj("Panel Fuel", panels.transform);
        // One item per entry of ENERGY_PACKS, with its index as id, each with an "Advisor" badge.
        for (int i = 0; i < ShopItems.ENERGY_PACKS.Length; i++)
        {
            Transform item = ShopItem("Fuel Pack " + i, fuel.transform, DALVIVAN_ShopItem.ShopItemType.ENERGY, i);
            Build.Button("Button", item, null, "");
            Build.Text("Energy Text", item);
            Advisor(item);
        }
        return panels;
    }

    // A shop item with its info ("Advisor Button"); DALVIVAN_ShopItem wires its buttons itself.
    private static Transform ShopItem(string name, Transform parent, DALVIVAN_ShopItem.ShopItemType type, int id)
    {
        // The type and id fields set here are the only link between an item and its entry. The
        // "Advisor Button" is made first, before anything a caller adds, which is why the vault
        // loop moves it afterwards.
        GameObject go = Build.Obj(name, parent);
        DALVIVAN_ShopItem item = go.AddComponent<DALVIVAN_ShopItem>();
        Build.Set(item, "type", type);
        Build.Set(item, "id", id);
        Build.Button("Advisor Button", go.transform, null, "i");
        return go.transform;
    }

    // The "% EXTRA" badge of a pack.
    private static void Advisor(Transform item)
    {
        // An image with one "Text" child. It is added after the item's other children, so it draws
        // over them.
        GameObject advisor = Build.Obj("Advisor", item);
        advisor.AddComponent<Image>();
        Build.Text("Text", advisor.transform);
    }

    private static GameObject ShopBar(Transform canvas, DALVIVAN_ShopMenu shop)
    {
        GameObject bar = GalleryPanel("Shop Bar", canvas).gameObject;
        for (int i = 0; i < ShopPanelNames.Length; i++)
        {
            // The lambda needs its own copy of the index. A for loop's variable is one variable
            // shared by every pass, so without the copy every bar button would call GoToPanel(4),
            // the value i holds once the loop ends.
            int panel = i;
            Button button = Build.Button("Bar " + ShopPanelNames[i], bar.transform, () => shop.GoToPanel(panel));
            DALVIVAN_ShopBarItem item = button.gameObject.AddComponent<DALVIVAN_ShopBarItem>();
            // Each bar item gets its "Selected" image, its label and its "Item" image as
            // GameObjects.
            Build.Set(item, "Selected", Build.Image("Selected", button.transform).gameObject);
            Build.Set(item, "Text", Build.Text("Text", button.transform, ShopPanelNames[i]).gameObject);
            Build.Set(item, "Item", Build.Image("Item", button.transform).gameObject);
        }
        return bar;
    }

    // Children 0-4: the info popups of each kind of item (one child per item id); the last two: short of soft coin, short of hard coin.
    private static GameObject ShopPopUps(Transform canvas)
    {
        GameObject popUps = Build.Obj("PopUps", canvas);

        // Within each popup group, child i is built in the same loop order as the items, so child
        // i is the popup of the item whose id is i.
        Transform vaults = Build.Obj("PopUp Shop Vaults", popUps.transform).transform;
        for (int i = 0; i < VaultNames.Length; i++)
        {
            Transform popUp = Build.Obj("PopUp Vault " + VaultNames[i], vaults).transform;
            Transform grid = Build.Obj("Grid", popUp).transform;
            // Each item vault popup lists four resource texts in its grid, with fragments and
            // objects below.
            foreach (string resource in new[] { "Soft Coin", "Hard Coin", "Fuel", "Tickets" })
            {
                Build.Text(resource, grid);
            }
            Transform bottom = Build.Obj("Bottom Resources", popUp).transform;
            Build.Text("Fragments", bottom);
            Build.Text("Objects", bottom);
            PopUpButtons(popUp, "Open");
        }

        Transform characterVaults = Build.Obj("PopUp Shop Vaults Character", popUps.transform).transform;
        for (int i = 0; i < VaultNames.Length; i++)
        {
            Transform popUp = Build.Obj("PopUp Character Vault " + VaultNames[i], characterVaults).transform;
            Build.Text("Amount", popUp);
            PopUpButtons(popUp, "");
        }

        // The counts come from the same pack arrays the panels loop over, so each pack item has a
        // popup at its own id.
        PackPopUps(popUps.transform, "PopUp Shop SoftCoin", "PopUp SoftCoin Pack ", ShopItems.SOFTCOIN_PACKS.Length);
        PackPopUps(popUps.transform, "PopUp Shop HardCoin", "PopUp HardCoin Pack ", ShopItems.HARDCOIN_PACKS.Length);
        PackPopUps(popUps.transform, "PopUp Shop Fuel", "PopUp Fuel Pack ", ShopItems.ENERGY_PACKS.Length);

        NoCoinPopUp(popUps.transform, "PopUp No Softcoin");
        NoCoinPopUp(popUps.transform, "PopUp No Hardcoin");
        return popUps;
    }

    private static void PackPopUps(Transform popUps, string name, string packName, int count)
    {
        Transform group = Build.Obj(name, popUps).transform;
        for (int i = 0; i < count; i++)
        {
            // Children are named packName followed by the index, starting at 0.
            Transform popUp = Build.Obj(packName + i, group).transform;
            Build.Text("Amount", popUp);
            Advisor(popUp);
            PopUpButtons(popUp, "");
        }
    }

    // The buy and exit buttons, whose listeners the shop adds when it opens the popup.
    private static void PopUpButtons(Transform popUp, string buy)
    {
        // The buy label is "Open" for item vaults and empty for every other popup.
        Build.Button("Buy Button", popUp, null, buy);
        Build.Button("Exit Button", popUp, null, "X");
    }

    private static void NoCoinPopUp(Transform popUps, string name)
    {
        Transform popUp = Build.Obj(name, popUps).transform;
        Build.Text("Text Buy", popUp);
        Build.Text("Number", popUp);
        Build.Button("Button", popUp, null, "Buy");
        Build.Button("Button Exit", popUp, null, "X");
    }

    // Child 0: the item vault opening (vault, rewards, fragment result); child 1: the character vault opening (vault, fragment result, car card).
    private static GameObject VaultAnimations(Transform canvas)
    {
        GameObject animations = Build.Obj("Vault Animations", canvas);

        Transform itemVault = Build.Obj("Item Vault", animations.transform).transform;
        VaultOpenings(itemVault);
        GameObject rewards = Build.Obj("Rewards", itemVault);
        foreach (string reward in new[] { "1Soft", "2Hard", "3Cards", "4Fuel" })
        {
            Build.Text(reward, rewards.transform);
        }
        GameObject container = Build.Obj("5ItemContainer", rewards.transform);
        container.AddComponent<Image>();
        Build.Image("Icon", container.transform);
        Build.Text("Quantity", container.transform);
        // Built inactive, as are the openings, the fragment results and the car card, so every
        // part of an opening starts hidden.
        rewards.SetActive(false);
        FragmentResults(itemVault, "Unlock");

        Transform characterVault = Build.Obj("Character Vault", animations.transform).transform;
        VaultOpenings(characterVault);
        FragmentResults(characterVault, "Upgrade");
        GameObject card = Build.Obj("Car Card", characterVault);
        GameObject stars = Build.Obj("Stars Subrarity Grid ", card.transform);
        for (int i = 0; i < 5; i++)
        {
            // Five star buttons, with no listener and no label passed.
            Build.Button("Star", stars.transform);
        }
        Build.Text("Player Name Text", card.transform);
        Build.Image("Badge", card.transform);
        card.SetActive(false);
        return animations;
    }

    private static void VaultOpenings(Transform parent)
    {
        Transform openings = Build.Obj("Openings", parent).transform;
        foreach (string vault in VaultNames)
        {
            // Openings are made in VaultNames order, so opening i belongs to vault id i. Each one
            // starts inactive.
            Build.Obj("Opening " + vault, openings).SetActive(false);
        }
    }

    // The fragment result layouts by index: 0 an owned character short of fragments, 1 a new one short of them, 2 none here, 3 enough to unlock (item vault) or upgrade (character vault).
    private static void FragmentResults(Transform parent, string ready)
    {
        Transform results = Build.Obj("Fragment Results", parent).transform;
        string[] names = { "Owned", "New", "None", "Ready" };
        for (int i = 0; i < names.Length; i++)
        {
            GameObject result = Build.Obj(names[i], results);
            // Index 2, "None", stays an empty object.
            if (i != 2)
            {
                GameObject fragment = Build.Obj("Fragment", result.transform);
                Build.Image("Piece", fragment.transform);
                Build.Text("Text Fragments", fragment.transform);
                // Only index 3 gets "FragmentBar_Upgrade", holding a button labelled by ready.
                // Indexes 0 and 1 get a fill bar with a "Number" text.
                if (i == 3)
                {
                    GameObject bar = Build.Obj("FragmentBar_Upgrade", result.transform);
                    Build.Button("Button", bar.transform, null, ready);
                }
                else
                {
                    GameObject bar = Build.Obj("Fragment Bar", result.transform);
                    Image fill = Build.Image("Fill", bar.transform);
                    // The fill starts at 0, the empty end of fillAmount's 0 to 1 range.
                    fill.fillAmount = 0f;
                    Build.Text("Number", bar.transform);
                }
                Build.Text("Text Character Name", result.transform);
                Build.Button("Button Continue", result.transform, null, "Continue");
            }
            result.SetActive(false);
        }
    }

    // Child 0 is the resource gain effect, its child 0 the coins it shows.
    private static GameObject UIAnimations(Transform canvas)
    {
        GameObject animations = Build.Obj("UI Animations", canvas);
        GameObject gain = Build.Obj("Resource Gain", animations.transform);
        GameObject coins = Build.Obj("Coins", gain.transform);
        // Three coin images under "Coins", the child 0 of the gain effect.
        for (int i = 0; i < 3; i++)
        {
            Build.Image("Coin", coins.transform);
        }
        // The gain effect starts inactive, so the coins are hidden until it is turned on.
        gain.SetActive(false);
        return animations;
    }
}
