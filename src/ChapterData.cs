/*
 * Serializable data model for a campaign: a chapter holds levels, each level holds a normal and a
 * hard fight, and each fight holds enemy waves, a prize and its end result. Chapter star counts
 * are not kept up to date on their own; the two getters recompute them from every fight's stored
 * result on each call. Each fight also counts attempts and records a binary-encoded timestamp once
 * the third attempt is made.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[System.Serializable]
public class Chapter
{
    public List<ChapterLevelData> Levels;
    public string Name;
    public int Index;
    
    public PrizeData Prize;

    public Sprite Image;
    public bool Blocked;
    public bool Event;
    public bool Auxiliar;

    public int starsNormal, starsNormalTotal;
    public int starsHard, starsHardTotal;

    public GameObject BG_Back;
    public GameObject BG_Middle;
    public GameObject BG_Front;
    public GameObject FG;

    public Chapter(int Index = -1)
    {
        Levels = new List<ChapterLevelData>();
        Name = "Sample Name";
        this.Index = Index;

        Prize = new PrizeData();
    }

    public void CalculateStars()
    {
        // Both totals assume a maximum of three stars per level per difficulty, so 4 levels give
        // 12 possible stars in normal and 12 in hard.
        starsNormalTotal = starsHardTotal = Levels.Count * 3;
        starsNormal = starsHard = 0;

        foreach (ChapterLevelData level in Levels)
        {
            // Index 0 is counted as the normal fight and index 1 as the hard one, the order
            // ChapterLevelData's constructor creates them in; a level with fewer than two fights
            // throws here.
            starsNormal += StarsAt(level.Fights[0]);
            starsHard += StarsAt(level.Fights[1]);
        }
    }

    public int GetStarsInNormal()
    {
        // Recomputes everything first, so the starsNormal field is fresh only right after this
        // call or CalculateStars.
        CalculateStars();
        return starsNormal;
    }

    public int GetStarsInHard()
    {
        CalculateStars();
        return starsHard;
    }

    /// <summary>
    /// The star count is the win tier: WIN_1, WIN_2 and WIN_3 give 1, 2 and 3, while LOSE or any
    /// other value gives 0.
    /// </summary>
    private int StarsAt(FightData fight)
    {
        switch(fight.Result.Result)
        {
            case FightEndResultData.ResultType.WIN_1: return 1;
            case FightEndResultData.ResultType.WIN_2: return 2;
            case FightEndResultData.ResultType.WIN_3: return 3;
            default: return 0;
        }
    }
}

[System.Serializable]
public class ChapterLevelData
{
    public string Name;

    public List<FightData> Fights;

    public string Description;
    
    public ChapterLevelData()
    {
        Name = "Sample Name";
        // The second fight is marked HARD, which matches the index CalculateStars reads for hard
        // stars.
        Fights = new List<FightData> { new FightData(), new FightData() { Difficulty = FightData.FightDifficulty.HARD } };

        Description = "This is a sample text.";
    }
}

[System.Serializable]
public class FightData
{
    public List<FightWave> Waves;

    public FightDifficulty Difficulty;
    public enum FightDifficulty
    {
        NORMAL = 0,
        HARD = 1
    }

    public int EnergyCost;
    /// <summary>
    /// The initializer gives a default of 1 ticket, and the constructor leaves it unchanged.
    /// </summary>
    public int TicketCost = 1;

    public PrizeData Prize;
    public FightEndResultData Result;

    public bool Blocked;

    public int Attempts;
    public string LastTime; // Use long.Parse();

    public FightData()
    {
        this.Waves = new List<FightWave>();
        this.Difficulty = FightDifficulty.NORMAL;

        this.EnergyCost = 0;

        this.Prize = new PrizeData();

        Result = new FightEndResultData();
        Result.Result = FightEndResultData.ResultType.LOSE;

        this.Blocked = false;

        Attempts = 0;
    }

    /// <summary>
    /// Only the third and later calls write LastTime, each one overwriting it with
    /// DateTime.Now.ToBinary() as a decimal string; calls one and two leave it as it was.
    /// </summary>
    public void DoLevelAttempt()
    {
        Attempts++;
        if(Attempts > 2) LastTime = System.DateTime.Now.ToBinary().ToString();
    }

    /// <summary>
    /// Only the counter is cleared; LastTime keeps its last value.
    /// </summary>
    public void ResetLevelAttempts()
    {
        Attempts = 0;
    }
}

[System.Serializable]
public class FightEndResultData
{
    public ResultType Result;
    /// <summary>
    /// The numeric values equal the star count StarsAt returns for each result.
    /// </summary>
    public enum ResultType
    {
        LOSE = 0,
        WIN_1 = 1,
        WIN_2 = 2,
        WIN_3 = 3,
    }

    public FightEndResultData()
    {
        Result = ResultType.LOSE;
    }
}

[System.Serializable]
public class FightWave
{
    public List<Character> Enemies;

    public FightWave()
    {
        Enemies = new List<Character>();
    }
}
