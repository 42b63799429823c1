// Scene "MainMenu": the menu manager and the buttons to the scenes the menu leads to, the main bar, the sample character with its attack button, two turning decorations, the offer popup, the version, and the scene's copies of the aspect ratio and in-game notification managers.
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    private static void MainMenu()
    {
        Camera();
        Build.Obj<EventSystem>("EventSystem");
        // Before the sample character, whose Start tells it about the car to slide in.
        DALVIVAN_MenuManager menu = Build.Obj<DALVIVAN_MenuManager>("MenuManager");

        GameObject canvas = MainCanvas("Main Canvas");
        PlaceMainBar(canvas.transform, menu);

        // The menu's buttons, faded in and out by the menu manager.
        Transform panel = GalleryPanel("Menu Panel", canvas.transform);
        Build.Button("Button Nav Scene WorldSelection", panel, () => menu.ChangeToScene("WorldSelection"), "Play");
        Build.Button("Button Nav Scene Map", panel, () => menu.ChangeToMap(0), "Map");
        Button characters = Build.Button("Button Nav Scene Characters", panel, () => menu.ChangeToScene("Characters"), "Characters");
        // Badges the notification manager lights by index: new character, fragments, ability upgrade.
        GameObject labels = Build.Obj("Notification Labels Characters", characters.transform);
        foreach (string badge in new[] { "New Character", "Fragments", "Hability" })
        {
            Build.Obj(badge, labels.transform).SetActive(false);
        }
        GameObject shop = Build.Obj("Shop Panel", panel);
        Build.Button("Button Nav Scene Shop", shop.transform, () => menu.ChangeToScene("Shop"), "Shop");
        // The shop emphasis, shown while a vault can be opened with a video.
        Build.Button("Button Nav Scene Shop T1", shop.transform, () => menu.ChangeToScene("Shop"), "Shop").gameObject.SetActive(false);
        Build.Obj("Buy Emphasis", shop.transform).SetActive(false);
        Build.Obj("Notification Label Hability", shop.transform).SetActive(false);

        DALVIVAN_MainMenuCharacterLoader loader = Build.Obj<DALVIVAN_MainMenuCharacterLoader>("Character");
        Build.Set(loader, "CharacterInstance", Build.Obj("Character Instance", loader.transform));
        Build.Button("Button Attack", canvas.transform, loader.Attack, "Attack");

        // Decorations: rays turning behind the character and a coin spinning on its edge.
        Build.Set(Build.Obj<DALVIVAN_SimpleRotation>("Rays", canvas.transform), "rotationSpeed", 20f);
        Build.Obj<Rotate>("Coin", canvas.transform);

        OfferPopup(canvas.transform);
        Build.Text("Version", canvas.transform).gameObject.AddComponent<DALVIVAN_ShowVersion>();
        DebugTools(canvas.transform);

        // The scene's copies: each hands the scene to the surviving manager and removes itself.
        Build.Obj<DALVIVAN_AspectRatioManager>("AspectRatioManager");
        Build.Obj<DALVIVAN_IGNotificationManager>("IGNotificationManager");
        Build.Obj<DALVIVAN_AudioManager>("AudioManager");
    }

    private static void OfferPopup(Transform canvas)
    {
        DALVIVAN_OfferPopup offer = Build.Obj<DALVIVAN_OfferPopup>("Offer Popup", canvas);
        Transform holder = Build.Obj("Offer Holder", offer.transform).transform;
        Build.Set(offer, "offerHolder", holder);
        Build.Set(offer, "timer", Build.Text("Timer", holder));
        Build.Set(offer, "descriptionPrice", Build.Text("Description Price", holder));
        // Its listener (the purchase) is added when the offer shows.
        Button buy = Build.Button("Buy Button", holder);
        Build.Set(offer, "price", Build.Text("Price", buy.transform));
        Build.Set(offer, "buyButton", buy);
        Build.Button("Button Close", holder, () => offer.ShowOffer(false), "X");
        Build.Set(offer, "softcoinFX", Inactive("FX Softcoin", holder));
        Build.Set(offer, "FXClaimButton", Inactive("FX Claim Button", holder));
        Build.Set(offer, "FXFragment", new[] { Inactive("FX Fragment", holder) });
        holder.gameObject.SetActive(false);
    }

    private static GameObject Inactive(string name, Transform parent)
    {
        GameObject go = Build.Obj(name, parent);
        go.SetActive(false);
        return go;
    }
}
