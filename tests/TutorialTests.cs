using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The tutorial of a new player's first start: its groups A to F played through as the player
// follows what show points at, a restart in the middle of a group, and a saved step past the last.
public class TutorialTests
{
    internal static string Start(string dir = null)
    {
        Engine.Reset();
        dir = dir ?? Path.Combine(Path.GetTempPath(), "tutorial-" + Guid.NewGuid().ToString("N"));
        Application.persistentDataPath = dir;
        Program.Start();
        Program.Command("wait 5");
        return dir;
    }

    private static void Play(params string[] commands)
    {
        foreach (string command in commands)
        {
            Program.Command(command);
        }
    }

    private static string Scene()
    {
        return SceneManager.GetActiveScene().name;
    }

    // The scene shown and the tutorial's text on it, as show prints them.
    private static void Shows(string scene, int text)
    {
        Assert.Equal(scene, Scene());
        Assert.Contains("\"" + LocalizationTexts.TUTORIAL_TEXTS[0, text] + "\"", Program.Show());
    }

    // Taps an ability on each of the squad's turns until the fight is over.
    private static void FightTapping(string ability)
    {
        for (int i = 0; i < 40 && Scene() == "Fight"; i++)
        {
            Play("tap " + ability, "wait 3");
        }
        Play("wait 5");
    }

    private static PlayerData Player()
    {
        return DALVIVAN_PersistentDataManager.Instance.GetData().Player;
    }

    // The player's characters (sub-rarity and ability levels), objects and fragments.
    private static string Held()
    {
        List<string> held = Player().Characters.ConvertAll(c => c.Name + " " + c.SubRarity + " " + string.Join(",", c.Habilities.ConvertAll(h => h.Level + (h.Activated ? "" : "off"))));
        held.AddRange(Player().Objects.Collection.ConvertAll(o => o.Name + " x" + o.Quantity));
        held.AddRange(Player().Fragments.Collection.ConvertAll(f => f.Name + " x" + f.Quantity));
        return string.Join("; ", held);
    }

    // Group A: the first fight, its rewards and the first character unlocked, up to the map of group B.
    private static void PlayGroupA()
    {
        Shows("Fight", 0);
        Play("tap Button Next", "wait 3");
        Shows("Fight", 1);
        Play("tap Button Next", "wait 3");
        Shows("Fight", 17);
        Play("tap Hability 1", "wait 8");
        Shows("Fight", 2);
        Play("tap Hability 2", "wait 10");
        Assert.Equal("Rewards", Scene());
        Play("tap Button Next", "wait 2", "tap Button Next", "wait 3");
        Shows("UnlockedCharacter", 19);
        Play("tap Button Next", "wait 1", "tap Button Next", "wait 3");
    }

