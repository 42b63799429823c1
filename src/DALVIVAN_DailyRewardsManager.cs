/*
 * Tracks daily reward claims in PlayerPrefs, reading dates back with DateTime.FromBinary from
 * strings under one global key and per-panel keys prefixed with panelID. Awake keeps a single
 * persistent instance, appends the current month's panel to the list, and clears monthly claim
 * counts when the last daily claim fell in another month. The ClaimPending overloads then compare
 * the stored dates with today.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DALVIVAN_DailyRewardsManager : MonoBehaviour
{
    public static string N_CLAIMS_KEY = "_nClaims";
    public static string LAST_CLAIM_DATE_KEY = "_lastClaimDate";
    public static string DAILY_CLAIM_KEY = "dailyClaimDate";
    public static DALVIVAN_DailyRewardsManager Instance;

    public List<ScriptableRewardsPanelData> rewardPanels;
    public ScriptableRewardsPanelData[] monthPanels;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            DestroyImmediate(this);
            return;
        }

        // Indexed by calendar month with January at 0, so monthPanels needs 12 entries.
        rewardPanels.Add(monthPanels[DateTime.Today.Month - 1]);

        // Monthly counters are reset only when the last daily claim fell in a different month,
        // the same month of another year included.
        if (PlayerPrefs.HasKey(DAILY_CLAIM_KEY) && DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString(DAILY_CLAIM_KEY))).ToString("yyyyMM") != DateTime.Today.ToString("yyyyMM"))
        {
            foreach (ScriptableRewardsPanelData panel in rewardPanels)
            {
                if (panel.resetType == RewardPanelResetType.Monthly)
                {
                    string lastClaimDateKey = panel.panelID + LAST_CLAIM_DATE_KEY;
                    long lastClaimDateValue = PlayerPrefs.HasKey(lastClaimDateKey) ? Convert.ToInt64(PlayerPrefs.GetString(lastClaimDateKey)) : 0;
                    // A missing or zero stored value is treated as yesterday, so the panel counts
                    // as not yet claimed today.
                    DateTime lastClaimDate = lastClaimDateValue != 0 ? DateTime.FromBinary(lastClaimDateValue) : DateTime.Now.AddDays(-1);

                    if (IsNewDay(lastClaimDate))
                    {
                        PlayerPrefs.SetInt(panel.panelID + N_CLAIMS_KEY, 0);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns true only if the global claim date is not today and some panel has no stored date,
    /// or a stored date other than today. Unlike the per-panel overload, it does not check claim
    /// counts.
    /// </summary>
    public bool ClaimPending()
    {
        if (IsNewDay())
        {
            foreach (ScriptableRewardsPanelData panel in rewardPanels)
            {
                if (!PlayerPrefs.HasKey(panel.panelID + LAST_CLAIM_DATE_KEY)) return true;

                long lastClaimDateValue = Convert.ToInt64(PlayerPrefs.GetString(panel.panelID + LAST_CLAIM_DATE_KEY));
                DateTime lastClaimDate = DateTime.FromBinary(lastClaimDateValue);

                if (IsNewDay(lastClaimDate))
                {
                    return true;
                }
            }
        }
        return false;
    }
    public bool ClaimPending(ScriptableRewardsPanelData panel)
    {
        string lastClaimDateKey = panel.panelID + LAST_CLAIM_DATE_KEY;
        long lastClaimDateValue = PlayerPrefs.HasKey(lastClaimDateKey) ? Convert.ToInt64(PlayerPrefs.GetString(lastClaimDateKey)) : 0;
        DateTime lastClaimDate = lastClaimDateValue != 0 ? DateTime.FromBinary(lastClaimDateValue) : DateTime.Now.AddDays(-1);

        // Example: a panel with 5 rewards, last claimed yesterday, with 5 claims stored, is not
        // pending, because the count has reached panel.rewards.Count.
        return IsNewDay(lastClaimDate) && PlayerPrefs.GetInt(panel.panelID + N_CLAIMS_KEY) < panel.rewards.Count;
    }
    public bool ClaimPending(DailyRewardsPanel panel)
    {
        return ClaimPending(panel.panelData);
    }
    private bool IsNewDay()
    {
        long claimDateValue = PlayerPrefs.HasKey(DAILY_CLAIM_KEY) ? Convert.ToInt64(PlayerPrefs.GetString(DAILY_CLAIM_KEY)) : 0;
        DateTime claimDate = claimDateValue != 0 ? DateTime.FromBinary(claimDateValue) : DateTime.Now.AddDays(-1);

        return IsNewDay(claimDate);
    }
    private bool IsNewDay(DateTime date)
    {
        // Compares only the calendar date and ignores the time, so 23:59 yesterday already counts
        // as a new day at 00:00.
        return !(date.Day == DateTime.Today.Day && date.Month == DateTime.Today.Month && date.Year == DateTime.Today.Year);
    }
}
