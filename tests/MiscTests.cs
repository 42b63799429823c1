using System;
using System.Collections.Generic;
using Facebook.Unity;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Sound, screen layouts, the moving parts and the tester's tools (cheats, ads, analytics).
public class MiscTests
{
    // What the game prints while the commands run (line ends as "\n").
    private static string Output(params string[] commands)
    {
        return Output(() => Array.ForEach(commands, c => Program.Command(c)));
    }

    private static string Output(Action act)
    {
        return MainBarTests.Logged(act).Replace("\r", "");
    }

    private static PlayerData Player()
    {
        return DALVIVAN_PersistentDataManager.Instance.GetData().Player;
    }

    [Fact]
    public void CheatPanelButtonsChangeThePlayersData()
    {
        Play.Start();
        DALVIVANEditorData data = DALVIVAN_PersistentDataManager.Instance.GetData();
        int soft = Player().SoftCoin, hard = Player().HardCoin, tickets = Player().Tickets, level = Player().Level;

        Program.Command("tap Button Add Soft Coin");
        Program.Command("tap Button Add Hard Coin");
        Program.Command("tap Button Add Tickets");
        Assert.Equal(soft + 1000, Player().SoftCoin);
        Assert.Equal(hard + 100, Player().HardCoin);
        Assert.Equal(tickets + 10, Player().Tickets);
        Assert.Contains("Main Bar/Resources/Soft Coin/Amount \"" + Player().SoftCoin + "\"", Program.Show());

        Program.Command("tap Button Add Level");
        Assert.Equal(level + 1, Player().Level);
        Program.Command("tap Button Add Experience");
        Assert.True(Player().Level > level + 1);
        Assert.True(Player().Experience < Player().ExpToLevelUp);
        Assert.Contains("PlayerLevelButton/Level \"" + Player().Level + "\"", Program.Show());

        Program.Command("tap Button Add Objects");
        Program.Command("tap Button Add Fragments");
        Assert.All(data.Objects, o => Assert.True(Player().Objects.QuantityOf(o.Name) >= 50));
        Assert.All(data.Fragments, f => Assert.True(Player().Fragments.QuantityOf(f.Name) >= 50));

        Program.Command("tap Button Complete All");
        Assert.All(data.Chapters, c => Assert.False(c.Blocked));
        Assert.All(data.Chapters, c => c.Levels.ForEach(l => l.Fights.ForEach(f => Assert.Equal(FightEndResultData.ResultType.WIN_3, f.Result.Result))));

        Player().Energy = 0;
        Program.Command("tap Button Fill Fuel");
        Assert.Equal(59 + Player().Level, Player().Energy);

        Program.Command("tap Button New Game");
        Assert.Equal(Constants.NG_LEVEL, Player().Level);
        Assert.Equal(Constants.NG_SOFTCOIN, Player().SoftCoin);
        Assert.Equal(Constants.NG_TICKETS, Player().Tickets);
        Assert.Equal(3, Player().Characters.Count);
        Assert.True(data.Chapters[1].Blocked);
        Assert.Contains("Main Bar/Resources/Soft Coin/Amount \"" + Constants.NG_SOFTCOIN + "\"", Program.Show());
        Assert.Empty(Engine.Errors);
    }

