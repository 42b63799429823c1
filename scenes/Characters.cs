// Scene "Characters" (the gallery: DALVIVAN_MenuGallery lays one "Gallery Character" tile per character in the scrolled "Characters Panel", under the main bar) and the parts the gallery scenes share.
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    private static void RegisterGalleryPrefabs()
    {
        Resources.AddPrefab("Gallery Character", GalleryCharacter);
        Resources.AddPrefab("Search Result", SearchResult);
    }

    // What every gallery scene has: the camera, the event system, the scene's copies of the aspect-ratio and audio
    // managers (each hands the scene to the kept instance), the main canvas, and the menu manager that carries out
    // scene changes, on "MenuManager(NotSingleton)".
    private static DALVIVAN_MenuManager GalleryScene(out Transform canvas)
    {
        Camera();
        Build.Obj<EventSystem>("EventSystem");
        Build.Obj<DALVIVAN_AspectRatioManager>("AspectRatioManager");
        Build.Obj<DALVIVAN_AudioManager>("AudioManager");
        // Before the canvas: the menu on it starts first and hides the popups that start hidden.
        DALVIVAN_MenuManager manager = Build.Obj<DALVIVAN_MenuManager>("MenuManager(NotSingleton)");
        canvas = MainCanvas("Canvas").transform;
        return manager;
    }

    // A panel the menu manager fades in and out with the scene.
    private static Transform GalleryPanel(string name, Transform parent)
    {
        GameObject panel = Build.Obj(name, parent);
        panel.tag = "fadeWhenLevelUp";
        panel.AddComponent<CanvasGroup>();
        return panel.transform;
    }

    // Five stars, each a Button (lit when interactable) with an Image.
    private static GameObject StarRow(Transform parent)
    {
        GameObject stars = Build.Obj("Stars", parent);
        for (int i = 0; i < 5; i++)
        {
            Build.Button("Star", stars.transform);
        }
        return stars;
    }

    private static void Characters()
    {
        DALVIVAN_MenuManager manager = GalleryScene(out Transform canvas);
        DALVIVAN_MenuGallery gallery = manager.gameObject.AddComponent<DALVIVAN_MenuGallery>();
        Transform panel = GalleryPanel("Characters Panel", canvas);
        panel.gameObject.AddComponent<DALVIVAN_LimitQuestMovement>();
        Build.Set(gallery, "CharacterRarityHolder", Build.Obj("Characters Grid", panel));
        Build.Set(gallery, "RarityPrefab", Build.Prefab("Gallery Character"));
        Build.Button("Button Nav Scene Back", canvas, () => manager.ChangeToScene("MainMenu"));
        PlaceMainBar(canvas, manager);
    }

    // A gallery tile: the character's frame, picture, class badge, level and stars, its fragment bar, the lock, and
    // the labels for a new character, fragments enough and an ability to improve (in that order, hidden).
    private static GameObject GalleryCharacter()
    {
        GameObject tile = Build.Obj("Gallery Character");
        tile.AddComponent<Image>();
        tile.AddComponent<Button>();
        DALVIVAN_GalleryCharacter view = tile.AddComponent<DALVIVAN_GalleryCharacter>();
        Build.Set(view, "FrameImage", Build.Image("Frame", tile.transform));
        Build.Set(view, "CharacterImage", Build.Image("Character", tile.transform));
        Build.Set(view, "ClassBadgeImage", Build.Image("Class Badge", tile.transform));
        Build.Set(view, "LevelText", Build.Text("Level", tile.transform));
        Build.Set(view, "StarHolder", StarRow(tile.transform));
        GameObject bar = Build.Obj("Fragment Bar", tile.transform);
        Build.Set(view, "FragmentBarGameObject", bar);
        Build.Set(view, "FragmentBarImage", Build.Image("Fill", bar.transform));
        Build.Set(view, "FragmentBarCompleted", Build.Obj("Completed", bar.transform));
        Build.Set(view, "FragmentBarText", Build.Text("Fragments", bar.transform));
        Build.Set(view, "Locked", Build.Text("Locked", tile.transform, "LOCKED").gameObject);
        Transform labels = Build.Obj("Labels", tile.transform).transform;
        foreach (string label in new[] { "NEW", "FRAGMENTS", "ABILITY" })
        {
            Build.Text("Label", labels, label).gameObject.SetActive(false);
        }
        return tile;
    }
}
