// Scene "Map" (a chapter's map of levels, the level's info panel, the main bar and the fuel popup), the map's level panel prefabs.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // One map per chapter of the data, each with a slot per level.
    private const int MapCount = 5, MapLevelSlots = 3;

    // The map's level panels: normal or fragment levels (the "Hard" fields), open or blocked, and the chapter's boss.
    private static readonly string[] MapLevelPanels =
    {
        "Map Level", "Map Level Blocked", "Map Level Fragment", "Map Level Fragment Blocked",
        "Map Boss", "Map Boss Blocked", "Map Boss Fragment", "Map Boss Fragment Blocked"
    };

    private static void RegisterMapPrefabs()
    {
        foreach (string panel in MapLevelPanels)
        {
            string name = panel;
            Resources.AddPrefab(name, () => MapLevelPanel(name));
        }
    }

    private static void Map()
    {
        DALVIVAN_MenuManager menu = GalleryScene(out Transform canvas);
        DALVIVAN_MapMenu map = menu.gameObject.AddComponent<DALVIVAN_MapMenu>();

        Transform content = GalleryPanel("Content", canvas);
        Transform mapsHolder = Build.Obj("Maps", content).transform;
        GameObject[] maps = new GameObject[MapCount];
        for (int i = 0; i < maps.Length; i++)
        {
            maps[i] = Build.Obj("Map " + (i + 1), mapsHolder);
            maps[i].AddComponent<Image>().sprite = Build.Sprite("Map " + (i + 1));
            maps[i].AddComponent<LimitMap>();
            // The slots are leaves: the menu takes the transforms under "Map Levels" in order, itself first.
            Transform slots = Build.Obj("Map Levels", maps[i].transform).transform;
            for (int j = 0; j < MapLevelSlots; j++)
            {
                Build.Obj("Level " + (j + 1), slots);
            }
        }
        Build.Set(map, "Maps", maps);

        map.title = Build.Text("Title", content);
        map.levelInfo = LevelPanel(content);
        map.levelPanel = Build.Prefab("Map Level");
        map.levelPanelBlocked = Build.Prefab("Map Level Blocked");
        map.levelPanelHard = Build.Prefab("Map Level Fragment");
        map.levelPanelBlockedHard = Build.Prefab("Map Level Fragment Blocked");
        map.levelBoss = Build.Prefab("Map Boss");
        map.levelBossBlocked = Build.Prefab("Map Boss Blocked");
        map.levelBossHard = Build.Prefab("Map Boss Fragment");
        map.levelBossBlockedHard = Build.Prefab("Map Boss Fragment Blocked");
        map.panelContainer = new[] { Build.Sprite("Level Container"), Build.Sprite("Level Container Hard") };

        Build.Button("Button Nav Scene Back", canvas, () => menu.ChangeToScene("WorldSelection"));
        PlaceMainBar(canvas, menu);
        Build.Set(map, "PopUp_Fuel", FuelPopUp(canvas));
    }

    // The level's info panel with every child the map menu looks up.
    private static GameObject LevelPanel(Transform parent)
    {
        GameObject panel = Build.Obj("Level Panel", parent);
        Transform container = Build.Image("Container", panel.transform).transform;
        Build.Obj("Skull Hard", container);
        Build.Obj("Skull Hard (1)", container);
        Build.Image("Level holder", container);
        Build.Text("World name", container);
        Build.Text("Level name", container);
        Build.Obj("Locked Level", container);

        Transform stars = Build.Obj("Star Holder", container).transform;
        for (int i = 0; i < 3; i++)
        {
            Build.Button("Star", stars).interactable = false;
        }

        Transform prizes = Build.Obj("Items holder", container).transform;
        for (int i = 0; i < 4; i++)
        {
            Transform item = Build.Obj("Item", prizes).transform;
            Build.Image("Holder", item);
            Build.Image("Object", item);
        }
        Build.Image("Char Piece", container);

        Transform attempts = Build.Obj("Attempts", container).transform;
        for (int i = 0; i < 3; i++)
        {
            Transform attempt = Build.Obj("Attempt", attempts).transform;
            Build.Obj("Tick", attempt);
        }
        Build.Text("Attempts Text", container, "Attempts");
        // The cooldown counter and the reload buttons show only for a fragment level with its attempts used.
        Build.Text("Counter", container).gameObject.SetActive(false);

        // The map menu adds their listeners; each shows its cost in its first child.
        foreach (string name in new[] { "Button Fight", "Button AutoWin" })
        {
            Build.Button(name, container, null, "").gameObject.AddComponent<CanvasGroup>();
        }
        foreach (string name in new[] { "Button ReloadHard", "Button ReloadVideo", "Button ReloadHard (1)" })
        {
            Button reload = Build.Button(name, container);
            reload.gameObject.AddComponent<CanvasGroup>();
            reload.gameObject.SetActive(false);
        }
        return panel;
    }

    // A level panel on the map: its name, its three stars (lit by the menu), the fragment it gives, and the sprite it shows when selected.
    private static GameObject MapLevelPanel(string name)
    {
        GameObject panel = Build.Obj(name);
        panel.AddComponent<Image>().sprite = Build.Sprite(name);
        Button button = panel.AddComponent<Button>();
        SpriteState state = button.spriteState;
        state.highlightedSprite = Build.Sprite(name + " Selected");
        button.spriteState = state;
        panel.AddComponent<DALVIVAN_LevelController>();
        Build.Text("Level Name", panel.transform);
        Transform stars = Build.Obj("Stars holder", panel.transform).transform;
        for (int i = 0; i < 3; i++)
        {
            Build.Button("Star", stars).interactable = false;
        }
        Build.Image("Char Piece", panel.transform);
        return panel;
    }

    // The fuel popup (also for the other scenes that have one): a full refill for hard coin, or fuel for a rewarded video while the period has videos left.
    private static GameObject FuelPopUp(Transform parent)
    {
        GameObject popUp = Build.Obj("PopUp Fuel", parent);
        DALVIVAN_PopUpFuelController fuel = popUp.AddComponent<DALVIVAN_PopUpFuelController>();
        Build.Set(fuel, "timeToGetFuelText", Build.Text("Time To Fuel", popUp.transform));

        Transform hardCoin = Build.Obj("Hard Coin Refill", popUp.transform).transform;
        Button buttonHardCoin = Build.Button("Button HardCoin", hardCoin);
        buttonHardCoin.gameObject.AddComponent<CanvasGroup>();
        Build.Set(fuel, "buttonHardCoin", buttonHardCoin);
        Build.Set(fuel, "hardCoinValueText", Build.Text("Price", buttonHardCoin.transform));
        Build.Set(fuel, "fuelWithHardCoinText", Build.Text("Fuel", hardCoin));

        Transform video = Build.Obj("Video Refill", popUp.transform).transform;
        Build.Set(fuel, "buttonVideo", Build.Button("Button Video", video));
        Build.Set(fuel, "fuelWithVideoText", Build.Text("Fuel", video));

        // The popup's close button: a persistent call of GameObject.SetActive(false) on the popup.
        Build.Button("Button Close", popUp.transform, () => popUp.SetActive(false));
        return popUp;
    }
}