    // At start the analytics and Facebook stand-ins are initialised; the main menu's sample
    // events reach analytics, the version shows, and each ad button shows its ad, the rewarded one coming back once
    // the next video has loaded.
    [Fact]
    public void AdsPanelButtonsShowTheirAdsAndAnalyticsGetTheSampleEvents()
    {
        GameAnalytics.Events.Clear();
        int activations = FB.AppEvents.Count;
        Play.Start();
        Assert.True(FB.IsInitialized);
        Assert.True(FB.AppEvents.Count > activations);
        Assert.Equal("Initialize", GameAnalytics.Events[0]);
        Assert.Contains("Design Bug:IsWorking", GameAnalytics.Events);
        Assert.Contains("Progression Start Bug:IsWorking:Hola Equipo", GameAnalytics.Events);
        Assert.Contains("Resource Source Bug 0 IsWorking:BugFix", GameAnalytics.Events);

        Assert.Contains("Main Canvas/Version \"v" + Application.version + "\"", Program.Show());

        Button rewarded = Program.Resolve("Button Rewarded Video").GetComponent<Button>();
        Button banner = Program.Resolve("Button Banner").GetComponent<Button>();
        Assert.True(rewarded.interactable && banner.interactable);
        string shown = Output("tap Button Rewarded Video", "tap Button Interstitial", "tap Button Banner");
        Assert.Contains("[AdMob] Rewarded video shown", shown);
        Assert.Contains("[AdMob] Interstitial shown", shown);
        Assert.Contains("[AdMob] Banner shown", shown);
        Assert.True(rewarded.interactable);
        Assert.False(banner.interactable);
        Assert.Empty(Engine.Errors);
    }

    // Menu music from the main menu on, kept (not restarted) on the map; the fight's opening
    // stinger, ambience and delayed track, its shots and hits, and its analytics; the results
    // stinger in Rewards, where the fight's music stops.
    [Fact]
    public void MusicFollowsTheScenesFromTheMenuThroughTheMapToAFightAndItsRewards()
    {
        GameAnalytics.Events.Clear();
        Play.Start();
        DALVIVAN_AudioManager audio = DALVIVAN_AudioManager.Instance;
        Assert.Equal("Music 7", audio.music_As_A.clip.name);
        Assert.True(audio.music_As_A.isPlaying);

        string map = Output("tap Button Nav Scene Map", "wait 1");
        Assert.Equal("Map", SceneManager.GetActiveScene().name);
        Assert.DoesNotContain("Sound: Music", map);
        Assert.True(audio.music_As_A.isPlaying);

        string fight = Output("tap Button Fight", "wait 1", "tap Collection 2", "tap Collection 3", "tap Button Close Collection", "tap Button Play", "wait 0.5");
        Assert.Equal("Fight", SceneManager.GetActiveScene().name);
        Assert.Contains("Sound: Ambience", fight);
        Assert.Contains("Sound: Music 0\n", fight);
        Assert.Matches("Sound: Music [345] \\(in 2.14 s\\)", fight);
        Assert.Contains("[GameAnalytics] Progression Start Desert:Normal:1", fight);
        Assert.Contains("[GameAnalytics] Design Fight:Start", fight);

        fight = Output("tap GameModeButton");
        for (int i = 0; i < 600 && SceneManager.GetActiveScene().name == "Fight"; i++)
        {
            fight += Output("wait 0.1");
        }
        Assert.Equal("Rewards", SceneManager.GetActiveScene().name);
        Assert.Contains("[GameAnalytics] Design Fight:Auto", fight);
        Assert.Matches("Sound: (Gun|Woosh) ", fight);
        Assert.Contains("Sound: Hit ", fight);
        Assert.Contains("Sound: Music 1\n", fight);
        Assert.Contains("[GameAnalytics] Progression Complete Desert:Normal:1", fight);
        Assert.False(audio.music_As_A.isPlaying);
        Assert.False(audio.ambience_As.isPlaying);
        Assert.Empty(Engine.Errors);
    }

