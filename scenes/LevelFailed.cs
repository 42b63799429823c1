// Scene "LevelFailed" (a lost fight: retry for its fuel cost, or the fuel pop-up when short, or back to the map).
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    private static void LevelFailed()
    {
        Camera();
        Build.Obj<EventSystem>("EventSystem");

        GameObject canvas = Build.Obj("Canvas");
        canvas.tag = "mainCanvas";
        canvas.AddComponent<CanvasScaler>();

        GameObject menuManager = Build.Obj("MenuManager(NotSingleton)");
        DALVIVAN_MenuManager menu = menuManager.AddComponent<DALVIVAN_MenuManager>();
        DALVIVAN_LevelFailed failed = menuManager.AddComponent<DALVIVAN_LevelFailed>();

        PlaceMainBar(canvas.transform, menu);
        Transform panel = FadedPanel("Level Failed Panel", canvas.transform);
        Build.Text("Title", panel, "Level Failed");
        Button retry = Build.Button("Button Retry", panel, failed.ReStart, "Retry");
        Build.Set(failed, "EnergyText", Build.Text("Fuel Cost", retry.transform));
        Build.Button("Button Map", panel, failed.GoToMap, "Map");
        Build.Set(failed, "PopUpFuel", FuelPopUp(canvas.transform));

        // The scene's copies: each hands the scene to the surviving manager and removes itself.
        Build.Obj<DALVIVAN_AspectRatioManager>("AspectRatioManager");
        Build.Obj<DALVIVAN_AudioManager>("AudioManager");
    }
}
