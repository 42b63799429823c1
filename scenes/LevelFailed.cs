// Scene "LevelFailed" (a lost fight: retry for its fuel cost, or the fuel pop-up when short, or back to the map).
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    private static void LevelFailed()
    {
        DALVIVAN_MenuManager menu = GalleryScene(out Transform canvas);
        DALVIVAN_LevelFailed failed = menu.gameObject.AddComponent<DALVIVAN_LevelFailed>();

        PlaceMainBar(canvas, menu);
        Transform panel = GalleryPanel("Level Failed Panel", canvas);
        Build.Text("Title", panel, "Level Failed");
        Button retry = Build.Button("Button Retry", panel, failed.ReStart, "Retry");
        Build.Set(failed, "EnergyText", Build.Text("Fuel Cost", retry.transform));
        Build.Button("Button Map", panel, failed.GoToMap, "Map");
        Build.Set(failed, "PopUpFuel", FuelPopUp(canvas));
    }
}
