// Scene "PartySelection" (the squad of up to four, the paged collection, the level's enemies, the class badges and the fuel the fight costs) and the "Character Frame" prefab.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Builds the party screen on the gallery scene's menu manager. The DALVIVAN_PartySelection
    /// component gets three frame arrays (four party, six enemy, six collection), the sections it
    /// shows and hides, and the buttons that call its methods. Each array comes from Frames, which
    /// places the "Character Frame" prefab by the name RegisterPartyPrefabs registers it under. The
    /// main bar is laid last, after the bottom nav.
    /// </summary>
    private const int PartyFrames = 4, EnemyFrames = 6, CollectionFrames = 6;

    private static void RegisterPartyPrefabs()
    {
        Resources.AddPrefab("Character Frame", CharacterFrame);
    }

    private static void PartySelection()
    {
        DALVIVAN_MenuManager menu = GalleryScene(out Transform canvas);
        // The component sits on the menu manager's own object. The page, close, play and back
        // buttons below call straight into it.
        DALVIVAN_PartySelection party = menu.gameObject.AddComponent<DALVIVAN_PartySelection>();

        Transform content = GalleryPanel("Content", canvas);
        Transform partySection = Build.Obj("Section Party", content).transform;
        Build.Set(party, "PartyPanel", Frames("Party", PartyFrames, partySection));

        GameObject enemies = Build.Obj("Section Enemy", content);
        enemies.AddComponent<CanvasGroup>();
        Build.Set(party, "EnemyPanel", Frames("Enemy", EnemyFrames, enemies.transform));
        Build.Set(party, "SectionEnemy", enemies);

        GameObject badges = Build.Obj("Classes Badge", content);
        badges.AddComponent<CanvasGroup>();
        badges.AddComponent<Image>().sprite = Build.Sprite("Classes Badge");
        Build.Set(party, "ClassesBadge", badges);

        GameObject collection = Build.Obj("Section Collection", content);
        collection.AddComponent<CanvasGroup>();
        Build.Set(party, "CollectionPanel", Frames("Collection", CollectionFrames, collection.transform));
        // ChangePage takes a direction: false for the previous page, true for the next.
        Build.Button("Button Previous Page", collection.transform, () => party.ChangePage(false));
        Build.Button("Button Next Page", collection.transform, () => party.ChangePage(true));
        Build.Button("Button Close Collection", collection.transform, party.HideCollection);
        Build.Set(party, "SectionCollection", collection);
        Build.Set(party, "SectionCollectionMovementQuantity", 20);

        Transform nav = Build.Obj("Nav Bottom Panel", canvas).transform;
        Button play = Build.Button("Button Play", nav, party.GoPlay, "Play");
        // The fuel text is a child of the play button, so the fight's cost shows on the button
        // itself.
        Build.Set(party, "EnergyText", Build.Text("Fuel", play.transform));
        Build.Set(party, "ButtonPlay", play.gameObject);
        Build.Set(party, "ButtonBack", Build.Button("Button Nav Scene Back", nav, party.GoBack).gameObject);

        // As the canvas's last child, the bar draws over the sections and the bottom nav.
        PlaceMainBar(canvas, menu);
    }

    // Frames laid from the prefab, named by section and place.
    private static DALVIVAN_CharacterFrame[] Frames(string name, int count, Transform parent)
    {
        // The array's length is the count, so a count of 0 yields an empty array.
        DALVIVAN_CharacterFrame[] frames = new DALVIVAN_CharacterFrame[count];
        for (int i = 0; i < count; i++)
        {
            GameObject frame = Build.Place("Character Frame", parent);
            // Each placed copy is renamed by section and 1-based place. Frames("Enemy", 6, …)
            // names them "Enemy 1" through "Enemy 6".
            frame.name = name + " " + (i + 1);
            // This is the component CharacterFrame adds to the prefab's root.
            frames[i] = frame.GetComponent<DALVIVAN_CharacterFrame>();
        }
        return frames;
    }

    // A character's frame: picture, class badge, five stars, level and experience; its references are found by child name when it wakes.
    private static GameObject CharacterFrame()
    {
        GameObject frame = Build.Obj("Character Frame");
        frame.AddComponent<Button>();
        frame.AddComponent<CanvasGroup>();
        DALVIVAN_CharacterFrame component = frame.AddComponent<DALVIVAN_CharacterFrame>();
        Build.Set(component, "DefaultFrame", Build.Sprite("Default Frame"));
        // The component finds these children by name, so renaming one breaks that lookup.
        Build.Image("Frame", frame.transform);
        Build.Image("Character", frame.transform);
        Build.Image("Class Badge", frame.transform);
        Build.Obj("Add", frame.transform);
        Transform stars = Build.Obj("Star Holder", frame.transform).transform;
        for (int i = 0; i < 5; i++)
        {
            // Unlike the map panels' stars, these five are left interactable.
            Build.Button("Star", stars);
        }
        Transform bar = Build.Obj("Experience bar", frame.transform).transform;
        Build.Image("Fill", bar);
        Build.Obj("Experience Bar complete", frame.transform);
        Build.Text("Level", frame.transform);
        Build.Text("Experience text", frame.transform);
        // The label is built hidden.
        Build.Text("Level up label", frame.transform, "Level up!").gameObject.SetActive(false);
        return frame;
    }
}
