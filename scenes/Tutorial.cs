// Prefab "TutorialManager" (DALVIVAN_TutorialManager with its canvases) and the canvases "Tutorial Canvas N" its steps show: each a CanvasScaler and its panels in the order the steps index them, a panel with the tutorial's text, its button, and a "TutorialArrow" pointing where the player is led.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // A panel of a tutorial canvas: the tutorial text it shows (NoText for none, Localized for the text the step sets),
    // whether it has a button, whether it has an arrow, and whether it starts shown.
    private struct TutorialPanel
    {
        public int Text;
        public bool Button;
        public bool Arrow;
        public bool Shown;
    }

    private const int NoText = -1, Localized = -2;

    // The canvases by the number the steps index (14 is used by none).
    private static readonly TutorialPanel[][] TutorialCanvases =
    {
        // 0 Fight (A1-A4): welcome, battle, basic ability, special ability.
        new[] { TPanel(0, true, false, true), TPanel(1, true, false, false), TPanel(17, false, true, false), TPanel(2, false, true, false) },
        // 1 Rewards (A5, B6, D5, E3).
        new[] { TPanel(NoText, true, true, true), TPanel(NoText, true, true, false) },
        // 2 UnlockedCharacter (A6, C6, E4): the step sets the text; the second panel is hidden by the step.
        new[] { TPanel(Localized, true, false, true), TPanel(NoText, true, true, true) },
        // 3 Map (B1, C10, D6): the level to choose.
        new[] { TPanel(NoText, true, true, true) },
        // 4 PartySelection (B2A-B4): the squad, a party place, a collection character, Play.
        new[] { TPanel(3, true, false, true), TPanel(22, false, true, false), TPanel(NoText, false, true, false), TPanel(NoText, false, true, false) },
        // 5 Fight (B5): the classes.
        new[] { TPanel(4, true, false, true) },
        // 6 MainMenu (C1): training, then the character.
        new[] { TPanel(5, true, false, true), TPanel(NoText, true, true, false) },
        // 7 CharacterProfile (C2): the object the ability needs.
        new[] { TPanel(6, false, true, true) },
        // 8 SearchItems (C3): where the object is found, then the level.
        new[] { TPanel(7, true, false, true), TPanel(NoText, true, true, false) },
        // 9 Fight (C4): auto play.
        new[] { TPanel(8, true, true, true) },
        // 10 Rewards (C5).
        new[] { TPanel(NoText, true, true, true), TPanel(NoText, true, true, false), TPanel(NoText, true, true, false) },
        // 11 SearchItems (C7): back to the profile.
        new[] { TPanel(9, false, true, true) },
        // 12 CharacterProfile (C8): improve the ability, then done.
        new[] { TPanel(10, true, true, true), TPanel(11, true, false, false) },
        // 13 MainMenu (C9): to the map.
        new[] { TPanel(NoText, true, true, true) },
        null,
        // 15 PartySelection (D1A-D3).
        new[] { TPanel(23, true, false, true), TPanel(NoText, false, true, false), TPanel(NoText, false, true, false), TPanel(NoText, false, true, false) },
        // 16 Fight (D4): the healing ability.
        new[] { TPanel(25, false, true, true) },
        // 17 PartySelection (E1): Play.
        new[] { TPanel(NoText, false, true, true) },
        // 18 Map (F1): the chapter done, hard mode, back to the worlds.
        new[] { TPanel(12, true, false, true), TPanel(13, true, false, false), TPanel(NoText, false, true, false) },
        // 19 WorldSelection (F2): the hard mode.
        new[] { TPanel(NoText, true, true, true) },
        // 20 Map (F3): the fragment level.
        new[] { TPanel(14, false, true, true) },
        // 21 PartySelection (F4A-F4b).
        new[] { TPanel(24, true, false, true), TPanel(NoText, false, true, false), TPanel(NoText, false, true, false), TPanel(NoText, false, true, false) },
        // 22 Rewards (F6): the fragment, then the profile.
        new[] { TPanel(15, true, false, true), TPanel(NoText, true, true, false) },
        // 23 CharacterProfile (F7): sub-rarity, the upgrade, the farewell.
        new[] { TPanel(16, true, false, true), TPanel(NoText, true, true, false), TPanel(18, true, false, false) },
    };

    private static TutorialPanel TPanel(int text, bool button, bool arrow, bool shown)
    {
        return new TutorialPanel { Text = text, Button = button, Arrow = arrow, Shown = shown };
    }

    private static void RegisterTutorial()
    {
        for (int i = 0; i < TutorialCanvases.Length; i++)
        {
            if (TutorialCanvases[i] != null)
            {
                int number = i;
                Resources.AddPrefab("Tutorial Canvas " + number, () => TutorialCanvas(number));
            }
        }
        Resources.AddPrefab("TutorialManager", TutorialManager);
    }

    private static GameObject TutorialManager()
    {
        DALVIVAN_TutorialManager manager = Build.Obj<DALVIVAN_TutorialManager>("TutorialManager");
        GameObject[] canvases = new GameObject[TutorialCanvases.Length];
        for (int i = 0; i < canvases.Length; i++)
        {
            canvases[i] = TutorialCanvases[i] != null ? Build.Prefab("Tutorial Canvas " + i) : null;
        }
        Build.Set(manager, "Canvases", canvases);
        return manager.gameObject;
    }

    // Each panel is a child of the canvas; its button sits four levels below it (Dialog/Box/Buttons), as the first
    // canvas's buttons hide their panel through four parents.
    private static GameObject TutorialCanvas(int number)
    {
        GameObject canvas = Build.Obj("Tutorial Canvas " + number);
        canvas.AddComponent<CanvasScaler>();
        TutorialPanel[] panels = TutorialCanvases[number];
        for (int i = 0; i < panels.Length; i++)
        {
            GameObject panel = Build.Obj("Panel " + i, canvas.transform);
            // The dialog sways as its speaker talks, in unscaled time, so also while the game is paused.
            Transform box = Build.Obj("Box", Build.Obj<DALVIVAN_CharacterTalking>("Dialog", panel.transform).transform).transform;
            if (panels[i].Text == Localized)
            {
                Build.Text("Text", box).gameObject.AddComponent<DALVIVAN_LocalizationText>();
            }
            else if (panels[i].Text != NoText)
            {
                Build.Text("Text", box, LocalizationTexts.TUTORIAL_TEXTS[0, panels[i].Text]);
            }
            RectTransform target = (RectTransform)panel.transform;
            if (panels[i].Button)
            {
                target = (RectTransform)Build.Button("Button Next", Build.Obj("Buttons", box).transform).transform;
            }
            if (panels[i].Arrow)
            {
                GameObject arrow = Build.Obj("TutorialArrow", panel.transform);
                arrow.AddComponent<Image>();
                arrow.AddComponent<DALVIVAN_LinearMovement>();
                Build.Set(arrow.AddComponent<DALVIVAN_LookAtElement>(), "target", target);
            }
            panel.SetActive(panels[i].Shown);
        }
        return canvas;
    }
}
