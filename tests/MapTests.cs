/*
 * Plays the way from the main menu to a fight for a new player: the world selection, a chapter's
 * map with its level panel and fuel popup, and the party selection, and then checks the active
 * scene, the visible objects and the saved data. Each game test changes the chapter or player data
 * directly through the persistent data manager before opening a scene, so the scene shows that
 * state. The Fight and Rewards scenes are registered empty, so reaching them only shows as the
 * active scene's name. The last two tests work on a Chapter and a FightData alone, with no game
 * started.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Choosing where and with whom to fight: the world selection, a chapter's map with its level panel
// and fuel popup, and the party selection, played from a fresh start; and the rules they rest on.
public class MapTests
{
    /// <summary>
    /// Ends with a slash so button and label names can be appended to the first world card's path.
    /// </summary>
    private const string FirstCard = "Canvas/Content/Scroll/Worlds/world(Clone)[0]/";
    /// <summary>
    /// Ends in "Level " so a level number can be appended, as in "Level 1".
    /// </summary>
    private const string LevelPanel = "Canvas/Content/Maps/Map 1/Map Levels/Level ";

    // A new player's start (the daily rewards claimed) up to the main menu. The fight and the
    // rewards are other scenes' jobs: here they are empty, so a path ends where the game loads them.
    private static void StartAtMainMenu()
    {
        // The scenes are registered in the start callback so loading Fight or Rewards switches to
        // an empty scene instead of a real one.
        Play.Start(started: () =>
        {
            SceneManager.Register("Fight", () => { });
            SceneManager.Register("Rewards", () => { });
        });
    }

    // From the main menu to the first chapter's map in that mode.
    private static void OpenFirstChapter(bool hard)
    {
        Program.Command("tap Button Nav Scene WorldSelection");
        Program.Command("wait 1");
        Program.Command("tap " + FirstCard + (hard ? "Button Hard" : "Button Normal"));
        Program.Command("wait 1");
        // Fails right here if the map did not open, before any caller reads its objects.
        Assert.Equal("Map", SceneManager.GetActiveScene().name);
    }

    private static DALVIVAN_PersistentDataManager Manager()
    {
        return DALVIVAN_PersistentDataManager.Instance;
    }

    private static PlayerData Player()
    {
        return Manager().GetData().Player;
    }

    private static Chapter Desert()
    {
        // The desert chapter is the first entry in the save's chapters.
        return Manager().GetData().Chapters[0];
    }

    // Any object under the active scene's canvas, shown or hidden.
    private static GameObject Child(string name)
    {
        // Searches from the object tagged mainCanvas in whichever scene is active, so it must be
        // called after the scene has loaded.
        return Build.Child(GameObject.FindWithTag("mainCanvas").transform, name).gameObject;
    }

    private static bool Interactable(string name)
    {
        // Reads the Button's interactable flag; an object without a Button throws.
        return Child(name).GetComponent<Button>().interactable;
    }

    [Fact]
    public void WorldSelectionShowsACardPerChapterAndOpensTheChosenMap()
    {
        StartAtMainMenu();
        // One normal win with two stars is what the first card must show as 2/9.
        Desert().Levels[0].Fights[0].Result.Result = FightEndResultData.ResultType.WIN_2;

        Program.Command("tap Button Nav Scene WorldSelection");
        Program.Command("wait 1");
        Assert.Equal("WorldSelection", SceneManager.GetActiveScene().name);
        string shown = Program.Show();
        Assert.Contains(FirstCard + "Title \"Desert\"", shown);
        Assert.Contains(FirstCard + "Normal Stars \"2/9\"", shown);
        Assert.Contains(FirstCard + "Hard Stars \"0/9\"", shown);
        // The tutorial's auxiliary "Training" chapter gets no card.
        Assert.Equal(4, GameObject.Find("Worlds").transform.childCount);
        Assert.Contains("Canvas/Content/Scroll/Worlds/world(Clone)[3]/Title \"Swamp\"", shown);
        Assert.DoesNotContain("Title \"Training\"", shown);
        // Hard mode on the first card is still locked, and the second world is blocked with its
        // normal button disabled.
        Assert.False(Program.Resolve(FirstCard + "Button Hard").GetComponent<Button>().interactable);
        Assert.True(Program.Resolve("Canvas/Content/Scroll/Worlds/world(Clone)[1]/Blocked Panel").activeSelf);
        Assert.False(Program.Resolve("Canvas/Content/Scroll/Worlds/world(Clone)[1]/Button Normal").GetComponent<Button>().interactable);

        Program.Command("tap Button Nav Scene Back");
        Program.Command("wait 1");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);

        OpenFirstChapter(false);
        Assert.Same(Desert(), Manager().Chapter);
        Assert.False(Manager().HardMode);
        Assert.Contains("Canvas/Content/Title \"Desert\"", Program.Show());

        // A chapter stored without a name falls back to the second one, and its map is shown.
        Desert().Name = string.Empty;
        Play.Tap("Button Nav Scene Back", 1);
        Play.Tap(FirstCard + "Button Normal", 1);
        Assert.True(Child("Map 2").activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void MapShowsTheSelectedLevelsPrizesStarsAndAttemptsAndGoesBack()
    {
        StartAtMainMenu();
        // The hard mode opens once the chapter is finished in normal mode; the first hard level was won with two stars.
        Desert().Levels[0].Fights[1].Blocked = false;
        Desert().Levels[0].Fights[1].Result.Result = FightEndResultData.ResultType.WIN_2;
        Desert().Levels[1].Fights[1].DoLevelAttempt();

        OpenFirstChapter(true);
        Assert.Contains("Canvas/Content/Title \"Desert - HARD\"", Program.Show());
        Program.Command("tap " + LevelPanel + "1/Map Level Fragment(Clone)");
        FightData fight = Desert().Levels[0].Fights[1];
        Assert.Same(fight, Manager().Fight);
        // A two-star result lights the first two of the three star buttons.
        Assert.Equal(new[] { true, true, false }, Array.ConvertAll(Child("Star Holder").GetComponentsInChildren<Button>(), b => b.interactable));
        Transform prizes = Child("Items holder").transform;
        // The panel has four prize slots; only as many as the prize has objects are shown.
        for (int i = 0; i < 4; i++)
        {
            Assert.Equal(i < fight.Prize.Objects.Count, prizes.GetChild(i).gameObject.activeSelf);
        }
        Assert.Same(Manager().GetObject(fight.Prize.Objects[0]).Icon, Build.Child(prizes.GetChild(0), "Object").GetComponent<Image>().sprite);
        Assert.Same(Manager().GetFragment(fight.Prize.Fragment).Icon, Child("Char Piece").GetComponent<Image>().sprite);
        Assert.True(Child("Attempts").activeSelf);

        // The next level: one of its three attempts used, still blocked.
        Program.Command("tap " + LevelPanel + "2/Map Level Fragment Blocked(Clone)");
        Transform attempts = Child("Attempts").transform;
        // One attempt used ticks only the first of the three marks.
        Assert.Equal(new[] { true, false, false }, Array.ConvertAll(new[] { 0, 1, 2 }, i => Build.Child(attempts.GetChild(i), "Tick").gameObject.activeSelf));
        Assert.True(Child("Locked Level").activeSelf);
        Assert.False(Interactable("Button Fight"));
        // The fight button shows the level's energy cost even while the level is locked.
        Assert.Contains("Button Fight/Text \"" + Desert().Levels[1].Fights[1].EnergyCost + "\"", Program.Show());

        Program.Command("tap Button Nav Scene Back");
        Program.Command("wait 1");
        Assert.Equal("WorldSelection", SceneManager.GetActiveScene().name);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void WithoutFuelTheFightOpensThePopupWhichRefillsForHardCoinOrVideosWithinTheirLimit()
    {
        StartAtMainMenu();
        int cost = Desert().Levels[0].Fights[0].EnergyCost;
        // A player who has spent the fuel.
        Player().Energy = cost - 1;
        OpenFirstChapter(false);

        Program.Command("tap Button Fight");
        Assert.Equal("Map", SceneManager.GetActiveScene().name);
        Assert.True(Child("PopUp Fuel").activeSelf);
        Program.Command("tap Button Video");
        // A video adds its fixed amount to what was left: cost − 1 + VIDEO_ENERGY_VALUE.
        Assert.Equal(cost - 1 + Constants.VIDEO_ENERGY_VALUE, Player().Energy);
        Assert.False(Child("PopUp Fuel").activeSelf);

        Player().Energy = cost - 1;
        int hardCoin = Player().HardCoin;
        Program.Command("tap Button Fight");
        Program.Command("tap Button HardCoin");
        // Hard coin fills energy to the full Level + 59 and costs HARDCOIN_ENERGY_VALUE.
        Assert.Equal(Player().Level + 59, Player().Energy);
        Assert.Equal(hardCoin - Constants.HARDCOIN_ENERGY_VALUE, Player().HardCoin);

        // The rest of the period's videos; the popup then offers the hard coin refill only.
        for (int i = 1; i < Constants.MAX_VIDEO_ENERGY; i++)
        {
            Player().Energy = cost - 1;
            Program.Command("tap Button Fight");
            Program.Command("tap Button Video");
        }
        Assert.False(DALVIVAN_TimeManager.Instance.CanSeeVideoEnergy());
        Player().Energy = cost - 1;
        // Leaving and reopening the map shows the popup again with the video refill hidden.
        Program.Command("tap Button Nav Scene Back");
        Program.Command("wait 1");
        Program.Command("tap " + FirstCard + "Button Normal");
        Program.Command("wait 1");
        Program.Command("tap Button Fight");
        Assert.True(Child("PopUp Fuel").activeSelf);
        Assert.False(Child("Video Refill").activeSelf);
        // The hard coin button is enabled only when the player can pay the refill.
        Assert.Equal(Player().HardCoin >= Constants.HARDCOIN_ENERGY_VALUE, Interactable("Button HardCoin"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AutoWinSpendsATicketAndTheFuelAndGoesToRewardsWithThreeStars()
    {
        StartAtMainMenu();
        // The first level won with three stars before; the second never won.
        Desert().Levels[0].Fights[0].Result.Result = FightEndResultData.ResultType.WIN_3;
        Desert().Levels[1].Fights[0].Blocked = false;
        int tickets = Player().Tickets, fuel = Player().Energy;
        OpenFirstChapter(false);
        // Before a level won with three stars is selected, auto-win is disabled.
        Assert.False(Interactable("Button AutoWin"));

        Program.Command("tap " + LevelPanel + "1/Map Level(Clone)");
        Program.Command("tap Button AutoWin");
        Program.Command("wait 1");

        Assert.Equal("Rewards", SceneManager.GetActiveScene().name);
        Assert.Equal(tickets - Desert().Levels[0].Fights[0].TicketCost, Player().Tickets);
        Assert.Equal(fuel - Desert().Levels[0].Fights[0].EnergyCost, Player().Energy);
        // The rewards scene gets three stars through PlayerPrefs.
        Assert.Equal(3, PlayerPrefs.GetInt("StarsResult"));
        Assert.True(Manager().UsedTickets);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ReloadButtonsRefillAFragmentLevelsAttemptsWithAVideoOnceADayThenForHardCoin()
    {
        StartAtMainMenu();
        FightData fight = Desert().Levels[0].Fights[1];
        fight.Blocked = false;
        // Three attempts use them all, so the fight button is hidden and the countdown shows.
        for (int i = 0; i < 3; i++)
        {
            fight.DoLevelAttempt();
        }
        OpenFirstChapter(true);
        Assert.False(Child("Button Fight").activeSelf);
        // The countdown starts just under 12 hours after the last attempt.
        Assert.StartsWith("11:59:", Child("Counter").GetComponent<TMPro.TextMeshProUGUI>().text);

        Program.Command("tap Button ReloadVideo");
        Program.Command("wait 1");
        Assert.Equal(0, fight.Attempts);
        Assert.True(Child("Button Fight").activeSelf);
        Assert.False(Child("Button ReloadVideo").activeSelf);

        for (int i = 0; i < 3; i++)
        {
            fight.DoLevelAttempt();
        }
        // Without the hard coin, the reload is there but greyed out.
        int hardCoin = Player().HardCoin;
        // One coin short of the reload price.
        Player().HardCoin = Constants.HARDCOIN_ENERGY_VALUE - 1;
        // Selecting the level again refreshes the panel with the new balance.
        Program.Command("tap " + LevelPanel + "1/Map Level Fragment(Clone)");
        Assert.False(Child("Button ReloadVideo").activeSelf);
        string reload = Program.PathOf(Child("Button ReloadHard (1)"));
        // Show lists a button that cannot be tapped without the "[tap]" prefix; with enough coin,
        // 659 expects the prefix.
        Assert.Contains("      " + reload + "\n", Program.Show());
        Player().HardCoin = hardCoin;
        Program.Command("tap " + LevelPanel + "1/Map Level Fragment(Clone)");
        Assert.Contains("[tap] " + reload + "\n", Program.Show());
        Program.Command("tap Button ReloadHard (1)");
        Program.Command("wait 1");
        Assert.Equal(0, fight.Attempts);
        Assert.Equal(hardCoin - Constants.HARDCOIN_ENERGY_VALUE, Player().HardCoin);
        Assert.True(Child("Button Fight").activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AFragmentLevelsAttemptsComeBackTwelveHoursAfterTheLast()
    {
        StartAtMainMenu();
        FightData fight = Desert().Levels[0].Fights[1];
        fight.Blocked = false;
        fight.Attempts = 3;
        // Stored as DateTime.ToBinary text, 12 hours and one minute ago, so opening the map gives
        // the attempts back.
        fight.LastTime = DateTime.Now.AddHours(-12).AddMinutes(-1).ToBinary().ToString();

        OpenFirstChapter(true);

        Assert.Equal(0, fight.Attempts);
        Assert.True(Child("Button Fight").activeSelf);
        Assert.False(Child("Counter").activeSelf);
        Assert.False(Child("Button ReloadHard").activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PartySelectionTakesOutAndAddsCharactersAndPlaysWithThatSquadAndTheFuel()
    {
        StartAtMainMenu();
        List<Character> characters = Player().Characters;
        int cost = Desert().Levels[0].Fights[0].EnergyCost;
        // Just enough fuel.
        Player().Energy = cost;
        OpenFirstChapter(false);
        Program.Command("tap Button Fight");
        Program.Command("wait 1");
        Assert.Equal("PartySelection", SceneManager.GetActiveScene().name);
        Assert.Contains("Button Play/Fuel \"" + cost + "\"", Program.Show());

        // The squad already holds the first character; adding the second and then tapping party
        // slot 1 leaves [null, second, null, null].
        Program.Command("tap Collection 2");
        Program.Command("tap Party 1");
        Assert.Equal(new[] { null, characters[1], null, null }, Manager().Squad.ToArray());
        Program.Command("tap Button Close Collection");
        Program.Command("tap Button Nav Scene Back");
        Program.Command("wait 1");
        Assert.Equal("Map", SceneManager.GetActiveScene().name);
        // Going back compacts the squad, dropping the empty slots.
        Assert.Equal(new[] { characters[1] }, Manager().Squad.ToArray());

        Program.Command("tap Button Fight");
        Program.Command("wait 1");
        // Adds the third character after the second, and playing spends all the fuel.
        Program.Command("tap Collection 3");
        Program.Command("tap Button Close Collection");
        Program.Command("tap Button Play");
        Program.Command("wait 1");
        Assert.Equal("Fight", SceneManager.GetActiveScene().name);
        Assert.Equal(new[] { characters[1], characters[2] }, Manager().Squad.ToArray());
        Assert.Equal(0, Player().Energy);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheSquadHoldsAtMostFourAndTheCollectionPagesBySix()
    {
        StartAtMainMenu();
        DALVIVANEditorData data = Manager().GetData();
        foreach (string name in new[] { "Rusty", "Sparks", "Bolt", "Ace" })
        {
            Manager().UnlockCharacter(data.GetCharacterByName(name));
        }
        List<Character> characters = Player().Characters;
        OpenFirstChapter(false);
        Program.Command("tap Button Fight");
        Program.Command("wait 1");

        // Four taps add characters 1 to 4 to a squad that already holds character 0; only three
        // fit, so it stays at the first four.
        for (int i = 2; i <= 5; i++)
        {
            Program.Command("tap Collection " + i);
        }
        Assert.Equal(characters.GetRange(0, 4), Manager().Squad);

        // The collection shows six per page, so the first slot of page two is characters[6].
        Program.Command("tap Button Next Page");
        Program.Command("tap Collection 1");
        // A full squad does not take another character.
        Assert.DoesNotContain(characters[6], Manager().Squad);
        // Emptying party slot 2 lets the next pick fill that slot, index 1.
        Program.Command("tap Party 2");
        Program.Command("tap Collection 1");
        Assert.Same(characters[6], Manager().Squad[1]);
        // The second page holds only characters[6] here, so its second frame is empty.
        Assert.True(Child("Collection 2").GetComponent<DALVIVAN_CharacterFrame>().GetIsEmpty());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AChaptersStarsAreTheBestResultsOfItsLevelsPerMode()
    {
        Chapter chapter = new Chapter();
        for (int i = 0; i < 3; i++)
        {
            chapter.Levels.Add(new ChapterLevelData());
        }
        chapter.Levels[0].Fights[0].Result.Result = FightEndResultData.ResultType.WIN_3;
        chapter.Levels[1].Fights[0].Result.Result = FightEndResultData.ResultType.WIN_1;
        chapter.Levels[2].Fights[1].Result.Result = FightEndResultData.ResultType.WIN_2;

        // Normal stars are 3 + 1 = 4 from the first fight of each level; hard stars come from the
        // second fight, only level 3 with 2.
        Assert.Equal(4, chapter.GetStarsInNormal());
        Assert.Equal(2, chapter.GetStarsInHard());
        // Each total is three stars per level, 3 × 3 = 9, whatever the results.
        Assert.Equal(9, chapter.starsNormalTotal);
        Assert.Equal(9, chapter.starsHardTotal);
    }

    [Fact]
    public void TheThirdAttemptStampsTheCooldownAndAResetKeepsTheStamp()
    {
        FightData fight = new FightData();
        fight.DoLevelAttempt();
        fight.DoLevelAttempt();
        // The first two attempts leave LastTime null; only the third stamps it.
        Assert.Null(fight.LastTime);
        fight.DoLevelAttempt();
        Assert.Equal(3, fight.Attempts);
        Assert.True((DateTime.Now - DateTime.FromBinary(long.Parse(fight.LastTime))).TotalSeconds < 5);

        string stamp = fight.LastTime;
        // Resetting the attempts clears the count but keeps the stamp.
        fight.ResetLevelAttempts();
        Assert.Equal(0, fight.Attempts);
        Assert.Equal(stamp, fight.LastTime);
    }
}
