using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Serializable so Unity can store these settings. The constructor applies Reset, so a new instance
/// already holds the defaults.
/// </summary>
[System.Serializable]
public class GlobalVariables 
{
    #region Rarity Variables
    public int RarityQuantity;      // The rarity quantity, default is always 3 (bronze, silver, gold)
    public List<Rarity> Rarities;    // List of rarity values, each rarity has its own values

    public int SubRarityQuantity;   // Amount of subrarity levels, this affects the max levels of every card
    /// <summary>
    /// The last entry also sets how many rows every level table gets.
    /// </summary>
    public int[] SubRarityMaxLevel; // Max card level, basically card required level to evolve to the next subrarity (the max level is from the last subrarity)
    #endregion

    #region Atribute Growth Pattern

    public int[] GV_Base;   // Gv base is the starting value for card levels growth
    public int[] GV_Multi;  // Gv multi is the amount of gv_base that will be used as a multiplier for growth pattern

    public int[] GV_Exp;    // Gv exp is a multiplier for the experience cost to upgrade the card level

    public int FunctionDivisor;     // This divisor serves as a final result divisor for the growth function
    public float FunctionSubRarityInterval; // SubRarity function interval between one subrarity and another

    // The formula for atribute growth is:
    // Atual_Value = Base + (Sum (Levels of GV_Multi) * GV_Multi)
    
    public int DamageLevelMultiplier; // How much card level the weapon damage stats count

    public int DefenseStatDivisor; // Player defense stat divisor

    public float DamageCritMultiplier; // Damage multiplier for critical hits

    #endregion

    #region Level Cut and Experience System

    public List<HabilityLevel> HabilityLevel; // list of habilities growth

    public List<LevelCut> LevelCuts;            // List of card level cut
    public List<LevelCutTableAtribute> LevelCutTable; // Card level table, use this struct to recover the player money and experience value from a card 
    public List<LevelCut> LevelCutsPlayer;            // List of card level cut
    public List<LevelCutTableAtribute> LevelCutTablePlayer; // Card level table, use this struct to recover the player money and experience value from a card 

    /// <summary>
    /// Shared by the card and player level tables.
    /// </summary>
    public int LevelCutMoneyMultiplier;         // Multiplier for money growth factors of level cut class
    public int LevelCutExperienceMultiplier;    // Multiplier for experience growth factors of level cut class

    public List<PlayerLevelCut> PlayerLevelUpCuts;              // List of player level cut
	public List<PlayerLevelCutTable> PlayerLevelUpCutsTable;    // Player level level cut table, use this struct to recover the player energy and coins values from a experience value
    
    public int PlayerLevelCutEnergyMultiplier;    // Multiplier for energy growth factors of player level up cut class
    public int PlayerLevelCutHardCoinMultiplier;    // Multiplier for hard coin growth factors of player level up cut class
    public int PlayerLevelCutSoftCoinMultiplier;    // Multiplier for soft coin growth factors of player level up cut class

    #endregion

    #region Virtual Machine Variables

    public int[] ObjectPercentage;      // Percentage of each object to drop a fragment or a card
    public int[] FragmentPercentage;    // Percentage of each object fragment

    #endregion

    public HabilityObjectInfo[] HabilityObjectInformation; // Weapon Habilities

    #region Artificial Delays

    public float DelayMeleeFast;    // Delay to a fast melee attack
    public float DelayMeleeMedium;  // Delay to a medium melee attack
    public float DelayMeleeSlow;    // Delay to a slow melee attack
    
    public float DelayRangedFX;     // Delay to fire the fx
    public float DelayRangedHit;    // Delay to register the shot hit

    #endregion

    public GlobalVariables()
    {
        Reset();
    }

