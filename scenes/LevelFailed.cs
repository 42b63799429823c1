// Scene "LevelFailed" (a lost fight: retry for its fuel cost, or the fuel pop-up when short, or back to the map).
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    private static void LevelFailed()
    {
        GameObject cameraObject = Build.Obj("Main Camera");
        cameraObject.tag = "MainCamera";
        cameraObject.AddComponent<Camera>();
        Build.Obj<EventSystem>("EventSystem");

        GameObject canvas = Build.Obj("Canvas");
        canvas.tag = "mainCanvas";
        canvas.AddComponent<CanvasScaler>();

        GameObject menu = Build.Obj("MenuManager(NotSingleton)");
        menu.AddComponent<DALVIVAN_MenuManager>();
        DALVIVAN_LevelFailed failed = menu.AddComponent<DALVIVAN_LevelFailed>();

        Build.Place("Main Bar", canvas.transform);
        Transform panel = FadedPanel("Level Failed Panel", canvas.transform);
        Build.Text("Title", panel, "Level Failed");
        Button retry = Build.Button("Button Retry", panel, failed.ReStart, "Retry");
        Build.Set(failed, "EnergyText", Build.Text("Fuel Cost", retry.transform));
        Build.Button("Button Map", panel, failed.GoToMap, "Map");
        Build.Set(failed, "PopUpFuel", FuelPopUp(canvas.transform));

        Build.Obj<DALVIVAN_AspectRatioManager>("AspectRatioManager");
        AudioManager();
    }
}
