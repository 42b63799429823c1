// Scene "SearchItems": DALVIVAN_SearchItemsMenu on "MenuManager(NotSingleton)" lists the levels that drop what was searched ("Search Result" rows in a scroll), with the fuel popup for a level the fuel can't pay, the main bar, and "Button Nav Scene Back" to the profile the searches start from.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    private static void SearchItems()
    {
        DALVIVAN_MenuManager manager = GalleryScene(out Transform canvas);
        DALVIVAN_SearchItemsMenu menu = manager.gameObject.AddComponent<DALVIVAN_SearchItemsMenu>();
        Transform panel = GalleryPanel("Search Panel", canvas);
        LimitMap scroll = Build.Obj<LimitMap>("Results Scroll", panel);
        Build.Set(menu, "resultsScroll", scroll);
        Build.Set(menu, "resultsHolder", Build.Obj("Results", scroll.transform).transform);
        Build.Set(menu, "resultPrefab", Build.Prefab("Search Result"));
        Build.Button("Button Nav Scene Back", canvas, () => manager.ChangeToScene("CharacterProfile"));
        Build.Set(menu, "PopUp_Fuel", FuelPopUp(canvas));
        PlaceMainBar(canvas, manager);
    }

    // A found level: its chapter (marked when hard), name and fuel cost; tapping it goes on to the party selection for it.
    private static GameObject SearchResult()
    {
        GameObject row = Build.Obj("Search Result");
        row.AddComponent<Image>();
        row.AddComponent<Button>();
        Build.Text("Chapter Name", row.transform);
        Build.Text("Level Name", row.transform);
        Build.Text("Energy Cost", row.transform);
        return row;
    }
}