    public void Reset()
    {
        RarityQuantity = 3;

        Rarities = new List<Rarity>();
        Rarities.Clear();
        Rarities.Add(new Rarity("Bronze", 0, 3));
        Rarities.Add(new Rarity("Silver", 1, 3));
        Rarities.Add(new Rarity("Gold", 2, 3));

        // SubRarityMaxLevel must keep SubRarityQuantity entries, ascending, since its last entry
        // sizes every level table.
        SubRarityQuantity = 5;
        SubRarityMaxLevel = new int[] { 20, 30, 45, 60 , 80 };

        GV_Base = new int[5];
        GV_Multi = new int[5];
        GV_Exp = new int[5];

        FunctionDivisor = 1000;
        FunctionSubRarityInterval = 0.5f;

		// This has to run after SubRarityQuantity is set, because each entry is built with that
		// count.
		this.HabilityLevel = new List<HabilityLevel>();
		this.HabilityLevel.Clear();
		for (int i = 0; i < Constants.STATS_QUANTITY; i++) {
			this.HabilityLevel.Add(new HabilityLevel(this.SubRarityQuantity, i));
		}
		
        LevelCutMoneyMultiplier = LevelCutExperienceMultiplier = 5;

        PlayerLevelCutEnergyMultiplier = PlayerLevelCutHardCoinMultiplier = PlayerLevelCutSoftCoinMultiplier = 5;

        LevelCuts = new List<LevelCut>();
        LevelCuts.Clear();
        LevelCuts.Add(new LevelCut(0, 1, 2, 1));

        LevelCutTable = new List<LevelCutTableAtribute>();

        // The table size comes from the last SubRarityMaxLevel entry, 80 by default, with one row
        // per level.
        for (int i = 0; i < SubRarityMaxLevel[SubRarityMaxLevel.Length - 1]; i++)
        {
            LevelCutTable.Add(new LevelCutTableAtribute(0, 0, 0));
        }

        LevelCutsPlayer = new List<LevelCut>();
        LevelCutsPlayer.Clear();
        LevelCutsPlayer.Add(new LevelCut(0, 1, 2, 1));

        LevelCutTablePlayer = new List<LevelCutTableAtribute>();

        for (int i = 0; i < SubRarityMaxLevel[SubRarityMaxLevel.Length - 1]; i++)
        {
            LevelCutTablePlayer.Add(new LevelCutTableAtribute(0, 0, 0));
        }

        PlayerLevelUpCuts = new List<PlayerLevelCut>();
        PlayerLevelUpCuts.Add(new PlayerLevelCut(0, 1, 0, 0, 0));

        PlayerLevelUpCutsTable = new List<PlayerLevelCutTable>();

        for (int i = 0; i < SubRarityMaxLevel[SubRarityMaxLevel.Length - 1]; i++)
        {
            PlayerLevelUpCutsTable.Add(new PlayerLevelCutTable(0, 0, 0, 0));
        }

        ObjectPercentage = new int[] { 0, 0, 0, 0 };

        FragmentPercentage = new int[] { 100, 100, 100 };

        HabilityObjectInformation = new HabilityObjectInfo[Constants.HABILITY_QUANTITY];

        for (int i = 0; i < Constants.HABILITY_QUANTITY; i++)
        {
            HabilityObjectInformation[i] = new HabilityObjectInfo(i);
        }
    }

    public void ResizeSubRarity()
    {
        // Nothing changes when the count already matches, so HabilityLevel is only resized when
        // the array is.
        if (SubRarityQuantity == SubRarityMaxLevel.Length)
            return;

        int oldSize = SubRarityMaxLevel.Length;
        int[] tempSubRarityLevels = SubRarityMaxLevel;

        SubRarityMaxLevel = new int[SubRarityQuantity];

        // Existing caps keep their positions. Added slots start at the cap before them, so the
        // last cap never drops to 0, and slots past the new count are dropped.
        for (int i = 0; i < SubRarityQuantity; i++)
        {
            if (i > oldSize - 1)
                SubRarityMaxLevel[i] = SubRarityMaxLevel[i - 1];
            else
                SubRarityMaxLevel[i] = tempSubRarityLevels[i];
        }

		// HabilityLevel entries follow the subrarity count, so they must be resized together with
		// the caps.
		for (int i = 0; i < this.HabilityLevel.Count; i++) {
			this.HabilityLevel[i].Resize(this.SubRarityQuantity);
		}
    }

