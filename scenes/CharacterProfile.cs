// Scene "CharacterProfile": CharacterProfileMenu on "MenuManager(NotSingleton)" with the parts it looks up: the holder "Car" of the character's car, the character's UI and stars, level-up, the fragments bar with its upgrade and piece finder, the tabs (abilities with their objects, stats, class description), the effects, the level popup and the main bar.
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    private static readonly string[] ProfileStats = { "Attack", "Defense", "Health", "Speed", "Critical" };

    private static void CharacterProfile()
    {
        DALVIVAN_MenuManager manager = GalleryScene(out Transform canvas);
        CharacterProfileMenu menu = manager.gameObject.AddComponent<CharacterProfileMenu>();
        // The holder the character's car is laid under (the aspect-ratio manager finds it by this name).
        Build.Set(menu, "CharacterInstance", Build.Obj("Car"));
        Transform panel = GalleryPanel("Profile Panel", canvas);

        Transform ui = Build.Obj("Character UI", panel).transform;
        Build.Text("Character Name", ui);
        Build.Text("Level", ui);
        Build.Image("Class Color", ui);
        Build.Image("Badge", ui);
        Build.Image("Fill", Build.Obj("Exp Bar", ui).transform);
        Build.Text("Exp", ui);
        Build.Set(menu, "CharacterUIInstance", ui.gameObject);
        Build.Set(menu, "StarHolder", StarRow(panel));

        Button levelUp = Build.Button("Button LevelUp", panel);
        levelUp.gameObject.AddComponent<CanvasGroup>();
        Build.Set(menu, "ButtonLevelUp", levelUp);
        Build.Set(menu, "MoneyToLevelUp", Build.Text("Cost", levelUp.transform));
        Build.Button("Button Previous Character", panel, () => menu.AdvanceCharacterAvailable(false));
        Build.Button("Button Next Character", panel, () => menu.AdvanceCharacterAvailable(true));
        ProfileFragments(menu, panel);

        Button[] tabs = new Button[3];
        GameObject[] contents = new GameObject[3];
        string[] tabNames = { "SKILLS", "STATS", "INFO" };
        Transform tabBar = Build.Obj("Tabs", panel).transform;
        for (int i = 0; i < tabs.Length; i++)
        {
            tabs[i] = Build.Button("Tab", tabBar, null, tabNames[i]);
            tabs[i].spriteState = new SpriteState { pressedSprite = Build.Sprite("UI_ChTab_Ac"), disabledSprite = Build.Sprite("UI_ChTab_In") };
            tabs[i].GetComponent<Image>().sprite = i == 0 ? tabs[i].spriteState.pressedSprite : tabs[i].spriteState.disabledSprite;
            contents[i] = Build.Obj("Content", panel);
        }
        Build.Set(menu, "PanelTabs", tabs);
        Build.Set(menu, "PanelContent", contents);
        ProfileSkills(menu, contents[0].transform);
        ProfileStatTexts(menu, contents[1].transform);
        Build.Set(menu, "DescriptionBadge", Build.Image("Description Badge", contents[2].transform));
        Build.Set(menu, "DescriptionText", Build.Text("Description", contents[2].transform));
        contents[1].SetActive(false);
        contents[2].SetActive(false);

        Build.Set(menu, "FX_LevelUp", Build.Obj("FX Level Up", canvas));
        Build.Set(menu, "FX_UpgradeCharacter", Build.Obj("FX Upgrade Character", canvas));
        GameObject star = Build.Obj("FX Upgrade Star", canvas);
        Build.Image("UI_Star", star.transform);
        Build.Set(menu, "FX_UpgradeStar", star);
        Build.Set(menu, "FX_UpgradeHability", Build.Obj("FX Upgrade Ability", canvas));
        GameObject popUp = Build.Obj("PopUp Level", canvas);
        Build.Image("Background", popUp.transform);
        GameObject advisor = Build.Obj("Advisor", popUp.transform);
        Build.Obj("Advisor Alpha", advisor.transform);
        Build.Text("Message", advisor.transform);
        Build.Set(menu, "PopUp_Level", popUp);
        foreach (string fx in new[] { "FX Level Up", "FX Upgrade Character", "FX Upgrade Star", "FX Upgrade Ability", "PopUp Level" })
        {
            Build.Child(canvas, fx).gameObject.SetActive(false);
        }

        Build.Button("Button Nav Scene Back", canvas, () =>
        {
            manager.SaveGalleryData();
            manager.ChangeToScene("Characters");
        });
        Build.Set(menu, "mainbarController", PlaceMainBar(canvas, manager).GetComponent<DALVIVAN_MainBarController>());
    }

    // The fragments bar: the piece, the slider with its count, the piece finder (which searches the fragment), the
    // upgrade of the sub-rarity when the fragments are enough, and the mark of the top sub-rarity.
    private static void ProfileFragments(CharacterProfileMenu menu, Transform parent)
    {
        Transform fragments = Build.Obj("Fragments", parent).transform;
        Build.Image("Piece", fragments);
        Transform slider = Build.Obj("_Slider", fragments).transform;
        Build.Image("Fill", slider);
        Build.Text("Number", slider);
        Button finder = Build.Button("Piece Finder", fragments);
        Build.Set(menu, "PieceFinder", finder);
        Build.Set(menu, "PieceFinderSearch", Build.Obj("Search", finder.transform));
        Build.Button("_Upgrade", fragments, menu.UpgradeSubRarity);
        Build.Text("_MaxSub", fragments, "MAX");
        Build.Set(menu, "Fragments", fragments.gameObject);
    }

    // The abilities tab: five ability buttons, the selected one's info, the four objects its next level needs (each
    // searchable) and the improve button, which the menu wires through its EventTrigger.
    private static void ProfileSkills(CharacterProfileMenu menu, Transform content)
    {
        GameObject[] habilities = new GameObject[Constants.HABILITY_QUANTITY];
        for (int i = 0; i < habilities.Length; i++)
        {
            habilities[i] = Build.Button("Ability", content).gameObject;
            Build.Text("Level", habilities[i].transform);
            foreach (string part in new[] { "Lock", "Notification", "Selected", "Arrow" })
            {
                Build.Obj(part, habilities[i].transform);
            }
        }
        Build.Set(menu, "Habilities", habilities);

        GameObject info = Build.Obj("Skill Info", content);
        DALVIVAN_SkillInfoController skill = info.AddComponent<DALVIVAN_SkillInfoController>();
        Build.Set(skill, "Name", Build.Text("Name", info.transform));
        Build.Set(skill, "Target", Build.Text("Target", info.transform));
        Build.Set(skill, "Turns", Build.Text("Turns", info.transform));
        Build.Set(skill, "Description", Build.Text("Description", info.transform));
        Build.Set(menu, "SkillPanel", info);

        GameObject[] objects = new GameObject[Constants.OBJ_PER_HABILITY_LEVEL_QUANTITY];
        for (int i = 0; i < objects.Length; i++)
        {
            objects[i] = Build.Button("Object Slot", content).gameObject;
            Build.Image("Holder", objects[i].transform);
            Build.Image("Object", objects[i].transform);
            Build.Text("Number", objects[i].transform);
            Build.Obj("Search", objects[i].transform);
        }
        Build.Set(menu, "Objects", objects);

        Button improve = Build.Button("Button Improve", content);
        improve.gameObject.AddComponent<CanvasGroup>();
        improve.gameObject.AddComponent<EventTrigger>();
        Build.Set(menu, "ButtonImproveHability", improve);
        Build.Set(menu, "MoneyToLevelUpHability", Build.Text("Cost", improve.transform));
    }

    // The stats tab: the level and each stat now and at the next level.
    private static void ProfileStatTexts(CharacterProfileMenu menu, Transform content)
    {
        Build.Set(menu, "LevelText", Build.Text("Level", content));
        Build.Set(menu, "LevelTextNext", Build.Text("Level Next", content));
        TextMeshProUGUI[] now = new TextMeshProUGUI[ProfileStats.Length];
        TextMeshProUGUI[] next = new TextMeshProUGUI[ProfileStats.Length];
        for (int i = 0; i < ProfileStats.Length; i++)
        {
            now[i] = Build.Text(ProfileStats[i], content);
            next[i] = Build.Text(ProfileStats[i] + " Next", content);
        }
        Build.Set(menu, "StatText", now);
        Build.Set(menu, "StatTextNextLevel", next);
    }
}
