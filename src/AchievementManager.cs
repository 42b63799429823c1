/*
 * Keeps one persistent list of achievements loaded from saved data and turns game events into
 * progress on them. Progress arrives by two routes: event manager notifications, handled in
 * OnEvent, and static C# events for currency use, level completion and enemy destruction,
 * subscribed in OnEnable. Handlers look up achievements by condition and key, then pass through
 * AddProgress or SetProgress, which forward to AchievementData. Getters summarize the list for the
 * UI, such as counts of completed and claimable tiers.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class AchievementManager : MonoBehaviour, IListener {

    /// <summary>
    /// The first instance to wake sets this; later instances destroy their component, so one
    /// manager handles the events.
    /// </summary>
    public static AchievementManager Instance { get; protected set; }
    /// <summary>
    /// LoadData fills this in Start, and it is not null afterwards because a missing list is
    /// replaced with an empty one.
    /// </summary>
    public List<AchievementData> achievementData;
    [SerializeField]
    bool debugMode = false;

    protected void Awake() {
        if (Instance == null) {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        } else 
            DestroyImmediate(this);
    }

    protected void Start() {
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_OPEN_VAULT, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.PLAYER_LEVEL_UP, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_END_FIGHT, this);

        // Loading in Start means every Awake in the scene has already run before saved data is
        // read.
        LoadData();

        if (debugMode)
            DebugProgress();
    }

    protected void OnEnable() {
        // These subscriptions are paired with the removals in OnDisable, so a disabled or
        // destroyed manager stops receiving the static events.
        DALVIVAN_PersistentDataManager.OnUseCurrency += UseCurrencyHandler;
        DALVIVAN_PersistentDataManager.OnLevelSuccessfulComplete += CompleteLevelHandler;
        DALVIVAN_GameManager.OnDestroyEnemy += DestroyEnemyHandler;
    }

    protected void OnDisable() {
        DALVIVAN_PersistentDataManager.OnUseCurrency -= UseCurrencyHandler;
        DALVIVAN_PersistentDataManager.OnLevelSuccessfulComplete -= CompleteLevelHandler;
        DALVIVAN_GameManager.OnDestroyEnemy -= DestroyEnemyHandler;
    }

    #region Data Management
    public void LoadData() {
        achievementData = DALVIVAN_PersistentDataManager.Instance.GetData().Achievements;
        if (achievementData != null) {
            Debug.LogFormat("[Achievement Manager] {0} achievements loaded.", achievementData.Count);
        } else {
            achievementData = new List<AchievementData>();
            Debug.LogWarning("[Achievement Manager] No achievements found. Nothing was loaded.");
        }
    }

    #region Getters
    /// <summary>
    /// A linear scan that returns the first achievement with this ID, or null if there is none.
    /// </summary>
    public AchievementData GetAchievement(int ID) {
        foreach (AchievementData achievement in achievementData) {
            if (achievement.ID == ID)
                return achievement;
        }
        return null;
    }

    public AchievementData GetAchievement(string title) {
        foreach (AchievementData achievement in achievementData) {
            if (achievement.Title == title)
                return achievement;
        }
        return null;
    }

    /// <summary>
    /// key is matched against a different field per condition; other conditions never match
    /// and return null. Only the first match is returned.
    /// </summary>
    public AchievementData GetAchievement(AchievementProgressCondition condition, string key) {
        foreach (AchievementData a in achievementData) {
            if (a.Condition == condition) {
                switch (condition) {
                    case AchievementProgressCondition.COMPLETE_LEVEL:
                    case AchievementProgressCondition.COMPLETE_CHAPTER:
                    case AchievementProgressCondition.GET_ALL_STARS_IN_CHAPTER:
                        if (a.ChapterName == key)
                            return a;
                        break;
                    case AchievementProgressCondition.DEFEAT_BOSS:
                        if (a.BossName == key)
                            return a;
                        break;
                    case AchievementProgressCondition.DEFEAT_TYPE_OF_ENEMY:
                        if (a.EnemyType.ToString() == key)
                            return a;
                        break;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Returns a new list on each call, so callers can iterate it while progress changes.
    /// </summary>
    public List<AchievementData> GetAchievements(AchievementProgressCondition condition) {
        List<AchievementData> achievementsList = new List<AchievementData>();

        foreach (AchievementData achievement in achievementData) {
            if (achievement.Condition == condition) {
                achievementsList.Add(achievement);
            }
        }

        return achievementsList;
    }

    public List<AchievementData> GetLockedAchievements() {
        List<AchievementData> achievementsList = new List<AchievementData>();

        foreach (AchievementData achievement in achievementData) {
            if (achievement.Locked) {
                achievementsList.Add(achievement);
            }
        }

        return achievementsList;
    }

    public List<AchievementData> GetCompletedAchievements() {
        List<AchievementData> achievementsList = new List<AchievementData>();

        foreach (AchievementData achievement in achievementData) {
            if (achievement.Completed) {
                achievementsList.Add(achievement);
            }
        }

        return achievementsList;
    }

    /// <summary>
    /// An achievement that is not Completed has finished every tier below its active one; a
    /// Completed one also counts its active tier. With 3 tiers and ActiveTierIndex 2, that is 2 if
    /// not completed and 3 if completed.
    /// </summary>
    public int GetNumberOfCompletedTiers() {
        int result = 0;
        foreach (AchievementData a in achievementData) {
            result += a.Completed ? (a.ActiveTierIndex + 1) : a.ActiveTierIndex;
        }
        return result;
    }

    public int GetNumberOfTiers() {
        int result = 0;
        foreach (AchievementData a in achievementData)
            result += a.Tiers.Length;
        return result;
    }

    /// <summary>
    /// Counts achievements whose active tier is met but not yet claimed through CompleteTier;
    /// Completed achievements are left out even though their last tier stays met.
    /// </summary>
    public int GetClaimableAchievements() {
        int result = 0;
        foreach (AchievementData a in achievementData) {
            if (a.IsCurrentTierCompleted && !a.Completed)
                result++;
        }
        return result;
    }
    #endregion

    #region Setters
    /// <summary>
    /// Locked achievements get no progress through this overload.
    /// </summary>
    public void AddProgress(AchievementData achievement, int progressValue = 1) {
        if (!achievement.Locked) {
            achievement.AddProgress(progressValue);
            if (debugMode)
                Debug.LogFormat("[Achievement Manager] +{0} progress for '{1}'. Current: {2}/{3}", progressValue, achievement.Title, achievement.TotalProgress, achievement.CurrentTierRequirement);
        }
    }

    /// <summary>
    /// Adds the same amount to every achievement with this condition, whatever its chapter, boss or
    /// enemy fields hold.
    /// </summary>
    public void AddProgress(AchievementProgressCondition condition, int progressValue = 1) {
        List<AchievementData> achievements = GetAchievements(condition);
        foreach (AchievementData achievement in achievements) {
            AddProgress(achievement, progressValue);
        }
    }

    public void SetProgress(AchievementData achievement, int progressValue) {
        achievement.SetProgress(progressValue);
        if (debugMode)
            Debug.LogFormat("[Achievement Manager] Set progress value of {0} for '{1}'. Current: {2}/{3}", progressValue, achievement.Title, achievement.TotalProgress, achievement.CurrentTierRequirement);
    }

    /// <summary>
    /// Sets an absolute value, for sources that hold a running total such as the player's level, so
    /// repeated events do not add up.
    /// </summary>
    public void SetProgress(AchievementProgressCondition condition, int progressValue) {
        List<AchievementData> achievements = GetAchievements(condition);
        foreach (AchievementData achievement in achievements) {
            SetProgress(achievement, progressValue);
        }
    }
    #endregion

    #region Unlocking Achievement Management
    /// <summary>
    /// Only ON_OPEN_VAULT and PLAYER_LEVEL_UP change progress here; other event types match no
    /// case.
    /// </summary>
    public void OnEvent(EVENT_TYPE Event_Type, Component Sender, UnityEngine.Object Param = null) {
        switch (Event_Type) {
            case EVENT_TYPE.ON_OPEN_VAULT:
                AddProgress(AchievementProgressCondition.UNLOCK_VAULTS, 1);
                break;
            case EVENT_TYPE.PLAYER_LEVEL_UP:
                // The level comes from saved data, not from Param.
                SetProgress(AchievementProgressCondition.REACH_PLAYER_LEVEL, DALVIVAN_PersistentDataManager.Instance.GetData().Player.Level);
                break;
        }
    }

    private void UseCurrencyHandler(ShopItemBase.ShopCoin currency, float amount) {
        switch (currency) {
            case ShopItemBase.ShopCoin.SOFTCOIN:
                // The cast truncates toward zero, so spending 2.9 coins adds 2.
                AddProgress(AchievementProgressCondition.USE_SOFTCOIN, (int)amount);
                break;
            case ShopItemBase.ShopCoin.HARDCOIN:
                AddProgress(AchievementProgressCondition.USE_HARDCOIN, (int)amount);
                break;
        }
    }

    /// <summary>
    /// The lookup keys must equal ChapterName exactly: chapter_level_difficulty for levels and
    /// chapter_difficulty for chapters; chapter A, level 3 on NORMAL gives "A_3_NORMAL".
    /// </summary>
    private void CompleteLevelHandler(Chapter chapter, ChapterLevelData level, FightData fight) {
        Debug.LogFormat("[Achievement Manager] Chapter {0}, Level {1}, Difficulty {2} completed.", chapter.Name, level.Name, fight.Difficulty.ToString());
        AchievementData achi;
        achi = GetAchievement(AchievementProgressCondition.COMPLETE_LEVEL, string.Format("{0}_{1}_{2}", chapter.Name, level.Name, fight.Difficulty.ToString()));
        if (achi != null)
            AddProgress(achi, 1);

        // Chapter completion counts only when the finished level is the last entry in
        // chapter.Levels.
        if (level.Equals(chapter.Levels[chapter.Levels.Count - 1])) {
            achi = GetAchievement(AchievementProgressCondition.COMPLETE_CHAPTER, string.Format("{0}_{1}", chapter.Name, fight.Difficulty.ToString()));
            if (achi != null)
                AddProgress(achi, 1);
        }

        achi = GetAchievement(AchievementProgressCondition.GET_ALL_STARS_IN_CHAPTER, string.Format("{0}_{1}", chapter.Name, fight.Difficulty.ToString()));
        // NORMAL reads the normal star count and any other difficulty reads the hard count. The
        // value is set, not added, so the achievement matches the chapter's current total.
        int totalStars = fight.Difficulty == FightData.FightDifficulty.NORMAL ? chapter.GetStarsInNormal() : chapter.GetStarsInHard();
        if (achi != null)
            SetProgress(achi, totalStars);

    }

    /// <summary>
    /// Enemy type achievements are matched by the enum name, and boss achievements also by the
    /// character's Name.
    /// </summary>
    private void DestroyEnemyHandler(Character enemy) {
        Debug.LogFormat("[Achievement Mananger] Enemy destroyed: {0}, of Type: {1}", enemy.Name, enemy.EnemyType.ToString());
        AchievementData achi;
        achi = GetAchievement(AchievementProgressCondition.DEFEAT_TYPE_OF_ENEMY, enemy.EnemyType.ToString());
        if (achi != null)
            AddProgress(achi, 1);

        if (enemy.isBoss) {
            Debug.LogFormat("[Achievement Mananger] Boss destroyed: {0}", enemy.Name);
            achi = GetAchievement(AchievementProgressCondition.DEFEAT_BOSS, enemy.Name);
            if (achi != null)
                AddProgress(achi, 1);
        }
    }
    #endregion

    #endregion

    #region Debug

    /// <summary>
    /// Logs every achievement's progress when the list is not empty; Start calls this when
    /// debugMode is on.
    /// </summary>
    public void DebugProgress() {
        if (achievementData.Count > 0) {
            Debug.Log("---------- Achievement Progress Debug ----------");
            foreach (AchievementData achievement in achievementData) {
                DebugProgress(achievement);
            }
            Debug.Log("------------------------------------------------");
        }
    }

    public void DebugProgress(AchievementData achi) {
        // The tier is shown one-based: ActiveTierIndex 0 prints as Tier 1.
        Debug.LogFormat("'{0}' --> {1}/{2} (Tier {3}/{4})", achi.Title, achi.TotalProgress, achi.CurrentTierRequirement, achi.ActiveTierIndex + 1, achi.Tiers.Length);
    }


    #endregion
}
