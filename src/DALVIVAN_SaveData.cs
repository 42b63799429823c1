/*
 * Snapshot types written for a save game. The top-level record bundles the player, the characters,
 * per-fight results, quests, achievements and notification senders. The player and character
 * snapshots can be built field by field or from a live PlayerData or Character. Every constructor
 * stores the references it is given and copies no lists or collections, except the character
 * constructor, which builds new hability lists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class DALVIVAN_SaveData
{
    public DALVIVAN_SaveablePlayerData player;               // player data
    public List<DALVIVAN_SaveableCharacter> characters;      // character data
    public List<ResultsSaveData> results;               // result data (given by chapters)

    public QuestsSaveData quests;

    public List<AchievementData> achievements;

    public List<IGNNotificationInfo> IGN_senders;

    /// <summary>
    /// Each list is stored as passed, so the caller and this record share the same list instances.
    /// </summary>
    public DALVIVAN_SaveData(DALVIVAN_SaveablePlayerData player, List<DALVIVAN_SaveableCharacter> characters, List<ResultsSaveData> results, QuestsSaveData quests, List<AchievementData> achievements, List<IGNNotificationInfo> senders) {
        this.player = player;
        this.characters = characters;
        this.results = results;
        this.quests = quests;
        this.achievements = achievements;
        this.IGN_senders = senders;
    }
}

[System.Serializable]
public class DALVIVAN_SaveablePlayerData {               // player data
    public string Name;
    
    public int Level, Energy, Experience;
    public int SoftCoin, HardCoin, Tickets;

    public PlayerObjectCollection Objects;
    public PlayerFragmentCollection Fragments;

    /// <summary>
    /// Experience comes before Energy in this parameter order, unlike the field declarations, so
    /// positional callers must follow the signature.
    /// </summary>
    public DALVIVAN_SaveablePlayerData(string Name, int Level, int Experience, int Energy, int SoftCoin, int HardCoin, int Tickets, PlayerObjectCollection Objects, PlayerFragmentCollection Fragments) {
        this.Name = Name;
        this.Level = Level;
        this.Energy = Energy;
        this.Experience = Experience;
        this.SoftCoin = SoftCoin;
        this.HardCoin = HardCoin;
        this.Tickets = Tickets;
        this.Objects = Objects;
        this.Fragments = Fragments;
    }

    /// <summary>
    /// Objects and Fragments are reference types assigned directly, so this snapshot shares them
    /// with the live player and shows later changes until it is serialized.
    /// </summary>
    public DALVIVAN_SaveablePlayerData(PlayerData player) {
        this.Name = player.Name;
        this.Level = player.Level;
        this.Energy = player.Energy;
        this.Experience = player.Experience;
        this.SoftCoin = player.SoftCoin;
        this.HardCoin = player.HardCoin;
        this.Tickets = player.Tickets;
        this.Objects = player.Objects;
        this.Fragments = player.Fragments;
    }
}

[System.Serializable]
public class DALVIVAN_SaveableCharacter {                // character data
    public string Name;
    public int SubRarity;
    public int Level, Experience;
    public int ExperienceToNextLevel, MoneyToNextLevel;
    public bool isMaxLevel;
    public float StatMultiplier;
    public bool isMine, isBoss;
    /// <summary>
    /// HabilityLevels and HabilityAvailable are parallel lists: index i in both describes the same
    /// hability.
    /// </summary>
    public List<int> HabilityLevels;
    public List<bool> HabilityAvailable;
    public bool isInSquad;

    public DALVIVAN_SaveableCharacter(string Name, int SubRarity, int Level, int Experience, int ExperienceToNextLevel, int MoneyToNextLevel, bool isMaxLevel, float StatMultiplier, bool isMine, bool isBoss, List<int> HabilityLevels, List<bool> HabilityAvailable, bool isInSquad)
    {
        this.Name = Name;
        this.SubRarity = SubRarity;
        this.Level = Level;
        this.Experience = Experience;

        this.ExperienceToNextLevel = ExperienceToNextLevel;
        this.MoneyToNextLevel = MoneyToNextLevel;
        this.isMaxLevel = isMaxLevel;
        this.StatMultiplier = StatMultiplier;
        this.isMine = isMine;
        this.isBoss = isBoss;

        this.HabilityLevels = HabilityLevels;
        this.HabilityAvailable = HabilityAvailable;
        this.isInSquad = isInSquad;
    }

    /// <summary>
    /// Squad membership comes from the caller rather than the character.
    /// </summary>
    public DALVIVAN_SaveableCharacter(Character character, bool isInSquad)
    {
        Name = character.Name;
        SubRarity = character.SubRarity;
        Level = character.Level;
        Experience = character.Experience;

        ExperienceToNextLevel = character.ExperienceToNextLevel;
        MoneyToNextLevel = character.MoneyToNextLevel;
        isMaxLevel = character.isMaxLevel;
        StatMultiplier = character.StatMultiplier;
        isMine = character.isMine;
        isBoss = character.isBoss;

        HabilityLevels = new List<int>();
        HabilityAvailable = new List<bool>();
        this.isInSquad = isInSquad;

        // This adds one entry to each list per hability, in the character's Habilities order,
        // which keeps the two lists aligned.
        foreach(Hability h in character.Habilities)
        {
            HabilityLevels.Add(h.Level);
            HabilityAvailable.Add(h.Activated);
        }
    }
}

[System.Serializable]
public class ResultsSaveData
{
    /// <summary>
    /// Chapter, Level and Fight together identify the fight this result record belongs to.
    /// </summary>
    public int Chapter;
    public int Level;
    public int Fight;

    public FightEndResultData.ResultType Result;
    public bool Blocked;
    public string TimeStamp;

    public int Attemps;

    public ResultsSaveData(int Chapter, int Level, int Fight, FightEndResultData.ResultType Result, bool Blocked, string TimeStamp, int Attemps)
    {
        this.Chapter = Chapter;
        this.Level = Level;
        this.Fight = Fight;

        this.Result = Result;
        this.Blocked = Blocked;
        this.TimeStamp = TimeStamp;

        this.Attemps = Attemps;
    }
}

[System.Serializable]
public class QuestsSaveData {
    /// <summary>
    /// These four lists are parallel, with index i across all of them describing one quest; the
    /// constructor does not check that their lengths match.
    /// </summary>
    public List<int> questIDs;

    public List<int> questAmounts;

    public List<bool> questAvailable;

    public List<bool> questGiven;

    public QuestsSaveData(List<int> questIDs, List<int> questAmounts, List<bool> questAvailable, List<bool> questGiven)
    {
        this.questIDs = questIDs;
        this.questAmounts = questAmounts;
        this.questAvailable = questAvailable;
        this.questGiven = questGiven;
    }
}
