/*
 * Each test builds the game's objects directly, calls their rule methods and asserts the exact
 * numbers and flags that come back. Tests that touch characters start from Engine.Reset and a
 * fresh GlobalVariables with recalculated level cuts, then override only the table values their
 * expectations rest on. The event test creates real GameObjects instead, so the manager's
 * singleton check and Unity's destroyed-object handling take part in the dispatch.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The game's own rules, called directly: damage, character levels and sub-rarity, the player's
// collections, quest and achievement progress, and the event manager's dispatch.
public class RulesTests
{
    /// <summary>
    /// Default tables with the level cuts rebuilt, since the experience figures asserted below are
    /// read from them.
    /// </summary>
    private static GlobalVariables Tables()
    {
        GlobalVariables gv = new GlobalVariables();
        gv.RecalculateLevelCuts();
        return gv;
    }

    /// <summary>
    /// A character of the first rarity at level 1; habilities blank abilities are appended so a
    /// test can watch which ones get activated.
    /// </summary>
    private static Character NewCharacter(GlobalVariables gv, CharacterClass cls, int habilities = 0)
    {
        Character c = new Character("Test", cls, gv.Rarities[0], 1, gv);
        for (int i = 0; i < habilities; i++)
        {
            c.Habilities.Add(new Hability());
        }
        return c;
    }

    [Fact]
    public void DamageFollowsLevelsClassRelationStatsAndAttackPercent()
    {
        Engine.Reset();
        GlobalVariables gv = Tables();
        gv.DamageLevelMultiplier = 2;
        gv.DefenseStatDivisor = 2;
        gv.DamageCritMultiplier = 0.5f;
        DALVIVANEditorData data = new DALVIVANEditorData();
        CharacterClass tank = new CharacterClass("Tank", data);
        CharacterClass scout = new CharacterClass("Scout", data);
        tank.Relations.Add(new ClassRelation("Scout", ClassRelation.TypeOfRelation.STRONG, 50));
        scout.Relations.Add(new ClassRelation("Tank", ClassRelation.TypeOfRelation.WEAK, 20));
        Character a = NewCharacter(gv, tank);
        Character b = NewCharacter(gv, scout);
        // Both sides get equal attack, defense, health and no critical, so the two directions
        // differ only through level and class relation.
        a.Level = 10; a.Stats["Attack"] = 40; a.Stats["Defense"] = 10; a.Stats["Health"] = 100; a.Stats["Critical"] = 0;
        b.Level = 7; b.Stats["Attack"] = 40; b.Stats["Defense"] = 10; b.Stats["Health"] = 100; b.Stats["Critical"] = 0;

        // With no direction chosen yet, the calculation is expected to give no damage at all.
        DamageCalculatorData calc = new DamageCalculatorData { CharacterA = a, CharacterB = b };
        calc.CalculateDmg(gv, 100);
        Assert.Equal(0, calc.damageValues.DamageTotal);

        // Tank hits scout: the total 81 is DamageLevel 26 plus DamageCharacter 55, 19 is what 81
        // leaves of 100 health, and two hits are needed to take 100. DamageInc 1.5 goes with the
        // tank's STRONG 50 relation over scouts.
        calc.ActualState = DamageCalculatorData.DamageCalculatorStates.A_TO_B;
        calc.CalculateDmg(gv, 100);
        Assert.Equal(26, calc.damageValues.DamageLevel);
        Assert.Equal(1.5f, calc.damageValues.DamageInc);
        Assert.Equal(55, calc.damageValues.DamageCharacter);
        Assert.Equal(81, calc.damageValues.DamageTotal);
        Assert.Equal(19, calc.damageValues.HealthLeft);
        Assert.Equal(2, calc.damageValues.Turns);

        // At 50 percent attack the total falls to 40, half of 81 with the fraction dropped.
        calc.CalculateDmg(gv, 50);
        Assert.Equal(40, calc.damageValues.DamageTotal);
        // No damage never kills.
        calc.CalculateDmg(gv, 0);
        Assert.Equal(int.MaxValue, calc.damageValues.Turns);

        // Scout hits tank: 41 is 14 plus 27, and DamageInc 0.8 goes with the scout's WEAK 20
        // relation over tanks. It is compared to three decimals because 0.8 has no exact float
        // value.
        calc.ActualState = DamageCalculatorData.DamageCalculatorStates.B_TO_A;
        calc.CalculateDmg(gv, 100);
        Assert.Equal(14, calc.damageValues.DamageLevel);
        Assert.Equal(0.8f, calc.damageValues.DamageInc, 3);
        Assert.Equal(27, calc.damageValues.DamageCharacter);
        Assert.Equal(41, calc.damageValues.DamageTotal);
    }

    [Fact]
    public void ExperienceLevelsUpToThePlayersLevelAndStopsAtTheSubRarityCap()
    {
        Engine.Reset();
        GlobalVariables gv = Tables();
        DALVIVANEditorData data = new DALVIVANEditorData();
        Character c = NewCharacter(gv, new CharacterClass("Tank", data));
        Assert.Equal(1, c.Level);
        Assert.Equal(10, c.ExperienceToNextLevel);

        // 35 experience with the player at level 50: 10 and 20 are spent on two level-ups, leaving
        // 5 toward the next 25.
        c.AddExp(gv, 35, 50);
        Assert.Equal(3, c.Level);
        Assert.Equal(5, c.Experience);
        Assert.Equal(25, c.ExperienceToNextLevel);
        Assert.Equal(new List<int> { 10, 20 }, c.levelUpInfo.LevelUps);

        // The same 35 with the player at level 3: the character stops at level 3, keeps no
        // leftover experience and is flagged as limited by the player.
        Character limited = NewCharacter(gv, new CharacterClass("Tank", data));
        limited.AddExp(gv, 35, 3);
        Assert.Equal(3, limited.Level);
        Assert.Equal(0, limited.Experience);
        Assert.Equal(30, limited.ExperienceToNextLevel);
        Assert.True(limited.levelUpInfo.IsLimitedByPlayer);
        Assert.Equal(25, new Character(limited, 1, new List<Hability>(), 3, 5, 1, gv).ExperienceToNextLevel);
        // A total of 5 experience is expected to sit at level 1, with 5 given back through the
        // money out value.
        Assert.Equal(1, gv.LevelAtTotalExperience(5, out int left, out int money));
        Assert.Equal(5, money);

        // At the first sub-rarity's cap a level-up is refused and no experience is needed or
        // taken. After SubRarityAdvance the AddMoney call is expected to bring it to the second
        // cap and mark it maxed again.
        c.Level = gv.SubRarityMaxLevel[0];
        c.LevelUp(gv);
        Assert.True(c.isMaxLevel);
        Assert.Equal(gv.SubRarityMaxLevel[0], c.Level);
        Assert.Equal(0, c.ExperienceToNextLevel);
        c.AddExp(gv, 1000, 80);
        Assert.Equal(gv.SubRarityMaxLevel[0], c.Level);
        c.SubRarityAdvance(gv);
        c.AddMoney(gv, 1000000);
        Assert.Equal(gv.SubRarityMaxLevel[1], c.Level);
        Assert.True(c.isMaxLevel);

        // Raising the first player level cut's soft coin growth to 10 is expected to give 60 soft
        // coin in the second row once the table is rebuilt.
        gv.PlayerLevelUpCuts[0].GrowSoftCoin = 10;
        gv.RecalculatePlayerLevelUpCuts();
        Assert.Equal(60, gv.PlayerLevelUpCutsTable[1].SoftCoin);
    }

    [Fact]
    public void SubRarityAdvanceActivatesAbilitiesAndRaisesStatsAndPower()
    {
        Engine.Reset();
        GlobalVariables gv = Tables();
        // All five growth tables at 100 and the divisor at 10, so the health and power expected
        // below come from these values alone.
        for (int i = 0; i < 5; i++)
        {
            gv.GV_Base[i] = 100;
            gv.GV_Multi[i] = 100;
            gv.GV_Exp[i] = 100;
        }
        gv.FunctionDivisor = 10;
        Character c = NewCharacter(gv, new CharacterClass("Tank", new DALVIVANEditorData()), 3);
        // At level 5 only the first of the three abilities is active, health is 104 and power 13.
        c.Level = 5;
        c.UpdateStats(gv);
        c.UpdateHabilities();
        Assert.Equal(104, c.Stats["Health"]);
        Assert.Equal(new[] { true, false, false }, c.Habilities.ConvertAll(h => h.Activated).ToArray());
        Assert.Equal(13, c.Power);

        // One advance raises the sub-rarity to 2, health to 106 and power to 25, and activates the
        // second ability.
        c.SubRarityAdvance(gv);
        Assert.Equal(2, c.SubRarity);
        Assert.Equal(106, c.Stats["Health"]);
        Assert.Equal(new[] { true, true, false }, c.Habilities.ConvertAll(h => h.Activated).ToArray());
        Assert.Equal(25, c.Power);

        // Index 7 is past the three abilities; the test expects it to be ignored, so the first
        // ability ends with a single level.
        c.LevelUpHability(0);
        c.LevelUpHability(7);
        Assert.Equal(1, c.Habilities[0].Level);

        // Six sub-rarities, with the tables resized and the cuts rebuilt, give 80 level cut rows.
        gv.SubRarityQuantity = 6;
        gv.ResizeSubRarity();
        gv.RecalculateLevelCuts();
        Assert.Equal(80, gv.LevelCutTable.Count);

        // A copy's level-up keys are its own.
        new Hability(c.Habilities[0]).ObjectsToLevelUp[0].Keys[0] = "Gear";
        Assert.Equal(string.Empty, c.Habilities[0].ObjectsToLevelUp[0].Keys[0]);
    }

    [Fact]
    public void CollectionsMergeByNameAndRefuseRemovingMoreThanHeld()
    {
        // Adding under an existing name adds to its quantity, so Gear 2 and 3 make one entry of 5.
        // Removing more than is held fails and changes nothing, and an entry removed down to zero
        // leaves the collection.
        PlayerObjectCollection objects = new PlayerObjectCollection();
        objects.AddObject("Gear", 2);
        objects.AddObject("Gear", 3);
        objects.AddObject("Bolt");
        Assert.Equal(2, objects.GetCollection().Count);
        Assert.Equal(5, objects.QuantityOf("Gear"));
        Assert.False(objects.RemoveObjects("Gear", 6));
        Assert.Equal(5, objects.QuantityOf("Gear"));
        Assert.True(objects.RemoveObjects("Gear", 4));
        Assert.Equal(1, objects.QuantityOf("Gear"));
        Assert.True(objects.RemoveObjects("Bolt", 1));
        Assert.Single(objects.GetCollection());
        Assert.False(objects.RemoveObjects("Bolt", 1));

        // Fragments keep the same rules: 4 plus 1 makes 5, 6 is refused, 5 empties the collection,
        // and a name that is not held counts as 0.
        PlayerFragmentCollection fragments = new PlayerFragmentCollection();
        fragments.AddObject("Betsy", 4);
        fragments.AddObject("Betsy", 1);
        Assert.False(fragments.RemoveObjects("Betsy", 6));
        Assert.True(fragments.RemoveObjects("Betsy", 5));
        Assert.Equal(0, fragments.QuantityOf("Betsy"));
        Assert.Empty(fragments.GetCollection());
    }

    [Fact]
    public void QuestCompletesOnceAndAchievementTiersAdvanceOnClaim()
    {
        // IsCompletedNow reports the completion only on the first check after the requirement is
        // met, while IsCompleted keeps reporting it. Reset clears both and makes the quest
        // unavailable.
        QuestItem quest = new QuestItem { RequirementQuantity = 3 };
        quest.RequirementCurrent = 2;
        Assert.False(quest.IsCompletedNow());
        quest.RequirementCurrent = 4;
        Assert.True(quest.IsCompleted());
        Assert.True(quest.IsCompletedNow());
        Assert.False(quest.IsCompletedNow());
        quest.Reset();
        Assert.False(quest.IsCompleted());
        Assert.False(quest.Available);

        // Two tiers at 10 and 30 total progress; the last-tier limit keeps total progress from
        // passing 30.
        AchievementData achievement = new AchievementData
        {
            Tiers = new[] { new AchievementTierData { RequiredProgress = 10 }, new AchievementTierData { RequiredProgress = 30 } },
            LimitProgressOnLastTier = true
        };
        int updates = 0;
        achievement.OnUpdateProgress += () => updates++;
        // Negative progress is ignored. 12 completes the first tier, and claiming it moves to tier
        // 1 with 2 carried over. Claiming an unfinished tier does nothing, and adding 40 more is
        // held at 30.
        achievement.AddProgress(-5);
        Assert.Equal(0, achievement.TotalProgress);
        achievement.AddProgress(12);
        Assert.True(achievement.IsCurrentTierCompleted);
        achievement.CompleteTier();
        Assert.Equal(1, achievement.ActiveTierIndex);
        Assert.False(achievement.IsCurrentTierCompleted);
        Assert.Equal(2, achievement.CurrentTierProgress);
        achievement.CompleteTier();
        Assert.False(achievement.Completed);
        achievement.AddProgress(40);
        Assert.Equal(30, achievement.TotalProgress);
        achievement.CompleteTier();
        Assert.True(achievement.Completed);
        Assert.Equal(6, updates);
    }

    /// <summary>
    /// Records each call as name:event:param into a log shared by all listeners, with an empty
    /// param field when none is passed, then runs an optional hook.
    /// </summary>
    private class Listener : MonoBehaviour, IListener
    {
        public List<string> log;
        public System.Action onEvent;

        public void OnEvent(EVENT_TYPE Event_Type, Component Sender, Object Param = null)
        {
            log.Add(name + ":" + Event_Type + ":" + (Param == null ? "" : Param.name));
            if (onEvent != null)
            {
                onEvent();
            }
        }
    }

    [Fact]
    public void EventManagerCallsListenersInOrderSkipsDestroyedOnesAndAllowsPostingFromAHandler()
    {
        // The first manager becomes Instance. A second one added later is expected to compare
        // equal to null under Unity's equality, while Instance stays the first.
        Engine.Reset();
        DALVIVAN_EventManager manager = new GameObject("Managers").AddComponent<DALVIVAN_EventManager>();
        Assert.Same(manager, DALVIVAN_EventManager.Instance);
        Assert.True(new GameObject("Second").AddComponent<DALVIVAN_EventManager>() == null);
        Assert.Same(manager, DALVIVAN_EventManager.Instance);
        List<string> log = new List<string>();
        Listener first = new GameObject("first").AddComponent<Listener>();
        Listener second = new GameObject("second").AddComponent<Listener>();
        Listener late = new GameObject("late").AddComponent<Listener>();
        first.log = second.log = late.log = log;
        manager.AddListener(EVENT_TYPE.CHOSE_LEVEL, first);
        manager.AddListener(EVENT_TYPE.CHOSE_LEVEL, second);
        manager.AddListener(EVENT_TYPE.CHOSE_CHAPTER, second);
        // first's hook clears itself, adds late for CHOSE_LEVEL and posts CHOSE_CHAPTER while the
        // CHOSE_LEVEL dispatch is still running.
        first.onEvent = () =>
        {
            first.onEvent = null;
            manager.AddListener(EVENT_TYPE.CHOSE_LEVEL, late);
            manager.PostNotification(EVENT_TYPE.CHOSE_CHAPTER);
        };
        Sprite param = new Sprite("param");

        manager.PostNotification(EVENT_TYPE.CHOSE_LEVEL, first, param);
        // The nested post is delivered before second gets CHOSE_LEVEL, and late, added
        // mid-dispatch, misses the post already in progress.
        Assert.Equal(new List<string> { "first:CHOSE_LEVEL:param", "second:CHOSE_CHAPTER:", "second:CHOSE_LEVEL:param" }, log);

        log.Clear();
        // With first destroyed, the next post skips it and now reaches late; with no param the
        // last field is empty.
        Object.DestroyImmediate(first.gameObject);
        manager.PostNotification(EVENT_TYPE.CHOSE_LEVEL);
        Assert.Equal(new List<string> { "second:CHOSE_LEVEL:", "late:CHOSE_LEVEL:" }, log);
    }
}
