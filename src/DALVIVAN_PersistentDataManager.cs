/*
 * Keeps one game-state holder alive across scenes. On the first Awake it loads the editor data
 * asset and the achievement asset from Resources, then lays the binary save from the persistent
 * data path over them. It exposes that model, plus the session's choices (squad, chapter, level,
 * fight, gallery, shop rolls), as shared public state. Gameplay and UI code use it to select
 * chapters and levels, record attempts and results, grant prizes and shop purchases, and spend
 * currency. Many of these paths end with SavePlayerData and an UPDATE_MAIN_BAR_DATA post. The save
 * is also rewritten on pause and quit.
 */
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine;
using System;
using GameAnalyticsSDK;

/// <summary>
/// Singleton MonoBehaviour. Instance stays null until the first Awake has run, so code that reads
/// it earlier gets null.
/// </summary>
public class DALVIVAN_PersistentDataManager : MonoBehaviour
{
    /// <summary>
    /// Raised by RemoveCurrency after the balance is lowered, with the positive amount spent.
    /// AddCurrency on its own never raises it.
    /// </summary>
    public delegate void UseCurrencyAction(ShopItemBase.ShopCoin currency, float amount);
    public static event UseCurrencyAction OnUseCurrency;

    /// <summary>
    /// Raised only from SetSuccessfulAttempt, with the Chapter, Level and Fight selected at that
    /// moment.
    /// </summary>
    public delegate void SuccessfulLevelAction(Chapter chapter, ChapterLevelData level, FightData fight);
    public static event SuccessfulLevelAction OnLevelSuccessfulComplete;

    private static DALVIVAN_PersistentDataManager _instance = null;

    public static DALVIVAN_PersistentDataManager Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Shared model read or changed by almost every method here. GetData returns this same
    /// reference.
    /// </summary>
    private DALVIVANEditorData data;
    private string[] parejoCharacters = { "Glutter", "Nantai", "Tracy", "Kali" };
    private int parejoLevelUps = 1;