    // A sound for each family of events the audio manager hears: the sample character's attack,
    // clicks, purchases, vaults, rewards, level-ups, buffs, stun and explosions.
    [Fact]
    public void EachEventFamilyPlaysItsSound()
    {
        Play.Start();
        Hability first = DALVIVAN_MainMenuCharacterLoader.Instance.character.Habilities[0];
        string attack = Output("tap Button Attack");
        Assert.Equal("H1", Play.Animation(Program.Resolve("Avatar(Clone)").transform));
        Assert.Contains(first.H1_FX.ToString().StartsWith("RANGED") && first.H1_FX != Hability.H1_FX_TYPE.RANGED_THROW ? "Sound: Gun " : "Sound: Woosh ", attack);

        Dictionary<EVENT_TYPE, string> sounds = new Dictionary<EVENT_TYPE, string>
        {
            { EVENT_TYPE.ON_CLICK_MAIN_BAR, "UI 4" },
            { EVENT_TYPE.ON_CLICK_BACK, "UI 9" },
            { EVENT_TYPE.ON_BUY_HARDCOIN, "UI 13" },
            { EVENT_TYPE.ON_BUY_CHARACTER_GOLD, "Music 9 (in 1.5 s)" },
            { EVENT_TYPE.ON_OPEN_VAULT, "UI 10" },
            { EVENT_TYPE.ON_REWARDS_STAR, "UI 0" },
            { EVENT_TYPE.ON_REWARDS_RESOURCE, "UI 1" },
            { EVENT_TYPE.ON_LEVEL_UP, "Music 8" },
            { EVENT_TYPE.ON_CHARACTER_LEVEL_UP, "UI 6" },
            { EVENT_TYPE.ON_BUFF_POSITIVE, "Status" },
            { EVENT_TYPE.ON_BUFF_STUN, "Stun" },
            { EVENT_TYPE.ON_CHARACTER_EXPLODES, "Explosion" },
        };
        foreach (KeyValuePair<EVENT_TYPE, string> sound in sounds)
        {
            Assert.Contains("Sound: " + sound.Value + "\n", Output(() => DALVIVAN_EventManager.Instance.PostNotification(sound.Key)));
        }
        Assert.Empty(Engine.Errors);
    }

    // Plays the start on a screen of that size, then puts back the player's screen.
    private static void OnScreen(int width, int height, Action play)
    {
        Screen.width = width;
        Screen.height = height;
        try
        {
            play();
        }
        finally
        {
            Screen.width = 1920;
            Screen.height = 1080;
        }
    }

    private static DALVIVAN_LimitQuestMovement SubGrid(string name)
    {
        return Build.Child(Program.Resolve("Main Bar").transform, name).GetComponent<DALVIVAN_LimitQuestMovement>();
    }

    // From the search, home, then Play: the world selection.
    private static void GoToTheWorlds()
    {
        Play.Tap("Button Home");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Play.Tap("Button Nav Scene WorldSelection");
        Assert.Equal("WorldSelection", SceneManager.GetActiveScene().name);
    }

    private static GameObject[] Maps()
    {
        return GameObject.Find("MenuManager(NotSingleton)").GetComponent<DALVIVAN_MapMenu>().GetMaps();
    }

    private static void GoToTheFirstMap()
    {
        Play.Tap("Canvas/Content/Scroll/Worlds/world(Clone)[0]/Button Normal");
        Assert.Equal("Map", SceneManager.GetActiveScene().name);
    }

    private static void GoToTheFight()
    {
        Play.Tap("Button Fight");
        Program.Command("tap Button Play");
        Program.Command("wait 0.5");
        Assert.Equal("Fight", SceneManager.GetActiveScene().name);
    }