    [Fact]
    public void ANewPlayerPlaysTheTutorialToItsEndAndLaterStartsGoToTheMenu()
    {
        string dir = Start();
        PlayGroupA();
        // B: the map, the party, the second fight.
        Assert.Equal("Map", Scene());
        Play("tap Button Next", "wait 3");
        Shows("PartySelection", 3);
        Play("tap Button Next", "wait 1");
        Shows("PartySelection", 22);
        Play("tap Party 2", "wait 1", "tap Collection 2", "wait 1", "tap Button Play", "wait 5");
        Shows("Fight", 4);
        Play("tap Button Next", "wait 5");
        FightTapping("Hability 1");
        Play("tap Button Next", "wait 3");
        // C: training Betsy: the profile, the search, the fight in auto mode, Kali, the improvement.
        Shows("MainMenu", 5);
        Play("tap Button Next", "wait 1", "tap Button Next", "wait 3");
        Shows("CharacterProfile", 6);
        Play("tap Canvas/Profile Panel/Content[0]/Object Slot[0]", "wait 3");
        Shows("SearchItems", 7);
        Play("tap Button Next", "wait 1", "tap Button Next", "wait 5");
        Shows("Fight", 8);
        Play("tap Button Next", "wait 40");
        Play("tap Button Next", "wait 1", "tap Button Next", "wait 1", "tap Button Next", "wait 3");
        Shows("UnlockedCharacter", 20);
        Play("tap Button Next", "wait 1", "tap Button Next", "wait 3");
        Shows("SearchItems", 9);
        Play("tap Button Nav Scene Back", "wait 3");
        Shows("CharacterProfile", 10);
        Play("tap Button Next", "wait 2");
        Shows("CharacterProfile", 11);
        Play("tap Button Next", "wait 3", "tap Button Next", "wait 3", "tap Button Next", "wait 3");
        // D: Kali joins the party and heals it in the fight.
        Shows("PartySelection", 23);
        Play("tap Button Next", "wait 1", "tap Party 3", "wait 1", "tap Collection 3", "wait 1", "tap Button Play", "wait 6");
        Shows("Fight", 25);
        FightTapping("Hability 1");
        Play("tap Button Next", "wait 3", "tap Button Next", "wait 3");
        // E: the boss of the first chapter, in auto mode, and Bulletstorm unlocked.
        Assert.Equal("PartySelection", Scene());
        Play("tap Button Play", "wait 5", "tap GameModeButton", "wait 60", "tap Button Next", "wait 3");
        Shows("UnlockedCharacter", 21);
        Play("tap Button Next", "wait 1", "tap Button Next", "wait 3");
        // F: hard mode, a fragment, and Tracy's sub-rarity.
        Shows("Map", 12);
        Play("tap Button Next", "wait 1");
        Shows("Map", 13);
        Play("tap Button Next", "wait 1", "tap Button Nav Scene Back", "wait 3", "tap Button Next", "wait 3");
        Shows("Map", 14);
        Play("tap Button Fight", "wait 3");
        Shows("PartySelection", 24);
        Play("tap Button Next", "wait 1", "tap Party 4", "wait 1", "tap Collection 4", "wait 1", "tap Button Play", "wait 5", "tap GameModeButton", "wait 80");
        Shows("Rewards", 15);
        Play("tap Button Next", "wait 2", "tap Button Next", "wait 3");
        Shows("CharacterProfile", 16);
        Play("tap Button Next", "wait 1", "tap Button Next", "wait 5");
        Shows("CharacterProfile", 18);
        Play("tap Button Next", "wait 1");

        Assert.Equal(1, PlayerPrefs.GetInt("TutorialCompleted"));
        Assert.Equal((int)DALVIVAN_TutorialManager.TutorialProtocol.Count, PlayerPrefs.GetInt("LastTutorialProtocol"));
        Assert.True(DALVIVAN_TutorialManager.Instance == null);
        Play("tap Button Nav Scene Back", "wait 3", "tap Button Nav Scene Back", "wait 3");
        Assert.Equal("MainMenu", Scene());
        Assert.Empty(Engine.Errors);
        Assert.Equal(new[] { "Betsy", "Tracy", "Kali", "Bulletstorm" }, Player().Characters.ConvertAll(c => c.Name));
        string held = Held();
        Play("quit");

        Start(dir);
        Assert.Equal("DailyRewards", Scene());
        Assert.True(DALVIVAN_TutorialManager.Instance == null);
        Assert.Equal(held, Held());
        Chapter desert = DALVIVAN_PersistentDataManager.Instance.GetData().Chapters[0];
        for (int level = 0; level < 3; level++)
        {
            Assert.Equal(FightEndResultData.ResultType.WIN_3, desert.Levels[level].Fights[0].Result.Result);
        }
        Assert.Equal(FightEndResultData.ResultType.WIN_3, desert.Levels[0].Fights[1].Result.Result);
        Assert.Equal(1, Player().Characters[0].Habilities[0].Level);
        Assert.True(Player().Characters[1].Habilities[1].Activated);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void APlayerWhoQuitsInTheMiddleOfAGroupResumesAtItsStart()
    {
        string dir = Start();
        PlayGroupA();
        Play("tap Button Next", "wait 3", "tap Button Next", "wait 1", "tap Party 2", "wait 1");
        Assert.Equal((int)DALVIVAN_TutorialManager.TutorialProtocol.B3, PlayerPrefs.GetInt("LastTutorialProtocol"));
        Play("quit");

        Start(dir);

        // Group B starts again at its first step, on the map.
        Assert.Equal("Map", Scene());
        Assert.Contains("[tap] Tutorial Canvas 3(Clone)/Panel 0/Dialog/Box/Buttons/Button Next", Program.Show());
        Play("tap Button Next", "wait 3");
        Shows("PartySelection", 3);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ASavedStepPastTheLastSkipsTheTutorialToTheMenu()
    {
        Engine.Reset();
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "tutorial-" + Guid.NewGuid().ToString("N"));
        PlayerPrefs.SetInt("LastTutorialProtocol", (int)DALVIVAN_TutorialManager.TutorialProtocol.Count);
        Program.Start();
        Program.Command("wait 5");

        Assert.Equal("DailyRewards", Scene());
        Assert.Equal(1, PlayerPrefs.GetInt("TutorialCompleted"));
        Assert.Empty(Engine.Errors);
    }
}
