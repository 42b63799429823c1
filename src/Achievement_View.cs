/*
 * Shows one achievement as a list entry: its description, its progress toward the active tier,
 * tier stars, reward items, and either a claim button or a search button. SetUpAchievement has to
 * run before the object is enabled, because OnEnable reads Achievement and subscribes UpdateView
 * to its OnUpdateProgress event. That subscription refreshes the view on every progress change and
 * every CompleteTier call. Claiming grants the active tier's reward, plays effects, calls
 * CompleteTier and then raises the static OnClaim event. Search sends the player to a scene chosen
 * by the achievement's condition.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

public class Achievement_View : MonoBehaviour {

    #region Events
    public delegate void ClaimAction();
    /// <summary>
    /// Raised after a claim has updated the achievement; it carries no arguments.
    /// </summary>
    public static event ClaimAction OnClaim;
    #endregion

    [SerializeField]
    private TextMeshProUGUI description, progress;
    [SerializeField]
    private GameObject[] items;
    [SerializeField]
    private Image background;
    [SerializeField]
    private GameObject claimButton, searchButton;
    [SerializeField]
    private Transform starsContainer;

    /// <summary>
    /// Layout values captured in SetUpAchievement, so UpdateView can restore them after moving the
    /// stars and the progress text.
    /// </summary>
    private Vector2 starsOriginalAnchorMin, starsOriginalAnchorMax;
    private float progressTextOriginalPos_Y;

    [Header("Animations")]
    [SerializeField]
    private Animator rewardsAnimator;
    [SerializeField]
    private Animator completedTickAnimator, completedTextAnimator;

    public AchievementData Achievement { get; set; }

    public void SetUpAchievement(AchievementData achievement, Sprite background) {
        Achievement = achievement;
        SetUpBackground(background);

        // Set up stars active
        for (int i = 0; i < starsContainer.childCount; i++) {
            // One star per tier; extra star children are hidden. If there are more tiers than star
            // children, only as many stars as exist are shown.
            starsContainer.GetChild(i).gameObject.SetActive(i < Achievement.Tiers.Length);
        }

        #region Original ancors in achievement container
        progressTextOriginalPos_Y = progress.rectTransform.localPosition.y;
        starsOriginalAnchorMin = starsContainer.GetComponent<RectTransform>().anchorMin;
        starsOriginalAnchorMax = starsContainer.GetComponent<RectTransform>().anchorMax;
        #endregion
    }

    void OnEnable() {
        UpdateView();
        // An achievement that is already completed shows its final state at once, without the
        // animation.
        if (Achievement.Completed)
            ClaimFX(true);
        // This is removed in OnDisable, so a hidden view is not refreshed.
        Achievement.OnUpdateProgress += UpdateView;
    }

    void OnDisable() {
        Achievement.OnUpdateProgress -= UpdateView;
    }

    private void UpdateView() {
        // DESCRIPTION
        description.text = Achievement.GetDescription();
        // Forcing the mesh update makes textInfo.lineCount below reflect the new description.
        description.ForceMeshUpdate(true);
        // PROGRESS
        progress.text = string.Format("{0}/{1}", Mathf.Clamp(Achievement.TotalProgress, 0, Achievement.CurrentTierRequirement), Achievement.CurrentTierRequirement);
        // Descriptions of more than one line keep the original position; one-line descriptions
        // move the text to a fixed y.
        progress.rectTransform.localPosition =  new Vector3(progress.rectTransform.localPosition.x, description.textInfo.lineCount > 1 ? progressTextOriginalPos_Y : -60, progress.rectTransform.localPosition.z);
        
        // Claim is offered while the active tier is met and the achievement is not Completed.
        // Search is offered only while the tier is unmet and the condition has a destination.
        bool completed = Achievement.IsCurrentTierCompleted;

        searchButton.SetActive(!completed && HasSearchButton());
        claimButton.SetActive(completed && !Achievement.Completed);

        if (claimButton.activeSelf) { // Set claim button listener...
            // Listeners are cleared before adding, because UpdateView runs on every progress
            // change and would otherwise stack duplicate handlers.
            claimButton.GetComponentInChildren<Button>().onClick.RemoveAllListeners();
            claimButton.GetComponentInChildren<Button>().onClick.AddListener( () => { Claim(); });
        } else if (searchButton.activeSelf) { // ... OR, set search button listener
            searchButton.GetComponentInChildren<Button>().onClick.RemoveAllListeners();
            searchButton.GetComponentInChildren<Button>().onClick.AddListener(() => { Search(); });
        }
        
        RectTransform starsCtnRectTransform = starsContainer.GetComponent<RectTransform>();
        // Adjust stars position
        if (searchButton.activeSelf || claimButton.activeSelf || Achievement.Completed) { // Vertical alignment top...
            starsCtnRectTransform.anchorMin = starsOriginalAnchorMin;
            starsCtnRectTransform.anchorMax = starsOriginalAnchorMax;
        }
        else { // ... or vertical alignment center
            starsCtnRectTransform.anchorMin = new Vector2(0, 0.725f);
            starsCtnRectTransform.anchorMax = new Vector2(1, 0.725f);
        }
        // This is the same count as GetNumberOfCompletedTiers: tiers below the active one, plus
        // the active one once Completed.
        int completedTiers = Achievement.Completed? Achievement.ActiveTierIndex + 1 : Achievement.ActiveTierIndex;
        for (int i = 0; i < starsContainer.childCount; i++) {
            if (i < completedTiers) {
                starsContainer.GetChild(i).GetComponent<Animator>().SetTrigger("StarFadeIn");
            }
        }
        // The active tier's rewards are filled only while the achievement is unfinished; ClaimFX
        // hides the rewards panel once it is completed.
        if (!Achievement.Completed)
            SetUpItems(Achievement);
    }

    /// <summary>
    /// Fills reward slots in a fixed order (fragments, tickets, experience, hard coin, soft coin)
    /// and skips zero amounts, so a slot's content depends on which rewards exist. Tickets plus
    /// soft coin fill slots 0 and 1. items must hold at least as many slots as there are nonzero
    /// rewards.
    /// </summary>
    private void SetUpItems(AchievementData achievement) {
        int index = 0;
        // FRAGMENTS
        if (achievement.ActiveTier.Reward.nFragments > 0) {
            items[index].GetComponentInChildren<Image>().sprite = DALVIVAN_PersistentDataManager.Instance.GetFragment(achievement.ActiveTier.Reward.Fragment).Icon;
            // Fragment icons get a different size from the other resource icons; the scale is
            // reset because the slot is reused for any reward type.
            TransformUtils.RecursiveFindChild(items[index].transform, "Image").GetComponent<RectTransform>().sizeDelta = new Vector2(150, 150);
            TransformUtils.RecursiveFindChild(items[index].transform, "Image").GetComponent<RectTransform>().localScale = Vector3.one;
            items[index].GetComponentInChildren<TextMeshProUGUI>().text = string.Format("+{0}", achievement.ActiveTier.Reward.nFragments);
            index++;
        }
        // TICKETS
        if (achievement.ActiveTier.Reward.Tickets > 0) {
            items[index].GetComponentInChildren<Image>().sprite = DALVIVAN_QuestsManager.Instance.resourceTickets;
            TransformUtils.RecursiveFindChild(items[index].transform, "Image").GetComponent<RectTransform>().sizeDelta = new Vector2(130, 130);
            TransformUtils.RecursiveFindChild(items[index].transform, "Image").GetComponent<RectTransform>().localScale = Vector3.one;
            items[index].GetComponentInChildren<TextMeshProUGUI>().text = string.Format("+{0}", achievement.ActiveTier.Reward.Tickets);
            index++;
        }
        // EXPERIENCE
        if (achievement.ActiveTier.Reward.PlayerExperience > 0) {
            items[index].GetComponentInChildren<Image>().sprite = DALVIVAN_QuestsManager.Instance.resourceExperience;
            TransformUtils.RecursiveFindChild(items[index].transform, "Image").GetComponent<RectTransform>().sizeDelta = new Vector2(130, 130);
            TransformUtils.RecursiveFindChild(items[index].transform, "Image").GetComponent<RectTransform>().localScale = Vector3.one;
            items[index].GetComponentInChildren<TextMeshProUGUI>().text = string.Format("+{0}", achievement.ActiveTier.Reward.PlayerExperience);
            index++;
        }
        // HARD COIN
        if (achievement.ActiveTier.Reward.HardCoin > 0) {
            items[index].GetComponentInChildren<Image>().sprite = DALVIVAN_QuestsManager.Instance.resourceHardCoin;
            TransformUtils.RecursiveFindChild(items[index].transform, "Image").GetComponent<RectTransform>().sizeDelta = new Vector2(130, 130);
            TransformUtils.RecursiveFindChild(items[index].transform, "Image").GetComponent<RectTransform>().localScale = Vector3.one;
            items[index].GetComponentInChildren<TextMeshProUGUI>().text = string.Format("+{0}", achievement.ActiveTier.Reward.HardCoin);
            index++;
        }
        // SOFT COIN
        if (achievement.ActiveTier.Reward.SoftCoin > 0) {
            items[index].GetComponentInChildren<Image>().sprite = DALVIVAN_QuestsManager.Instance.resourceSoftCoin;
            TransformUtils.RecursiveFindChild(items[index].transform, "Image").GetComponent<RectTransform>().sizeDelta = new Vector2(130, 130);
            TransformUtils.RecursiveFindChild(items[index].transform, "Image").GetComponent<RectTransform>().localScale = Vector3.one;
            items[index].GetComponentInChildren<TextMeshProUGUI>().text = string.Format("+{0}", achievement.ActiveTier.Reward.SoftCoin);
            index++;
        }

        // Hide unused reward items
        for (int i = 0; i < items.Length; i++)
            items[i].SetActive(i < index);

    }

    public void SetUpBackground(Sprite background) {
        this.background.sprite = background;
    }

    private void Claim() {
        // The notification is posted before the prize is granted and before the tier changes.
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_CLICK_CLAIM, this);

        // When GetPrize returns true, the main bar's level up canvas is shown.
        if (DALVIVAN_PersistentDataManager.Instance.GetPrize(Achievement.ActiveTier.Reward, "Achievement", "Achievement", false))
            GameObject.Find("Main Bar").GetComponent<DALVIVAN_MainBarController>().ShowLevelUpCanvas();
        DALVIVAN_QuestsManager.Instance.ClaimFX(claimButton.transform.position, this.gameObject, false);
        if (Achievement.ActiveTier.Reward.nFragments > 0) {
            // The fragment effect starts from the last child of the Resources Grid.
            Transform resourcesGrid = TransformUtils.RecursiveFindChild(transform, "Resources Grid");
            Vector3 fragmentPosition = resourcesGrid.GetChild(resourcesGrid.childCount - 1).position;
            DALVIVAN_QuestsManager.Instance.FragmentFX(fragmentPosition, DALVIVAN_PersistentDataManager.Instance.GetFragment(Achievement.ActiveTier.Reward.Fragment).Icon);
        }
        // A copy of the rewards panel plays the fade-out, since the original shows the next tier's
        // rewards or, on the last tier, is hidden by ClaimFX; it is destroyed after 5 seconds.
        GameObject rewardsCopy = Instantiate<GameObject>(rewardsAnimator.gameObject, rewardsAnimator.transform.parent);
        rewardsCopy.GetComponent<Image>().enabled = false;
        rewardsCopy.GetComponent<Animator>().SetTrigger("FadeOut Up");
        Destroy(rewardsCopy, 5f);
        // This check uses the index from before CompleteTier, so it catches a claim of the last
        // tier, where CompleteTier then sets Completed instead of advancing.
        if (Achievement.ActiveTierIndex == Achievement.Tiers.Length - 1)
            ClaimFX();
        // CompleteTier raises OnUpdateProgress, which runs UpdateView again to show the next tier
        // or the completed state.
        Achievement.CompleteTier();

        if (OnClaim != null)
            OnClaim();

        // Runs last, once the achievement's state after the claim is final.
        DALVIVAN_MainBarController.Instance.SetUpAchievementsButtonSprite();
    }

    /// <summary>
    /// With withoutAnim, both animators jump to their End state; this is used when a completed
    /// achievement is shown again. In both cases the rewards panel is hidden.
    /// </summary>
    private void ClaimFX(bool withoutAnim = false) {
        completedTickAnimator.SetTrigger(withoutAnim ? "End": "CheckFadeIn");
        completedTextAnimator.SetTrigger(withoutAnim ? "End": "Completed");
        rewardsAnimator.gameObject.SetActive(false);
    }

    /// <summary>
    /// ChapterName is split on underscores. For COMPLETE_LEVEL the parts are chapter, one-based
    /// level number and difficulty: "A_3_HARD" selects chapter A on hard and level index 2. For the
    /// chapter conditions the parts are chapter and difficulty.
    /// </summary>
    private void Search() {
            switch (Achievement.Condition) {
                case AchievementProgressCondition.COMPLETE_LEVEL:
                    // When SelectChapter returns false, the player goes to world selection and no
                    // level is set.
                    if (!DALVIVAN_PersistentDataManager.Instance.SelectChapter(Achievement.ChapterName.Split('_')[0], Achievement.ChapterName.Split('_')[2] == "HARD")) {
                        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.CHANGE_SCENE, this, new DALVIVAN_ChangeSceneSender { sceneName = "WorldSelection" });
                        return;
                    } else {
                        DALVIVAN_PersistentDataManager.Instance.SetLevel(int.Parse(Achievement.ChapterName.Split('_')[1]) - 1);
                        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.CHANGE_SCENE, this, new DALVIVAN_ChangeSceneSender { sceneName = "Map" });
                    }
                    break;
                case AchievementProgressCondition.COMPLETE_CHAPTER:
                case AchievementProgressCondition.GET_ALL_STARS_IN_CHAPTER:
                    if (!DALVIVAN_PersistentDataManager.Instance.SelectChapter(Achievement.ChapterName.Split('_')[0], Achievement.ChapterName.Split('_')[1] == "HARD")) {
                        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.CHANGE_SCENE, this, new DALVIVAN_ChangeSceneSender { sceneName = "WorldSelection" });
                        return;
                    } else
                        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.CHANGE_SCENE, this, new DALVIVAN_ChangeSceneSender { sceneName = "Map" });
                    break;
                case AchievementProgressCondition.REACH_PLAYER_LEVEL:
                    // Closes the achievement panel, then clicks the player level button found
                    // under Main Bar.
                    AchievementDisplayManager.Instance.ShowPanel(false);
                    TransformUtils.RecursiveFindChild(GameObject.Find("Main Bar").transform, "PlayerLevelButton").GetComponent<Button>().onClick.Invoke();
                    break;
                case AchievementProgressCondition.RECRUIT_CHARACTERS:
                case AchievementProgressCondition.LEVEL_UP_CHARACTER:
                case AchievementProgressCondition.LEVEL_UP_SKILL:
                    DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.CHANGE_SCENE, this, new DALVIVAN_ChangeSceneSender { sceneName = "Characters" });
                    break;
                case AchievementProgressCondition.UNLOCK_VAULTS:
                    DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.CHANGE_SCENE, this, new DALVIVAN_ChangeSceneSender { sceneName = "Shop" });
                    break;
                case AchievementProgressCondition.USE_FUEL:
                case AchievementProgressCondition.USE_TICKETS:
                    if (!DALVIVAN_PersistentDataManager.Instance.SelectLastChapterAvailable())
                        return;
                    DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.CHANGE_SCENE, this, new DALVIVAN_ChangeSceneSender { sceneName = "Map" });
                    break;
                case AchievementProgressCondition.DEFEAT_TYPE_OF_ENEMY:
                case AchievementProgressCondition.DEFEAT_BOSS:
                    // Both enemy conditions search by the EnemyType field, including DEFEAT_BOSS.
                    DALVIVAN_PersistentDataManager.Instance.Search(DALVIVAN_PersistentDataManager.SearchType.ENEMY, Achievement.EnemyType.ToString());
                    DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.CHANGE_SCENE, this, new DALVIVAN_ChangeSceneSender { sceneName = "SearchItems" });
                    break;
                // These conditions have no destination; HasSearchButton keeps their button hidden.
                case AchievementProgressCondition.PLAY_FOR_DAYS:
                case AchievementProgressCondition.USE_SOFTCOIN:
                case AchievementProgressCondition.USE_HARDCOIN:
                    break;
            }
    }

    /// <summary>
    /// The conditions that return false here are the same as the no-op cases in Search.
    /// </summary>
    private bool HasSearchButton() {
        switch (Achievement.Condition) {
            case AchievementProgressCondition.PLAY_FOR_DAYS:
            case AchievementProgressCondition.USE_SOFTCOIN:
            case AchievementProgressCondition.USE_HARDCOIN:
                return false;
            default:
                return true;
        }
    }
}
