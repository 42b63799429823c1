using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The fight: units that drive in and take turns, the player's taps on enemies and abilities, auto
// mode, pause, the end of a fight in Rewards or LevelFailed, and the rules a fight rests on.
public class FightTests
{
    // Records the events a fight posts, in order.
    private sealed class Recorder : IListener
    {
        public readonly List<KeyValuePair<EVENT_TYPE, Component>> Seen = new List<KeyValuePair<EVENT_TYPE, Component>>();
        public readonly List<Object> Params = new List<Object>();

        public void OnEvent(EVENT_TYPE Event_Type, Component Sender, Object Param = null)
        {
            Seen.Add(new KeyValuePair<EVENT_TYPE, Component>(Event_Type, Sender));
            Params.Add(Param);
        }
    }

    // A unit of the fight built from the "Character" prefab, with an event manager to post to.
    private static DALVIVAN_CharacterController Unit(int health, int speed = 10)
    {
        GlobalVariables gv = new GlobalVariables();
        gv.RecalculateLevelCuts();
        Character c = new Character("Unit", new CharacterClass("Tank", new DALVIVANEditorData()), gv.Rarities[0], 1, gv);
        c.Stats["Health"] = health;
        c.Stats["Speed"] = speed;
        c.Stats["Attack"] = 100;
        c.Car = Build.Prefab("Car");
        c.Avatar = Build.Prefab("Avatar");
        DALVIVAN_CharacterController unit = Object.Instantiate(Build.Prefab("Character")).GetComponent<DALVIVAN_CharacterController>();
        unit.SetUpFromCharacterData(c);
        return unit;
    }

    private static Recorder World(params EVENT_TYPE[] events)
    {
        Engine.Reset();
        Scenes.Register();
        Build.Obj<DALVIVAN_EventManager>("EventManager");
        Recorder recorder = new Recorder();
        foreach (EVENT_TYPE e in events)
        {
            DALVIVAN_EventManager.Instance.AddListener(e, recorder);
        }
        return recorder;
    }

    // A fresh player's game, started as the player does, up to the main menu (the day's reward claimed).
    private static DALVIVAN_PersistentDataManager StartGame()
    {
        Play.Start();
        return DALVIVAN_PersistentDataManager.Instance;
    }

