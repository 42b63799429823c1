/*
 * Shows a row of reward elements and keeps claim progress in PlayerPrefs, under keys prefixed with
 * the panel ID. SetUpPanel either builds one element per reward from panelData or reuses children
 * already in the container, then collects them and wires the claim button. Claims arrive through
 * the static DailyRewardElement.OnClaim event, which raises the stored count and stamps the time.
 * OnEnable marks elements from that count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DailyRewardsPanel : MonoBehaviour
{
    [SerializeField]
    protected GameObject dailyRewardPrefab;

    [SerializeField]
    protected Transform container;

    [SerializeField]
    protected Button claimButton;

    [SerializeField]
    protected TextMeshProUGUI title;

    public ScriptableRewardsPanelData panelData;

    protected List<DailyRewardElement> elements;

    [SerializeField]
    protected string panelID = "rewardsPanel_000";

    protected virtual void Awake() {
        if (panelData != null)
            panelID = panelData.panelID;
    }

    public void SetUpPanel() {
        // Allocated before ClearContainer runs, since ClearContainer calls Clear on this list.
        elements = new List<DailyRewardElement>();

        if (panelData != null) {
            panelID = panelData.panelID;
            title.text = panelData.panelTitle;
            ClearContainer();
            for (int i = 0; i < panelData.rewards.Count; i++) {
                GameObject go = Instantiate(dailyRewardPrefab, container);
                DailyRewardElement element = go.GetComponent<DailyRewardElement>();
                element.SetDay(i + 1);
                element.SetReward(panelData.rewards[i]);
            }
        } else {
            for (int i = 0; i < container.childCount; i++) {
                DailyRewardElement element = container.GetChild(i).GetComponent<DailyRewardElement>();
                element.SetDay(i + 1);
                element.SetReward(element.reward);
            }
        }

        foreach (Transform t in container) {
            elements.Add(t.GetComponent<DailyRewardElement>());
        }

        claimButton.onClick.AddListener(ClaimLastAvailable);
    }

    protected void OnEnable() {
        // Skipped until SetUpPanel has filled elements, so an enable before setup only subscribes
        // to the claim event.
        if (elements != null)
            SetClaimedElements(GetClaims());
        DailyRewardElement.OnClaim += ClaimHandler;
    }

    protected void OnDisable() {
        DailyRewardElement.OnClaim -= ClaimHandler;
    }

    protected void ClearContainer() {
        elements.Clear();
        // Runs backwards because destroying a child immediately shifts the indices of later
        // children.
        for (int i = container.childCount - 1; i >= 0; i--) {
            DestroyImmediate(container.GetChild(i).gameObject);
        }
    }

    public void SetClaimedElements(int amount) {
        // With 3 claims and 7 elements, elements 0 to 2 are marked claimed and element 3 becomes
        // claimable. When the count reaches the element total, nothing is claimable.
        for (int i = 0; i < Mathf.Min(elements.Count, amount); i++) {
            elements[i].SetClaimed(true);
        }
        if (amount < elements.Count)
            elements[amount].SetClaimable();
    }

    public void ClaimLastAvailable() {
        // The stored claim count doubles as the index of the next unclaimed element.
        elements[GetClaims()].Claim();
    }

    public bool ClaimPending() {
        string lastClaimKey = panelID + DALVIVAN_DailyRewardsManager.LAST_CLAIM_DATE_KEY;
        long lastClaimBinary = PlayerPrefs.HasKey(lastClaimKey) ? Convert.ToInt64(PlayerPrefs.GetString(lastClaimKey)) : 0;
        // With no stored date, yesterday is used, so a first claim counts as pending.
        DateTime claimDate = lastClaimBinary != 0 ? DateTime.FromBinary(lastClaimBinary) : DateTime.Now.AddDays(-1);

        bool result;

        // Compares calendar dates rather than elapsed hours, so any different day makes a claim
        // pending while claims remain.
        if (claimDate.Day != DateTime.Today.Day || claimDate.Month != DateTime.Today.Month || claimDate.Year != DateTime.Today.Year)
            result = GetClaims() < (panelData != null ? panelData.rewards.Count : container.childCount);
        else
            result = false;

        return result;
    }

    protected int GetClaims() {
        // Returns 0 when no count has been stored yet.
        return PlayerPrefs.GetInt(panelID + DALVIVAN_DailyRewardsManager.N_CLAIMS_KEY);
    }

    protected void ClaimHandler() {
        PlayerPrefs.SetInt(panelID + DALVIVAN_DailyRewardsManager.N_CLAIMS_KEY, GetClaims() + 1);
        PlayerPrefs.SetString(panelID + DALVIVAN_DailyRewardsManager.LAST_CLAIM_DATE_KEY, System.DateTime.Now.ToBinary().ToString());
        claimButton.interactable = false;
    }


}