    public void RecalculateLevelCuts()
    {
        // Swaps any later cut with a smaller FirstLevel into slot i, so the cuts end up in
        // ascending FirstLevel order. The fill below depends on that order and on the IDs matching
        // the new positions.
        for (int i = 0; i < (LevelCuts.Count - 1); i++)   // Order from the lesser value to the bigger
        {
            int position = i;

            for (int j = (i + 1); j < LevelCuts.Count; j++)
            {
                if (LevelCuts[j].FirstLevel < LevelCuts[position].FirstLevel)
                {
                    LevelCut temp = LevelCuts[j];
                    LevelCuts[j] = LevelCuts[position];
                    LevelCuts[position] = temp;
                }
            }
        }

        // Rebuilt from zero with one row per level up to the last subrarity cap, so cuts removed
        // since the last run leave no stale rows.
        LevelCutTable = new List<LevelCutTableAtribute>();

        for (int i = 0; i < SubRarityMaxLevel[SubRarityMaxLevel.Length - 1]; i++)
        {
            LevelCutTable.Add(new LevelCutTableAtribute(0, 0, 0));
        }

        for (int i = 0; i < LevelCuts.Count; i++)
        {
            LevelCuts[i].ID = i;

            if (i != 0)
            {
                // Only cuts with two more cuts after them stop at the next cut's FirstLevel. The
                // second-to-last cut fills to the table end, and the last cut then rewrites the
                // rows from its own FirstLevel on.
                if ((i + 1) < LevelCuts.Count - 1)
                {
                    for (int j = LevelCuts[i].FirstLevel; j < LevelCuts[i + 1].FirstLevel; j++)
                    {
                        LevelCutTable[j - 1].LevelCutID = i;
                        // Row j-1 holds level j and adds to row j-2, so each level is the previous
                        // one plus GrowExperience times the multiplier. A GrowExperience of 2 with
                        // the multiplier at 5 adds 10 per level. A cut after the first needs a
                        // FirstLevel of at least 2, and none past the table size.
                        LevelCutTable[j - 1].Experience = LevelCutTable[j - 2].Experience + (LevelCuts[i].GrowExperience * LevelCutExperienceMultiplier);
                        LevelCutTable[j - 1].Money = LevelCutTable[j - 2].Money + (LevelCuts[i].GrowMoney * LevelCutMoneyMultiplier);
                    }
                }
                else
                {
                    for (int j = LevelCuts[i].FirstLevel; j < LevelCutTable.Count + 1; j++)
                    {
                        LevelCutTable[j - 1].LevelCutID = i;
                        LevelCutTable[j - 1].Experience = LevelCutTable[j - 2].Experience + (LevelCuts[i].GrowExperience * LevelCutExperienceMultiplier);
                        LevelCutTable[j - 1].Money = LevelCutTable[j - 2].Money + (LevelCuts[i].GrowMoney * LevelCutMoneyMultiplier);
                    }
                }
            }
            else
            {
                LevelCutTable[0].Experience = 0;
                // Money starts at 5 on the first row, and every later row builds on it.
                LevelCutTable[0].Money = 5; //Money starts at 5
                LevelCutTable[0].LevelCutID = i;

                // Cut 0 fills from the level after its FirstLevel up to the next cut's FirstLevel,
                // or to the table end if it is alone. Its FirstLevel must be at least 1, since the
                // first filled row reads row j-2.
                int lastLevel = LevelCuts.Count > 1 ? LevelCuts[i + 1].FirstLevel : LevelCutTable.Count + 1;

                for (int j = LevelCuts[i].FirstLevel + 1; j < lastLevel; j++)
                {
                    LevelCutTable[j - 1].LevelCutID = i;
                    LevelCutTable[j - 1].Experience = LevelCutTable[j - 2].Experience + (LevelCuts[i].GrowExperience * LevelCutExperienceMultiplier);
                    LevelCutTable[j - 1].Money = LevelCutTable[j - 2].Money + (LevelCuts[i].GrowMoney * LevelCutMoneyMultiplier);
                }
            }
        }
    }