    // Wider than 21:9: the camera is pillarboxed, the canvas matches the height, the worlds'
    // scroll, the search results and the later maps may scroll further, and the fight's back
    // layer and special effect are set for a wide screen.
    [Fact]
    public void LongScreenPillarboxesAndMatchesHeight()
    {
        OnScreen(2560, 1080, () =>
        {
            Play.Start();
            Assert.Equal(1f, GameObject.FindWithTag("mainCanvas").GetComponent<CanvasScaler>().matchWidthOrHeight);
            Rect rect = Camera.main.rect;
            Assert.Equal(0.984375f, rect.width, 4);
            Assert.Equal(0.0078125f, rect.x, 4);
            Assert.Equal(1f, rect.height);
            Assert.Equal(0f, SubGrid("Quests-SubGrid").LimitUp);

            Play.Tap("Button Nav Scene Characters");
            Assert.Equal(1f, GameObject.Find("Characters Panel").GetComponent<DALVIVAN_LimitQuestMovement>().LimitDown);
            Play.Tap("Gallery Character(Clone)[0]");
            Assert.Equal(Vector3.one, GameObject.Find("Car").transform.localScale);
            Play.Tap("Piece Finder");
            Assert.Equal("SearchItems", SceneManager.GetActiveScene().name);
            Assert.Equal(0.15f, GameObject.Find("Results Scroll").GetComponent<LimitMap>().LimitLeft);

            GoToTheWorlds();
            Assert.Equal(0.5f, GameObject.Find("Scroll").GetComponent<LimitMap>().LimitLeft);
            GoToTheFirstMap();
            Assert.Equal(new[] { 0f, 0f, 0f, 0.21f, 0.42f }, Array.ConvertAll(Maps(), m => m.GetComponent<LimitMap>().LimitLeft));
            Assert.All(Maps(), m => Assert.Equal(Vector3.one, m.transform.localScale));

            GoToTheFight();
            Assert.Equal(1, DALVIVAN_GameManager.Instance.AspectRatioFactor);
            Assert.Equal(new Vector3(1.3f, 1f, 3f), DALVIVAN_GameManager.Instance.GetSpecialAttackFXObject().transform.localScale);
            Transform back = GameObject.Find("Layers").transform.GetChild(0);
            Assert.Equal(-2.75f, back.position.y, 3);
            Assert.Equal(1.32f, back.localScale.x, 3);
            Assert.Equal(5f, Camera.main.orthographicSize);
            Assert.Empty(Engine.Errors);
        });
    }

    // 4:3: the canvas matches the width, the main bar's lists and the gallery scroll further, the
    // profile's car is smaller and to the right, the maps are larger and scroll further, and the
    // fight's camera sees more, with its layers moved and its special effect set for a tall view.
    [Fact]
    public void FourThreeScreenMatchesWidthAndLetsTheListsScrollFurther()
    {
        OnScreen(1024, 768, () =>
        {
            Play.Start();
            Assert.Equal(0f, GameObject.FindWithTag("mainCanvas").GetComponent<CanvasScaler>().matchWidthOrHeight);
            Assert.Equal(1f, Camera.main.rect.width);
            Assert.Equal(-0.63f, SubGrid("Quests-SubGrid").LimitUp);
            Assert.Equal(0.69f, SubGrid("Quests-SubGrid").LimitDown);
            Assert.Equal(-0.82f, SubGrid("Achievements-SubGrid").LimitUp);
            Assert.Equal(3.33f, SubGrid("Achievements-SubGrid").LimitDown);

            Play.Tap("Button Nav Scene Characters");
            Assert.Equal(1.23f, GameObject.Find("Characters Panel").GetComponent<DALVIVAN_LimitQuestMovement>().LimitDown);
            Play.Tap("Gallery Character(Clone)[0]");
            Transform car = GameObject.Find("Car").transform;
            Assert.Equal(Vector3.one * 0.85f, car.localScale);
            Assert.Equal(1.5f, car.position.x, 3);
            Play.Tap("Piece Finder");
            Assert.Equal(0f, GameObject.Find("Results Scroll").GetComponent<LimitMap>().LimitLeft);

            GoToTheWorlds();
            Assert.Equal(0f, GameObject.Find("Scroll").GetComponent<LimitMap>().LimitLeft);
            GoToTheFirstMap();
            Assert.Equal(new[] { 0.43f, 0.43f, 0.83f, 1.1f, 1.36f }, Array.ConvertAll(Maps(), m => m.GetComponent<LimitMap>().LimitLeft));
            Assert.All(Maps(), m => Assert.Equal(Vector3.one * 1.35f, m.transform.localScale));

            GoToTheFight();
            Assert.Equal(-1, DALVIVAN_GameManager.Instance.AspectRatioFactor);
            Assert.Equal(new Vector3(1.3f, 1.3f, 0f), DALVIVAN_GameManager.Instance.GetSpecialAttackFXObject().transform.localScale);
            Transform layers = GameObject.Find("Layers").transform;
            Assert.Equal(9.2f, Camera.main.orthographicSize);
            Assert.Equal(1.1f, layers.GetChild(0).position.y, 3);
            Assert.Equal(1.1f, layers.GetChild(0).localScale.x, 3);
            Assert.Equal(1.15f, layers.GetChild(1).position.y, 3);
            Assert.Equal(1.32f, layers.GetChild(2).localScale.y, 3);
            Assert.Equal(-1.85f, layers.GetChild(3).position.y, 3);
            Assert.Empty(Engine.Errors);
        });
    }

