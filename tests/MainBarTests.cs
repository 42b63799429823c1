/*
 * Drives the game's main menu the way a player does and checks the saved data, the visible objects
 * and their text afterwards. Most tests call Play.Start, send text commands such as "tap <path>",
 * "wait <seconds>" and "key D" through Program.Command, and post game events through
 * DALVIVAN_EventManager as other scenes would. Some tests keep the save directory that Play.Start
 * returns and start again from it, to check what lasts across sessions. Two tests instead call
 * Engine.Reset and build one manager alone with Build.Obj. The small helpers read the save, check
 * that an object is visible, read its text and capture console output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Assets.SimpleAndroidNotifications;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The main bar's jobs as a player meets them in the main menu: quests, achievements, the paid
// level-up, the in-game notification badges, the offer popup and the local notifications. Fights,
// vaults and character level-ups are announced the way the fight, shop and profile code does.
public class MainBarTests
{
    /// <summary>
    /// Every main-bar path is built from this root, so Quests is "Main Canvas/Main
    /// Bar/PopUpQuests".
    /// </summary>
    private const string Bar = "Main Canvas/Main Bar";
    private const string Quests = Bar + "/PopUpQuests";
    /// <summary>
    /// Fetched from the persistent data singleton on each call rather than cached, so it reads
    /// whatever save is current after a restart or Engine.Reset.
    /// </summary>
    private static DALVIVANEditorData Data()
    {
        return DALVIVAN_PersistentDataManager.Instance.GetData();
    }

    /// <summary>
    /// True only when an object whose full path equals the given one exactly is active in the
    /// hierarchy; an inactive parent makes it false, and no match also gives false.
    /// </summary>
    private static bool Shown(string path)
    {
        return Engine.LiveObjects().Exists(go => go.activeInHierarchy && Program.PathOf(go) == path);
    }

    /// <summary>
    /// Resolves the path and reads its TMP_Text; an object without that component throws here
    /// instead of returning empty text.
    /// </summary>
    private static string Text(string path)
    {
        return Program.Resolve(path).GetComponent<TMP_Text>().text;
    }

    // Each fight's end as the fight posts it.
    private static void EndFights(int count, bool hard)
    {
        // Posts ON_END_FIGHT once per count with the same hardMode flag, so EndFights(3, true)
        // counts as three hard fights and a count of 0 posts nothing.
        for (int i = 0; i < count; i++)
        {
            DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_END_FIGHT, null, new DALVIVAN_OnFightEnd { hardMode = hard });
        }
    }

    // Taps the claim button of the first row of the quests list and lets the row fade out.
    private static void ClaimFirstQuest()
    {
        // Always takes child 0; the 1.5 second wait lets the claimed row leave, so the next call
        // finds the following quest at index 0.
        Transform row = Program.Resolve(Quests + "/Quests-SubGrid").transform.GetChild(0);
        Program.Command("tap " + Program.PathOf(row.gameObject) + "/Claim/Button");
        Program.Command("wait 1.5");
    }

    // What the player's level-ups from one level to another give, by the level-up table.
    private static PrizeData LevelUpPrizes(int from, int to)
    {
        PrizeData sum = new PrizeData();
        for (int level = from; level < to; level++)
        {
            PlayerLevelCutTable row = Data().GlobalVariablesCollection.PlayerLevelUpCutsTable[level];
            sum.SoftCoin += row.SoftCoin;
            sum.HardCoin += row.HardCoin;
        }
        return sum;
    }

    /// <summary>
    /// Swaps Console.Out for a StringWriter while the action runs; the finally block puts the
    /// console back even if the action throws, in which case the exception propagates and the
    /// captured text is lost.
    /// </summary>
    internal static string Logged(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }

    [Fact]
    public void FightsAdvanceTheFightQuestAndItsClaimGivesThePrizeWithTheLevelUpCanvas()
    {
        Play.Start();
        Program.Command("tap " + Bar + "/Quests Button");
        Assert.Contains("End 10 fights\n0/10", Program.Show());
        // The test key D ends a fight, A opens a vault (with its sound).
        Program.Command("key D");
        Assert.Contains("End 10 fights\n1/10", Program.Show());
        // The sound line is only visible in console output, so the vault key is run inside Logged.
        Assert.Contains("Sound: UI 10", Logged(() => Program.Command("key A")));
        // One fight from key D plus these eight gives the 9/10 checked next.
        EndFights(8, false);
        Assert.Contains("End 10 fights\n9/10", Program.Show());

        EndFights(1, false);
        // Gives the quest list a moment to show the completed state before it is read.
        Program.Command("wait 0.1");
        Assert.Contains("End 10 fights\n10/10", Program.Show());
        PlayerData player = Data().Player;
        // Balances are taken before the claim, so each expected total below is old value plus
        // quest prize plus any level-up prizes.
        int soft = player.SoftCoin, hard = player.HardCoin, tickets = player.Tickets, level = player.Level;
        // Index 2 of QuestsInfo.quests is taken to be the quest shown in row Quest(Clone)[2], the
        // third row.
        QuestItem quest = QuestsInfo.quests[2];
        Program.Command("tap " + Quests + "/Quests-SubGrid/Quest(Clone)[2]/Claim/Button");
        Program.Command("wait 1.5");

        // A quest prize can raise the level more than once, so every level-up prize between the
        // old and new level is summed; tickets get none from this helper, so only the quest's
        // tickets are added at 106.
        PrizeData levelUps = LevelUpPrizes(level, player.Level);
        Assert.True(player.Level > level);
        Assert.Equal(soft + quest.SoftCoin + levelUps.SoftCoin, player.SoftCoin);
        Assert.Equal(hard + quest.HardCoin + levelUps.HardCoin, player.HardCoin);
        Assert.Equal(tickets + quest.Tickets, player.Tickets);
        Assert.Equal(player.SoftCoin.ToString(), Text(Bar + "/Resources/Soft Coin/Amount"));
        Assert.Equal(player.Level.ToString(), Text("Level Up Canvas(Clone)/Level Up Icon/Level"));
        // The main bar is faded out to alpha 0 while the level-up canvas is up, and it comes back
        // to 1 once that canvas is closed.
        Assert.Equal(0f, Program.Resolve(Bar).GetComponent<CanvasGroup>().alpha);
        Assert.DoesNotContain("End 10 fights", Program.Show());
        // The fights and the vault opened with A.
        Assert.Equal("2/4", Text(Quests + "/Quests-CompletedAmount/AmountText"));

        Program.Command("tap Level Up Canvas(Clone)/Button Close");
        Program.Command("wait 0.5");
        Assert.False(Shown("Level Up Canvas(Clone)"));
        Assert.Equal(1f, Program.Resolve(Bar).GetComponent<CanvasGroup>().alpha);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheTimerCountsToMidnightWhenTheQuestsStartOverAsTheyDoOnTheFirstStartOfADay()
    {
        string dir = Play.Start();
        EndFights(3, true);
        Program.Command("quit");

        // Later the same day the progress is still there, and the timer counts to midnight.
        Play.Start(dir);
        Program.Command("tap " + Bar + "/Quests Button");
        Assert.Contains("End 3 fights on hard mode\n3/3", Program.Show());
        TimeSpan shown = TimeSpan.Parse(Text(Quests + "/Quests-TimeText"));
        // The shown time must be the time left until the next midnight, within 2 seconds; at
        // 22:00:00 that is 02:00:00.
        Assert.InRange((DateTime.Today.AddDays(1) - DateTime.Now - shown).TotalSeconds, -2, 2);

        // The session runs past midnight: its last check of the quests was the day before.
        typeof(DALVIVAN_TimeManager).GetField("questTime", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(DALVIVAN_TimeManager.Instance, DateTime.Now.AddDays(-1));
        // The wait gives the time manager a chance to see the old check time and start the quests
        // over.
        Program.Command("wait 2");
        Assert.Contains("End 3 fights on hard mode\n0/3", Program.Show());

        // Progress made one day is gone on the next day's start.
        EndFights(3, true);
        Program.Command("quit");
        Engine.Reset();
        // After the reset the data path is pointed back at dir, so the next start loads the same
        // save.
        Application.persistentDataPath = dir;
        // Stored as DateTime.ToBinary text before the start, so the start reads a check time from
        // the day before.
        PlayerPrefs.SetString("questTime", DateTime.Now.AddDays(-1).ToBinary().ToString());
        Play.Start(dir);
        Program.Command("tap " + Bar + "/Quests Button");
        Assert.Contains("End 3 fights on hard mode\n0/3", Program.Show());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void OnceEveryQuestAndTheFinalOneAreClaimedTheResetButtonRestartsThemForHardCoin()
    {
        Play.Start();
        // Vault, character level-up, three hard fights and seven normal fights finish the four
        // quests, and with them the final quest, before the list is opened.
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_OPEN_VAULT, null);
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_CHARACTER_LEVEL_UP, null);
        EndFights(3, true);
        EndFights(7, false);
        Program.Command("tap " + Bar + "/Quests Button");
        // Five claims: the four quests, then the final one that is listed after them.
        for (int i = 0; i < 5; i++)
        {
            ClaimFirstQuest();
            // A claim can level the player up, and its canvas is closed before the next row is
            // claimed.
            if (Shown("Level Up Canvas(Clone)"))
            {
                Program.Command("tap Level Up Canvas(Clone)/Button Close");
                Program.Command("wait 0.5");
            }
        }
        Assert.True(QuestsInfo.finalQuest.Given);
        Assert.Equal(0, Program.Resolve(Quests + "/Quests-SubGrid").transform.childCount);
        int hard = Data().Player.HardCoin;
        // The player needs at least the reset price, or the hard coin check at 178 would be
        // meaningless.
        Assert.True(hard >= Constants.HARDCOIN_TO_RESET_QUESTS);

        Program.Command("tap " + Quests + "/Quests-Reset/Button Reset");
        Program.Command("wait 1");

        Assert.Equal(hard - Constants.HARDCOIN_TO_RESET_QUESTS, Data().Player.HardCoin);
        Assert.False(Shown(Quests + "/Quests-Reset"));
        // After the reset, progress starts over, shown by the vault quest back at 0/1 and a
        // completed count of 0/4.
        Assert.Contains("Open vault\n0/1", Program.Show());
        Assert.Equal("0/4", Text(Quests + "/Quests-CompletedAmount/AmountText"));
        Assert.Empty(Engine.Errors);
    }

    // The final quest advances only on the event that completes the last open quest; a hard fight
    // counts for both fight quests.
    [Fact]
    public void TheFinalQuestCompletesWithTheLastQuestAndIsListedAfterTheOthers()
    {
        // Starts from an empty engine with the quests manager alone, so no other manager reacts to
        // the events.
        Engine.Reset();
        DALVIVAN_QuestsManager quests = Build.Obj<DALVIVAN_QuestsManager>("QuestsManager");
        // QuestsInfo is static and outlives a single test, so it is reset before the run and again
        // at the end.
        quests.ResetQuests();

        quests.AddEventResult(QuestItem.Quest_Requirements.OPEN_VAULT);
        quests.AddEventResult(QuestItem.Quest_Requirements.CHARACTER_LEVEL_UP);
        for (int i = 0; i < 3; i++)
        {
            quests.OnEvent(EVENT_TYPE.ON_END_FIGHT, null, new DALVIVAN_OnFightEnd { hardMode = true });
        }
        // The three hard fights count for both fight quests: quest 2 reaches 3/3 and quest 3 is
        // complete too.
        Assert.Equal(3, QuestsInfo.quests[2].RequirementCurrent);
        Assert.True(QuestsInfo.quests[3].Available);
        for (int i = 0; i < 6; i++)
        {
            quests.AddEventResult(QuestItem.Quest_Requirements.FIGHT_LEVEL_NORMAL);
        }
        // Three hard fights plus six normal ones make nine of ten, so the last open quest and the
        // final quest are not done yet.
        Assert.False(QuestsInfo.finalQuest.Available);
        quests.AddEventResult(QuestItem.Quest_Requirements.FIGHT_LEVEL_NORMAL);

        Assert.True(QuestsInfo.finalQuest.Available);
        List<QuestItem> listed = quests.GetCurrentQuests();
        // The four quests plus the final quest, which is listed last.
        Assert.Equal(5, listed.Count);
        Assert.Same(QuestsInfo.finalQuest, listed[4]);
        Assert.Equal(4, quests.GetNumberOfQuestsCompleted());
        quests.ResetQuests();
    }

    [Fact]
    public void VaultOpeningsFillTheVaultAchievementWhoseTiersAreClaimedInThePanelAndSortLast()
    {
        Play.Start();
        // The day claimed at the start counts a day played; a fight's reward levels the player up.
        Assert.Equal(1, AchievementManager.Instance.GetAchievements(AchievementProgressCondition.PLAY_FOR_DAYS)[0].TotalProgress);
        // Gives exactly the experience needed for the next level, so the level-reached achievement
        // must equal the new level.
        DALVIVAN_PersistentDataManager.Instance.GetPrize(new PrizeData { PlayerExperience = Data().Player.ExpToLevelUp }, "Continuity", "Level", false);
        Assert.Equal(Data().Player.Level, AchievementManager.Instance.GetAchievements(AchievementProgressCondition.REACH_PLAYER_LEVEL)[0].TotalProgress);
        AchievementData vaults = AchievementManager.Instance.GetAchievements(AchievementProgressCondition.UNLOCK_VAULTS)[0];
        // Posts as many openings as the last tier needs, so every tier has its progress when the
        // panel opens.
        for (int i = 0; i < vaults.Tiers[vaults.Tiers.Length - 1].RequiredProgress; i++)
        {
            DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_OPEN_VAULT, null);
        }
        Program.Command("wait 0.1");
        Program.Command("tap " + Bar + "/Achievements Button");
        Transform grid = Program.Resolve(Bar + "/PopUp Achievements/Achievements-SubGrid").transform;
        Achievement_View row = null;
        // Finds the row showing the vault achievement; if none matches, row stays null and PathOf
        // fails below.
        foreach (Transform child in grid)
        {
            if (child.GetComponent<Achievement_View>().Achievement == vaults)
            {
                row = child.GetComponent<Achievement_View>();
            }
        }
        string path = Program.PathOf(row.gameObject);
        // The row describes and counts against the first tier's target, here 3 vaults.
        Assert.Equal("Open 3 vaults", Text(path + "/Description"));
        Assert.Equal("3/3", Text(path + "/Progress"));

        PlayerData player = Data().Player;
        // Claims one tier per tap; after each claim the balances must rise by exactly that tier's
        // reward and, until the last, the next tier becomes active.
        for (int tier = 0; tier < vaults.Tiers.Length; tier++)
        {
            PrizeData reward = vaults.Tiers[tier].Reward;
            int hard = player.HardCoin, tickets = player.Tickets;
            Program.Command("tap " + path + "/Claim/Button");
            // The rewards stay shown while tiers remain.
            Assert.Equal(tier < vaults.Tiers.Length - 1, Shown(path + "/Rewards"));
            Assert.Equal(hard + reward.HardCoin, player.HardCoin);
            Assert.Equal(tickets + reward.Tickets, player.Tickets);
            if (tier < vaults.Tiers.Length - 1)
            {
                Assert.Equal(tier + 1, vaults.ActiveTierIndex);
                Assert.Equal("Open " + vaults.Tiers[tier + 1].RequiredProgress + " vaults", Text(path + "/Description"));
            }
        }
        Assert.True(vaults.Completed);
        Assert.False(Shown(path + "/Claim"));
        // The panel counts claimed tiers against the number of tiers of all achievements, so this
        // one achievement adds all its tiers.
        Assert.Equal(vaults.Tiers.Length + "/" + AchievementManager.Instance.GetNumberOfTiers(), Text(Bar + "/PopUp Achievements/Achievements-CompletedAmount/AmountText"));

        Program.Command("tap " + Bar + "/PopUp Achievements/Button Close");
        Program.Command("tap " + Bar + "/Achievements Button");
        // Reopening the panel sorts the completed achievement to the last row.
        Assert.Equal(grid.childCount - 1, row.transform.GetSiblingIndex());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void LevelUpForHardCoinShowsTheCanvasAndShortOfHardCoinTheBuyPopupAsksTheStore()
    {
        Play.Start();
        PlayerData player = Data().Player;
        int hard = player.HardCoin;
        // Row [1] of LevelCutTable is the price of leaving level 1, shown on the level-up button.
        int cost = Data().GlobalVariablesCollection.LevelCutTable[1].Money;
        Program.Command("tap " + Bar + "/PlayerLevelButton");
        Assert.Equal(cost.ToString(), Text(Bar + "/Player Panel/Button LevelUp/ButtonLevelUpText"));

        Program.Command("tap " + Bar + "/Player Panel/Button LevelUp");
        Program.Command("wait 0.5");

        Assert.Equal(2, player.Level);
        // The player pays the price and then gets the level-up prize of row [1], so the net change
        // is the prize minus the cost.
        Assert.Equal(hard - cost + Data().GlobalVariablesCollection.PlayerLevelUpCutsTable[1].HardCoin, player.HardCoin);
        // The hard coin spent on the level counts toward the spend-hard-coin achievement.
        Assert.Equal(cost, AchievementManager.Instance.GetAchievements(AchievementProgressCondition.USE_HARDCOIN)[0].TotalProgress);
        Assert.Equal("2", Text("Level Up Canvas(Clone)/Level Up Icon/Level"));
        // The menu panel is faded out while the level-up canvas is shown.
        Assert.Equal(0f, Program.Resolve("Main Canvas/Menu Panel").GetComponent<CanvasGroup>().alpha);
        Program.Command("tap Level Up Canvas(Clone)/Button Close");
        Program.Command("wait 0.5");
        Assert.Equal(1f, Program.Resolve("Main Canvas/Menu Panel").GetComponent<CanvasGroup>().alpha);

        // The next level costs more than is left.
        hard = player.HardCoin;
        // Precondition: what is left must not cover the level 2 price, so the next tap takes the
        // buy popup path.
        Assert.True(hard < Data().GlobalVariablesCollection.LevelCutTable[2].Money);
        Program.Command("tap " + Bar + "/Player Panel/Button LevelUp");
        Assert.Equal(2, player.Level);
        Assert.Equal("Do you want to buy " + ShopItems.HARDCOIN_PACKS[1].Quantity, Text(Bar + "/Quests-NoHardCoin/Text Buy"));
        string log = Logged(() => Program.Command("tap " + Bar + "/Quests-NoHardCoin/Button"));
        // Without a paid purchase the store logs this line for the offered pack and adds nothing,
        // which 302 checks.
        Assert.Contains("[Purchasing] Not paid: " + ShopItems.HARDCOIN_PACKS[1].Id, log);
        Assert.False(Shown(Bar + "/Quests-NoHardCoin"));
        Assert.Equal(hard, player.HardCoin);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ANewFragmentLightsTheCharactersBadgeKeptInTheSaveAndAReadyVaultTheShopEmphasis()
    {
        string dir = Play.Start();
        const string badges = "Main Canvas/Menu Panel/Button Nav Scene Characters/Notification Labels Characters";
        Assert.False(Shown(badges + "/Fragments"));

        // A fragment won as the rewards give it, enough to upgrade Tracy.
        Data().Player.Fragments.AddObject("Tracy", 1);
        // The fragment is added straight to the save and the check run on it, as a reward would.
        DALVIVAN_PersistentDataManager.Instance.CheckIGNAfterFragment(DALVIVAN_PersistentDataManager.Instance.GetGenericCharacterByName("Tracy"));
        Program.Command("tap " + Bar + "/Button Home");
        // Returning home and waiting lets the badges refresh from the notification manager.
        Program.Command("wait 2");

        Assert.True(Shown(badges + "/Fragments"));
        Assert.True(DALVIVAN_IGNotificationManager.Instance.HasCharacterFragments("Tracy"));
        Assert.False(Shown("Main Canvas/Menu Panel/Shop Panel/Buy Emphasis"));
        // A vault opened with a video, as the shop does.
        DALVIVAN_TimeManager.Instance.SeeVideoVault(0);
        Program.Command("quit");

        // Back when the vault's video can be seen again.
        Engine.Reset();
        Application.persistentDataPath = dir;
        // The bronze vault time is written one hour past its cooldown, so the next start finds the
        // vault ready.
        PlayerPrefs.SetString("vaultBronze", DateTime.Now.AddHours(-Constants.SHOP_HOURS_TO_VAULT_BRONZE - 1).ToBinary().ToString());
        Play.Start(dir);

        // The fragment badge is still lit after the restart because it was kept in the save.
        Assert.True(Shown(badges + "/Fragments"));
        Assert.True(Shown("Main Canvas/Menu Panel/Shop Panel/Buy Emphasis"));
        Assert.True(Shown("Main Canvas/Menu Panel/Shop Panel/Button Nav Scene Shop T1"));
        Assert.Empty(Engine.Errors);
    }

    // New characters come first, then fragments, then abilities; an ability already queued is not
    // queued twice.
    [Fact]
    public void NotificationsQueueByTypeAndAnAbilityOnlyOnce()
    {
        Engine.Reset();
        DALVIVAN_IGNotificationManager manager = Build.Obj<DALVIVAN_IGNotificationManager>("IGNotificationManager");
        // Kali's ability 0 is sent twice; the queue must keep it once.
        DALVIVAN_IGNotificationSender[] sent =
        {
            new DALVIVAN_IGNotificationSender("Kali", IN_GAME_NOTIFICATION_TYPE.HABILITY_UP, 0),
            new DALVIVAN_IGNotificationSender("Tracy", IN_GAME_NOTIFICATION_TYPE.FRAGMENT_UP),
            new DALVIVAN_IGNotificationSender("Kali", IN_GAME_NOTIFICATION_TYPE.HABILITY_UP, 0),
            new DALVIVAN_IGNotificationSender("Zap", IN_GAME_NOTIFICATION_TYPE.NEW_CHARACTER),
        };
        foreach (DALVIVAN_IGNotificationSender sender in sent)
        {
            manager.OnEvent(EVENT_TYPE.SEND_IG_NOTIFICATION, null, sender);
        }

        List<IGNNotificationInfo> queue = manager.GetSenders();
        // Queued by type rather than arrival: new character first, then fragment, then ability,
        // three entries in all.
        Assert.Equal(new[] { "Zap", "Tracy", "Kali" }, queue.ConvertAll(i => i.CharacterName));
        Assert.True(manager.IsCharacterNew("Zap"));
        Assert.True(manager.HasCharacterHabilityAt("Kali", 0));
    }

    [Fact]
    public void TheOfferShowsOnceTheTutorialIsDoneAndOnlyAPaidBuyGrantsThePack()
    {
        Play.Start();
        const string offer = "Main Canvas/Offer Popup/Offer Holder";
        Assert.True(Shown(offer));
        // The offer timer starts just under 48 hours.
        Assert.StartsWith("47:59:", Text(offer + "/Timer"));
        PlayerData player = Data().Player;
        int soft = player.SoftCoin, hard = player.HardCoin;

        // A tap without a paid purchase leaves the balance and the offer as they were.
        Program.Command("tap " + offer + "/Buy Button");
        Assert.Equal(soft, player.SoftCoin);
        Assert.True(Shown(offer));

        // Only this tap runs inside Play.Paid, and it is the one that grants the pack.
        Play.Paid(() => Program.Command("tap " + offer + "/Buy Button"));
        Assert.Equal(soft + 3000, player.SoftCoin);
        Assert.Equal(hard + 500, player.HardCoin);
        Assert.Equal(70, player.Fragments.QuantityOf("Mandy"));
        // The claim effect shows first, and the offer is gone after 1.5 seconds.
        Assert.True(Shown(offer + "/FX Claim Button"));
        Program.Command("wait 1.5");
        Assert.False(Shown(offer));

        // Bought: it never shows again.
        Program.Command("tap " + Bar + "/Button Home");
        Program.Command("wait 2");
        // Coming back home does not show a bought offer again.
        Assert.False(Shown(offer));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PauseSchedulesFuelVaultAndMissionNotificationsThatResumeAndTheNextStartCancel()
    {
        string dir = Play.Start();
        Assert.Empty(NotificationManager.Scheduled);
        // A fight's fuel spent as the party selection does, and a vault opened as the shop does.
        DALVIVAN_PersistentDataManager.Instance.SetAttempt();
        DALVIVAN_TimeManager.Instance.SeeVideoVault(0);
        PlayerData player = Data().Player;

        Program.Command("pause");

        // Pausing schedules three notifications in this order: energy full, vault available, new
        // missions.
        Assert.Equal(3, NotificationManager.Scheduled.Count);
        Assert.Equal(NotificationController.NOTIFICATION_MSG_ENERGY_FULL, NotificationManager.Scheduled[0].Message);
        // Level + 59 is the full energy and each missing point takes 6 minutes; at level 1 with 50
        // energy that is (60 − 50) × 6 = 60 minutes.
        Assert.Equal(TimeSpan.FromMinutes((player.Level + 59 - player.Energy) * 6), NotificationManager.Scheduled[0].Delay);
        Assert.Equal(NotificationController.NOTIFICATION_MSG_VAULT_AVAILABLE, NotificationManager.Scheduled[1].Message);
        // Slightly under the bronze cooldown because a little time has passed since the vault was
        // opened.
        Assert.InRange(NotificationManager.Scheduled[1].Delay.TotalHours, Constants.SHOP_HOURS_TO_VAULT_BRONZE - 0.01, Constants.SHOP_HOURS_TO_VAULT_BRONZE);
        Assert.Equal(NotificationController.NOTIFICATION_MSG_NEW_MISSIONS, NotificationManager.Scheduled[2].Message);

        // Resuming cancels everything scheduled at pause.
        Program.Command("resume");
        Assert.Empty(NotificationManager.Scheduled);

        Program.Command("pause");
        Assert.Equal(3, NotificationManager.Scheduled.Count);
        Program.Command("quit");
        Play.Start(dir);
        // A new start cancels what the last pause scheduled.
        Assert.Empty(NotificationManager.Scheduled);
        Assert.Empty(Engine.Errors);
    }
}
