// Scene "WorldSelection" (a card per chapter, to open its map in normal or hard mode, and a bobbing balloon) and the "world" card prefab.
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
        DALVIVAN_MenuManager menu = GalleryScene(out Transform canvas);
        DALVIVAN_WorldSelectionMenu worlds = menu.gameObject.AddComponent<DALVIVAN_WorldSelectionMenu>();

        Transform content = GalleryPanel("Content", canvas);
        GameObject scroll = Build.Obj("Scroll", content);
        scroll.AddComponent<LimitMap>();
        Transform holder = Build.Obj("Worlds", scroll.transform).transform;
        Build.Set(worlds, "worldsHolder", holder);
        Build.Set(worlds, "worldPrefab", Build.Prefab("world"));

        // A decoration: a balloon bobbing 10 up and back each second.
        DALVIVAN_RattleMovement balloon = Build.Obj<DALVIVAN_RattleMovement>("Balloon", canvas);
        Build.Set(balloon, "transition", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f)) { postWrapMode = WrapMode.Loop });
        Build.Set(balloon, "speed", 1f);
        Build.Set(balloon, "strength", 10f);

        Build.Button("Button Nav Scene Back", canvas, () => menu.ChangeToScene("MainMenu"));
        PlaceMainBar(canvas, menu);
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