    // On a start past the tutorial, as game time passes: the day's claim button pulses, the main
    // menu's rays turn (20 degrees a second) and its coin spins (100 a second), and the world
    // selection's balloon bobs.
    [Fact]
    public void MenuPartsMoveWithGameTime()
    {
        Play.Start(claim: false);
        Transform claim = Program.Resolve("Button Claim").transform;
        Vector3 size = claim.localScale;
        Program.Command("wait 0.5");
        Assert.NotEqual(size, claim.localScale);
        Assert.InRange(claim.localScale.x, 1f, 1.1f);
        Program.Command("tap Button Claim");
        Program.Command("wait 3");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Transform rays = Program.Resolve("Rays").transform, coin = Program.Resolve("Coin").transform;
        float turned = rays.eulerAngles.z, spun = coin.eulerAngles.y;
        Program.Command("wait 0.5");
        Assert.Equal(10f, Mathf.Repeat(rays.eulerAngles.z - turned, 360f), 1);
        Assert.Equal(50f, Mathf.Repeat(coin.eulerAngles.y - spun, 360f), 1);

        Play.Tap("Button Nav Scene WorldSelection");
        Transform balloon = Program.Resolve("Balloon").transform;
        float bob = balloon.localPosition.y;
        Program.Command("wait 0.3");
        Assert.NotEqual(bob, balloon.localPosition.y);
        Assert.InRange(balloon.localPosition.y, 0f, 10f);
        Assert.Empty(Engine.Errors);
    }

    // A first start's fight under the tutorial: the cars hover and dash, the back layer scrolls,
    // the dialog sways also with the game paused, and the tutorial's arrow bobs above its target.
    [Fact]
    public void TutorialFightPartsMoveWithTime()
    {
        TutorialTests.Start();
        Transform car = Program.Resolve("Dynamic/Character(Clone)[0]/Car").transform;
        Transform back = GameObject.Find("Layers").transform.GetChild(0);
        Transform piece0 = back.GetChild(0), piece1 = back.GetChild(1);
        float x = piece1.position.x, left = 0f;
        for (int i = 0; i < 30; i++)
        {
            Program.Command("wait 0.034");
            left = Math.Min(left, car.localPosition.x);
        }
        // The hover keeps within 0.15 either side; only the dash's punch goes further left.
        Assert.True(left < -0.5f);
        // The back layer's pieces scroll left at 1 a second; once the second passes -5 the first
        // jumps beside it.
        Assert.Equal(x - 1f, piece1.position.x, 2);
        Engine.Run(x + 4.5f);
        Assert.Equal(piece1.position.x + 20f, piece0.position.x, 3);

        // Paused, the car stays and the dialog goes on swaying.
        Transform dialog = Program.Resolve("Dialog").transform;
        Vector3 at = car.localPosition;
        float angle = dialog.eulerAngles.z;
        Time.timeScale = 0f;
        Program.Command("wait 0.5");
        Assert.Equal(at, car.localPosition);
        Assert.NotEqual(angle, dialog.eulerAngles.z, 1);
        Time.timeScale = 1f;

        Program.Command("tap Button Next");
        Program.Command("wait 3");
        Play.Tap("Button Next");
        Transform arrow = Program.Resolve("TutorialArrow").transform;
        x = arrow.position.x;
        Program.Command("wait 0.5");
        Assert.Equal(arrow.parent.position.y + 100f, arrow.position.y, 2);
        Assert.NotEqual(x, arrow.position.x, 1);
        Assert.InRange(arrow.position.x - arrow.parent.position.x, 0f, 25f);
        Assert.Empty(Engine.Errors);
    }
}