    public void RecalculateLevelCutsPlayer()
    {
        for (int i = 0; i < (LevelCutsPlayer.Count - 1); i++)   // Order from the lesser value to the bigger
        {
            int position = i;

            for (int j = (i + 1); j < LevelCutsPlayer.Count; j++)
            {
                if (LevelCutsPlayer[j].FirstLevel < LevelCutsPlayer[position].FirstLevel)
                {
                    LevelCut temp = LevelCutsPlayer[j];
                    LevelCutsPlayer[j] = LevelCutsPlayer[position];
                    LevelCutsPlayer[position] = temp;
                }
            }
        }

        LevelCutTablePlayer = new List<LevelCutTableAtribute>();

        for (int i = 0; i < SubRarityMaxLevel[SubRarityMaxLevel.Length - 1]; i++)
        {
            LevelCutTablePlayer.Add(new LevelCutTableAtribute(0, 0, 0));
        }

        for (int i = 0; i < LevelCutsPlayer.Count; i++)
        {
            LevelCutsPlayer[i].ID = i;

            if (i != 0)
            {
                if ((i + 1) < LevelCutsPlayer.Count - 1)
                {
                    for (int j = LevelCutsPlayer[i].FirstLevel; j < LevelCutsPlayer[i + 1].FirstLevel; j++)
                    {
                        LevelCutTablePlayer[j - 1].LevelCutID = i;
                        // The player table uses the same experience and money multipliers as the
                        // card table.
                        LevelCutTablePlayer[j - 1].Experience = LevelCutTablePlayer[j - 2].Experience + (LevelCutsPlayer[i].GrowExperience * LevelCutExperienceMultiplier);
                        LevelCutTablePlayer[j - 1].Money = LevelCutTablePlayer[j - 2].Money + (LevelCutsPlayer[i].GrowMoney * LevelCutMoneyMultiplier);
                    }
                }
                else
                {
                    for (int j = LevelCutsPlayer[i].FirstLevel; j < LevelCutTablePlayer.Count + 1; j++)
                    {
                        LevelCutTablePlayer[j - 1].LevelCutID = i;
                        LevelCutTablePlayer[j - 1].Experience = LevelCutTablePlayer[j - 2].Experience + (LevelCutsPlayer[i].GrowExperience * LevelCutExperienceMultiplier);
                        LevelCutTablePlayer[j - 1].Money = LevelCutTablePlayer[j - 2].Money + (LevelCutsPlayer[i].GrowMoney * LevelCutMoneyMultiplier);
                    }
                }
            }
            else
            {
                LevelCutTablePlayer[0].Experience = 0;
                LevelCutTablePlayer[0].Money = 5; //Money starts at 5
                LevelCutTablePlayer[0].LevelCutID = i;

                int lastLevel = LevelCutsPlayer.Count > 1 ? LevelCutsPlayer[i + 1].FirstLevel : LevelCutTablePlayer.Count + 1;

                for (int j = LevelCutsPlayer[i].FirstLevel + 1; j < lastLevel; j++)
                {
                    LevelCutTablePlayer[j - 1].LevelCutID = i;
                    LevelCutTablePlayer[j - 1].Experience = LevelCutTablePlayer[j - 2].Experience + (LevelCutsPlayer[i].GrowExperience * LevelCutExperienceMultiplier);
                    LevelCutTablePlayer[j - 1].Money = LevelCutTablePlayer[j - 2].Money + (LevelCutsPlayer[i].GrowMoney * LevelCutMoneyMultiplier);
                }
            }
        }
    }

