// Scene "Fight" (the game manager with the squad's and enemies' positions, the effects, the background layers, the abilities panel, the tooltips and the pause and auto buttons) and its prefabs "Character" (a unit with its bars, scopes and car) and "Buff" (a buff icon).
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    // Ability slots of the panel, as the character data holds at most five abilities.
    private const int HabilitySlots = 5;
    // Enemy formations: child k-1 of the enemy positions holds the slots of a wave of k enemies.
    private const int EnemyFormations = 4;

    // The buff icons by the index the game manager reads: attribute up/down pairs, then the states.
    private static readonly string[] BuffSprites =
    {
        "Attack Up", "Attack Down", "Defense Up", "Defense Down", "Speed Up", "Speed Down", "Critical Up", "Critical Down",
        "Stun", "Bleed", "Healing", "Taunt", "Double Attack", "Counter Attack", "Immunity"
    };

    // Effects the game manager finds by name under its FXs object.
    private static readonly string[] FightFXs =
    {
        "FX_Hit", "UI_FX_Shot", "UI_FX_Shot_Big", "UI_FX_Heal_WIP", "UI_FX_Buff", "UI_FX_Explosion", "UI_FX_TNT",
        "UI_FX_StunBomb", "UI_FX_HemorrhageBomb", "UI_FX_SkullBomb", "UI_FX_Torpedo"
    };

    private static void RegisterFightPrefabs()
    {
        Resources.AddPrefab("Character", FightCharacter);
        Resources.AddPrefab("Buff", FightBuff);
    }

    private static void Fight()
    {
        Camera camera = Camera();
        Build.Obj<EventSystem>("EventSystem");
        // The canvas comes before the game manager, so the abilities panel starts listening first
        // and learns whose turn it is before the manager asks it to show that unit's abilities.
        GameObject canvas = MainCanvas("Canvas");
        canvas.AddComponent<CanvasGroup>();

        DALVIVAN_GameManager manager = Build.Obj<DALVIVAN_GameManager>("GameManager");
        Build.Set(manager, "characterPrefab", Build.Prefab("Character"));
        Build.Set(manager, "dynamicContainer", Build.Obj("Dynamic"));

        // Players drive in from the left and enemies from the right, 10 units in 2 seconds.
        GameObject[] players = new GameObject[4];
        for (int i = 0; i < players.Length; i++)
        {
            players[i] = Build.Obj("Player Position " + (i + 1), manager.transform);
            players[i].transform.position = new Vector3(-14f - 2f * i, -1.5f + (i % 2), 0f);
        }
        Build.Set(manager, "playerPositions", players);
        GameObject enemies = Build.Obj("Enemy Positions", manager.transform);
        for (int count = 1; count <= EnemyFormations; count++)
        {
            Transform formation = Build.Obj("Formation " + count, enemies.transform).transform;
            for (int i = 0; i < count; i++)
            {
                Build.Obj("Slot " + (i + 1), formation).transform.position = new Vector3(14f + 2f * i, -1.5f + (i % 2), 0f);
            }
        }
        Build.Set(manager, "enemyPositions", enemies);

        Sprite[] buffs = new Sprite[BuffSprites.Length];
        for (int i = 0; i < buffs.Length; i++)
        {
            buffs[i] = Build.Sprite(BuffSprites[i]);
        }
        Build.Set(manager, "buffsSprites", buffs);
        Build.Set(manager, "GameModeButtonSprite", Build.Sprite("Auto"));
        Build.Set(manager, "GameModeButtonSelectedSprite", Build.Sprite("Auto Selected"));
        Build.Set(manager, "MainCamera", camera);
        Build.Set(manager, "spacing", 1f);

        GameObject fxs = Build.Obj("FXs");
        foreach (string fx in FightFXs)
        {
            Build.Obj(fx, fxs.transform).SetActive(false);
        }
        manager.FXs = fxs;
        manager.DeathAnims = Build.Obj("DeathAnims");
        for (int i = 0; i < 4; i++)
        {
            Build.Obj("Explosion", manager.DeathAnims.transform).SetActive(false);
        }
        manager.Bar1 = Build.Obj("Bar1");
        manager.Bar1.transform.position = new Vector3(0f, 9.5f, 0f);
        manager.Bar2 = Build.Obj("Bar2");
        manager.Bar2.transform.position = new Vector3(0f, -9.5f, 0f);
        Build.Set(manager, "LayerHolder", Build.Obj("Layers").transform);
        SpriteRenderer turnBack = Build.Obj<SpriteRenderer>("TurnBack");
        turnBack.sprite = Build.Sprite("TurnBack");
        Build.Set(manager, "TurnBack", turnBack);
        Build.Set(manager, "SpecialAttackFXObject", Build.Obj("SpecialAttackFX"));

        Build.Set(manager, "MainCanvas", canvas);
        Build.Set(manager, "waveText", Build.Text("Wave Text", canvas.transform));
        Button mode = Build.Button("GameModeButton", canvas.transform, manager.ChangeGameMode, "Auto");
        Build.Set(manager, "gameModeButton", mode.GetComponent<Image>());

        // Pausing opens the pause panel, whose buttons resume or leave for the menu.
        GameObject pausePanel = Build.Obj("Pause Panel", canvas.transform);
        Build.Button("Button Resume", pausePanel.transform, () => manager.Pause(false), "Resume").onClick.AddListener(() => pausePanel.SetActive(false));
        Build.Button("Button Menu", pausePanel.transform, manager.GoToMenu, "Menu");
        Build.Button("PauseButton", canvas.transform, () => manager.Pause(true), "Pause").onClick.AddListener(() => pausePanel.SetActive(true));
        pausePanel.SetActive(false);

        GameObject endGame = Build.Obj("End Game Panel", canvas.transform);
        Build.Set(manager, "endGamePanel", endGame);

        HabilitiesPanel(canvas.transform);

        DALVIVAN_SkillInfoController skillInfo = Build.Obj<DALVIVAN_SkillInfoController>("Skill Info", canvas.transform);
        Build.Set(skillInfo, "Name", Build.Text("Name", skillInfo.transform));
        Build.Set(skillInfo, "Target", Build.Text("Target", skillInfo.transform));
        Build.Set(skillInfo, "Turns", Build.Text("Turns", skillInfo.transform));
        Build.Set(skillInfo, "Description", Build.Text("Description", skillInfo.transform));
        skillInfo.gameObject.SetActive(false);
        Build.Set(manager, "HabilityInfo", skillInfo);

        DALVIVAN_BuffInfoController buffInfo = Build.Obj<DALVIVAN_BuffInfoController>("Buff Info", canvas.transform);
        buffInfo.transform.position = new Vector3(5f, 2f, 0f);
        Build.Set(buffInfo, "Description", Build.Text("Description", buffInfo.transform));
        Build.Set(buffInfo, "Turns", Build.Text("Turns", buffInfo.transform));
        buffInfo.gameObject.SetActive(false);
        Build.Set(manager, "BuffInfo", buffInfo);

        Build.Obj<DALVIVAN_MenuManager>("MenuManager");
        // The scene's copies: each hands the scene to the surviving manager and removes itself.
        Build.Obj<DALVIVAN_AspectRatioManager>("AspectRatioManager");
        Build.Obj<DALVIVAN_AudioManager>("AudioManager");
    }

    // The abilities panel: five ability buttons, each its icon, with the number of turns it still needs.
    private static void HabilitiesPanel(Transform canvas)
    {
        DALVIVAN_HabilitiesPanelController panel = Build.Obj<DALVIVAN_HabilitiesPanelController>("Habilities", canvas);
        panel.gameObject.AddComponent<CanvasGroup>();
        Image[] icons = new Image[HabilitySlots];
        DALVIVAN_HabilityController[] buttons = new DALVIVAN_HabilityController[HabilitySlots];
        TextMeshProUGUI[] turns = new TextMeshProUGUI[HabilitySlots];
        for (int i = 0; i < HabilitySlots; i++)
        {
            GameObject slot = Build.Obj("Hability " + (i + 1), panel.transform);
            slot.transform.localPosition = new Vector3(-220f + 110f * i, 0f, 0f);
            icons[i] = slot.AddComponent<Image>();
            buttons[i] = slot.AddComponent<DALVIVAN_HabilityController>();
            Build.Set(buttons[i], "habilityPanel", panel);
            Build.Set(buttons[i], "index", i);
            turns[i] = Build.Text("Turns", slot.transform);
        }
        Build.Set(panel, "HabilitiesIcons", icons);
        Build.Set(panel, "HabilitiesButtons", buttons);
        Build.Set(panel, "TurnNumbers", turns);
    }

    // A unit of the fight: its canvas (frame, class and level, health and energy bars, buffs, damage
    // text), the entry point its car is put under, and its scopes, taunt and stun marks.
    private static GameObject FightCharacter()
    {
        GameObject root = Build.Obj("Character");
        DALVIVAN_CharacterController character = root.AddComponent<DALVIVAN_CharacterController>();

        Transform ui = Build.Obj("Character Canvas", root.transform).transform;
        Build.Image("Frame Base", ui);
        Image selected = Build.Image("Frame Base Selected", ui);
        Build.Set(character, "scn_FrameCharacterBaseSelected", selected.gameObject);
        Build.Set(character, "scn_Arrows", Build.Obj<Animator>("Arrows", ui).gameObject);
        Image levelFrame = Build.Image("Level Frame", ui);
        Build.Text("Level Text", levelFrame.transform);
        Build.Image("Health", Build.Obj("Health Bar", ui).transform);
        Transform energyBar = Build.Obj("Energy Bar", ui).transform;
        Build.Image("Energy", energyBar);
        Build.Set(character, "scn_EnergyBar_Glow", Build.Obj("Energy Glow", energyBar));
        Build.Obj("Buffs", ui);
        Build.Text("DamageNumber", ui).gameObject.SetActive(false);
        Build.Set(character, "buffPrefab", Build.Prefab("Buff"));

        GameObject car = Build.Obj("Car", root.transform);
        DALVIVAN_PerlinMovement perlin = car.AddComponent<DALVIVAN_PerlinMovement>();
        Build.Set(perlin, "horizontalMultiplier", 0.3f);
        Build.Set(perlin, "verticalMultiplier", 0.3f);
        // Each second it punches 1.2 left and back, then hovers on from where it was.
        car.AddComponent<DALVIVAN_Dash>();
        Build.Obj("UI_FX_Shadow", root.transform);
        Build.Obj("Dust Particles", root.transform);

        Build.Obj<SpriteRenderer>("ScopeTurn", root.transform).gameObject.SetActive(false);
        Build.Obj<SpriteRenderer>("ScopeTarget", root.transform).gameObject.SetActive(false);
        Build.Obj<SpriteRenderer>("Taunt", root.transform).gameObject.SetActive(false);
        Build.Set(character, "stunFX", Build.Obj("Stun FX", root.transform));
        return root;
    }

    // A buff icon: held, it shows the buff's tooltip.
    private static GameObject FightBuff()
    {
        GameObject buff = Build.Obj("Buff");
        buff.AddComponent<Image>();
        buff.AddComponent<LayoutElement>();
        buff.AddComponent<DALVIVAN_BuffController>();
        return buff;
    }
}
