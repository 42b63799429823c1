/*
 * Holds one tiered achievement's settings and its running progress. Progress builds up in
 * TotalProgress, and the tier values are read relative to ActiveTierIndex. CompleteTier moves to
 * the next tier or marks the whole achievement done. OnUpdateProgress listeners are told after
 * every progress change and after every CompleteTier call.
 */
using UnityEngine;

[System.Serializable]
public class AchievementData {
    /// <summary>
    /// The event is kept out of serialization, so subscribers are not saved with the data.
    /// </summary>
    [field: System.NonSerialized]
    public event UpdateProgressAction OnUpdateProgress;
    public delegate void UpdateProgressAction();

    public int ID;
    public string Title;
    [SerializeField]
    private string Description;
    public bool Locked;
    public AchievementUnlockCondition UnlockCondition;
    public AchievementProgressCondition Condition;
    public string ChapterName;
    public EnemyType EnemyType;
    public string BossName; 
    public AchievementTierData[] Tiers;
    public bool LimitProgressOnLastTier;

    public int TotalProgress { get; private set; }
    public bool Completed { get; set; }
    public AchievementTierData ActiveTier { get { return Tiers[ActiveTierIndex]; } }
    public int ActiveTierIndex { get; set; }
    private bool IsOnLastTier { get { return ActiveTierIndex >= Tiers.Length - 1; } }
    /// <summary>
    /// Tier requirements are cumulative, so progress here counts from the previous tier's
    /// requirement: with tiers of 10 and 25 and TotalProgress 18 on tier index 1, this gives 8.
    /// </summary>
    public int CurrentTierProgress {
        get {
            if (ActiveTierIndex == 0)
                return TotalProgress;
            return TotalProgress - Tiers[ActiveTierIndex - 1].RequiredProgress;
        } 
    }
    public int CurrentTierRequirement { get  { return ActiveTier.RequiredProgress; } }
    public bool IsCurrentTierCompleted { get { return TotalProgress >= CurrentTierRequirement; } }

    public string GetDescription() {
        return string.Format(Description, ActiveTier.RequiredProgress); 
    }

    public void AddProgress(int progress) {
        // The total is clamped at zero, so negative deltas cannot push it below zero; Mathf.Clamp
        // works on floats, so the result is cast back.
        TotalProgress = (int)Mathf.Clamp(TotalProgress + progress, 0, Mathf.Infinity);

        // With LimitProgressOnLastTier set, progress past the last tier's requirement is dropped:
        // 30 against a requirement of 25 becomes 25.
        if (IsCurrentTierCompleted && IsOnLastTier && LimitProgressOnLastTier) {
            TotalProgress = CurrentTierRequirement;
        }

        if (OnUpdateProgress != null)
            OnUpdateProgress();
    }

    /// <summary>
    /// Setting is done as a delta, so the clamp, the cap and the notification in AddProgress also
    /// apply.
    /// </summary>
    public void SetProgress(int progress) {
        AddProgress(progress - TotalProgress);
    }

    /// <summary>
    /// State changes only when the current tier's requirement is met; on the last tier the
    /// achievement is marked Completed instead of advancing.
    /// </summary>
    public void CompleteTier() {
        if (!IsOnLastTier && IsCurrentTierCompleted)
            IncreaseTier();
        else if (IsCurrentTierCompleted)
            Completed = true;

        if (OnUpdateProgress != null)
            OnUpdateProgress();
    }

    private void IncreaseTier() {
        if (!IsOnLastTier && IsCurrentTierCompleted)
            ActiveTierIndex++;
    }
}

[System.Serializable]
public class AchievementTierData {
    public PrizeData Reward;
    public int RequiredProgress;
}