    public void RecalculatePlayerLevelUpCuts()
    {
        for (int i = 0; i < (PlayerLevelUpCuts.Count - 1); i++)   // Order from the lesser value to the bigger
        {
            int position = i;

            for (int j = (i + 1); j < PlayerLevelUpCuts.Count; j++)
            {
                if (PlayerLevelUpCuts[j].FirstLevel < PlayerLevelUpCuts[position].FirstLevel)
                {
                    PlayerLevelCut temp = PlayerLevelUpCuts[j];
                    PlayerLevelUpCuts[j] = PlayerLevelUpCuts[position];
                    PlayerLevelUpCuts[position] = temp;
                }
            }
        }

        PlayerLevelUpCutsTable = new List<PlayerLevelCutTable>();

        for (int i = 0; i < SubRarityMaxLevel[SubRarityMaxLevel.Length - 1]; i++)
        {
            PlayerLevelUpCutsTable.Add(new PlayerLevelCutTable(0, 0, 0, 0));
        }

        for (int i = 0; i < PlayerLevelUpCuts.Count; i++)
        {
            PlayerLevelUpCuts[i].ID = i;

            if (i != 0)
            {
                if ((i + 1) < PlayerLevelUpCuts.Count - 1)
                {
                    for (int j = PlayerLevelUpCuts[i].FirstLevel; j < PlayerLevelUpCuts[i + 1].FirstLevel; j++)
                    {
                        PlayerLevelUpCutsTable[j - 1].LevelCutID = i;
                        PlayerLevelUpCutsTable[j - 1].SoftCoin = PlayerLevelUpCutsTable[j - 2].SoftCoin + (PlayerLevelUpCuts[i].GrowSoftCoin * PlayerLevelCutSoftCoinMultiplier);
						PlayerLevelUpCutsTable[j - 1].HardCoin = PlayerLevelUpCutsTable[j - 2].HardCoin + (PlayerLevelUpCuts[i].GrowHardCoin * PlayerLevelCutHardCoinMultiplier);
						PlayerLevelUpCutsTable[j - 1].Energy = PlayerLevelUpCutsTable[j - 2].Energy + (PlayerLevelUpCuts[i].GrowEnergy * PlayerLevelCutEnergyMultiplier);
                    }
                }
                else
                {
                    for (int j = PlayerLevelUpCuts[i].FirstLevel; j < PlayerLevelUpCutsTable.Count + 1; j++)
                    {
                        PlayerLevelUpCutsTable[j - 1].LevelCutID = i;
                        PlayerLevelUpCutsTable[j - 1].SoftCoin = PlayerLevelUpCutsTable[j - 2].SoftCoin + (PlayerLevelUpCuts[i].GrowSoftCoin * PlayerLevelCutSoftCoinMultiplier);
						PlayerLevelUpCutsTable[j - 1].HardCoin = PlayerLevelUpCutsTable[j - 2].HardCoin + (PlayerLevelUpCuts[i].GrowHardCoin * PlayerLevelCutHardCoinMultiplier);
						PlayerLevelUpCutsTable[j - 1].Energy = PlayerLevelUpCutsTable[j - 2].Energy + (PlayerLevelUpCuts[i].GrowEnergy * PlayerLevelCutEnergyMultiplier);
                    }
                }
            }
            else
            {
				// Row 0 takes cut 0's grow values as they are, without the multipliers. Cut 0
				// then fills up to the next cut's FirstLevel, or to the table end if it is alone.
				PlayerLevelUpCutsTable[0].Energy = PlayerLevelUpCuts[0].GrowEnergy;
				PlayerLevelUpCutsTable[0].SoftCoin = PlayerLevelUpCuts[0].GrowSoftCoin;
				PlayerLevelUpCutsTable[0].HardCoin = PlayerLevelUpCuts[0].GrowHardCoin;
                PlayerLevelUpCutsTable[0].LevelCutID = i;

                int lastLevel = PlayerLevelUpCuts.Count > 1 ? PlayerLevelUpCuts[i + 1].FirstLevel : PlayerLevelUpCutsTable.Count + 1;

                for (int j = PlayerLevelUpCuts[i].FirstLevel + 1; j < lastLevel; j++)
                {
                    PlayerLevelUpCutsTable[j - 1].LevelCutID = i;
                    PlayerLevelUpCutsTable[j - 1].SoftCoin = PlayerLevelUpCutsTable[j - 2].SoftCoin + (PlayerLevelUpCuts[i].GrowSoftCoin * PlayerLevelCutSoftCoinMultiplier);
                    PlayerLevelUpCutsTable[j - 1].HardCoin = PlayerLevelUpCutsTable[j - 2].HardCoin + (PlayerLevelUpCuts[i].GrowHardCoin * PlayerLevelCutHardCoinMultiplier);
                    PlayerLevelUpCutsTable[j - 1].Energy = PlayerLevelUpCutsTable[j - 2].Energy + (PlayerLevelUpCuts[i].GrowEnergy * PlayerLevelCutEnergyMultiplier);
                }
            }
        }
    }

