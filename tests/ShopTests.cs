/*
 * Drives the game through Program commands as a player would, then checks the active scene, the
 * text tree Program.Show prints and the saved PlayerData. Most tests start a fresh player with
 * Play.Start and open the shop from the main menu. Timer tests reach across time in two ways:
 * Restart quits and starts again after writing PlayerPrefs stamps, and reflection moves the time
 * manager's private DateTime fields while the game runs. Real-money purchases pay only inside
 * Play.Paid, and most UI tests end by asserting that the engine logged no errors.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The shop as a player meets it (its panels, vaults, character vaults, packs, the store and the
// info popups) and the time manager's fuel and vault clocks, with the rules they rest on.
public class ShopTests
{
    /// <summary>
    /// Paths to the two vault grids in the vaults panel; tests append a vault name and its button.
    /// </summary>
    private const string Vaults = "Canvas/Panels/Panel Vaults/Item Vaults/";
    private const string CharacterVaults = "Canvas/Panels/Panel Vaults/Character Vaults/";
    // The same player starting the game again, after what happened while it was closed.
    private static void Restart(string dir, Action away)
    {
        // The quit comes before the reset, and away runs before Program.Start. That way, what the
        // first run keeps and what away writes are both in place when the game starts again.
        Program.Command("quit");
        Engine.Reset();
        Application.persistentDataPath = dir;
        away();
        Program.Start();
        Program.Command("wait 5");
    }

    private static void OpenShop()
    {
        // Opens the shop from the main menu and checks that it is showing after two seconds of
        // game time.
        Program.Command("tap Button Nav Scene Shop");
        Program.Command("wait 2");
        Assert.Equal("Shop", SceneManager.GetActiveScene().name);
    }

    private static PlayerData Player()
    {
        return DALVIVAN_PersistentDataManager.Instance.GetData().Player;
    }

    // A saved time stamp as the time manager writes it, that long before now.
    private static string Ago(TimeSpan span)
    {
        // ToBinary keeps the DateTime kind, so a local time read back with FromBinary stays local.
        return (DateTime.Now - span).ToBinary().ToString();
    }

    [Fact]
    public void ArrowsAndShopBarMoveBetweenPanelsAndMainBarButtonsOpenTheirPanel()
    {
        Play.Start();
        OpenShop();
        // The shop opens on the vaults panel, the first one, so there is no back arrow.
        string shown = Program.Show();
        Assert.Contains("Canvas/Shop Bar/Bar Vaults/Text \"Vaults\"", shown);
        Assert.DoesNotContain("Arrow Back", shown);

        Program.Command("tap Arrow Forward");
        Program.Command("wait 1");
        shown = Program.Show();
        Assert.Contains("Canvas/Shop Bar/Bar SoftCoin/Text \"SoftCoin\"", shown);
        Assert.Contains("Arrow Back", shown);

        // Fuel is the last panel: no forward arrow, and only the selected bar item shows its text.
        Program.Command("tap Bar Fuel");
        Program.Command("wait 1");
        shown = Program.Show();
        Assert.Contains("Canvas/Shop Bar/Bar Fuel/Text \"Fuel\"", shown);
        Assert.DoesNotContain("Arrow Forward", shown);
        Assert.DoesNotContain("Bar SoftCoin/Text", shown);

        Program.Command("tap Button Home");
        Program.Command("wait 2");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        // The main bar's add-hard-coin button opens the shop on the hard coin panel.
        Program.Command("tap Main Canvas/Main Bar/Resources/Hard Coin/Add Resource Button");
        Program.Command("wait 2");
        Assert.Equal("Shop", SceneManager.GetActiveScene().name);
        Assert.Contains("Canvas/Shop Bar/Bar HardCoin/Text \"HardCoin\"", Program.Show());

        // Another bar item tapped while the one the shop opened on still rises: both end in place.
        Play.Tap("Button Home");
        Program.Command("tap Button Nav Scene Shop");
        // Waits in small steps until the scene switches, so the next tap lands while the opening
        // bar item is still moving.
        while (SceneManager.GetActiveScene().name != "Shop")
            Program.Command("wait 0.1");
        Play.Tap("Bar SoftCoin", 1);
        // The tapped item ends raised at 50 and the one the shop opened on ends back at 0.
        Assert.Equal(0f, Program.Resolve("Canvas/Shop Bar/Bar Vaults/Item").transform.localPosition.y);
        Assert.Equal(50f, Program.Resolve("Canvas/Shop Bar/Bar SoftCoin/Item").transform.localPosition.y);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void FreeAndVideoVaultsGiveTheirItemsThenLockWithTheirTimers()
    {
        Play.Start();
        OpenShop();
        int soft = Player().SoftCoin, hard = Player().HardCoin, fuel = Player().Energy, tickets = Player().Tickets;

        // The bronze video vault pays 50 soft, 5 hard, 10 fuel, one ticket and a bronze object.
        Program.Command("tap " + Vaults + "Vault Bronze/Button Video");
        Program.Command("wait 3");
        ObjectData item = DALVIVAN_PersistentDataManager.Instance.ObjectBought;
        Assert.Equal(soft + 50, Player().SoftCoin);
        Assert.Equal(hard + 5, Player().HardCoin);
        Assert.Equal(fuel + 10, Player().Energy);
        Assert.Equal(tickets + 1, Player().Tickets);
        Assert.Equal(ObjectData.ObjectCategory.BRONZE, item.Category);
        Assert.Contains("Canvas/Vault Animations/Item Vault/Rewards/1Soft \"50\"", Program.Show());
        Program.Command("tap Button Continue");
        Program.Command("wait 1");
        string shown = Program.Show();
        // Four hours less the few seconds spent since opening; the prefix matches anything from
        // 3:59:50 to 3:59:59.
        Assert.Contains(Vaults + "Vault Bronze/Locked Button/Time Left \"3:59:5", shown);
        Assert.Contains("Canvas/Main Bar/Resources/Soft Coin/Amount \"" + Player().SoftCoin + "\"", shown);
        // The lock lies over the video button: it is neither shown nor opened before its time.
        Assert.DoesNotContain(Vaults + "Vault Bronze/Button Video", shown);
        Program.Command("tap " + Vaults + "Vault Bronze/Button Video");
        Program.Command("wait 3");
        Assert.Equal(soft + 50, Player().SoftCoin);

        // Silver pays 500 soft and locks for eight hours, while gold stays open.
        Program.Command("tap " + Vaults + "Vault Silver/Button Video");
        Program.Command("wait 3");
        Assert.Equal(soft + 50 + 500, Player().SoftCoin);
        Program.Command("tap Button Continue");
        Program.Command("wait 1");
        shown = Program.Show();
        Assert.Contains(Vaults + "Vault Silver/Locked Button/Time Left \"7:59:5", shown);
        Assert.DoesNotContain(Vaults + "Vault Gold/Locked Button", shown);

        // A locked vault's info tells what it holds but offers no purchase.
        Program.Command("tap " + Vaults + "Vault Bronze/Advisor Button");
        shown = Program.Show();
        Assert.Contains("PopUp Vault Bronze/Grid/Soft Coin \"50\"", shown);
        Assert.DoesNotContain("PopUp Vault Bronze/Buy Button", shown);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void VaultTimersCountDownAndReopenTheVaults()
    {
        string dir = Play.Start();
        OpenShop();
        Program.Command("tap " + Vaults + "Vault Bronze/Button Video");
        Program.Command("wait 3");
        Program.Command("tap Button Continue");
        // Index 0 is the bronze vault, now locked; index 2 is gold, which has not been opened.
        Assert.False(DALVIVAN_TimeManager.Instance.CanSeeVideoVault(0));
        Assert.True(DALVIVAN_TimeManager.Instance.CanSeeVideoVault(2));

        // Back a minute before the bronze vault's four hours are over.
        Restart(dir, () => PlayerPrefs.SetString("vaultBronze", Ago(TimeSpan.FromHours(4) - TimeSpan.FromMinutes(1))));
        OpenShop();
        // Under a minute is left, again matched by prefix.
        Assert.Contains(Vaults + "Vault Bronze/Locked Button/Time Left \"0:00:5", Program.Show());

        // The minute passes.
        FieldInfo stamp = typeof(DALVIVAN_TimeManager).GetField("vaultBronze", BindingFlags.Instance | BindingFlags.NonPublic);
        // Moving the private stamp back a minute ends the wait without a restart. After two
        // seconds the lock is gone, an alert marks the vault and its info offers a purchase again.
        stamp.SetValue(DALVIVAN_TimeManager.Instance, (DateTime)stamp.GetValue(DALVIVAN_TimeManager.Instance) - TimeSpan.FromMinutes(1));
        Program.Command("wait 2");
        Assert.DoesNotContain(Vaults + "Vault Bronze/Locked Button", Program.Show());
        Assert.NotNull(Program.Resolve(Vaults + "Vault Bronze/Alert Button"));
        Program.Command("tap " + Vaults + "Vault Bronze/Advisor Button");
        Assert.Contains("PopUp Vault Bronze/Buy Button", Program.Show());
        Assert.Empty(Engine.Errors);
    }

    // With fragments to spare, an item vault's owned character is upgraded, never unlocked again,
    // and a new one is unlocked once.
    [Fact]
    public void AnItemVaultUpgradesAnOwnedCharacterAndUnlocksANewOneOnce()
    {
        Play.Start();
        Program.Command("tap Button Add Fragments");
        OpenShop();
        DALVIVAN_PersistentDataManager data = DALVIVAN_PersistentDataManager.Instance;
        const string ready = "Canvas/Vault Animations/Item Vault/Fragment Results/Ready/";
        // Bronze is opened and closed first; the silver draw that follows is expected to be Kali,
        // who is already owned.
        Program.Command("tap " + Vaults + "Vault Bronze/Button Video");
        Program.Command("wait 3");
        Program.Command("tap Button Continue");
        Program.Command("wait 1");

        Program.Command("tap " + Vaults + "Vault Silver/Button Video");
        Program.Command("wait 3");
        Assert.Equal("Kali", data.CharacterBought.Name);
        Assert.False(data.IsCharacterBoughtNew());
        Assert.Contains(ready + "Text Character Name \"Kali\"", Program.Show());
        // The upgrade leads to Kali's profile and leaves a single Kali in the squad.
        Program.Command("tap " + ready + "FragmentBar_Upgrade/Button");
        Program.Command("wait 2");
        Assert.Equal("CharacterProfile", SceneManager.GetActiveScene().name);
        Assert.Equal("Kali", data.GalleryCharacter.Name);
        Assert.Single(Player().Characters, c => c.Name == "Kali");

        Program.Command("tap Button Home");
        Program.Command("wait 2");
        OpenShop();
        // The gold draw is a character the player lacks; upgrading it opens the unlock scene and
        // adds it exactly once.
        Program.Command("tap " + Vaults + "Vault Gold/Button Video");
        Program.Command("wait 3");
        Character drawn = data.CharacterBought;
        Assert.True(data.IsCharacterBoughtNew());
        Program.Command("tap " + ready + "FragmentBar_Upgrade/Button");
        Program.Command("wait 2");
        Assert.Equal("UnlockedCharacter", SceneManager.GetActiveScene().name);
        Assert.Single(Player().Characters, c => c.Name == drawn.Name);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CharacterVaultBoughtWithCoinGivesFragmentsThenUpgradeOrContinue()
    {
        Play.Start();
        OpenShop();
        Play.Paid(() =>
        {
            // Hard coin pack 4 is bought through the paying store, to fund the 200 hard coin draws
            // below.
            Program.Command("tap Canvas/Panels/Panel HardCoin/Row 2/HardCoin Pack 4/Button");
            Program.Command("tap Buy Button");
        });
        DALVIVAN_PersistentDataManager data = DALVIVAN_PersistentDataManager.Instance;
        const string results = "Canvas/Vault Animations/Character Vault/Fragment Results/";

        // Each draw is a silver character: a new one joins the squad, an owned one gets the
        // vault's fragments and can be upgraded once it has enough.
        Character bought = null;
        // At most ten draws, stopping at the first whose fragments are enough for an upgrade.
        for (int n = 0; n < 10; n++)
        {
            int hard = Player().HardCoin;
            Program.Command("tap " + CharacterVaults + "Character Vault Silver/Button");
            Program.Command("tap Buy Button");
            Program.Command("wait 3");
            bought = data.CharacterBought;
            Assert.Equal(hard - 200, Player().HardCoin);
            Assert.Equal("Silver", bought.Rarity.Name);
            Assert.True(Player().DoesPlayerHaveCharacter(bought));
            // The drawn character's car model is placed under Car while the results show, and it
            // is gone after Continue.
            Assert.Equal("Car(Clone)", GameObject.Find("Car").transform.GetChild(0).name);
            string shown = Program.Show();
            // The results show Ready when the upgrade is possible, otherwise New or Owned.
            if (data.CanPlayerUpgradeCharacter(data.GetBoughtCharacter()))
            {
                Assert.Contains(results + "Ready/Text Character Name \"" + bought.Name + "\"", shown);
                break;
            }
            Assert.Contains(results + (data.IsCharacterBoughtNew() ? "New" : "Owned") + "/Text Character Name \"" + bought.Name + "\"", shown);
            Program.Command("tap Button Continue");
            Program.Command("wait 1");
            Assert.Equal(0, GameObject.Find("Car").transform.childCount);
            Assert.Contains("Canvas/Main Bar/Resources/Hard Coin/Amount \"" + Player().HardCoin + "\"", Program.Show());
        }

        // Upgrading the last drawn character opens its profile.
        Program.Command("tap " + results + "Ready/FragmentBar_Upgrade/Button");
        Program.Command("wait 2");
        Assert.Equal(bought.Name, data.GalleryCharacter.Name);
        Assert.Equal("CharacterProfile", SceneManager.GetActiveScene().name);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SoftCoinAndFuelPacksAreBoughtWithHardCoin()
    {
        Play.Start();
        OpenShop();
        Play.Paid(() =>
        {
            Program.Command("tap Canvas/Panels/Panel HardCoin/Row 1/HardCoin Pack 0/Button");
            Program.Command("tap Buy Button");
        });
        int soft = Player().SoftCoin, hard = Player().HardCoin, fuel = Player().Energy;

        // Soft pack 0 gives 1500 for 110 hard coin and fuel pack 0 gives 60 for 50 hard coin, so
        // hard coin falls by 160 in all.
        Program.Command("tap Canvas/Panels/Panel SoftCoin/SoftCoin Pack 0/Button");
        Program.Command("tap Buy Button");
        Program.Command("tap Canvas/Panels/Panel Fuel/Fuel Pack 0/Button");
        Program.Command("tap Buy Button");
        Program.Command("wait 1");

        Assert.Equal(soft + 1500, Player().SoftCoin);
        Assert.Equal(hard - 110 - 50, Player().HardCoin);
        Assert.Equal(fuel + 60, Player().Energy);
        string shown = Program.Show();
        Assert.Contains("Canvas/Main Bar/Resources/Soft Coin/Amount \"" + Player().SoftCoin + "\"", shown);
        Assert.Contains("Canvas/Main Bar/Resources/Hard Coin/Amount \"" + Player().HardCoin + "\"", shown);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ShortOfCoinTheShopOffersTheMissingCoin()
    {
        Play.Start();
        OpenShop();
        int soft = Player().SoftCoin, hard = Player().HardCoin;

        // A fresh player lacks the soft coin for the bronze character vault, so a popup offers the
        // 1500 soft pack for 110 hard coin.
        Program.Command("tap " + CharacterVaults + "Character Vault Bronze/Button");
        Program.Command("tap Buy Button");
        string shown = Program.Show();
        Assert.Contains("Canvas/PopUps/PopUp No Softcoin/Text Buy \"Do you want to buy 1500\"", shown);
        Assert.Contains("Canvas/PopUps/PopUp No Softcoin/Number \"110\"", shown);

        // Its offer, the first soft coin pack, costs more hard coin than the player has.
        Program.Command("tap Canvas/PopUps/PopUp No Softcoin/Button");
        shown = Program.Show();
        Assert.DoesNotContain("PopUp No Softcoin", shown);
        Assert.Contains("Canvas/PopUps/PopUp No Hardcoin/Text Buy \"Do you want to buy 1200\"", shown);
        Assert.Contains("Canvas/PopUps/PopUp No Hardcoin/Number \"9.99 €\"", shown);

        // Leaving the second popup closes it, and nothing has been spent.
        Program.Command("tap Canvas/PopUps/PopUp No Hardcoin/Button Exit");
        Assert.DoesNotContain("PopUp No Hardcoin", Program.Show());
        Assert.Equal(soft, Player().SoftCoin);
        Assert.Equal(hard, Player().HardCoin);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void HardCoinPacksGoToTheStoreWhichPaysOnlyWhenTold()
    {
        Play.Start();
        OpenShop();
        int hard = Player().HardCoin;

        // Without Play.Paid the store does not pay and hard coin stays the same; inside it, pack 1
        // adds 1200 and the bar shows the new amount.
        Program.Command("tap Canvas/Panels/Panel HardCoin/Row 1/HardCoin Pack 1/Button");
        Program.Command("tap Buy Button");
        Assert.Equal(hard, Player().HardCoin);

        Play.Paid(() =>
        {
            Program.Command("tap Canvas/Panels/Panel HardCoin/Row 1/HardCoin Pack 1/Button");
            Program.Command("tap Buy Button");
        });
        Assert.Equal(hard + 1200, Player().HardCoin);
        Assert.Contains("Canvas/Main Bar/Resources/Hard Coin/Amount \"" + (hard + 1200) + "\"", Program.Show());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AdvisorButtonsShowEachItemsInfo()
    {
        Play.Start();
        OpenShop();

        // Fuel pack 1's info: 200 fuel, 11% extra, bought for 150.
        Program.Command("tap Canvas/Panels/Panel Fuel/Fuel Pack 1/Advisor Button");
        string shown = Program.Show();
        Assert.Contains("Canvas/PopUps/PopUp Shop Fuel/PopUp Fuel Pack 1/Amount \"200\"", shown);
        Assert.Contains("Canvas/PopUps/PopUp Shop Fuel/PopUp Fuel Pack 1/Advisor/Text \"11% EXTRA\"", shown);
        Assert.Contains("Canvas/PopUps/PopUp Shop Fuel/PopUp Fuel Pack 1/Buy Button/Text \"150\"", shown);

        Program.Command("tap Exit Button");
        // Opening another item's info replaces the fuel popup; the gold character vault shows 70
        // fragments for 1050.
        Program.Command("tap " + CharacterVaults + "Character Vault Gold/Advisor Button");
        shown = Program.Show();
        Assert.DoesNotContain("PopUp Shop Fuel", shown);
        Assert.Contains("PopUp Character Vault Gold/Amount \"70\"", shown);
        Assert.Contains("PopUp Character Vault Gold/Buy Button/Text \"1050\"", shown);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void FuelComesBackWhilePlayingAndForTheTimeInTheBackground()
    {
        Play.Start();
        // As after a fight.
        Player().Energy = 50;

        // 361 seconds covers one six-minute refill, so 50 becomes 51.
        Program.Command("wait 361");
        Assert.Equal(51, Player().Energy);

        // The private last-update stamp is moved back while the game is paused. On resume, the
        // five six-minute refills in that half hour are added: 51 plus 5 is 56.
        Program.Command("pause");
        // Half an hour in the background.
        FieldInfo stamp = typeof(DALVIVAN_TimeManager).GetField("lastDateUpdate", BindingFlags.Instance | BindingFlags.NonPublic);
        stamp.SetValue(DALVIVAN_TimeManager.Instance, (DateTime)stamp.GetValue(DALVIVAN_TimeManager.Instance) - TimeSpan.FromMinutes(30));
        Program.Command("resume");
        // The next point comes six minutes after the catch-up.
        Program.Command("wait 100");
        Assert.Equal(56, Player().Energy);
        // The bar shows the amount over the cap of 60.
        Assert.Contains("Main Canvas/Main Bar/Resources/Fuel/Amount \"<color=#FFFFFF>56<color=#FFFFFF>/60\"", Program.Show());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void FuelIsCaughtUpAtStartForTheTimeAwayUpToTheCap()
    {
        string dir = Play.Start();
        // Set in memory before the quit; the expected 43 shows that the value outlives the
        // restart.
        Player().Energy = 40;

        // Twenty minutes away: three refills of six minutes.
        Restart(dir, () => PlayerPrefs.SetString("lastDateUpdate", Ago(TimeSpan.FromMinutes(20))));
        Assert.Equal(43, Player().Energy);

        // Ten hours away: up to the cap, 59 plus the player's level.
        Restart(dir, () => PlayerPrefs.SetString("lastDateUpdate", Ago(TimeSpan.FromHours(10))));
        Assert.Equal(59 + Player().Level, Player().Energy);

        // Fuel bought above the cap is kept, but no more is added.
        Player().Energy = 100;
        Restart(dir, () => PlayerPrefs.SetString("lastDateUpdate", Ago(TimeSpan.FromHours(1))));
        Assert.Equal(100, Player().Energy);
    }

    [Fact]
    public void VideoRefillsOfFuelAreLimitedPerPeriod()
    {
        string dir = Play.Start();
        DALVIVAN_TimeManager time = DALVIVAN_TimeManager.Instance;
        // Each of the MAX_VIDEO_ENERGY videos is allowed, and the next one is refused.
        for (int i = 0; i < Constants.MAX_VIDEO_ENERGY; i++)
        {
            Assert.True(time.CanSeeVideoEnergy());
            time.SeeVideoEnergy();
        }
        Assert.False(time.CanSeeVideoEnergy());

        // Restarting with nothing changed keeps the refusal, so the count carries over between
        // runs.
        Restart(dir, () => { });
        Assert.False(DALVIVAN_TimeManager.Instance.CanSeeVideoEnergy());

        // The period runs from the first video.
        Restart(dir, () => PlayerPrefs.SetString("firstVideoUpdate", Ago(TimeSpan.FromHours(Constants.HOURS_VIDEO_ENERGY))));
        Assert.True(DALVIVAN_TimeManager.Instance.CanSeeVideoEnergy());
    }

    [Fact]
    public void ShopCostsAreCheckedAgainstTheCurrencyTheyArePaidIn()
    {
        Play.Start();
        DALVIVAN_PersistentDataManager data = DALVIVAN_PersistentDataManager.Instance;
        // With 750 soft and 109 hard coin, the first character vault is affordable and the first
        // fuel pack is too. The first soft pack costs 110 hard coin, one more than is held.
        Player().SoftCoin = 750;
        Player().HardCoin = 109;

        Assert.True(data.HasResourceQuantityOf(ShopItems.CHARACTER_VAULTS[0].Payment, ShopItems.CHARACTER_VAULTS[0].Cost));
        Assert.False(data.HasResourceQuantityOf(ShopItems.SOFTCOIN_PACKS[0].Payment, ShopItems.SOFTCOIN_PACKS[0].Cost));
        Assert.True(data.HasResourceQuantityOf(ShopItems.ENERGY_PACKS[0].Payment, ShopItems.ENERGY_PACKS[0].Cost));
        // Real money: the store decides.
        Assert.True(data.HasResourceQuantityOf(ShopItems.HARDCOIN_PACKS[4].Payment, ShopItems.HARDCOIN_PACKS[4].Cost));

        // Paying for both takes 750 soft for the vault and 50 hard for the fuel, leaving 0 and 59.
        data.PayShopReward(new DALVIVAN_ShopItemSender(DALVIVAN_ShopItem.ShopItemType.CHARACTER_VAULT, 0));
        data.PayShopReward(new DALVIVAN_ShopItemSender(DALVIVAN_ShopItem.ShopItemType.ENERGY, 0));
        Assert.Equal(0, Player().SoftCoin);
        Assert.Equal(59, Player().HardCoin);
    }

    [Fact]
    public void VaultsDrawCharactersAndObjectsOfTheirRarity()
    {
        Play.Start();
        DALVIVAN_PersistentDataManager data = DALVIVAN_PersistentDataManager.Instance;
        List<Rarity> rarities = data.GetData().GlobalVariablesCollection.Rarities;
        // Item vault id draws a character of rarity id and an object of category id + 1, with
        // fragments in the vault's range that are hidden when zero; ten draws for each vault.
        for (int id = 0; id < ShopItems.ITEM_VAULTS.Length; id++)
        {
            for (int n = 0; n < 10; n++)
            {
                data.GetShopReward(new DALVIVAN_ShopItemSender(DALVIVAN_ShopItem.ShopItemType.ITEM_VAULT, id));
                Assert.Equal(rarities[id].Name, data.CharacterBought.Rarity.Name);
                Assert.InRange(data.FragmentBoughtQuantity, ShopItems.ITEM_VAULTS[id].MinFragmentQuantity, ShopItems.ITEM_VAULTS[id].MaxFragmentQuantity);
                Assert.Equal(data.FragmentBoughtQuantity == 0, data.DontShowFragment);
                Assert.Equal((ObjectData.ObjectCategory)(id + 1), data.ObjectBought.Category);
            }
        }

        // A character vault adds its fragments to an owned character and recruits a new one.
        bool sawOwned = false, sawNew = false;
        for (int n = 0; n < 20; n++)
        {
            // Each owned character's fragments are noted before the draw to measure what it adds;
            // the twenty draws must include both an owned and a new character.
            List<string> owned = Player().Characters.ConvertAll(c => c.Name);
            Dictionary<string, int> fragments = new Dictionary<string, int>();
            foreach (string name in owned)
            {
                fragments[name] = Player().Fragments.QuantityOf(name);
            }
            data.GetShopReward(new DALVIVAN_ShopItemSender(DALVIVAN_ShopItem.ShopItemType.CHARACTER_VAULT, 1));
            Character c = data.CharacterBought;
            Assert.Equal(rarities[1].Name, c.Rarity.Name);
            if (owned.Contains(c.Name))
            {
                sawOwned = true;
                Assert.False(data.IsCharacterBoughtNew());
                Assert.Equal(fragments[c.Name] + ShopItems.CHARACTER_VAULTS[1].Fragments, Player().Fragments.QuantityOf(c.Name));
            }
            else
            {
                sawNew = true;
                Assert.True(data.IsCharacterBoughtNew());
                Assert.True(Player().DoesPlayerHaveCharacter(c));
            }
        }
        Assert.True(sawOwned && sawNew);
    }

    [Fact]
    public void FragmentsReachAnUpgradeAtTheCharactersThreshold()
    {
        Play.Start();
        DALVIVAN_PersistentDataManager data = DALVIVAN_PersistentDataManager.Instance;
        Character owned = Player().Characters[0];
        Character stranger = data.GetData().Characters.Find(c => !Player().DoesPlayerHaveCharacter(c));

        // An owned character needs the fragments of its sub-rarity; one not owned, the first step's.
        int ownedNeeds = owned.Rarity.FragmentsToLevelUp[owned.SubRarity];
        // Brings the owned character to one fragment below its need: holding 3 of 10 adds 6 to
        // reach 9. One more then allows the upgrade.
        Player().Fragments.AddObject(owned.Name, ownedNeeds - 1 - Player().Fragments.QuantityOf(owned.Name));
        Assert.False(data.CanPlayerUpgradeCharacter(owned));
        Player().Fragments.AddObject(owned.Name, 1);
        Assert.True(data.CanPlayerUpgradeCharacter(owned));

        // The stranger is tried the same way, one below the first step's need and then one more.
        Player().Fragments.AddObject(stranger.Name, stranger.Rarity.FragmentsToLevelUp[0] - 1);
        Assert.False(data.CanPlayerUpgradeCharacter(stranger));
        Player().Fragments.AddObject(stranger.Name, 1);
        Assert.True(data.CanPlayerUpgradeCharacter(stranger));

        // At the last sub-rarity the first step's count is asked again.
        owned.SubRarity = owned.Rarity.FragmentsToLevelUp.Length;
        Player().Fragments.AddObject(owned.Name, owned.Rarity.FragmentsToLevelUp[0] - Player().Fragments.QuantityOf(owned.Name));
        Assert.True(data.CanPlayerUpgradeCharacter(owned));
    }
}
