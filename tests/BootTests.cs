using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The start as a player meets it: launch, the daily rewards, the main menu, and a second launch
// that finds what the first one saved.
public class BootTests
{
    private static PlayerData Player()
    {
        return DALVIVAN_PersistentDataManager.Instance.GetData().Player;
    }

    // The day's rewards of every panel with a claim pending, as the game's data gives them.
    private static PrizeData TodaysRewards()
    {
        PrizeData sum = new PrizeData();
        foreach (ScriptableRewardsPanelData panel in DALVIVAN_DailyRewardsManager.Instance.rewardPanels)
        {
            if (DALVIVAN_DailyRewardsManager.Instance.ClaimPending(panel))
            {
                PrizeData day = panel.rewards[PlayerPrefs.GetInt(panel.panelID + DALVIVAN_DailyRewardsManager.N_CLAIMS_KEY)];
                sum.SoftCoin += day.SoftCoin;
                sum.HardCoin += day.HardCoin;
                sum.Energy += day.Energy;
                sum.Tickets += day.Tickets;
            }
        }
        return sum;
    }

    // Claims the day on each panel shown, until the game moves on.
    private static void ClaimTheDay()
    {
        for (int i = 0; i < 5 && SceneManager.GetActiveScene().name == "DailyRewards"; i++)
        {
            Program.Command("tap Button Claim");
            Program.Command("wait 3");
        }
    }

    [Fact]
    public void FirstStartClaimsTheDayAndReachesMainMenu()
    {
        Play.Start(claim: false);
        Assert.Equal("DailyRewards", SceneManager.GetActiveScene().name);
        string days = Program.Show();
        Assert.Contains("\"Day 1\"", days);
        // A day not yet due is no button to press.
        Assert.DoesNotContain("[tap] Main Canvas/Panels/Monthly Rewards Panel/Rewards/Daily Reward Element(Clone)[1]\n", days);
        PrizeData reward = TodaysRewards();
        int soft = Player().SoftCoin, hard = Player().HardCoin, fuel = Player().Energy, tickets = Player().Tickets;

        ClaimTheDay();

        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.Equal(soft + reward.SoftCoin, Player().SoftCoin);
        Assert.Equal(hard + reward.HardCoin, Player().HardCoin);
        Assert.Equal(fuel + reward.Energy, Player().Energy);
        Assert.Equal(tickets + reward.Tickets, Player().Tickets);
        string shown = Program.Show();
        Assert.Contains("Main Bar/PlayerLevelButton/Name \"" + Player().Name + "\"", shown);
        Assert.Contains("Main Bar/PlayerLevelButton/Level \"" + Player().Level + "\"", shown);
        Assert.Contains("Main Bar/Resources/Soft Coin/Amount \"" + Player().SoftCoin + "\"", shown);
        Assert.Contains("Main Bar/Resources/Hard Coin/Amount \"" + Player().HardCoin + "\"", shown);
        Assert.Empty(Engine.Errors);

        // Panels laid in the container are all removed when the scene's are not used.
        GameObject host = new GameObject("Host");
        host.SetActive(false);
        Transform box = Build.Obj("Box").transform;
        Build.Obj("A", box); Build.Obj("B", box); Build.Obj("C", box);
        DailyRewards_PanelManager panels = host.AddComponent<DailyRewards_PanelManager>();
        panels.enabled = false;
        Build.Set(Build.Set(panels, "panelsContainer", box), "usePanelsInScene", false);
        host.SetActive(true);
        Program.Command("wait 0.1");
        Assert.Equal(0, box.childCount);
    }

    [Fact]
    public void SecondStartFindsTheClaimAndSavedCurrenciesAndGoesToMainMenu()
    {
        string dir = Play.Start(claim: false);
        ClaimTheDay();
        int soft = Player().SoftCoin, hard = Player().HardCoin, fuel = Player().Energy, tickets = Player().Tickets;
        Program.Command("quit");

        Engine.Reset();
        Application.persistentDataPath = dir;
        Program.Start();
        Program.Command("wait 5");

        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.False(DALVIVAN_DailyRewardsManager.Instance.ClaimPending());
        Assert.Equal(soft, Player().SoftCoin);
        Assert.Equal(hard, Player().HardCoin);
        Assert.Equal(fuel, Player().Energy);
        Assert.Equal(tickets, Player().Tickets);

        // A save that can't be read: the game starts as for a new player.
        Program.Command("quit");
        File.WriteAllText(Path.Combine(dir, "DALVIVAN_SaveData"), "not a save");
        Play.Start(dir);
        Assert.NotEmpty(DALVIVAN_PersistentDataManager.Instance.Squad);
        Assert.Empty(Engine.Errors);
    }

    // A Unity player's command line gives the screen size: a phone held upright is letterboxed.
    [Fact]
    public void TheCommandLineScreenSizeLaysTheScenesOutForIt()
    {
        Engine.Reset();
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "boot-" + Guid.NewGuid().ToString("N")) + "/";
        PlayerPrefs.SetInt("TutorialCompleted", 1);
        Console.SetIn(new StringReader("wait 5\ntap Button Claim\nwait 3\n"));
        try
        {
            Program.Main(new[] { "-screen-width", "1080", "-screen-height", "2340" });
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            Assert.Equal(1080f / 2340f * 0.75f, Camera.main.rect.height, 4);
        }
        finally
        {
            Screen.width = 1920;
            Screen.height = 1080;
        }
    }

    // Each scene brings its copy of the memory manager, which collects and removes itself.
    [Fact]
    public void EachSceneBringsAMemoryManagerCopyThatRemovesItself()
    {
        Play.Start();
        Program.Command("tap Button Nav Scene Shop");
        Program.Command("wait 2");

        Assert.Equal("Shop", SceneManager.GetActiveScene().name);
        List<GameObject> copies = Engine.LiveObjects().FindAll(go => go.name == "MemoryManager");
        Assert.Equal(2, copies.Count);
        Assert.Single(copies, go => go.GetComponent<DALVIVAN_MemoryManager>() != null);
    }
}