    // Chooses the level and squad as the map and the party selection do, and starts the fight as
    // Play does: the attempt spends the fuel, and the scene's menu manager carries out the change.
    private static void GoPlay(int chapter, int level, bool hard, params int[] squad)
    {
        DALVIVAN_PersistentDataManager manager = DALVIVAN_PersistentDataManager.Instance;
        DALVIVANEditorData data = manager.GetData();
        manager.HardMode = hard;
        manager.Chapter = data.Chapters[chapter];
        manager.SetLevel(level);
        manager.Squad.Clear();
        foreach (int i in squad)
        {
            manager.Squad.Add(data.Player.Characters[i]);
        }
        manager.SetAttempt();
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.CHANGE_SCENE, null, new DALVIVAN_ChangeSceneSender { sceneName = "Fight" });
        Program.Command("wait 1");
        Assert.Equal("Fight", SceneManager.GetActiveScene().name);
    }

    // Lets game time pass, a tenth of a second at a time, until done or the time is up.
    private static void WaitFor(Func<bool> done, float seconds)
    {
        for (float t = 0; t < seconds && !done(); t += 0.1f)
        {
            Program.Command("wait 0.1");
        }
        Assert.True(done());
    }

    private static DALVIVAN_GameManager.GameState State()
    {
        return DALVIVAN_GameManager.Instance.GetGameState();
    }

    // A unit of the fight by its character's name.
    private static DALVIVAN_CharacterController Fighter(string name)
    {
        foreach (Transform t in GameObject.Find("Dynamic").transform)
        {
            if (t.GetComponent<DALVIVAN_CharacterController>().GetCharacter().Name == name)
            {
                return t.GetComponent<DALVIVAN_CharacterController>();
            }
        }
        return null;
    }

    private static string PathOf(DALVIVAN_CharacterController unit)
    {
        return Program.PathOf(unit.gameObject);
    }

    // A text of the scene, shown or not, found by its path from a root.
    private static string Label(string root, string path)
    {
        return GameObject.Find(root).transform.Find(path).GetComponent<TMP_Text>().text;
    }

    private static DALVIVAN_SaveData SavedGame()
    {
        using (FileStream file = File.OpenRead(Application.persistentDataPath + "DALVIVAN_SaveData"))
        {
            return (DALVIVAN_SaveData)new BinaryFormatter().Deserialize(file);
        }
    }

    [Fact]
    public void DamageIsClampedHealIsAShareOfMaximumHealthAndNoHealthIsDeath()
    {
        Recorder recorder = World(EVENT_TYPE.CHARACTER_DEATH);
        DALVIVAN_CharacterController unit = Unit(200);

        unit.DoDamage(150);
        Assert.Equal(50f, unit.GetHealth());
        unit.Heal(15);
        Assert.Equal(80f, unit.GetHealth());
        unit.Heal(100);
        Assert.Equal(200f, unit.GetHealth());
        unit.Hemorrhage();
        Assert.Equal(180f, unit.GetHealth());
        Assert.Empty(recorder.Seen);

        unit.DoDamage(500);
        Assert.Equal(0f, unit.GetHealth());
        Assert.Single(recorder.Seen);
        Assert.Same(unit, recorder.Seen[0].Value);

        // A popup started while another still rises ends at the same resting height.
        Transform text = unit.transform.RecursiveFindChild("DamageNumber");
        float rest = text.localPosition.y;
        unit.DoDamage(1);
        Engine.Run(0.5f);
        unit.DoDamage(1);
        Engine.Run(3);
        Assert.Equal(rest, text.localPosition.y);
    }

    [Fact]
    public void StatesAndBoostsLastTheirTurnsOneMoreWhenSelfAppliedAndImmunityBlocksStunAndDecreases()
    {
        Recorder recorder = World(EVENT_TYPE.POSTURN);
        DALVIVAN_CharacterController unit = Unit(200, 10);
        Engine.Step();

        unit.AddStatus(Hability.StatesEnum.STUN, 1, 0, false);
        unit.AddBoost(Hability.AttributtesEnum.SPEED, Hability.ActionEnum.INCREASE, 50, 1, true);
        Assert.True(unit.HasState(Hability.StatesEnum.STUN));
        Assert.Equal(15, unit.GetCharacterCalculated().Stats["Speed"]);
        Assert.Equal(10, unit.GetCharacter().Stats["Speed"]);

        unit.UpdateLists();
        Assert.False(unit.HasState(Hability.StatesEnum.STUN));
        Assert.Equal(15, unit.GetCharacterCalculated().Stats["Speed"]);
        unit.UpdateLists();
        Assert.Equal(10, unit.GetCharacterCalculated().Stats["Speed"]);
        // Entering stun and speed, then leaving each: two entries and two exits.
        Assert.Equal(4, recorder.Params.Count);
        Assert.False(((DALVIVAN_PosturnInfo)recorder.Params[3]).enter);

        // A decrease is a negative boost, and immunity takes it away.
        unit.AddBoost(Hability.AttributtesEnum.ATTACK, Hability.ActionEnum.DECREASE, 30, 2, false);
        Assert.True(unit.HasNegativeBoosts());
        unit.Inmunity();
        Assert.False(unit.HasNegativeBoosts());

        unit.AddStatus(Hability.StatesEnum.INMUNITY, 2, 0, true);
        unit.AddStatus(Hability.StatesEnum.STUN, 2, 0, false);
        unit.AddBoost(Hability.AttributtesEnum.ATTACK, Hability.ActionEnum.DECREASE, 30, 2, false);
        Assert.False(unit.HasState(Hability.StatesEnum.STUN));
        Assert.False(unit.transform.RecursiveFindChild("Stun FX").gameObject.activeSelf);
        Assert.Equal(unit.GetCharacter().Stats["Attack"], unit.GetCharacterCalculated().Stats["Attack"]);
        Assert.Equal(3, unit.GetTurnsForBuff(((DALVIVAN_PosturnInfo)recorder.Params[6])));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TwoManualTurnsThenAutoModeWinTheFightAndRewardsGrantThePrize()
    {
        DALVIVAN_PersistentDataManager manager = StartGame();
        PlayerData player = manager.GetData().Player;
        int softCoin = player.SoftCoin;
        // The first level of the first chapter, with Tracy and Kali added to Betsy in the squad.
        Program.Command("tap Button Nav Scene WorldSelection");
        Program.Command("wait 1");
        Program.Command("tap Canvas/Content/Scroll/Worlds/world(Clone)[0]/Button Normal");
        Program.Command("wait 1");
        Program.Command("tap Button Fight");
        Program.Command("wait 1");
        Program.Command("tap Collection 2");
        Program.Command("tap Collection 3");
        Program.Command("tap Button Close Collection");
        Program.Command("tap Button Play");
        Program.Command("wait 0.5");
        Assert.Equal("Fight", SceneManager.GetActiveScene().name);

        // The squad and the wave drive in from the sides and wait for their bars.
        Program.Command("wait 2");
        Assert.InRange(Fighter("Betsy").transform.position.x, -4.5f, -3.5f);
        Assert.InRange(Fighter("Rusty").transform.position.x, 3.5f, 4.5f);
        WaitFor(() => State() == DALVIVAN_GameManager.GameState.CHARACTER_TURN, 2);

        // Held, an ability shows what it does while the finger is down, and is not used; the
        // player taps an enemy other than the weakest, then the ability, which hits that enemy.
        string held = MainBarTests.Logged(() => Program.Command("hold Hability 1 1"));
        Assert.Contains("Canvas/Skill Info/Name \"Pistol Shot\"", held);
        Assert.Contains("Canvas/Skill Info/Description \"" + Label("Canvas", "Skill Info/Description") + "\"", held);
        Assert.False(GameObject.Find("Canvas").transform.Find("Skill Info").gameObject.activeSelf);
        Assert.Equal(DALVIVAN_GameManager.GameState.CHARACTER_TURN, State());
        // The test key Q shows each unit's hurt text.
        Program.Command("key Q");
        Assert.Equal(GameObject.Find("Dynamic").transform.childCount, Program.Show().Split("holaholita").Length - 1);
        Program.Command("tap " + PathOf(Fighter("Rusty")));
        Program.Command("tap Hability 1");
        Assert.True(Fighter("Rusty").GetHealth() < 322);
        Assert.Equal(292f, Fighter("Glutter").GetHealth());
        Assert.Equal("H1", Play.Animation(Fighter("Tracy")));
        Program.Command("wait 0.5");
        Assert.Equal("Hurt", Play.Animation(Fighter("Rusty")));

        WaitFor(() => State() == DALVIVAN_GameManager.GameState.CHARACTER_TURN, 5);
        Program.Command("tap " + PathOf(Fighter("Glutter")));
        Program.Command("tap Hability 1");
        Assert.True(Fighter("Glutter").GetHealth() < 292);

        // In auto mode the squad plays by itself until the fight is won.
        Program.Command("tap GameModeButton");
        WaitFor(() => SceneManager.GetActiveScene().name == "Rewards", 60);
        Program.Command("wait 5");

        Assert.Equal(FightEndResultData.ResultType.WIN_3, manager.Fight.Result.Result);
        Assert.Equal(3, PlayerPrefs.GetInt("StarsResult"));
        Assert.Equal("40", Label("Canvas", "Rewards Panel/Data Panel/Soft Coin/Text"));
        int levelUpCoins = manager.GetData().GlobalVariablesCollection.PlayerLevelUpCutsTable[1].SoftCoin;
        Assert.Equal(softCoin + 40 + levelUpCoins, player.SoftCoin);
        Assert.Equal(2, player.Level);
        Assert.Equal(player.Experience + "/" + player.ExpToLevelUp + " EXP", Label("Canvas", "Rewards Panel/Data Panel/Player Level/Text"));
        Assert.Equal(player.SoftCoin.ToString(), Label("Canvas", "Top Panel/Main Bar/Resources/Soft Coin/Amount"));
        Assert.Equal("2", Label("Canvas", "Top Panel/Main Bar/PlayerLevelButton/Level"));
        DALVIVAN_SaveData saved = SavedGame();
        Assert.Equal(player.SoftCoin, saved.player.SoftCoin);
        Assert.Equal(player.Experience, saved.player.Experience);
        Assert.NotEmpty(manager.RewardObjects);
        foreach (ObjectData item in manager.RewardObjects)
        {
            Assert.Equal(1, saved.player.Objects.QuantityOf(item.Name));
        }
        Assert.Contains(saved.results, r => r.Chapter == 0 && r.Level == 0 && r.Fight == 0 && r.Result == FightEndResultData.ResultType.WIN_3);
        Assert.Contains(saved.results, r => r.Chapter == 0 && r.Level == 1 && r.Fight == 0 && !r.Blocked);
        Assert.All(saved.characters, c => Assert.Equal(2, c.Level));

        // The player's level-up shows its panel before the map.
        Program.Command("tap Button Continue");
        Assert.Equal("2", Label("Canvas", "Player Level Up Panel/Level Up Icon/Text"));
        Assert.Equal(levelUpCoins.ToString(), Label("Canvas", "Player Level Up Panel/1Soft/Text"));
        Program.Command("tap Button Ok");
        Program.Command("wait 1");
        Assert.Equal("Map", SceneManager.GetActiveScene().name);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ASpecialPlaysItsSequenceAndItsBuffsShowTheirTooltipsWhenHeld()
    {
        DALVIVAN_PersistentDataManager manager = StartGame();
        // Betsy's Ram always lowers its target's defense.
        manager.GetData().Player.Characters[0].Habilities[1].ProbabilityToBoost[0] = 100;
        GoPlay(0, 0, false, 0);
        WaitFor(() => State() == DALVIVAN_GameManager.GameState.CHARACTER_TURN, 5);

        Program.Command("tap Hability 2");
        Program.Command("wait 0.3");
        Assert.NotNull(GameObject.Find("SpecialAttackFX"));
        Assert.True(Camera.main.orthographicSize < 5f);
        Assert.True(Fighter("Glutter").IsUsingSpecialAttack());
        Assert.False(Fighter("Rusty").gameObject.activeSelf);
        WaitFor(() => State() == DALVIVAN_GameManager.GameState.IDDLE, 5);
        Assert.Null(GameObject.Find("SpecialAttackFX"));
        Assert.Equal(5f, Camera.main.orthographicSize);
        Assert.Equal(9.5, GameObject.Find("Bar1").transform.position.y, 3);
        Assert.True(Fighter("Rusty").gameObject.activeSelf);
        Assert.True(Fighter("Glutter").GetHealth() < 292);

        DALVIVAN_BuffController buff = Fighter("Glutter").GetComponentInChildren<DALVIVAN_BuffController>();
        string held = MainBarTests.Logged(() => Program.Command("hold " + Program.PathOf(buff.gameObject) + " 0.5"));
        Assert.Contains("Canvas/Buff Info/Description \"Decrease Defense by 10%\"", held);
        Assert.Contains("Canvas/Buff Info/Turns \"2 turn(s) left\"", held);
        Assert.False(GameObject.Find("Canvas").transform.Find("Buff Info").gameObject.activeSelf);

        // A status is named as the constants spell it.
        DALVIVAN_PosturnInfo immunity = new DALVIVAN_PosturnInfo(Fighter("Betsy"), true);
        immunity.SetStatus(Hability.StatesEnum.INMUNITY, 0);
        Fighter("Betsy").AddBuff(null, immunity);
        DALVIVAN_BuffController[] buffs = Fighter("Betsy").GetComponentsInChildren<DALVIVAN_BuffController>();
        Program.Command("hold " + Program.PathOf(buffs[buffs.Length - 1].gameObject) + " 0.5");
        Assert.Equal(Constants.STATUS_STRING_INMUNITY, Label("Canvas", "Buff Info/Description"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PauseStopsTheFightResumeGoesOnAndTheMenuButtonLeavesForTheMap()
    {
        StartGame();
        GoPlay(0, 0, false, 0, 1, 2);
        // Paused while the units drive in, nothing moves.
        Program.Command("tap PauseButton");
        Assert.Equal(0f, Time.timeScale);
        float x = Fighter("Tracy").transform.position.x;
        Program.Command("wait 10");
        Assert.Equal(x, Fighter("Tracy").transform.position.x);
        Assert.Equal(DALVIVAN_GameManager.GameState.IDDLE, State());

        // Resumed, they drive on, their bars fill and the fastest unit's turn comes.
        Program.Command("tap Button Resume");
        Assert.Equal(1f, Time.timeScale);
        Program.Command("wait 3");
        Assert.Equal(DALVIVAN_GameManager.GameState.CHARACTER_TURN, State());

        Program.Command("tap PauseButton");
        Program.Command("tap Button Menu");
        Program.Command("wait 1");
        Assert.Equal("Map", SceneManager.GetActiveScene().name);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(DALVIVAN_AudioManager.Instance.ambience_As.isPlaying);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AFightAgainstAStrongerWaveIsLostAndLevelFailedRetriesOrGoesBackToTheMap()
    {
        DALVIVAN_PersistentDataManager manager = StartGame();
        PlayerData player = manager.GetData().Player;
        GoPlay(3, 0, false, 0);
        Program.Command("tap GameModeButton");
        WaitFor(() => SceneManager.GetActiveScene().name == "LevelFailed", 60);
        Program.Command("wait 1");
        Assert.Equal(FightEndResultData.ResultType.LOSE, manager.Fight.Result.Result);
        Assert.Equal("8", Label("Canvas", "Level Failed Panel/Button Retry/Fuel Cost"));
        Assert.False(DALVIVAN_AudioManager.Instance.ambience_As.isPlaying);

        // Retry spends the fight's fuel and plays it again.
        int fuel = player.Energy;
        Program.Command("tap Button Retry");
        Program.Command("wait 1");
        Assert.Equal("Fight", SceneManager.GetActiveScene().name);
        Assert.Equal(fuel - 8, player.Energy);
        Program.Command("tap GameModeButton");
        WaitFor(() => SceneManager.GetActiveScene().name == "LevelFailed", 60);
        Program.Command("wait 1");

        // Without the fuel, retry opens the fuel pop-up instead.
        player.Energy = 7;
        Program.Command("tap Button Retry");
        Assert.True(GameObject.Find("PopUp Fuel") != null);
        Assert.Equal("LevelFailed", SceneManager.GetActiveScene().name);
        Assert.Equal(7, player.Energy);
        Program.Command("tap Button Close");

        Program.Command("tap Button Map");
        Program.Command("wait 1");
        Assert.Equal("Map", SceneManager.GetActiveScene().name);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void HardModeRewardsDoubleTheFragmentForAVideoAndRetryNeedsFuel()
    {
        DALVIVAN_PersistentDataManager manager = StartGame();
        PlayerData player = manager.GetData().Player;
        manager.GetData().GlobalVariablesCollection.FragmentPercentage = new[] { 100, 100, 100 };
        GoPlay(0, 0, true, 0, 1, 2);
        Program.Command("tap GameModeButton");
        WaitFor(() => SceneManager.GetActiveScene().name == "Rewards", 90);
        Program.Command("wait 5");

        // With the fragment's chance at 100 the fight always gives it; the video gives the same again, once.
        int fragments = player.Fragments.QuantityOf("Tracy");
        Assert.Same(manager.GetData().GetFragmentByName("Tracy"), manager.RewardFragment);
        Program.Command("tap Button Fragment X2");
        Assert.Equal(fragments + 1, player.Fragments.QuantityOf("Tracy"));
        Assert.False(GameObject.Find("Button Fragment X2").GetComponent<Button>().interactable);

        player.Energy = 9;
        Program.Command("tap Button Retry");
        Assert.NotNull(GameObject.Find("PopUp Fuel"));
        Program.Command("tap Button Close");
        player.Energy = 10;
        Program.Command("tap Button Retry");
        Program.Command("wait 1");
        Assert.Equal("Fight", SceneManager.GetActiveScene().name);
        Assert.Equal(0, player.Energy);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void UnitsTakeTheirFirstTurnsFastestFirst()
    {
        StartGame();
        GoPlay(0, 0, false, 0, 1, 2);
        // Rusty's abilities each need one bar more: charged to just what they need on its first
        // turn, none is offered, and it passes.
        Fighter("Rusty").GetCharacter().Habilities.ForEach(h => h.EnergyBarsNeeded[h.Level]++);
        Recorder turns = new Recorder();
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.CHARACTER_TURN, turns);
        Program.Command("tap GameModeButton");
        WaitFor(() => turns.Seen.Count >= 6, 30);
        // Speeds: Tracy 25, Kali 20, Glutter 15, Betsy 14, Rusty 13: the bars take 0.5 s for the
        // fastest to 0.8 s for the slowest. Betsy's bar is only 0.025 s longer than Glutter's, and
        // the squad, laid first, still fills in the frame another unit's turn begins.
        Assert.Equal(new[] { "Tracy", "Kali", "Betsy", "Glutter", "Rusty" },
            turns.Seen.GetRange(0, 5).ConvertAll(t => ((DALVIVAN_CharacterController)t.Value).GetCharacter().Name).ToArray());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TauntDrawsThePlayersTargetBleedHurtsAtTheTurnsStartAndStunLosesTheTurn()
    {
        StartGame();
        GoPlay(0, 0, false, 1);
        Recorder events = new Recorder();
        foreach (EVENT_TYPE e in new[] { EVENT_TYPE.CHARACTER_TURN, EVENT_TYPE.CHARACTER_IA_HABILITY_EXECUTE, EVENT_TYPE.CHARACTER_TURN_END })
        {
            DALVIVAN_EventManager.Instance.AddListener(e, events);
        }
        DALVIVAN_CharacterController rusty = Fighter("Rusty");
        DALVIVAN_CharacterController glutter = Fighter("Glutter");
        glutter.AddStatus(Hability.StatesEnum.PROVOCATION, 3, 0, false);
        rusty.AddStatus(Hability.StatesEnum.HEMORRHAGE, 2, 0, false);
        rusty.AddStatus(Hability.StatesEnum.STUN, 1, 0, false);

        // Tracy goes first; with Glutter taunting, a tap on Rusty is not taken.
        WaitFor(() => State() == DALVIVAN_GameManager.GameState.CHARACTER_TURN, 5);
        Program.Command("tap " + PathOf(rusty));
        Program.Command("tap Hability 1");
        Assert.Equal(322f, rusty.GetHealth());
        Assert.True(glutter.GetHealth() < 292);

        // Glutter's turn, then Rusty's: it bleeds a tenth of its health and, stunned, does not act.
        WaitFor(() => events.Seen.FindAll(e => e.Key == EVENT_TYPE.CHARACTER_TURN).Count == 3, 10);
        Assert.Same(rusty, events.Seen.FindLast(e => e.Key == EVENT_TYPE.CHARACTER_TURN).Value);
        int start = events.Seen.Count;
        float tracy = Fighter("Tracy").GetHealth();
        WaitFor(() => events.Seen.Count > start && events.Seen[events.Seen.Count - 1].Key == EVENT_TYPE.CHARACTER_TURN_END, 5);
        Assert.Equal(322f - 32f, rusty.GetHealth());
        Assert.Equal(tracy, Fighter("Tracy").GetHealth());
        Assert.DoesNotContain(events.Seen.GetRange(start, events.Seen.Count - start), e => e.Key == EVENT_TYPE.CHARACTER_IA_HABILITY_EXECUTE);
        Assert.False(rusty.HasState(Hability.StatesEnum.STUN));
        Assert.True(rusty.HasState(Hability.StatesEnum.HEMORRHAGE));

        // Tracy's shot also heals her squad at once as a side effect, and her turn ends once.
        DALVIVAN_CharacterController unit = Fighter("Tracy");
        Hability shot = unit.GetCharacter().Habilities[0];
        shot.TargetToBoost = Hability.TargetEnum.OWN_SQUAD;
        shot.ActionType = Hability.ActionEnum.ACTIVATE;
        shot.StatusType = Hability.StatesEnum.HEALING;
        shot.ProbabilityToBoost[0] = shot.BaseEffect[0] = 100;
        unit.DoDamage(100, false);
        WaitFor(() => State() == DALVIVAN_GameManager.GameState.CHARACTER_TURN, 10);
        start = events.Seen.Count;
        Program.Command("tap Hability 1");
        WaitFor(() => events.Seen.FindLastIndex(e => e.Key == EVENT_TYPE.CHARACTER_TURN) >= start, 10);
        Program.Command("wait 3");
        Assert.Single(events.Seen.GetRange(start, events.Seen.Count - start), e => e.Key == EVENT_TYPE.CHARACTER_TURN_END);
        Assert.Equal(unit.GetCharacter().Stats["Health"], unit.GetHealth());
        Assert.False(unit.HasState(Hability.StatesEnum.HEALING));

        // A status shot with a double attack at hand ends the turn too.
        shot.HabilityType = Hability.HabilityTypeEnum.STATUS;
        shot.ActionType = Hability.ActionEnum.NONE;
        unit.AddStatus(Hability.StatesEnum.DOUBLE_ATTACK, 1, 0, false);
        start = events.Seen.Count;
        Program.Command("tap Hability 1");
        WaitFor(() => events.Seen.FindIndex(start, e => e.Key == EVENT_TYPE.CHARACTER_TURN_END) >= 0, 5);

        // A squad shot at two countering enemies: the first counter kills Tracy, and the fight is lost.
        shot.HabilityType = Hability.HabilityTypeEnum.ATTACK;
        shot.Target = Hability.TargetEnum.ENEMY_SQUAD;
        rusty.AddStatus(Hability.StatesEnum.COUNTER_ATTACK, 3, 0, false);
        glutter.AddStatus(Hability.StatesEnum.COUNTER_ATTACK, 3, 0, false);
        WaitFor(() => State() == DALVIVAN_GameManager.GameState.CHARACTER_TURN, 10);
        unit.DoDamage((int)unit.GetHealth() - 1, false);
        Program.Command("tap Hability 1");
        WaitFor(() => SceneManager.GetActiveScene().name == "LevelFailed", 15);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void WavesFollowOneAnotherAndTheStarsCountTheSurvivors()
    {
        DALVIVAN_PersistentDataManager manager = StartGame();
        // Kali starts with a single point of health and falls at the first hit.
        manager.GetData().Player.Characters[2].Stats["Health"] = 1;
        GoPlay(0, 2, false, 0, 1, 2);
        Assert.Equal("1/2", Label("Canvas", "Wave Text"));
        Assert.NotNull(Fighter("Rivet"));
        Program.Command("tap GameModeButton");
        WaitFor(() => Label("Canvas", "Wave Text") == "2/2", 60);
        Assert.NotNull(Fighter("Titan"));
        Assert.Null(Fighter("Rivet"));

        WaitFor(() => State() == DALVIVAN_GameManager.GameState.PLAYER_WINS, 60);
        int survivors = 0;
        foreach (string name in new[] { "Betsy", "Tracy", "Kali" })
        {
            survivors += Fighter(name) != null ? 1 : 0;
        }
        Assert.InRange(survivors, 1, 3);
        WaitFor(() => SceneManager.GetActiveScene().name == "Rewards", 5);
        Program.Command("wait 3");
        // Of a squad of three, each survivor is a star.
        Assert.Equal((FightEndResultData.ResultType)survivors, manager.Fight.Result.Result);
        for (int i = 0; i < 3; i++)
        {
            Assert.Equal(i < survivors, GameObject.Find("Star " + (i + 1)).GetComponent<Button>().interactable);
        }
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void DefeatingTheBossOfTheFirstChapterAdvancesItsAchievementAndItsAvatarIsHurt()
    {
        StartGame();
        AchievementData titan = AchievementManager.Instance.GetAchievement(AchievementProgressCondition.DEFEAT_BOSS, "Titan");
        Assert.Equal(0, titan.TotalProgress);
        GoPlay(0, 2, false, 0, 1, 2);
        Program.Command("tap GameModeButton");
        WaitFor(() => Fighter("Titan") != null, 60);
        DALVIVAN_CharacterController boss = Fighter("Titan");
        Assert.True(boss.GetIsBoss());

        // A hit on the boss plays "Hurt" on its car's "Avatar" child, not on the car.
        Transform car = boss.transform.RecursiveFindChild("Boss Car(Clone)");
        WaitFor(() => Play.Animation(car.Find("Avatar")) == "Hurt", 30);
        Assert.NotEqual("Hurt", Play.Animation(car));

        WaitFor(() => State() == DALVIVAN_GameManager.GameState.PLAYER_WINS, 60);
        Assert.Equal(1, titan.TotalProgress);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AnActivatedPassiveBoostOutlastsItsUnitsTurns()
    {
        DALVIVAN_PersistentDataManager manager = StartGame();
        // Two sub-rarity steps activate Betsy's fourth ability, Rage: attack up by 10%.
        Character betsy = manager.GetData().Player.Characters[0];
        betsy.SubRarityAdvance(manager.GetData().GlobalVariablesCollection);
        betsy.SubRarityAdvance(manager.GetData().GlobalVariablesCollection);
        Assert.True(betsy.Habilities[3].Activated);
        GoPlay(0, 0, false, 0, 1, 2);
        DALVIVAN_CharacterController unit = Fighter("Betsy");
        int boosted = (int)(unit.GetCharacter().Stats["Attack"] * 1.1f);
        Assert.Equal(boosted, unit.GetCharacterCalculated().Stats["Attack"]);

        // The panel's fourth slot shows Betsy's passive, then Tracy's fourth ability, made an
        // active one, which a tap may use.
        Hability fourth = Fighter("Tracy").GetCharacter().Habilities[3];
        fourth.HabilityType = Hability.HabilityTypeEnum.ATTACK;
        fourth.Activated = true;
        DALVIVAN_HabilitiesPanelController panel = GameObject.Find("Habilities").GetComponent<DALVIVAN_HabilitiesPanelController>();
        foreach (DALVIVAN_CharacterController u in new[] { unit, Fighter("Tracy") })
        {
            panel.OnEvent(EVENT_TYPE.CHARACTER_TURN, u);
            panel.OnEvent(EVENT_TYPE.SHOW_HABILITIES, null);
        }
        Assert.False(GameObject.Find("Hability 4").GetComponent<DALVIVAN_HabilityController>().Pasive);
        fourth.Activated = false;

        Recorder turns = new Recorder();
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.CHARACTER_TURN, turns);
        Program.Command("tap GameModeButton");
        WaitFor(() => turns.Seen.FindAll(t => t.Value == unit).Count >= 3, 60);
        Assert.Equal(boosted, unit.GetCharacterCalculated().Stats["Attack"]);
        Assert.Empty(Engine.Errors);
    }
}
