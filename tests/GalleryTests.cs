/*
 * Plays the gallery, the character profile, unlocking and the item search as a user does, starting
 * each test from a fresh game with Play.Start. Helpers read the player's data through the
 * persistent data manager singleton and reach the profile only by tapping through the gallery.
 * Screen checks match the text dump of Program.Show, where each line is a path followed by its
 * quoted text. The tests that go through scenes end by checking that Engine.Errors stayed empty;
 * the last two call the manager's search and requirement methods directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The gallery, a character's profile (level up, abilities, evolution, switching, tabs, searches),
// the unlock of a character and the search of items among the levels, played as a user does; and
// the rules they rest on.
public class GalleryTests
{
    /// <summary>
    /// Reads whatever game Play.Start set up; each helper below goes through it, so none works
    /// before a game is started.
    /// </summary>
    private static DALVIVAN_PersistentDataManager Data()
    {
        return DALVIVAN_PersistentDataManager.Instance;
    }

    private static PlayerData Player()
    {
        return Data().GetData().Player;
    }

    /// <summary>
    /// Returns null when the player does not own a character of that name, which the unlock test
    /// relies on for Rusty.
    /// </summary>
    private static Character Owned(string name)
    {
        return Player().Characters.Find(c => c.Name == name);
    }
    /// <summary>
    /// First throws if no tile has that name, so the Characters scene must be open when this is
    /// called.
    /// </summary>
    private static DALVIVAN_GalleryCharacter Tile(string name)
    {
        return GameObject.Find("Characters Grid").GetComponentsInChildren<DALVIVAN_GalleryCharacter>().First(t => t.GetCharacter().Name == name);
    }

    private static void OpenGallery()
    {
        // The scene check comes straight after the tap, so the load is expected to finish within
        // Play.Tap.
        Play.Tap("Button Nav Scene Characters");
        Assert.Equal("Characters", SceneManager.GetActiveScene().name);
    }

    private static void OpenProfile(string name)
    {
        // The profile is reached by a tile tap, so Data().GalleryCharacter is set the way the game
        // sets it, not by the test.
        OpenGallery();
        Play.Tap(Program.PathOf(Tile(name).gameObject));
        Assert.Equal("CharacterProfile", SceneManager.GetActiveScene().name);
    }

    private static GameObject Find(string path)
    {
        return Program.Resolve(path);
    }

    // Records the scene each CHANGE_SCENE asks for.
    [Fact]
    public void GalleryShowsOwnedCharactersFirstAndATapOpensTheirProfile()
    {
        Play.Start();
        OpenGallery();
        DALVIVAN_GalleryCharacter[] tiles = GameObject.Find("Characters Grid").GetComponentsInChildren<DALVIVAN_GalleryCharacter>();
        // Owned characters must lead the grid: the run of unlocked tiles from the start has to
        // match the owned count, so a locked tile before an owned one fails.
        Assert.Equal(Player().Characters.Count, tiles.TakeWhile(t => !t.IsLocked).Count());
        // Tracy's tile shows 14 of 15 fragments toward her next step.
        Assert.Contains(Program.PathOf(Tile("Tracy").gameObject) + "/Fragment Bar/Fragments \"14/15\"", Program.Show());

        Play.Tap(Program.PathOf(Tile("Betsy").gameObject));

        Assert.Equal("CharacterProfile", SceneManager.GetActiveScene().name);
        // Assert.Same: the profile works on the very Character object in the player's list.
        Assert.Same(Owned("Betsy"), Data().GalleryCharacter);
        string shown = Program.Show();
        Assert.Contains("Character UI/Character Name \"Betsy\"", shown);
        Assert.Contains("Fragments/_Slider/Number \"0/25\"", shown);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void LevelUpSpendsSoftCoinUpToThePlayersLevelThenShowsTheLevelPopup()
    {
        Play.Start();
        // Raising the player's level leaves room for one character level, since a character cannot
        // pass the player's level.
        Data().AddLevel();
        OpenProfile("Betsy");
        Character betsy = Owned("Betsy");
        int coins = Player().SoftCoin, cost = betsy.MoneyToNextLevel;

        Play.Tap("Button LevelUp");

        Assert.Equal(2, betsy.Level);
        Assert.Equal(coins - cost, Player().SoftCoin);
        Assert.Contains("Main Bar/Resources/Soft Coin/Amount \"" + (coins - cost) + "\"", Program.Show());
        Assert.Contains("Character UI/Level \"2\"", Program.Show());

        // At the player's level further taps neither level up nor spend coins; they open PopUp
        // Level, which is gone again after about three seconds.
        Play.Tap("Button LevelUp", 0.5f);
        Play.Tap("Button LevelUp", 0.5f);

        Assert.Equal(2, betsy.Level);
        Assert.Equal(coins - cost, Player().SoftCoin);
        Assert.NotNull(Find("PopUp Level"));
        Program.Command("wait 3");
        Assert.Null(GameObject.Find("PopUp Level"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ImprovingAnAbilityTakesItsObjectsAndCoins()
    {
        Play.Start();
        // Only Springs are given, yet the improvement goes through and leaves none of the four
        // objects, so this first step takes exactly two Springs.
        Player().Objects.AddObject("Spring", 2);
        OpenProfile("Betsy");
        Hability smash = Owned("Betsy").Habilities[0];
        int coins = Player().SoftCoin, cost = Data().GetData().GlobalVariablesCollection.HabilityLevel[0].Money[0];

        Play.Tap("Button Improve");

        Assert.Equal(1, smash.Level);
        Assert.Equal(coins - cost, Player().SoftCoin);
        foreach (string needed in new[] { "Spring", "Fuse", "Screw", "Gear" })
        {
            Assert.Equal(0, Player().Objects.QuantityOf(needed));
        }
        string shown = Program.Show();
        Assert.Contains("Main Bar/Resources/Soft Coin/Amount \"" + (coins - cost) + "\"", shown);
        // The screen shows levels one-based: Level 1 in data appears as "2".
        Assert.Contains("Content[0]/Ability[0]/Level \"2\"", shown);
        // With the Springs spent, the next improvement cannot be afforded and the button is
        // disabled.
        Assert.False(Find("Button Improve").GetComponent<Button>().interactable);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void EvolvingWithFragmentsRaisesTheSubRarityAndUnlocksTheNextAbility()
    {
        Play.Start();
        // One fragment on top of the 14 fills the 15 needed; after the evolve the bar restarts at
        // 0/25.
        Player().Fragments.AddObject("Tracy", 1);
        OpenProfile("Tracy");
        Character tracy = Owned("Tracy");
        Assert.False(tracy.Habilities[1].Activated);

        // _Upgrade opens the evolve step and Button LevelUp confirms it, with waits of 1 s and 4 s
        // after the taps.
        Play.Tap("_Upgrade", 1f);
        Play.Tap("Button LevelUp", 4f);

        Assert.Equal(2, tracy.SubRarity);
        Assert.Equal(0, Player().Fragments.QuantityOf("Tracy"));
        Assert.True(tracy.Habilities[1].Activated);
        Assert.True(Find("Ability[1]").GetComponent<Button>().interactable);
        Assert.Contains("Fragments/_Slider/Number \"0/25\"", Program.Show());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ArrowsSwitchToTheNextAndPreviousOwnedCharacter()
    {
        Play.Start();
        OpenProfile("Betsy");
        List<Character> order = Data().GalleryCharacterAvailable;
        // The expected next character wraps with the modulo: from the last owned one it goes back
        // to the first.
        Character next = order[(order.IndexOf(Owned("Betsy")) + 1) % order.Count];

        Play.Tap("Button Next Character");

        Assert.Same(next, Data().GalleryCharacter);
        Assert.Contains("Character UI/Character Name \"" + next.Name + "\"", Program.Show());
        // After the switch only one model sits under "Car", so the previous character's model was
        // replaced, not stacked.
        Assert.Equal(1, GameObject.Find("Car").transform.childCount);

        Play.Tap("Button Previous Character");

        Assert.Equal("Betsy", Data().GalleryCharacter.Name);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TabsShowTheirOwnContent()
    {
        Play.Start();
        OpenProfile("Betsy");

        Play.Tap("Tab[1]", 0.1f);

        Assert.Null(GameObject.Find("Skill Info"));
        Assert.Contains("Content[1]/Level \"LEVEL 1\"", Program.Show());
        Play.Tap("Tab[2]", 0.1f);
        Assert.NotNull(GameObject.Find("Description Badge"));
        Assert.Null(GameObject.Find("Level Next"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AMissingObjectIsSearchedAndAFoundLevelIsPlayedFromTheSearchAndComesBackToIt()
    {
        Play.Start();
        Chapter desert = Data().GetData().Chapters[0];
        OpenProfile("Betsy");
        // Slot 0 is the first object Betsy's first ability needs: two wanted, none held.
        Assert.Contains("Object Slot[0]/Number \"0/2\"", Program.Show());

        Play.Tap("Object Slot[0]");

        Assert.Equal("SearchItems", SceneManager.GetActiveScene().name);
        string shown = Program.Show();
        // The results match the Spring search below: Desert, City and Beach, and no fourth.
        Assert.Contains("Search Result(Clone)[0]/Chapter Name \"Desert\"", shown);
        Assert.Contains("Search Result(Clone)[2]/Chapter Name \"Beach\"", shown);
        Assert.DoesNotContain("Search Result(Clone)[3]", shown);

        // The found level is played through the party selection; the fight's menu comes back here.
        Play.Tap("Search Result(Clone)[0]");
        Assert.Equal("PartySelection", SceneManager.GetActiveScene().name);
        // Choosing a result sets the fight to that level's first fight in normal mode before the
        // party selection opens.
        Assert.Same(desert.Levels[0].Fights[0], Data().Fight);
        Assert.False(Data().HardMode);
        Play.Tap("Button Play", 1);
        Assert.Equal("Fight", SceneManager.GetActiveScene().name);
        Program.Command("tap PauseButton");
        Play.Tap("Button Menu", 1);
        // Leaving a fight started from the search returns to the search, not to the map.
        Assert.Equal("SearchItems", SceneManager.GetActiveScene().name);

        // Won with Tracy and Kali beside Betsy, the rewards' continue comes back here too.
        Play.Tap("Search Result(Clone)[0]");
        // Collection 2 and 3 add Tracy and Kali, so the win can earn three stars.
        Program.Command("tap Collection 2");
        Program.Command("tap Collection 3");
        Program.Command("tap Button Close Collection");
        Play.Tap("Button Play", 1);
        Program.Command("tap GameModeButton");
        // Sixty seconds of game time in auto mode is expected to be enough to win the first level.
        Program.Command("wait 60");
        Assert.Equal("Rewards", SceneManager.GetActiveScene().name);
        Play.Tap("Button Continue");
        // The first win raises the player's level, so its panel must be closed before the scene
        // changes.
        Play.Tap("Button Ok", 1);
        Assert.Equal("SearchItems", SceneManager.GetActiveScene().name);
        Assert.Equal(FightEndResultData.ResultType.WIN_3, desert.Levels[0].Fights[0].Result.Result);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PieceFinderSearchesTheFragmentAndBackReturnsToTheProfile()
    {
        Play.Start();
        OpenProfile("Betsy");

        Play.Tap("Piece Finder");

        Assert.Equal("SearchItems", SceneManager.GetActiveScene().name);
        // No level drops Betsy's fragment (see the search test), so the search shows no results.
        Assert.Null(GameObject.Find("Search Result(Clone)"));
        Play.Tap("Button Nav Scene Back");
        Assert.Equal("CharacterProfile", SceneManager.GetActiveScene().name);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BackFromTheProfileKeepsWhatWasDoneAndReturnsToTheGallery()
    {
        Play.Start();
        // The level is raised first so the level up is allowed; going back must keep it.
        Data().AddLevel();
        OpenProfile("Betsy");
        Play.Tap("Button LevelUp");

        Play.Tap("Button Nav Scene Back");

        Assert.Equal("Characters", SceneManager.GetActiveScene().name);
        Assert.Equal(2, Owned("Betsy").Level);
        Assert.Contains(Program.PathOf(Tile("Betsy").gameObject) + "/Level \"2\"", Program.Show());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ALockedCharacterWithItsFragmentsIsUnlockedAndShown()
    {
        Play.Start();
        Character sparks = Data().GetData().GetCharacterByName("Sparks");
        // Exactly the fragments for Sparks' first step, FragmentsToLevelUp[0].
        Player().Fragments.AddObject("Sparks", sparks.Rarity.FragmentsToLevelUp[0]);
        // One Rusty fragment is not enough: tapping Rusty stays in the gallery and leaves it
        // unowned.
        Player().Fragments.AddObject("Rusty", 1);
        OpenGallery();

        Play.Tap(Program.PathOf(Tile("Rusty").gameObject));
        Assert.Equal("Characters", SceneManager.GetActiveScene().name);
        Play.Tap(Program.PathOf(Tile("Sparks").gameObject));

        Assert.Equal("UnlockedCharacter", SceneManager.GetActiveScene().name);
        Assert.NotNull(Owned("Sparks"));
        Assert.Null(Owned("Rusty"));
        // Unlocking uses up the fragments it needed.
        Assert.Equal(0, Player().Fragments.QuantityOf("Sparks"));
        Assert.Contains("Character Name \"Sparks\"", Program.Show());
        Assert.NotNull(TransformUtils.RecursiveFindChild(GameObject.Find("Car").transform, "Avatar(Clone)"));
        Play.Tap("Button Cool");
        Assert.Equal("Characters", SceneManager.GetActiveScene().name);
        Assert.False(Tile("Sparks").IsLocked);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SearchFindsTheLevelsThatDropAnObjectTheHardLevelsThatDropAFragmentAndTheFightsWithAnEnemyType()
    {
        Play.Start();
        // Each result becomes "chapter level fightIndex", so the order and the exact fight are
        // both checked.
        Func<List<string>> found = () => Data().GetLevelSearch().ConvertAll(r => r.Chapter.Name + " " + r.Level.Name + " " + r.Level.Fights.IndexOf(r.Fight));

        Data().Search(DALVIVAN_PersistentDataManager.SearchType.OBJECT, "Spring");
        Assert.Equal(new List<string> { "Desert 1 0", "City 2 0", "Beach 3 0" }, found());
        Data().Search(DALVIVAN_PersistentDataManager.SearchType.FRAGMENT, "Tracy");
        // Only fight 1 of Desert 1 drops Tracy's fragment.
        Assert.Equal(new List<string> { "Desert 1 1" }, found());
        Data().Search(DALVIVAN_PersistentDataManager.SearchType.FRAGMENT, "Betsy");
        Assert.Empty(found());
        Data().Search(DALVIVAN_PersistentDataManager.SearchType.ENEMY, "HOVERCRAFT");
        // An enemy type lists every fight with such an enemy, so one level can appear twice, as
        // City 1 does.
        Assert.Equal(new List<string> { "City 1 0", "City 1 1", "City 3 1" }, found());
    }

    [Fact]
    public void AbilityNeedsAllFourObjectsAndFragmentsToUpgradeFollowTheSubRarity()
    {
        Play.Start();
        Character betsy = Owned("Betsy");
        // All four objects must be held; one Spring of two is not enough.
        Assert.False(Data().CheckPlayerHasObjectsForHability(betsy, 0));
        Player().Objects.AddObject("Spring", 1);
        Assert.False(Data().CheckPlayerHasObjectsForHability(betsy, 0));
        Player().Objects.AddObject("Spring", 1);
        Assert.True(Data().CheckPlayerHasObjectsForHability(betsy, 0));
        betsy.Habilities[0].Level = 5;
        // At ability level 5 the same two Springs no longer meet the requirement.
        Assert.False(Data().CheckPlayerHasObjectsForHability(betsy, 0));

        // The player's count, 25, matches the profile's 0/25 bar; the manager's method gives 10
        // for the same character.
        Assert.Equal(25, Player().FragmentsToUpgradeCharacter("Betsy"));
        Assert.Equal(10, Data().FragmentsToUpgradeCharacter("Betsy"));
        betsy.SubRarity = 3;
        // -1 marks both a sub-rarity with no further step and a character the player does not own.
        Assert.Equal(-1, Player().FragmentsToUpgradeCharacter("Betsy"));
        Assert.Equal(-1, Player().FragmentsToUpgradeCharacter("Sparks"));
    }
}