    #region ---Unity functions---
    /// <summary>
    /// The first instance claims the singleton, survives scene loads and loads data. A later
    /// instance calls DestroyImmediate on its own component only, which leaves its GameObject in
    /// the scene.
    /// </summary>
    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
            SetUpVariables();
        }
        else
        {
            DestroyImmediate(this);
        }
    }
    #endregion

    #region ---Character Squad---
    /// <summary>
    /// Characters taken into fights. Entries are the same objects as in data.Player.Characters, and
    /// SavePlayerData records each character's membership through Squad.Contains.
    /// </summary>
    public List<Character> Squad { get; set; }
    #endregion
    #region ---Fight Manager---
    public FightData NextFight { get; set; }
    #endregion
    #region ---Level Loader---
    public Chapter Chapter { get; set; }
    /// <summary>
    /// Picks the fight inside each level: index 1 when true, index 0 when false. SetLevel,
    /// ProgressLevel and GetNextFightOfCurrentChapter all follow this.
    /// </summary>
    public bool HardMode { get; set; }
    public ChapterLevelData Level { get; set; }
    /// <summary>
    /// Fight is the selection read by SetAttempt, SetResult, GiveAnotherFragment and the analytics
    /// calls. SetLevel assigns it and NextFight together.
    /// </summary>
    public FightData Fight { get; set; }
    /// <summary>
    /// When true, the next GetPrize skips squad experience. GetPrize sets it back to false on every
    /// call.
    /// </summary>
    public bool UsedTickets;
    #endregion
    #region ---Prize---
    public PrizeData Prize { get; set; }
    #endregion
    #region ---Char Gallery---
    public Character GalleryCharacter { get; set; }
    public List<Character> GalleryCharacterAvailable { get; set; }
    #endregion
    #region ---FastStart in Game---
    public bool fastStart { get; set; }
    #endregion
    #region ---LevelUnlocker---
    public Character UnlockedCharacter { get; set; }
    #endregion
    #region ---Reward---
    public List<ObjectData> RewardObjects { get; set; }
    /// <summary>
    /// GetPrize clears these at its start and fills them with what that call actually dropped, so
    /// they never carry over from an earlier prize.
    /// </summary>
    public FragmentData RewardFragment { get; set; }
    #endregion

    #region ---Search Manager----
    public enum SearchType
    {
        OBJECT,
        FRAGMENT,
        ENEMY
    };
    /// <summary>
    /// Criteria stored by Search and read by GetLevelSearch. Until Search runs, the enum default
    /// OBJECT and a null key are used.
    /// </summary>
    SearchType currentSearch;
    string searchKey;
    public bool levelStartedFromSearch = false;
    #endregion

    #region ---Setup/Persistence---
    /// <summary>
    /// Squad must exist before LoadData, because loading a save clears and refills it. With no
    /// save, or a save with no squad members, the first owned character becomes the only squad
    /// member. The defaults point at the last chapter's second level and its first fight, with
    /// HardMode true, until SelectChapter and SetLevel replace them.
    /// </summary>
    private void SetUpVariables()
    {
        Squad = new List<Character>();
        LoadData();
        if (Squad.Count == 0)
            Squad.Add(data.Player.Characters[0]);
        GalleryCharacter = data.Player.Characters[0];
        GalleryCharacterAvailable = new List<Character>();
        HardMode = true;
        Chapter = data.Chapters[data.Chapters.Count - 1];
        Level = Chapter.Levels[1];
        Fight = NextFight = Level.Fights[0];
        fastStart = false;
        UnlockedCharacter = data.Player.Characters[0];
    }

    private void Parejo()
    {
        Squad.Clear();
        data.Player.Characters.Clear();
        for (int i = 0; i < 4; ++i)
        {
            UnlockCharacter(data.GetCharacterByName(parejoCharacters[i]));
            data.Player.Characters[i].SubRarityAdvance(data.GlobalVariablesCollection);
            data.Player.Characters[i].SubRarityAdvance(data.GlobalVariablesCollection);
            for (int j = 0; j < parejoLevelUps; ++j)
            {
                data.Player.Characters[i].LevelUp(data.GlobalVariablesCollection);
            }
            Squad.Add((data.Player.Characters[i]));
        }
    }

    public DALVIVANEditorData GetData()
    {
        return data;
    }

    /// <summary>
    /// Squad is not cleared here. A save clears and refills it, but with no save file the current
    /// Squad list is kept as it is.
    /// </summary>
    public void ReLoadData()
    {
        LoadData();
    }
    /// <summary>
    /// Loads the base model and attaches the achievement list from its own asset. Then, only when
    /// LoadFile returns a save, it overwrites player, character, fight result, quest, achievement
    /// and notification-sender state from it. A missing or unreadable save leaves the asset values
    /// in place.
    /// </summary>
    private void LoadData()
    {
        ScriptableDALVIVANEditorData scriptableObject = Resources.Load("Data/data") as ScriptableDALVIVANEditorData;
        data = scriptableObject.data;
        ScriptableAchievementData scriptableAchievement = Resources.Load("Data/AchievementData") as ScriptableAchievementData;
        data.Achievements = scriptableAchievement.achievements;

        DALVIVAN_SaveData savedData = LoadFile(Constants.INTERNAL_SAVE_PATH, "DALVIVAN_SaveData");
        if (savedData != null)
        {
            data.Player.Name = savedData.player.Name;
            data.Player.Level = savedData.player.Level;
            data.Player.Energy = savedData.player.Energy;
            data.Player.Experience = savedData.player.Experience;
            // The threshold is looked up from the level table instead of being saved, so the saved
            // Level must be a valid index into LevelCutTablePlayer.
            data.Player.ExpToLevelUp = data.GlobalVariablesCollection.LevelCutTablePlayer[data.Player.Level].Experience;

            data.Player.SoftCoin = savedData.player.SoftCoin;
            data.Player.HardCoin = savedData.player.HardCoin;

            data.Player.Tickets = savedData.player.Tickets;
            data.Player.Objects = savedData.player.Objects;
            data.Player.Fragments = savedData.player.Fragments;

            // Both lists are rebuilt from the save. SetUpCharacterFromSave re-adds each character
            // and puts squad members back into Squad.
            data.Player.Characters.Clear();
            Squad.Clear();
            foreach (DALVIVAN_SaveableCharacter ch in savedData.characters)
            {
                SetUpCharacterFromSave(ch);
            }

            // Every fight position is compared against every saved result, and matches are made on
            // chapter, level and fight index, not on name. Reordering chapters, levels or fights
            // in the asset therefore moves progress to other fights. Saved entries whose indices
            // no longer exist are never matched.
            for (int c = 0; c < data.Chapters.Count; c++)
            {
                for (int i = 0; i < data.Chapters[c].Levels.Count; i++)
                {
                    for (int j = 0; j < data.Chapters[c].Levels[i].Fights.Count; j++)
                    {
                        foreach (ResultsSaveData save in savedData.results)
                        {
                            if (save.Chapter == c && save.Level == i && save.Fight == j)
                            {
                                data.Chapters[save.Chapter].Levels[save.Level].Fights[save.Fight].Result.Result = save.Result;
                                data.Chapters[save.Chapter].Levels[save.Level].Fights[save.Fight].Blocked = save.Blocked;
                                data.Chapters[save.Chapter].Levels[save.Level].Fights[save.Fight].Attempts = save.Attemps;
                                data.Chapters[save.Chapter].Levels[save.Level].Fights[save.Fight].LastTime = save.TimeStamp;
                            }
                        }
                    }
                }
                // A chapter's blocked state is not saved on its own. It is taken from its first
                // level's first fight, the normal-mode entry point.
                if (data.Chapters[c].Levels.Count > 0)
                {
                    data.Chapters[c].Blocked = data.Chapters[c].Levels[0].Fights[0].Blocked;
                }
            }

            // SavePlayerData writes the regular quests first and the final quest last, so this
            // loop stops one short and the last entry goes to finalQuest. Example: with 6 saved
            // IDs, indices 0 to 4 fill quests[0..4] and index 5 fills finalQuest.
            for (int i = 0; i < savedData.quests.questIDs.Count - 1; ++i)
            {
                QuestsInfo.quests[i].RequirementCurrent = savedData.quests.questAmounts[i];
                QuestsInfo.quests[i].Available = savedData.quests.questAvailable[i];
                QuestsInfo.quests[i].Given = savedData.quests.questGiven[i];
            }
            int lastIndex = savedData.quests.questIDs.Count - 1;
            QuestsInfo.finalQuest.RequirementCurrent = savedData.quests.questAmounts[lastIndex];
            QuestsInfo.finalQuest.Available = savedData.quests.questAvailable[lastIndex];
            QuestsInfo.finalQuest.Given = savedData.quests.questGiven[lastIndex];

            //Achievements load
            foreach (var achievement in data.Achievements)
            {
                foreach (var savedAchievement in savedData.achievements)
                {
                    if (achievement.ID == savedAchievement.ID)
                    {
                        achievement.ActiveTierIndex = savedAchievement.ActiveTierIndex;
                        achievement.SetProgress(savedAchievement.TotalProgress);
                        achievement.Locked = savedAchievement.Locked;
                        achievement.Completed = savedAchievement.Completed;
                    }
                }
            }

            //IGN senders
            DALVIVAN_IGNotificationManager.Instance.SetSenders(savedData.IGN_senders);
        }
    }
    /// <summary>
    /// Finds the template character by name, copies it with the copy constructor, resets it, then
    /// overwrites the saved progression fields. Ability level and activation are restored by
    /// position, so the saved arrays need at least as many entries as the template has abilities.
    /// UpdateStats runs last so stats reflect the restored level and sub-rarity. A saved name with
    /// no matching template is skipped.
    /// </summary>
    void SetUpCharacterFromSave(DALVIVAN_SaveableCharacter ch)
    {
        for (int i = 0; i < data.Characters.Count; ++i)
        {
            if (data.Characters[i].Name == ch.Name)
            {
                Character newCharacter = new Character(data.Characters[i]);
                newCharacter.ResetForStartInAGame(data.GlobalVariablesCollection);
                newCharacter.SubRarity = ch.SubRarity;
                newCharacter.Level = ch.Level;
                newCharacter.Experience = ch.Experience;
                newCharacter.ExperienceToNextLevel = ch.ExperienceToNextLevel;
                newCharacter.MoneyToNextLevel = ch.MoneyToNextLevel;
                newCharacter.isMaxLevel = ch.isMaxLevel;
                newCharacter.StatMultiplier = ch.StatMultiplier;
                newCharacter.isMine = ch.isMine;
                newCharacter.isBoss = ch.isBoss;
                for (int j = 0; j < newCharacter.Habilities.Count; ++j)
                {
                    newCharacter.Habilities[j].Level = ch.HabilityLevels[j];
                    newCharacter.Habilities[j].Activated = ch.HabilityAvailable[j];
                }
                newCharacter.UpdateStats(data.GlobalVariablesCollection);
                data.Player.Characters.Add(newCharacter);
                if (ch.isInSquad)
                {
                    Squad.Add(newCharacter);
                }
                return;
            }
        }
    }
    /// <summary>
    /// Builds a full snapshot each time and overwrites the save file. It holds every owned
    /// character with a squad flag, one result record per fight addressed by chapter, level and
    /// fight index, the quest lists with the final quest appended last, the achievement manager's
    /// data and the notification senders.
    /// </summary>
    public void SavePlayerData()
    {
        List<DALVIVAN_SaveableCharacter> characterSaveData = new List<DALVIVAN_SaveableCharacter>();
        foreach (Character ch in data.Player.Characters)
        {
            characterSaveData.Add(new DALVIVAN_SaveableCharacter(ch, Squad.Contains(ch)));
        }

        List<ResultsSaveData> resultsData = new List<ResultsSaveData>();
        for (int c = 0; c < data.Chapters.Count; c++)
        {
            for (int i = 0; i < data.Chapters[c].Levels.Count; i++)
            {
                for (int j = 0; j < data.Chapters[c].Levels[i].Fights.Count; j++)
                {
                    resultsData.Add(new ResultsSaveData(c, i, j, data.Chapters[c].Levels[i].Fights[j].Result.Result,
                        data.Chapters[c].Levels[i].Fights[j].Blocked, data.Chapters[c].Levels[i].Fights[j].LastTime,
                        data.Chapters[c].Levels[i].Fights[j].Attempts));
                }
            }
        }

        // Four parallel lists, with one quest per index. LoadData reads them by index and treats
        // the last entry as the final quest.
        List<int> descriptionIDs = new List<int>();
        List<int> questAmounts = new List<int>();
        List<bool> availables = new List<bool>();
        List<bool> givens = new List<bool>();

        for (int i = 0; i < QuestsInfo.quests.Length; ++i)
        {
            descriptionIDs.Add(QuestsInfo.quests[i].DescriptionID);
            questAmounts.Add(QuestsInfo.quests[i].RequirementCurrent);
            availables.Add(QuestsInfo.quests[i].Available);
            givens.Add(QuestsInfo.quests[i].Given);
        }
        descriptionIDs.Add(QuestsInfo.finalQuest.DescriptionID);
        questAmounts.Add(QuestsInfo.finalQuest.RequirementCurrent);
        availables.Add(QuestsInfo.finalQuest.Available);
        givens.Add(QuestsInfo.finalQuest.Given);
        QuestsSaveData quests_save_info = new QuestsSaveData(descriptionIDs, questAmounts, availables, givens);

        //Achievements save
        List<AchievementData> achievementsData = AchievementManager.Instance.achievementData;

        DALVIVAN_SaveData dataSaved = new DALVIVAN_SaveData(new DALVIVAN_SaveablePlayerData(data.Player), characterSaveData, resultsData, quests_save_info, achievementsData, DALVIVAN_IGNotificationManager.Instance.GetSenders());
        SaveFile(dataSaved, Constants.INTERNAL_SAVE_PATH, "DALVIVAN_SaveData");
    }
    /// <summary>
    /// Saves when the app goes to the background. Resuming, with pause false, does nothing.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause)
            SavePlayerData();
    }
    void OnApplicationQuit()
    {
        SavePlayerData();
    }
    /// <summary>
    /// Serializes with BinaryFormatter to Application.persistentDataPath followed by fileName.
    /// File.Create replaces any earlier file.
    /// </summary>
    private void SaveFile(DALVIVAN_SaveData save, string path, string fileName)
    {
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + fileName);

        bf.Serialize(file, save);
        file.Close();

        Debug.Log("File saved: " + File.Exists(Application.persistentDataPath + fileName));
    }
    /// <summary>
    /// Returns null when the file is missing or when deserialization throws for any reason, such as
    /// corrupt data or changed types. The caller then keeps the asset defaults. The stream is
    /// closed after the attempt either way.
    /// </summary>
    private DALVIVAN_SaveData LoadFile(string path, string fileName)
    {
        BinaryFormatter bf = new BinaryFormatter();

        Debug.Log("File load: " + File.Exists(Application.persistentDataPath + fileName));
        if (File.Exists(Application.persistentDataPath + fileName))
        {

            FileStream file = new FileStream(Application.persistentDataPath + fileName, FileMode.Open);
            DALVIVAN_SaveData save;
            try
            {
                save = (DALVIVAN_SaveData)bf.Deserialize(file);
            }
            catch (Exception)
            {
                save = null;
            }
            file.Close();

            Debug.Log("Load");

            return save;
        }
        else
        {
            return null;
        }
    }
    #endregion

    #region --Getters--

    #region - Objects -
    /// <summary>
    /// Linear search by ID over data.Objects, returning the first match or null. The name overload
    /// below works the same way with an exact, case-sensitive string comparison.
    /// </summary>
    public ObjectData GetObject(int ID)
    {
        foreach (ObjectData obj in data.Objects)
        {
            if (ID == obj.ID)
            {
                return obj;
            }
        }

        return null;
    }
    public ObjectData GetObject(string name)
    {
        foreach (ObjectData obj in data.Objects)
        {
            if (name == obj.Name)
            {
                return obj;
            }
        }

        return null;
    }
    /// <summary>
    /// Unknown names are left out instead of added as null, so the result can be shorter than
    /// names. Repeated names give repeated entries.
    /// </summary>
    public List<ObjectData> GetObjectsFromNames(List<string> names)
    {
        List<ObjectData> ret = new List<ObjectData>();

        foreach (string s in names)
        {
            ObjectData od = GetObject(s);
            if (od != null)
                ret.Add(od);
        }
        return ret;
    }
    #endregion
    //---------------------------------------------
    #region - Fragments -
    public FragmentData GetFragment(int ID)
    {
        // Same first-match linear lookup as GetObject, over data.Fragments. Returns null when no
        // ID matches. The name overload follows the same pattern.
        foreach (FragmentData frag in data.Fragments)
        {
            if (ID == frag.ID)
            {
                return frag;
            }
        }

        return null;
    }

    public FragmentData GetFragment(string name)
    {
        foreach (FragmentData frag in data.Fragments)
        {
            if (name == frag.Name)
            {
                return frag;
            }
        }

        return null;
    }
    #endregion
    #endregion

    #region ---Gallery---

    /// <summary>
    /// Steps back through GalleryCharacterAvailable and wraps from the first entry to the last.
    /// Example: with 4 entries, index 0 becomes 3 and index 2 becomes 1. GalleryCharacter must be
    /// in the list for the step to land on a valid index.
    /// </summary>
    public void GetPreviousGalleryCharacter()
    {
        int index = GalleryCharacterAvailable.IndexOf(GalleryCharacter);
        if (index == 0)
        {
            index = GalleryCharacterAvailable.Count - 1;
        }
        else
        {
            index--;
        }
        GalleryCharacter = GalleryCharacterAvailable[index];
    }

    /// <summary>
    /// Forward counterpart that wraps from the last entry to the first. Example: with 4 entries,
    /// index 3 becomes 0. If GalleryCharacter is absent, IndexOf returns -1 and the step lands on
    /// index 0.
    /// </summary>
    public void GetNextGalleryCharacter()
    {
        int index = GalleryCharacterAvailable.IndexOf(GalleryCharacter);
        if (index == GalleryCharacterAvailable.Count - 1)
        {
            index = 0;
        }
        else
        {
            index++;
        }
        GalleryCharacter = GalleryCharacterAvailable[index];
    }

    /// <summary>
    /// Writes the edited gallery character back into the gallery list by name. It then copies every
    /// gallery entry over the owned character with the same name, so edits made to gallery objects
    /// reach data.Player.Characters. Gallery entries with no owned match are ignored.
    /// </summary>
    public void SaveCharacterGallery()
    {
        for (int i = 0; i < GalleryCharacterAvailable.Count; ++i)
        {
            if (GalleryCharacterAvailable[i].Name == GalleryCharacter.Name)
            {
                GalleryCharacterAvailable[i] = GalleryCharacter;
                break;
            }
        }

        foreach (Character ch in GalleryCharacterAvailable)
        {
            for (int j = 0; j < data.Player.Characters.Count; ++j)
            {
                if (ch.Name == data.Player.Characters[j].Name)
                {
                    data.Player.Characters[j] = ch;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Reads the first fragment step from the template character's rarity, not from the player's
    /// own copy. Returns -1 when no template has that name.
    /// </summary>
    public int FragmentsToUpgradeCharacter(string s)
    {
        foreach (Character c in data.Characters)
        {
            if (c.Name == s)
            {
                return c.Rarity.FragmentsToLevelUp[0];
            }
        }
        return -1;
    }
    #endregion

    #region --Buy/Pay/Give Rewards--

    #region  ---Levels---
    /// <summary>
    /// Starts an attempt on the current Fight. It logs the fuel sink by mode, records an attempt
    /// only when the prize includes fragments, subtracts the energy cost and credits USE_FUEL
    /// progress. Energy is not checked here, so CheckHasEnergy has to be called first.
    /// </summary>
    public void SetAttempt()
    {
        if (HardMode)
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "Fuel", Fight.EnergyCost, "Continuity", "LevelHard");
        else
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "Fuel", Fight.EnergyCost, "Continuity", "LevelNormal");

        //Avoid Loosing Fragments if level doesn't have them
        if(Fight.Prize.nFragments > 0)
            Fight.DoLevelAttempt();

        //Reducing the Player's Energy
        data.Player.Energy -= Fight.EnergyCost;

        AchievementManager.Instance.AddProgress(AchievementProgressCondition.USE_FUEL, Fight.EnergyCost);

        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, Chapter.Name, HardMode ? "Hard" : "Normal", Level.Name);
    }

    public void SetFailedAttempt()
    {
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, Chapter.Name, HardMode ? "Hard" : "Normal", Level.Name);
    }
    /// <summary>
    /// Success notifies OnLevelSuccessfulComplete subscribers before logging completion, while
    /// failure only logs. Neither method changes stored results; SetResult and GetPrize do that.
    /// </summary>
    public void SetSuccessfulAttempt()
    {
        if (OnLevelSuccessfulComplete != null)
            OnLevelSuccessfulComplete(Chapter, Level, Fight);
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, Chapter.Name, HardMode ? "Hard" : "Normal", Level.Name);
    }

    /// <summary>
    /// Keeps only the best result. A new result replaces the stored one only when its ResultType
    /// value is larger, so a weaker later result never lowers progress.
    /// </summary>
    public void SetResult(FightEndResultData.ResultType Result)
    {
        if(Result > Fight.Result.Result)
            Fight.Result.Result = Result;
    }

    /// <summary>
    /// Any nonzero stored value counts as completed. A missing key reads as 0, which gives false.
    /// </summary>
    public bool TutorialCompleted()
    {
        return PlayerPrefs.GetInt("TutorialCompleted") == 0 ? false : true;
    }

    public bool CheckHasEnergy()
    {
        return data.Player.Energy >= Fight.EnergyCost;
    }

    /// <summary>
    /// Spends hard currency through RemoveCurrency, so OnUseCurrency fires, then saves right away.
    /// </summary>
    public void UseHardCoin(int value)
    {
        RemoveCurrency(ShopItemBase.ShopCoin.HARDCOIN, value);
        SavePlayerData();
    }

    /// <summary>
    /// Each level holds the normal fight at index 0 and the hard fight at index 1, chosen by
    /// HardMode. Afterwards both Fight and NextFight point at it.
    /// </summary>
    public void SetLevel(ChapterLevelData lv)
    {
        Level = lv;
        int index = HardMode ? 1 : 0;
        Fight = NextFight = lv.Fights[index];
        Debug.LogFormat("Level {0} selected.", Level.Name);
    }

    /// <summary>
    /// The index refers to the Levels of the currently selected Chapter.
    /// </summary>
    public void SetLevel(int index)
    {
        SetLevel(Chapter.Levels[index]);
    }

    /// <summary>
    /// Returns 0 when no level is selected. Otherwise it returns the level's position in the
    /// current chapter, or -1 from IndexOf if Level belongs to another chapter.
    /// </summary>
    public int GetIndexOfLastLevel()
    {
        if (Level == null)
        {
            return 0;
        }
        else
        {
            return Chapter.Levels.IndexOf(Level);
        }
    }

    /// <summary>
    /// Returns the first level whose fight for the current mode still has a LOSE result. Example:
    /// results won, won, LOSE, LOSE give 2. When no level has LOSE, the last index is returned, so
    /// a fully cleared chapter points at its final level.
    /// </summary>
    public int GetNextFightOfCurrentChapter()
    {
        int index = HardMode ? 1 : 0;

        for (int i = 0; i < Chapter.Levels.Count; ++i)
        {
            if (Chapter.Levels[i].Fights[index].Result.Result == FightEndResultData.ResultType.LOSE)
            {
                return i;
            }
        }

        //If for is ended, it means all levels are complete, so return the last one
        return Chapter.Levels.Count - 1;
    }
    #endregion

    #region   ---Chapters---

    /// <summary>
    /// Normal mode checks the chapter's own Blocked flag, while hard mode is gated by the hard
    /// fight of the chapter's first level. Chapter and HardMode change only on success, so a
    /// refused selection keeps the previous choice.
    /// </summary>
    public bool SelectChapter(int index, bool hard = false)
    {
        bool ret = false;
        if (hard)
        {
            if (!data.Chapters[index].Levels[0].Fights[1].Blocked)
                ret = true;
        }
        else
        {
            if (!data.Chapters[index].Blocked)
                ret = true;
        }
        if (ret)
        {
            Chapter = data.Chapters[index];
            HardMode = hard;
            Debug.LogFormat("Chapter {0}_{1} selected.", Chapter.Name, (HardMode ? "HARD" : "NORMAL"));
        }
        return ret;
    }

    /// <summary>
    /// Turns the name into its index and delegates. Returns false when no chapter has that name or
    /// the chapter is locked for that mode.
    /// </summary>
    public bool SelectChapter(string name, bool hard = false)
    {
        foreach (Chapter c in data.Chapters)
        {
            if (c.Name == name)
            {
                return SelectChapter(data.Chapters.IndexOf(c), hard);
            }
        }
        return false;
    }

    /// <summary>
    /// HardMode is set before the search, whatever the outcome. Chapters are walked in order.
    /// Normal mode takes the chapter before the first blocked chapter. Hard mode takes the chapter
    /// before the first one whose first-level hard fight is blocked, and returns false, leaving
    /// Chapter unchanged, if that is the first chapter. With nothing blocked, the last chapter is
    /// chosen. Example: chapters 0 and 1 open and chapter 2 blocked selects chapter 1.
    /// </summary>
    public bool SelectLastChapterAvailable(bool hard = false)
    {
        HardMode = hard;
        for (int i = 0; i < data.Chapters.Count; ++i)
        {
            if (!hard)
            {
                if (data.Chapters[i].Blocked)
                {
                    Chapter = data.Chapters[i - 1];
                    return true;
                }
            }
            else
            {
                if (data.Chapters[i].Levels[0].Fights[1].Blocked)
                {
                    if (i != 0)
                    {
                        Chapter = data.Chapters[i - 1];
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
        }
        Chapter = data.Chapters[data.Chapters.Count - 1];
        return true;
    }
    #endregion

    #region   ---Character unlock---

    /// <summary>
    /// Resets the given character and adds that same object to the owned list, with no copy. It
    /// spends its rarity's first fragment step and saves before sending notifications. Shop callers
    /// pass entries taken from data.Characters. The recruit achievement reads the owned count after
    /// the Add, so it includes this character.
    /// </summary>
    public void UnlockCharacter(Character c)
    {
        c.ResetForStartInAGame(data.GlobalVariablesCollection);
        UnlockedCharacter = c;
        data.Player.Characters.Add(c);
        data.Player.Fragments.RemoveObjects(c.Name, c.Rarity.FragmentsToLevelUp[0]);
        SavePlayerData();

        //Send IGN
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.SEND_IG_NOTIFICATION, this, new DALVIVAN_IGNotificationSender(c.Name, IN_GAME_NOTIFICATION_TYPE.NEW_CHARACTER));
        CheckIGNAfterFragment(c);
        CheckIGNAfterObject();

        //Achievements
        //Make sure Character count already updated on save data
        AchievementManager.Instance.SetProgress(AchievementProgressCondition.RECRUIT_CHARACTERS, data.Player.Characters.Count);

        // The event value is the new owned-character count.
        GameAnalytics.NewDesignEvent("CharacterList:CharacterUnlock:" + c.Name, data.Player.Characters.Count);
    }
    #endregion

    #region   ---Incentivate Video Analytics---
    /// <summary>
    /// The id and the state are joined with no separator. Example: id 2 with seen true gives
    /// Incentivate:Energy:2Seen.
    /// </summary>
    public void SetEnergyVideoEvent(int id, bool seen)
    {
        GameAnalytics.NewDesignEvent("Incentivate:Energy:"+ id +(seen ? "Seen" : "Showed"));
    }

    public void SetFragmentVideoEvent(bool seen)
    {
        GameAnalytics.NewDesignEvent("Incentivate:Fragment:" + (seen ? "Seen" : "Showed"));
    }
    #endregion

    #region   ---IGN---
    /// <summary>
    /// Posts FRAGMENT_UP only for an owned character whose fragment stock meets the upgrade
    /// requirement. Callers pass GetGenericCharacterByName results, which can be null, so null is
    /// logged and ignored.
    /// </summary>
    public void CheckIGNAfterFragment(Character character)
    {
        if (character == null)
        {
            Debug.LogWarning("Character is not assigned when checking for IGN after fragment.");
            return;
        }
        if (CanPlayerUpgradeCharacter(character) && data.Player.DoesPlayerHaveCharacter(character))
            DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.SEND_IG_NOTIFICATION, this, new DALVIVAN_IGNotificationSender(character.Name, IN_GAME_NOTIFICATION_TYPE.FRAGMENT_UP));
    }

    /// <summary>
    /// Scans every activated ability of every owned character. It posts one HABILITY_UP
    /// notification for each ability whose next level's objects are all in stock. Calling it again
    /// posts again for the same abilities.
    /// </summary>
    public void CheckIGNAfterObject()
    {
        foreach (Character ch in data.Player.Characters)
        {
            for (int i = 0; i < ch.Habilities.Count; ++i)
            {
                if (ch.Habilities[i].Activated && CheckPlayerHasObjectsForHability(ch, i))
                    DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.SEND_IG_NOTIFICATION, this, new DALVIVAN_IGNotificationSender(ch.Name, IN_GAME_NOTIFICATION_TYPE.HABILITY_UP, i));
            }
        }
    }

    /// <summary>
    /// Abilities at level 5 or above never qualify. For each of the OBJ_PER_HABILITY_LEVEL_QUANTITY
    /// object slots of the next level, the needed amount comes from the tier table and is compared
    /// with the player's stock of that slot's key. Every slot must be covered for the result to be
    /// true.
    /// </summary>
    public bool CheckPlayerHasObjectsForHability(Character character, int habilityIndex)
    {
        Hability hab = character.Habilities[habilityIndex];
        if (hab.Level >= 5)
            return false;
        int countEnough = 0;
        for (int i = 0; i < Constants.OBJ_PER_HABILITY_LEVEL_QUANTITY; ++i)
        {
            int objectsNeeded = data.GlobalVariablesCollection.HabilityObjectInformation[hab.Tier].Levels[hab.Level].ObjectQuantity[i];
            int objectsHave = data.Player.Objects.QuantityOf(hab.ObjectsToLevelUp[hab.Level].Keys[i]);

            if (objectsHave >= objectsNeeded)
            {
                countEnough++;
            }
        }
        return countEnough >= Constants.OBJ_PER_HABILITY_LEVEL_QUANTITY;
    }
    #endregion

    #region   ---Prizes---
    /// <summary>
    /// Applies a prize and returns whether the player levelled up. Analytics run only when
    /// sourceType and sourceID are both non-null, and includeAnalyticsItemId appends the resource
    /// name to the item id, so LevelComplete becomes LevelCompleteSoftcoin. The call also refills
    /// RewardFragment and RewardObjects, consumes UsedTickets and advances unlocks when sourceID is
    /// exactly LevelComplete. It then saves and refreshes the main bar.
    /// </summary>
    public bool GetPrize(PrizeData reward, string sourceType, string sourceID, bool includeAnalyticsItemId)
    {
        bool levelUp = false;
        bool sendAnalytics = sourceType != null && sourceID != null;

        if (reward.SoftCoin > 0)
        {
            AddCurrency(ShopItemBase.ShopCoin.SOFTCOIN, reward.SoftCoin);
            if (sendAnalytics)
                GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Softcoin", reward.SoftCoin, sourceType, includeAnalyticsItemId ? sourceID + "Softcoin" : sourceID);
        }
        if (reward.HardCoin > 0)
        {
            AddCurrency(ShopItemBase.ShopCoin.HARDCOIN, reward.HardCoin);
            if (sendAnalytics)
                GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Hardcoin", reward.HardCoin, sourceType, includeAnalyticsItemId ? sourceID + "Hardcoin" : sourceID);
        }
        if (reward.Energy > 0)
        {
            // Passing true lets prize energy go past the usual cap.
            AddEnergy(reward.Energy, true);
            if (sendAnalytics)
                GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Fuel", reward.Energy, sourceType, includeAnalyticsItemId ? sourceID + "Fuel" : sourceID);
        }
        if (reward.Tickets > 0)
        {
            data.Player.Tickets += reward.Tickets;
        }

        //Fragments are given by chance, always during the tutorial
        RewardFragment = null;
        if (reward.nFragments > 0)
        {
            // The drop chance is a percentage looked up by the fragment's rarity. Random.Range(0,
            // 100) returns 0 to 99, so a value of 30 drops on 30 of 100 rolls, 0 never drops and
            // 100 or more always drops. While TutorialCompleted is unset or 0, the drop always
            // happens.
            int fragmentChance = data.GlobalVariablesCollection.FragmentPercentage[(int)data.GetFragmentByName(reward.Fragment).Rarity];
            if (UnityEngine.Random.Range(0, 100) < fragmentChance || PlayerPrefs.GetInt("TutorialCompleted", 0) < 1)
            {
                data.Player.Fragments.AddObject(reward.Fragment, reward.nFragments);
                CheckIGNAfterFragment(GetGenericCharacterByName(reward.Fragment));
                RewardFragment = data.GetFragmentByName(reward.Fragment);
            }
        }

        //Objects are given by chance, always during the tutorial
        RewardObjects = new List<ObjectData>();
        if (reward.Objects.Count > 0)
        {
            // Each listed object rolls on its own against its category's chance and adds one unit
            // on success. A name listed twice rolls twice.
            foreach (string objectName in reward.Objects)
            {
                int objectChance = data.GlobalVariablesCollection.ObjectPercentage[(int)data.GetObjectByName(objectName).Category];
                if (UnityEngine.Random.Range(0, 100) < objectChance || PlayerPrefs.GetInt("TutorialCompleted", 0) < 1)
                {
                    data.Player.Objects.AddObject(objectName, 1);
                    CheckIGNAfterObject();
                    RewardObjects.Add(data.GetObjectByName(objectName));
                }
            }
        }

        if (reward.PlayerExperience > 0)
        {
            data.Player.Experience += reward.PlayerExperience;
            levelUp = LevelUpPlayerWithPrizes();
        }

        // Squad experience is withheld when the attempt used tickets. The flag is cleared
        // afterwards either way, so it affects only this one prize.
        if (reward.CharacterExperience > 0 && !UsedTickets)
        {
            foreach (Character ch in Squad)
            {
                ch.AddExp(data.GlobalVariablesCollection, reward.CharacterExperience, data.Player.Level);
            }
        }
        UsedTickets = false;

        if (sourceID == "LevelComplete")
        {
            ProgressLevel();
        }

        SavePlayerData();
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.UPDATE_MAIN_BAR_DATA, this);
        return levelUp;
    }

    /// <summary>
    /// Adds both currencies without checking their sign (AddCurrency floors at zero), then tickets,
    /// one fragment when FragmentID is 0 or more, and experience with level-up prizes. Unlike
    /// GetPrize there is no chance roll. Returns whether the player levelled up.
    /// </summary>
    public bool GiveQuestPrize(QuestItem quest)
    {
        bool levelUp = false;
        AddCurrency(ShopItemBase.ShopCoin.SOFTCOIN, quest.SoftCoin);
        AddCurrency(ShopItemBase.ShopCoin.HARDCOIN, quest.HardCoin);
        if (quest.SoftCoin > 0)
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Softcoin", quest.SoftCoin, "Quest", "QuestSoftcoin");
        if (quest.HardCoin > 0)
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Hardcoin", quest.HardCoin, "Quest", "QuestHardcoin");

        data.Player.Tickets += quest.Tickets;

        if (quest.FragmentID >= 0)
        {
            // FragmentID is used as a position in data.Fragments, not compared against a
            // fragment's ID field.
            string fragmentName = data.Fragments[quest.FragmentID].Name;
            data.Player.Fragments.AddObject(fragmentName, 1);
            CheckIGNAfterFragment(GetGenericCharacterByName(fragmentName));
        }

        data.Player.Experience += quest.PlayerExperience;
        levelUp = LevelUpPlayerWithPrizes();

        SavePlayerData();
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.UPDATE_MAIN_BAR_DATA, this);
        return levelUp;
    }

    /// <summary>
    /// Unlocks what follows the current Level in the current mode. Inside a chapter it opens the
    /// next level's fight at the mode's index. After the last level it opens the next chapter and,
    /// in normal mode only, that chapter's first normal fight and the current chapter's first hard
    /// fight. Example: clearing level 4 of a 5-level chapter in normal mode does both. Clearing the
    /// last level of the last chapter unlocks nothing.
    /// </summary>
    public void ProgressLevel()
    {
        int levelIndex = Chapter.Levels.IndexOf(Level);
        if (levelIndex + 1 < Chapter.Levels.Count)
        {
            int index = HardMode ? 1 : 0;
            Chapter.Levels[levelIndex + 1].Fights[index].Blocked = false;
        }
        else
        {
            int chapterIndex = data.Chapters.IndexOf(Chapter);
            if (chapterIndex + 1 < data.Chapters.Count)
            {
                Chapter nextChapter = data.Chapters[chapterIndex + 1];
                nextChapter.Blocked = false;
                if (!HardMode && nextChapter.Levels.Count > 0)
                {
                    nextChapter.Levels[0].Fights[0].Blocked = false;
                    Chapter.Levels[0].Fights[1].Blocked = false;
                }
            }
        }
    }

    /// <summary>
    /// Adds the current fight's fragment prize again, with no chance roll.
    /// </summary>
    public void GiveAnotherFragment()
    {
        data.Player.Fragments.AddObject(Fight.Prize.Fragment, Fight.Prize.nFragments);
        CheckIGNAfterFragment(GetGenericCharacterByName(Fight.Prize.Fragment));
    }

    /// <summary>
    /// Grants an achievement reward. Every positive field is added without chance rolls,
    /// FragmentsID is a position in data.Fragments, and each object name adds one unit. Unlike
    /// GetPrize, no fragment or ability notifications are sent and RewardFragment and RewardObjects
    /// are left alone.
    /// </summary>
    public bool GetReward(RewardData reward)
    {
        bool levelUp = false;
        if (reward.SoftCoin > 0)
        {
            AddCurrency(ShopItemBase.ShopCoin.SOFTCOIN, reward.SoftCoin);
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Softcoin", reward.SoftCoin, "Achievement", "AchievementSoftcoin");
        }
        if (reward.HardCoin > 0)
        {
            AddCurrency(ShopItemBase.ShopCoin.HARDCOIN, reward.HardCoin);
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Hardcoin", reward.HardCoin, "Achievement", "AchievementHardcoin");
        }
        if (reward.Energy > 0)
        {
            AddEnergy(reward.Energy, true);
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Fuel", reward.Energy, "Achievement", "AchievementFuel");
        }
        if (reward.Tickets > 0)
        {
            data.Player.Tickets += reward.Tickets;
        }
        if (reward.FragmentsID >= 0)
        {
            data.Player.Fragments.AddObject(data.Fragments[reward.FragmentsID].Name, reward.nFragments);
        }
        if (reward.Objects.Length > 0)
        {
            foreach (string objectName in reward.Objects)
            {
                data.Player.Objects.AddObject(objectName, 1);
            }
        }
        if (reward.PlayerExperience > 0)
        {
            data.Player.Experience += reward.PlayerExperience;
            levelUp = LevelUpPlayerWithPrizes();
        }

        SavePlayerData();
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.UPDATE_MAIN_BAR_DATA, this);
        return levelUp;
    }

    //Levels up the player while there is enough experience, giving the level up prize each time
    private bool LevelUpPlayerWithPrizes()
    {
        bool levelUp = false;
        // Example: Experience 12, ExpToLevelUp 5, next level needing 8. The first pass leaves 7
        // and raises the level, and 7 is below 8, so the loop ends after one level-up. The prize
        // is read at the level being left, before the increment, and each pass also adds one extra
        // energy.
        while (data.Player.Experience >= data.Player.ExpToLevelUp)
        {
            var levelUpPrize = data.GlobalVariablesCollection.PlayerLevelUpCutsTable[data.Player.Level];
            AddCurrency(ShopItemBase.ShopCoin.SOFTCOIN, levelUpPrize.SoftCoin);
            AddCurrency(ShopItemBase.ShopCoin.HARDCOIN, levelUpPrize.HardCoin);
            data.Player.Energy += levelUpPrize.Energy;
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Fuel", levelUpPrize.Energy, "Continuity", "LevelUp");
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Softcoin", levelUpPrize.SoftCoin, "Continuity", "LevelUp");
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Hardcoin", levelUpPrize.HardCoin, "Continuity", "LevelUp");

            data.Player.Experience -= data.Player.ExpToLevelUp;
            data.Player.Level++;
            data.Player.Energy++;
            // LevelCutTablePlayer must have an entry for every level reached, or this lookup
            // throws.
            data.Player.ExpToLevelUp = data.GlobalVariablesCollection.LevelCutTablePlayer[data.Player.Level].Experience;
            DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.PLAYER_LEVEL_UP, this);
            levelUp = true;
        }
        return levelUp;
    }
    #endregion

    #region   ---Roulette---
    #region  - Level Search -
    /// <summary>
    /// Only stores the criteria. GetLevelSearch does the matching later.
    /// </summary>
    public void Search(SearchType searchType, string key)
    {
        currentSearch = searchType;
        searchKey = key;
    }

	/// <summary>
	/// Walks every level of every chapter against the stored criteria. OBJECT matches a fight when
	/// any prize object has the key name, with at most one result per fight. FRAGMENT compares only
	/// fight index 1, the hard fight. ENEMY matches when any wave has an enemy whose EnemyType text
	/// equals the key. The Exists check keeps one result per fight, since the break only leaves the
	/// current wave.
	/// </summary>
	public List<SearchLevel> GetLevelSearch()
	{
        List<SearchLevel> results = new List<SearchLevel>();

        foreach (Chapter c in data.Chapters)
        {
            foreach (ChapterLevelData l in c.Levels)
            {
                switch (currentSearch)
                {
                    case SearchType.OBJECT:
                        foreach (FightData fight in l.Fights)
                        {
                            foreach (ObjectData o in GetObjectsFromNames(fight.Prize.Objects))
                            {
                                if (o.Name == searchKey)
                                {
                                    results.Add(new SearchLevel(c, l, fight));
                                    break;
                                }
                            }
                        }
                        break;
                    case SearchType.FRAGMENT:
                        if (l.Fights[1].Prize.Fragment == searchKey)
                        {
                            results.Add(new SearchLevel(c, l, l.Fights[1]));
                        }
                        break;
                    case SearchType.ENEMY:
                        foreach (FightData fight in l.Fights)
                        {
                            foreach (FightWave wave in fight.Waves)
                            {
                                foreach (Character ch in wave.Enemies)
                                {
                                    if (ch.EnemyType.ToString() == searchKey && !results.Exists(r => r.Fight == fight))
                                    {
                                        results.Add(new SearchLevel(c, l, fight));
                                        break;
                                    }
                                }
                            }
                        }
                        break;
                }
            }
        }

        return results;
    }
    #endregion
    #endregion
    #endregion

    #region --Rewards--
    #region  ---Fragment---
    public Character FragmentBought { get; set; }
    public int FragmentBoughtQuantity { get; set; }
    #endregion

    #region  ---Object---
    public ObjectData ObjectBought { get; set; }
    #endregion

    #region  ---Character---
    public Character CharacterBought { get; set; }
    public bool LastCharacterBoughtIsNew { get; set; }
    public bool DontShowFragment { get; set; }

    #endregion

    /// <summary>
    /// VIDEO and MONEY are not checked against any balance and always pass. Any other coin type
    /// fails.
    /// </summary>
    public bool HasResourceQuantityOf(ShopItemBase.ShopCoin shopCoin, float Quantity)
    {
        switch (shopCoin)
        {
            case ShopItemBase.ShopCoin.HARDCOIN:
                return data.Player.HardCoin >= Quantity;
            case ShopItemBase.ShopCoin.SOFTCOIN:
                return data.Player.SoftCoin >= Quantity;
            case ShopItemBase.ShopCoin.VIDEO:
            case ShopItemBase.ShopCoin.MONEY:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Dispatches on the item type. Types with no case grant nothing, but the method still saves
    /// and refreshes.
    /// </summary>
    public void GetShopReward(DALVIVAN_ShopItemSender sender)
    {
        switch (sender.Type)
        {
            case DALVIVAN_ShopItem.ShopItemType.ITEM_VAULT:
                GetShopRewardItemVault(sender);
                break;
            case DALVIVAN_ShopItem.ShopItemType.CHARACTER_VAULT:
                GetShopRewardCharacterVault(sender);
                break;
            case DALVIVAN_ShopItem.ShopItemType.SOFT_COIN:
                GetShopRewardSoftCoin(sender);
                break;
            case DALVIVAN_ShopItem.ShopItemType.HARD_COIN:
                GetShopRewardHardCoin(sender);
                break;
            case DALVIVAN_ShopItem.ShopItemType.ENERGY:
                GetShopRewardEnergy(sender);
                break;
        }
        SavePlayerData();
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.UPDATE_MAIN_BAR_DATA, this);
    }

    /// <summary>
    /// sender.Id is the index into ITEM_VAULTS, the index into the rarity table for the character
    /// pool and, plus one, the object category. One random eligible character gets between
    /// MinFragmentQuantity and MaxFragmentQuantity fragments inclusive, because integer
    /// Random.Range excludes its upper bound. A roll of zero sets DontShowFragment. Both pools must
    /// be non-empty for the random indexing to work.
    /// </summary>
    void GetShopRewardItemVault(DALVIVAN_ShopItemSender sender)
    {
        AddCurrency(ShopItemBase.ShopCoin.SOFTCOIN, ShopItems.ITEM_VAULTS[sender.Id].SoftCoin);
        AddCurrency(ShopItemBase.ShopCoin.HARDCOIN, ShopItems.ITEM_VAULTS[sender.Id].HardCoin);
        data.Player.Energy += ShopItems.ITEM_VAULTS[sender.Id].Energy;
        data.Player.Tickets += ShopItems.ITEM_VAULTS[sender.Id].Tickets;

        List<Character> Characters = GetCharactersWithRarity(sender.Id);
        CharacterBought = FragmentBought = Characters[UnityEngine.Random.Range(0, Characters.Count)];
        // Worked out before fragments are added, so ownership alone decides whether the character
        // counts as new.
        LastCharacterBoughtIsNew = !data.Player.DoesPlayerHaveCharacter(CharacterBought);
        FragmentBoughtQuantity = UnityEngine.Random.Range(ShopItems.ITEM_VAULTS[sender.Id].MinFragmentQuantity, ShopItems.ITEM_VAULTS[sender.Id].MaxFragmentQuantity + 1);
        DontShowFragment = (FragmentBoughtQuantity == 0);
        data.Player.Fragments.AddObject(FragmentBought.Name, FragmentBoughtQuantity);
        CheckIGNAfterFragment(GetGenericCharacterByName(FragmentBought.Name));

        List<ObjectData> Objects = GetObjectsWithRarity(sender.Id);
        ObjectBought = Objects[UnityEngine.Random.Range(0, Objects.Count)];

        data.Player.Objects.AddObject(ObjectBought.Name, ShopItems.ITEM_VAULTS[sender.Id].ObjectQuantity);
        CheckIGNAfterObject();
        GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "Fuel", ShopItems.ITEM_VAULTS[sender.Id].Energy, "Adv", sender.Id.ToString());
        GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "Hardcoin", ShopItems.ITEM_VAULTS[sender.Id].HardCoin, "Adv", sender.Id.ToString());
        GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "Softcoin", ShopItems.ITEM_VAULTS[sender.Id].SoftCoin, "Adv", sender.Id.ToString());

    }

    /// <summary>
    /// An owned character gets the vault's fragment count. An unowned one is unlocked through
    /// UnlockCharacter instead, which also saves, and gets no fragments here.
    /// LastCharacterBoughtIsNew records which path ran.
    /// </summary>
    void GetShopRewardCharacterVault(DALVIVAN_ShopItemSender sender)
    {
        List<Character> Characters = GetCharactersWithRarity(sender.Id);
        CharacterBought = Characters[UnityEngine.Random.Range(0, Characters.Count)];
        FragmentBoughtQuantity = ShopItems.CHARACTER_VAULTS[sender.Id].Fragments;
        bool isNew = true;
        foreach (Character c in data.Player.Characters)
        {
            if (c.Name == CharacterBought.Name)
            {
                data.Player.Fragments.AddObject(c.Name, FragmentBoughtQuantity);
                CheckIGNAfterFragment(c);
                isNew = false;
                break;
            }
        }
        if (isNew)
        {
            UnlockCharacter(CharacterBought);
        }
        LastCharacterBoughtIsNew = isNew;
    }

    void GetShopRewardSoftCoin(DALVIVAN_ShopItemSender sender)
    {
        GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Softcoin", ShopItems.SOFTCOIN_PACKS[sender.Id].Quantity, "PackSoftcoin", sender.Id.ToString());
        AddCurrency(ShopItemBase.ShopCoin.SOFTCOIN, ShopItems.SOFTCOIN_PACKS[sender.Id].Quantity);
    }

    void GetShopRewardHardCoin(DALVIVAN_ShopItemSender sender)
    {
        AddCurrency(ShopItemBase.ShopCoin.HARDCOIN, ShopItems.HARDCOIN_PACKS[sender.Id].Quantity);
    }
    /// <summary>
    /// Grants an amount the caller already knows. It neither saves nor sends analytics.
    /// </summary>
    public void GetShopRewardHardCoin(int quantity)
    {
        Debug.Log("Adding HARDCOIN: " + quantity);
        AddCurrency(ShopItemBase.ShopCoin.HARDCOIN, quantity);
    }
    /// <summary>
    /// Energy is added straight to the field, bypassing AddEnergy. GetShopReward posts the refresh
    /// afterwards.
    /// </summary>
    void GetShopRewardEnergy(DALVIVAN_ShopItemSender sender)
    {
        GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Fuel", ShopItems.ENERGY_PACKS[sender.Id].Quantity, "FuelPack", sender.Id.ToString());
        data.Player.Energy += ShopItems.ENERGY_PACKS[sender.Id].Quantity;
    }

    /// <summary>
    /// Charges the item's price in its configured coin and logs a sink event when that coin is hard
    /// coin (or soft coin, for character vaults). ITEM_VAULT has no case, so nothing is charged for
    /// it here. VIDEO or MONEY prices change no balance but still raise OnUseCurrency. Check
    /// HasResourceQuantityOf first, since the balance is only floored at zero.
    /// </summary>
    public void PayShopReward(DALVIVAN_ShopItemSender sender)
    {
        switch (sender.Type)
        {
            case DALVIVAN_ShopItem.ShopItemType.CHARACTER_VAULT:
                if (ShopItems.CHARACTER_VAULTS[sender.Id].Payment == ShopItemBase.ShopCoin.HARDCOIN)
                {
                    GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "Hardcoin", ShopItems.CHARACTER_VAULTS[sender.Id].Cost, "Fragment", "Pack" + sender.Id);
                }

                if (ShopItems.CHARACTER_VAULTS[sender.Id].Payment == ShopItemBase.ShopCoin.SOFTCOIN)
                {
                    GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "Softcoin", ShopItems.CHARACTER_VAULTS[sender.Id].Cost, "Fragment", "Pack" + sender.Id);
                }

                PayResource(ShopItems.CHARACTER_VAULTS[sender.Id].Payment, ShopItems.CHARACTER_VAULTS[sender.Id].Cost);
                break;
            case DALVIVAN_ShopItem.ShopItemType.SOFT_COIN:
                if (ShopItems.SOFTCOIN_PACKS[sender.Id].Payment == ShopItemBase.ShopCoin.HARDCOIN)
                {
                    GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "Hardcoin", ShopItems.SOFTCOIN_PACKS[sender.Id].Cost, "PackSoftcoin", "Pack" + sender.Id);
                }
                PayResource(ShopItems.SOFTCOIN_PACKS[sender.Id].Payment, ShopItems.SOFTCOIN_PACKS[sender.Id].Cost);
                break;
            case DALVIVAN_ShopItem.ShopItemType.HARD_COIN:
                PayResource(ShopItems.HARDCOIN_PACKS[sender.Id].Payment, ShopItems.HARDCOIN_PACKS[sender.Id].Cost);
                break;
            case DALVIVAN_ShopItem.ShopItemType.ENERGY:
                if (ShopItems.ENERGY_PACKS[sender.Id].Payment == ShopItemBase.ShopCoin.HARDCOIN)
                {
                    GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "Hardcoin", ShopItems.ENERGY_PACKS[sender.Id].Cost, "FuelPack", "Pack" + sender.Id);
                }
                PayResource(ShopItems.ENERGY_PACKS[sender.Id].Payment, ShopItems.ENERGY_PACKS[sender.Id].Cost);
                break;
        }
        SavePlayerData();
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.UPDATE_MAIN_BAR_DATA, this);
    }

    void PayResource(ShopItemBase.ShopCoin shopCoin, float cost)
    {
        RemoveCurrency(shopCoin, cost);
    }


    /// <summary>
    /// Adds a signed amount, floors the result at 0 and truncates to int. Example: SoftCoin 50 with
    /// -80 gives 0, and 10.7 added to 0 gives 10. Other coin types change nothing but still refresh
    /// the main bar.
    /// </summary>
    public void AddCurrency(ShopItemBase.ShopCoin coinType, float amount)
    {
        switch (coinType)
        {
            case ShopItemBase.ShopCoin.SOFTCOIN:
                data.Player.SoftCoin = (int)Mathf.Clamp(data.Player.SoftCoin + amount, 0, float.MaxValue);
                break;
            case ShopItemBase.ShopCoin.HARDCOIN:
                data.Player.HardCoin = (int)Mathf.Clamp(data.Player.HardCoin + amount, 0, float.MaxValue);
                break;
        }
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.UPDATE_MAIN_BAR_DATA, this);
    }

    /// <summary>
    /// Goes through AddCurrency with the negated amount, then raises OnUseCurrency with the
    /// original amount, even when the floor at 0 took less.
    /// </summary>
    public void RemoveCurrency(ShopItemBase.ShopCoin coinType, float amount)
    {
        AddCurrency(coinType, -amount);
        if (OnUseCurrency != null)
        {
            OnUseCurrency(coinType, amount);
        }
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.UPDATE_MAIN_BAR_DATA, this);
    }

    public void AddEnergy(int value, bool canExceedLimit = true)
    {
        // The cap is 59 plus the player level, but never below current energy, so a player already
        // above it is not pulled down. Example: level 5, energy 70 gives Limit = max(70, 64) = 70,
        // and adding 10 gives 80, clamped back to 70 only when canExceedLimit is false.
        int Limit = Mathf.Max(data.Player.Energy, 59 + data.Player.Level);
        data.Player.Energy += value;
        if (!canExceedLimit)
        {
            data.Player.Energy = Mathf.Clamp(data.Player.Energy, 0, Limit);
        }
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.UPDATE_MAIN_BAR_DATA, this);
    }

    /// <summary>
    /// Eligible vault characters share the rarity's name and are not boss, not mine and not
    /// lockForVault. rarityindex indexes GlobalVariablesCollection.Rarities.
    /// </summary>
    public List<Character> GetCharactersWithRarity(int rarityindex)
    {
        Rarity Rarity = data.GlobalVariablesCollection.Rarities[rarityindex];
        List<Character> Characters = new List<Character>();
        foreach (Character c in data.Characters)
        {
            if ((c.Rarity.Name == Rarity.Name) 
                && (!c.isBoss && !c.isMine) &&(!c.lockForVault))
            {
                Characters.Add(c);
            }
        }
        return Characters;
    }

    public List<ObjectData> GetObjectsWithRarity(int rarityindex)
    {
        // Maps rarity index to object category by adding one, so index 0 selects the category
        // whose enum value is 1.
        ObjectData.ObjectCategory ObjectCategory = (ObjectData.ObjectCategory)(rarityindex + 1);
        List<ObjectData> Objects = new List<ObjectData>();
        foreach (ObjectData o in data.Objects)
        {
            if(o.Category == ObjectCategory)
            {
                Objects.Add(o);
            }
        }
        return Objects;
    }

    public bool IsCharacterBoughtNew()
    {
        return LastCharacterBoughtIsNew;
    }
    /// <summary>
    /// Uses the player's per-character requirement when it is 0 or more, and otherwise the rarity's
    /// first step. Example: requirement -1, rarity step 20 and 20 fragments in stock returns true.
    /// </summary>
    public bool CanPlayerUpgradeCharacter(Character ch)
    {
        int fragmentsToUpgrade = data.Player.FragmentsToUpgradeCharacter(ch.Name);
        if (fragmentsToUpgrade < 0)
        {
            fragmentsToUpgrade = ch.Rarity.FragmentsToLevelUp[0];
        }
        return fragmentsToUpgrade <= data.Player.Fragments.QuantityOf(ch.Name);
    }

    /// <summary>
    /// Sorts data.Player.Characters in place, highest level first and ties broken by higher minimum
    /// sub-rarity. It then rebuilds the gallery in that order and selects the bought character by
    /// name. If that character is not owned, GalleryCharacter keeps its previous value.
    /// </summary>
    public void UpgradeBoughtCharacter()
    {
        List<Character> characters = data.Player.Characters;
        characters.Sort((cX, cY) => {
            if (cX.Level > cY.Level) return -1;
            else if (cX.Level < cY.Level) return 1;
                
            if (cX.Rarity.MinimumSubRarity > cY.Rarity.MinimumSubRarity) return -1;
            else if (cX.Rarity.MinimumSubRarity < cY.Rarity.MinimumSubRarity) return 1;
            return 0;
        });
        GalleryCharacterAvailable.Clear();
        foreach (Character c in characters)
        {
            GalleryCharacterAvailable.Add(c);
            if (CharacterBought.Name == c.Name)
            {
                GalleryCharacter = c;
            }
        }
    }

    public void UnlockBoughtCharacter()
    {
        UnlockCharacter(CharacterBought);
    }

    /// <summary>
    /// Returns the owned instance whose name matches the bought character. Otherwise it calls
    /// ResetForStartInAGame on the rolled shop object and returns that object.
    /// </summary>
    public Character GetBoughtCharacter()
    {
        foreach(Character ch in data.Player.Characters)
        {
            if(CharacterBought.Name == ch.Name)
            {
                return ch;
            }
        }
        CharacterBought.ResetForStartInAGame(data.GlobalVariablesCollection);
        return CharacterBought;
    }
    #endregion

    #region --Cheats--
    /// <summary>
    /// Returns the template from data.Characters, not the player's owned copy, or null when no name
    /// matches.
    /// </summary>
    public Character GetGenericCharacterByName(string name)
    {
        foreach (Character c in data.Characters)
        {
            if(c.Name == name)
            {
                return c;
            }
        }
        return null;
    }

    /// <summary>
    /// Rolls again until the character is neither boss nor mine.
    /// </summary>
    public Character GetRandomGenericCharacter()
    {
        Character CharacterRandom = null;
        do
        {
            CharacterRandom = data.Characters[UnityEngine.Random.Range(0, data.Characters.Count)];
        } while (CharacterRandom.isBoss || CharacterRandom.isMine); 
        return CharacterRandom;
    }

    public void AddSoftCoin(int value)
    {
        AddCurrency(ShopItemBase.ShopCoin.SOFTCOIN, value);
        SavePlayerData();
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.UPDATE_MAIN_BAR_DATA, this);
    }

    public void AddHardCoin(int value)
    {
        AddCurrency(ShopItemBase.ShopCoin.HARDCOIN, value);
        SavePlayerData();
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.UPDATE_MAIN_BAR_DATA, this);
    }

    public void AddTickets(int value)
    {
        data.Player.Tickets += value;
        SavePlayerData();
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.UPDATE_MAIN_BAR_DATA, this);
    }

    /// <summary>
    /// Same level-up loop as LevelUpPlayerWithPrizes, without prizes, analytics or PLAYER_LEVEL_UP
    /// posts. Only the extra energy per level is given.
    /// </summary>
    public void AddExperience(int value)
    {
        data.Player.Experience += value;
        while (data.Player.Experience >= data.Player.ExpToLevelUp)
        {
            data.Player.Experience -= data.Player.ExpToLevelUp;
            data.Player.Level++;
            data.Player.Energy++;
            data.Player.ExpToLevelUp = data.GlobalVariablesCollection.LevelCutTablePlayer[data.Player.Level].Experience;
        }
        SavePlayerData();
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.UPDATE_MAIN_BAR_DATA, this);
    }

    public void AddLevel()
    {
        //Ensures atleast leveling up
        data.Player.Experience += data.Player.ExpToLevelUp;
        // Leftover experience can cascade into further levels. Example: Experience 3 with
        // threshold 5 becomes 8, which gives one level and leaves 3 against the new threshold.
        while (data.Player.Experience >= data.Player.ExpToLevelUp)
        {
            data.Player.Experience -= data.Player.ExpToLevelUp;
            data.Player.Level++;
            data.Player.Energy++;
            data.Player.ExpToLevelUp = data.GlobalVariablesCollection.LevelCutTablePlayer[data.Player.Level].Experience;
        }
        SavePlayerData();
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.UPDATE_MAIN_BAR_DATA, this);
    }

    /// <summary>
    /// Adds the prize for the current level straight to the fields. This skips AddCurrency's floor
    /// and the main bar refresh, and nothing is saved.
    /// </summary>
    public void AddLevelUpPrize()
    {
        data.Player.SoftCoin += data.GlobalVariablesCollection.PlayerLevelUpCutsTable[data.Player.Level].SoftCoin;
        data.Player.HardCoin += data.GlobalVariablesCollection.PlayerLevelUpCutsTable[data.Player.Level].HardCoin;
        data.Player.Energy += data.GlobalVariablesCollection.PlayerLevelUpCutsTable[data.Player.Level].Energy;
        GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Fuel", data.GlobalVariablesCollection.PlayerLevelUpCutsTable[data.Player.Level].Energy, "Continuity", "LevelUp");
        GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Softcoin", data.GlobalVariablesCollection.PlayerLevelUpCutsTable[data.Player.Level].SoftCoin, "Continuity", "LevelUp");
        GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Hardcoin", data.GlobalVariablesCollection.PlayerLevelUpCutsTable[data.Player.Level].HardCoin, "Continuity", "LevelUp");
    }

    /// <summary>
    /// Gives 50 of every object. The ability scan runs after each addition, so the same abilities
    /// can be announced many times.
    /// </summary>
    public void AddObjects()
    {
        foreach (ObjectData obj in data.Objects)
        {
            data.Player.Objects.AddObject(obj.Name, 50);
            CheckIGNAfterObject();
        }
        SavePlayerData();
    }

    public void AddFragments()
    {
        foreach (FragmentData frag in data.Fragments)
        {
            data.Player.Fragments.AddObject(frag.Name, 50);
            CheckIGNAfterFragment(GetGenericCharacterByName(frag.Name));
        }
        SavePlayerData();
    }

    /// <summary>
    /// Opens every chapter and fight with a WIN_3 result, then saves.
    /// </summary>
    public void CompleteAll()
    {
        foreach (Chapter c in data.Chapters)
        {
            c.Blocked = false;
            foreach (ChapterLevelData d in c.Levels)
            {
                foreach (FightData f in d.Fights)
                {
                    f.Blocked = false;
                    f.Result.Result = FightEndResultData.ResultType.WIN_3;
                }
            }
        }
        SavePlayerData();
    }

    /// <summary>
    /// Sets energy to exactly 59 plus level, the same base AddEnergy uses for its cap.
    /// </summary>
    public void FillFuel()
    {
        data.Player.Energy = 59 + data.Player.Level;
        SavePlayerData();
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.UPDATE_MAIN_BAR_DATA, this);
    }

    /// <summary>
    /// Resets the model for a new game. Chapter indices are renumbered in list order and every
    /// fight gets blocked, LOSE and zero attempts. Event chapters that were open stay open with
    /// their first level's normal fight unlocked, and only the first chapter's first normal fight
    /// is opened afterwards. Player fields go back to the NG constants, inventories are emptied and
    /// a fixed starter roster is given. The save is written before PlayerPrefs are wiped and
    /// reseeded.
    /// </summary>
    public void PrepareNewGame()
    {
        //Chapters
        int index = 0;
        foreach (Chapter c in data.Chapters)
        {
            // An event chapter stays open only if it already was; assigning false in this branch
            // keeps it as it was.
            if (c.Event && !c.Blocked)
            {
                c.Blocked = false;
            }
            else
            {
                c.Blocked = true;
            }

            c.Index = index;
            index++;

            //Fights
            int level = 0;
            foreach (ChapterLevelData l in c.Levels)
            {
                foreach (FightData f in l.Fights)
                {
                    f.Blocked = true;
                    f.Result.Result = FightEndResultData.ResultType.LOSE;
                    f.Attempts = 0;
                }
                if (level == 0 && c.Event)
                {
                    l.Fights[0].Blocked = false;
                }
                level++;
            }
        }

        //Chapter 1
        data.Chapters[0].Blocked = false;
        data.Chapters[0].Levels[0].Fights[0].Blocked = false;

        //Player
        data.Player.Name = Constants.NG_PLAYER_NAME;
        data.Player.Level = Constants.NG_LEVEL;
        data.Player.Energy = Constants.NG_ENERGY;
        data.Player.Experience = Constants.NG_EXPERIENCE;
        // The starting threshold is fixed at 5, not read from LevelCutTablePlayer.
        data.Player.ExpToLevelUp = 5;

        data.Player.SoftCoin = Constants.NG_SOFTCOIN;
        data.Player.HardCoin = Constants.NG_HARDCOIN;
        data.Player.Tickets = Constants.NG_TICKETS;

        data.Player.Objects.Collection.Clear();
        data.Player.Fragments.Collection.Clear();

        //PlayerCharacters
        data.Player.Characters.Clear();
        // Starters are the template entries at positions 10, 5 and 4, added as the same objects.
        // The first starter's first ability gets two each of the objects at keys 1 to 3 of its
        // level-0 list, and the second starter gets 14 fragments.
        data.Player.Characters.Add(data.Characters[10]);
        data.Player.Characters.Add(data.Characters[5]);
        data.Player.Characters.Add(data.Characters[4]);
        data.Player.Objects.AddObject(data.Player.Characters[0].Habilities[0].ObjectsToLevelUp[0].Keys[1], 2);
        data.Player.Objects.AddObject(data.Player.Characters[0].Habilities[0].ObjectsToLevelUp[0].Keys[2], 2);
        data.Player.Objects.AddObject(data.Player.Characters[0].Habilities[0].ObjectsToLevelUp[0].Keys[3], 2);
        data.Player.Fragments.AddObject(data.Player.Characters[1].Name, 14);

        foreach (Character c in data.Player.Characters)
        {
            c.ResetForStartInAGame(data.GlobalVariablesCollection);
        }

        SavePlayerData();
        // DeleteAll clears every key, including TutorialCompleted. It is then set to 0, so
        // GetPrize's guaranteed tutorial drops apply again. The vault and video timestamps are
        // reset to DateTime.MinValue in binary form.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("TutorialCompleted", 0);
        PlayerPrefs.SetInt("LastTutorialProtocol", 0);
        PlayerPrefs.SetString("LastTutorialProtocol", (DateTime.MinValue).ToBinary().ToString());
        PlayerPrefs.SetString("firstVideoUpdate", (DateTime.MinValue).ToBinary().ToString());
        PlayerPrefs.SetInt("videoEnergySeen", 0);
        PlayerPrefs.SetString("vaultBronze", (DateTime.MinValue).ToBinary().ToString());
        PlayerPrefs.SetString("vaultSilver", (DateTime.MinValue).ToBinary().ToString());
        PlayerPrefs.SetString("vaultGold", (DateTime.MinValue).ToBinary().ToString());

        PlayerPrefs.SetInt("vaultBronzeWasBlocked", 1);
        PlayerPrefs.SetInt("vaultSilverWasBlocked", 1);
        PlayerPrefs.SetInt("vaultGoldWasBlocked", 1);

        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.UPDATE_MAIN_BAR_DATA, this);
    }
    #endregion
}
