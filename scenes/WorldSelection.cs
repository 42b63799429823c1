// Scene "WorldSelection" (a card per chapter, to open its map in normal or hard mode) and the "world" card prefab.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    private static void RegisterWorldPrefabs()
    {
        Resources.AddPrefab("world", World);
    }

    private static void WorldSelection()
    {
        Transform canvas = MenuSceneRoots();
        GameObject manager = Build.Obj("MenuManager(NotSingleton)");
        DALVIVAN_MenuManager menu = manager.AddComponent<DALVIVAN_MenuManager>();
        DALVIVAN_WorldSelectionMenu worlds = manager.AddComponent<DALVIVAN_WorldSelectionMenu>();

        Transform content = FadedPanel("Content", canvas);
        GameObject scroll = Build.Obj("Scroll", content);
        scroll.AddComponent<LimitMap>();
        Transform holder = Build.Obj("Worlds", scroll.transform).transform;
        Build.Set(worlds, "worldsHolder", holder);
        Build.Set(worlds, "worldPrefab", Build.Prefab("world"));

        Build.Button("Button Nav Scene Back", canvas, () => menu.ChangeToScene("MainMenu"));
        Build.Place("Main Bar", canvas);
        AspectRatioCopy();
    }

    // A chapter card: its name, picture and stars per mode; its buttons start locked until the card is set up, and the blocked panel covers a blocked chapter.
    private static GameObject World()
    {
        GameObject card = Build.Obj("world");
        WorldController world = card.AddComponent<WorldController>();
        Build.Set(world, "background", Build.Image("Background", card.transform));
        Build.Set(world, "title", Build.Text("Title", card.transform));
        Build.Set(world, "normalLevels", Build.Text("Normal Stars", card.transform));
        Build.Set(world, "hardLevels", Build.Text("Hard Stars", card.transform));
        Button normal = Build.Button("Button Normal", card.transform, null, "Normal");
        normal.interactable = false;
        Button hard = Build.Button("Button Hard", card.transform, null, "Hard");
        hard.interactable = false;
        Build.Set(world, "buttons", new[] { normal, hard });
        Build.Set(world, "HardAlpha", hard.gameObject.AddComponent<CanvasGroup>());
        GameObject blocked = Build.Obj("Blocked Panel", card.transform);
        Build.Text("Text", blocked.transform, "Locked");
        Build.Set(world, "blockedPanel", blocked);
        return card;
    }
}