    /// <summary>
    /// Returns the experience required to be at level or higher
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public int ExperienceAtLevel(int level)
    {
        // Levels at or past the table size read the last row. The level is used directly as the
        // row index.
        if (LevelCutTable.Count <= level)
            level = LevelCutTable.Count - 1;

        return LevelCutTable[level].Experience;
    }

    /// <summary>
    /// Returns the money required to be at level or higher
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public int MoneyAtLevel(int level)
    {
        // Levels at or past the table size read the last row.
        if (LevelCutTable.Count <= level)
            level = LevelCutTable.Count - 1;

        return LevelCutTable[level].Money;
    }

    /// <summary>
    /// Returns the experience based on the amount of money input and the level
    /// </summary>
    /// <param name="money"> Amount of money</param>
    /// <param name="level"> Experience at level</param>
    /// <returns></returns>
    public int MoneyToExperience(int money, int level)
    {
        // Scales money by the row's experience-to-money ratio. With Money 50 and Experience 100,
        // 20 money gives 40 experience. The row's Money must not be 0.
        return Mathf.RoundToInt((float)money / LevelCutTable[level].Money * LevelCutTable[level].Experience);
    }

    /// <summary>
    /// Returns the level value based on a total experience
    /// </summary>
    /// <param name="totalExp"></param>
    /// <param name="expToLevelUp"></param>
    /// <param name="moneyToLevelUp"></param>
    /// <returns></returns>
    public int LevelAtTotalExperience(int totalExp, out int expToLevelUp, out int moneyToLevelUp)
    {
        int level = LevelCutTable.Count;
        int value = 0;

        // Experience is summed across rows, and the first row that pushes the running sum past
        // totalExp gives the level as its index. If no row does, the level is the table size and
        // both outputs are 0.
        foreach (LevelCutTableAtribute levelCut in LevelCutTable)
        {
            value += levelCut.Experience;

            if (value > totalExp)
            {
                level = LevelCutTable.IndexOf(levelCut);
                break;
            }
        }

        if (level < LevelCutTable.Count)
        {
            expToLevelUp = value - totalExp;
            // The money is the row's share for the experience left, multiplied before the integer
            // division. For example, 30 experience left on a row of 100 experience and 50 money
            // gives 50 * 30 / 100 = 15. A row with Experience 0 here would throw.
            moneyToLevelUp = LevelCutTable[level].Money * (value - totalExp) / LevelCutTable[level].Experience;
        }
        else
        {
            expToLevelUp = 0;
            moneyToLevelUp = 0;
        }

        return level;
    }
}
