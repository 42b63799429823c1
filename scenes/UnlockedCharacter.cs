// Scene "UnlockedCharacter": DALVIVAN_UnlockedCharacterManager shows the character just unlocked (its car with the avatar, stars, name and class badge), and "Button Cool" goes on to the gallery.
using UnityEngine;

public static partial class Scenes
{
    private static void UnlockedCharacter()
    {
        DALVIVAN_MenuManager manager = GalleryScene(out Transform canvas);
        DALVIVAN_UnlockedCharacterManager unlocked = Build.Obj<DALVIVAN_UnlockedCharacterManager>("UnlockedCharacterManager");
        Build.Set(unlocked, "CharacterInstance", Build.Obj("Car"));
        Transform panel = GalleryPanel("Unlocked Panel", canvas);
        Build.Set(unlocked, "StarHolder", StarRow(panel));
        Build.Set(unlocked, "CharacterName", Build.Text("Character Name", panel));
        Build.Set(unlocked, "CharacterBadge", Build.Image("Badge", panel));
        Build.Button("Button Cool", panel, () => manager.ChangeToScene("Characters"));
    }
}
