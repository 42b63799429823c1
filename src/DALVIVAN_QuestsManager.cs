/*
 * Keeps the main bar's quest panel in step with the quest data in QuestsInfo. Game events arrive
 * through OnEvent, AddEventResult raises the matching quests' counters, and each change rebuilds
 * the quest rows and the completed-count bar. One instance survives scene loads. After Start and
 * after every level load it looks up its UI objects under "Main Bar" by name before drawing, and
 * the drawing methods skip their work when the container or summary object was not found. A
 * countdown to the daily reset, a paid reset with hard coin, and the claim and fragment effects
 * all reuse the same panel objects.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static QuestItem;

// Description: This script read the quests in the QuestInfo.quests and put them in the visual part of the MainMenu

public class DALVIVAN_QuestsManager : MonoBehaviour, IListener
{
    /// <summary>
    /// Holds the first instance created; any later copy removes its own component in Awake.
    /// </summary>
    private static DALVIVAN_QuestsManager instance = null;

    /// <summary>
    /// Alternating row backgrounds: SetUpQuests gives even row indexes A and odd ones B.
    /// </summary>
    [SerializeField] public Sprite BackGroundA;
    [SerializeField] public Sprite BackGroundB;

    [SerializeField] public Sprite resourceSoftCoin;
    [SerializeField] public Sprite resourceHardCoin;
    [SerializeField] public Sprite resourceExperience;
    [SerializeField] public Sprite resourceTickets;

    /// <summary>
    /// Filled by UpdateReferences through name lookups. They belong to the current scene, which is
    /// why the lookups run again after each level load.
    /// </summary>
    private Transform QuestsContainer = null;
    private GameObject GeneralData = null;
    private TextMeshProUGUI TimeText = null;
    private GameObject ResetPanel = null;
    private GameObject NoHardCoinPopUp = null;
    private GameObject FX_Claim = null;
    private GameObject FX_Fragment = null;
    private GameObject FX_WhitePanel = null;
    /// <summary>
    /// Prefab for one quest row; it must carry a DALVIVAN_QuestController, which SetUpQuests calls
    /// on each copy.
    /// </summary>
    [SerializeField] private GameObject QuestPrefab = null;

    /// <summary>
    /// Handle of the running countdown; SetUpGeneralData stops it before starting another, so only
    /// one coroutine writes TimeText.
    /// </summary>
    private Coroutine tickTextRoutine = null;
    private Coroutine animateBarRoutine = null;

    public static DALVIVAN_QuestsManager Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
        // The first instance becomes the shared one and is kept across scenes. A later one removes
        // this component at once, so its Start never runs and it never registers with the event
        // manager.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            DestroyImmediate(this);
        }
    }

    void Start()
    {
        // Subscribes to the three events that feed quest progress; OnEvent maps each of them to a
        // requirement.
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_OPEN_VAULT, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_END_FIGHT, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_CHARACTER_LEVEL_UP, this);
        // References must be found before drawing, since both drawing methods read them.
        UpdateReferences();
        UpdateQuestVisual();
    }

    /// <summary>
    /// Runs in this surviving object after each scene load, finding the new scene's panel objects
    /// and drawing into them.
    /// </summary>
    void OnLevelWasLoaded()
    {
        UpdateReferences();
        UpdateQuestVisual();
    }

    /// <summary>
    /// Resets every regular quest and the final quest through their own Reset. Nothing is redrawn
    /// here; ClickReset and TickText follow it with ResetQuestPanel, which redraws.
    /// </summary>
    public void ResetQuests()
    {
        foreach (var quest in QuestsInfo.quests)
        {
            quest.Reset();

        }
        QuestsInfo.finalQuest.Reset();
    }

    /// <summary>
    /// Builds the rows to show. A regular quest is kept while IsCompleted is false or Available is
    /// true. The final quest goes last, only when it is not Given and either some regular quest was
    /// kept or it is Available itself. Example: every regular quest completed and not Available,
    /// and the final quest not Available, gives an empty list, which shows the reset panel.
    /// </summary>
    public List<QuestItem> GetCurrentQuests()
    {
        List<QuestItem> currentQuests = new List<QuestItem>();
        for (int i = 0; i < QuestsInfo.quests.Length; i++)
        {
            if (!QuestsInfo.quests[i].IsCompleted() || QuestsInfo.quests[i].Available)
            {
                currentQuests.Add(QuestsInfo.quests[i]);
            }
        }
        if (currentQuests.Count > 0 || QuestsInfo.finalQuest.Available)
        {
            if (!QuestsInfo.finalQuest.Given)
            {
                currentQuests.Add(QuestsInfo.finalQuest);
            }
        }

        return currentQuests;
    }

    /// <summary>
    /// True when any regular quest or the final quest has Available set; the loop checks them all
    /// rather than stopping at the first hit.
    /// </summary>
    public bool IsAnyQuestAvailable()
    {
        bool result = false;
        for (int i = 0; i < QuestsInfo.quests.Length; i++)
        {
            if (QuestsInfo.quests[i].Available)
            {
                result = true;
            }
        }
        if (QuestsInfo.finalQuest.Available)
        {
            result = true;
        }

        return result;
    }

    /// <summary>
    /// Counts only regular quests whose IsCompleted is true, matching the total from
    /// GetTotalNumberOfQuests, which also leaves out the final quest.
    /// </summary>
    public int GetNumberOfQuestsCompleted()
    {
        List<QuestItem> completedQuests = new List<QuestItem>();
        for (int i = 0; i < QuestsInfo.quests.Length; i++)
        {
            if (QuestsInfo.quests[i].IsCompleted())
            {
                completedQuests.Add(QuestsInfo.quests[i]);
            }
        }

        return completedQuests.Count;
    }

    public int GetTotalNumberOfQuests()
    {
        return QuestsInfo.quests.Length;
    }

    /// <summary>
    /// Maps each subscribed event to requirement steps; other event types fall through the switch
    /// and change nothing.
    /// </summary>
    public void OnEvent(EVENT_TYPE Event_Type, Component Sender, Object Param = null)
    {
        switch (Event_Type)
        {
            case (EVENT_TYPE.ON_OPEN_VAULT):
                AddEventResult(Quest_Requirements.OPEN_VAULT);
                break;
            case (EVENT_TYPE.ON_CHARACTER_LEVEL_UP):
                AddEventResult(Quest_Requirements.CHARACTER_LEVEL_UP);
                break;
            case (EVENT_TYPE.ON_END_FIGHT):
                // A fight-end event must carry a DALVIVAN_OnFightEnd as Param, or this cast fails.
                // Every fight counts toward the normal requirement and hard fights also count
                // toward the hard one, so a hard fight advances both.
                DALVIVAN_OnFightEnd fight = (DALVIVAN_OnFightEnd)Param;
                AddEventResult(Quest_Requirements.FIGHT_LEVEL_NORMAL);
                if (fight.hardMode)
                {
                    AddEventResult(Quest_Requirements.FIGHT_LEVEL_HARD);
                }
                break;
        }
    }

    /// <summary>
    /// Adds one to RequirementCurrent on every regular quest with this requirement that is not
    /// Given. The same pass counts quests that are neither Available nor Given. That check comes
    /// after the increment, so a quest completed by this call is judged on its new state. The final
    /// quest advances only when some quest reports IsCompletedNow here and that count is zero.
    /// Example: if the completed quest shows as Available and the others are Given, the count is 0
    /// and the final quest moves; one other open, unavailable quest makes it 1.
    /// </summary>
    public void AddEventResult(Quest_Requirements requirement)
    {
        bool lastQuest = false;
        int notAvailableQuests = 0;

        foreach (var quest in QuestsInfo.quests)
        {
            if (quest.RequirementType == requirement)
            {
                if (!quest.Given)
                {
                    quest.RequirementCurrent++;
                    if (quest.IsCompletedNow())
                    {
                        lastQuest = true;
                    }
                }
            }

            if (!quest.Available)
            {
                if (!quest.Given)
                {
                    notAvailableQuests++;
                }
            }
        }

        if (lastQuest)
        {
            if (notAvailableQuests == 0)
            {
                QuestsInfo.finalQuest.RequirementCurrent++;
                QuestsInfo.finalQuest.IsCompletedNow();
            }
        }

        // Redraws after every event, even when no quest had this requirement.
        UpdateQuestVisual();
    }

    /// <summary>
    /// If "Main Bar" or any named child is missing, the exception is caught and logged. Fields
    /// assigned before the failure keep their new values and the rest keep their old ones.
    /// </summary>
    private void UpdateReferences()
    {
        try
        {
            GameObject MainBar = GameObject.Find("Main Bar");
            this.GeneralData = TransformUtils.RecursiveFindChild(MainBar.transform, "Quests-CompletedAmount").gameObject;
            this.QuestsContainer = TransformUtils.RecursiveFindChild(MainBar.transform, "Quests-SubGrid");
            this.TimeText = TransformUtils.RecursiveFindChild(MainBar.transform, "Quests-TimeText").GetComponent<TextMeshProUGUI>();
            this.ResetPanel = TransformUtils.RecursiveFindChild(MainBar.transform, "Quests-Reset").gameObject;
            this.NoHardCoinPopUp = TransformUtils.RecursiveFindChild(MainBar.transform, "Quests-NoHardCoin").gameObject;

            this.FX_Claim = TransformUtils.RecursiveFindChild(MainBar.transform, "FX_Claim").gameObject;
            this.FX_Fragment = TransformUtils.RecursiveFindChild(MainBar.transform, "FX_Fragment").gameObject;
            this.FX_WhitePanel = TransformUtils.RecursiveFindChild(MainBar.transform, "FX_WhitePanel").gameObject;
        }
        catch
        {
            Debug.Log("There are gameobjects missed from Quest Manager");
        }
    }

    public void UpdateQuestVisual()
    {
        SetUpQuests();
        SetUpGeneralData();
    }

    private void SetUpQuests()
    {
        if (QuestsContainer == null)
        {
            return;
        }

        // Old rows go before new ones are added. Unity's Destroy takes effect at the end of the
        // frame, so the old rows still count as children until then.
        for (int i = QuestsContainer.childCount - 1; i >= 0; i--)// In this item are all the "QUESTS"
        {
            Destroy(QuestsContainer.GetChild(i).gameObject);
        }

        List<QuestItem> currentQuests = GetCurrentQuests();

        for (int i = 0; i < currentQuests.Count; i++)
        {
            var item = Instantiate(QuestPrefab, QuestsContainer);
            // Parity of the row index picks the background (0 → A, 1 → B, 2 → A). The last
            // argument marks the final quest by comparing DescriptionID with the final quest's.
            item.GetComponent<DALVIVAN_QuestController>().SetUpQuest(currentQuests[i], i % 2 < 1 ? BackGroundA : BackGroundB, currentQuests[i].Available, currentQuests[i].DescriptionID == QuestsInfo.finalQuest.DescriptionID);
        }

        // The reset panel shows only when no rows were built, and the analytics event fires each
        // time that empty state is drawn.
        ResetPanel.SetActive(currentQuests.Count == 0);
        if (currentQuests.Count == 0)
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Quests:Reset:Showed");
        }
        // Listeners are cleared first because this runs on every redraw; otherwise each redraw
        // would add one more ClickReset call per click.
        ResetPanel.GetComponentInChildren<Button>(true).onClick.RemoveAllListeners();
        ResetPanel.GetComponentInChildren<Button>(true).onClick.AddListener(ClickReset);
    }

    private void SetUpGeneralData()
    {
        if (GeneralData == null)
        {
            return;
        }

        // Each refresh stops the bar animation still running, so only one moves the fill.
        if (animateBarRoutine != null)
        {
            StopCoroutine(animateBarRoutine);
        }
        // Fill target is completed over total as a float, e.g. 3 of 5 gives 0.6.
        animateBarRoutine = StartCoroutine(AnimateBar(((float)GetNumberOfQuestsCompleted() / GetTotalNumberOfQuests())));

        // Shown as "completed/total", e.g. "3/5".
        TransformUtils.RecursiveFindChild(GeneralData.transform, "AmountText").GetComponent<TextMeshProUGUI>().text = GetNumberOfQuestsCompleted().ToString() + "/" + GetTotalNumberOfQuests().ToString();

        if (tickTextRoutine != null)
        {
            StopCoroutine(tickTextRoutine);
        }
        tickTextRoutine = StartCoroutine(TickText());
    }

    /// <summary>
    /// Updates the countdown once a second from the time manager. When the time runs out, it asks
    /// the time manager to roll the quests over and plays the reset flash, which redraws the panel.
    /// The loop then ends because the span it tested was not positive. If the first span is already
    /// zero or less, the loop never runs and the text is left as it was.
    /// </summary>
    private IEnumerator TickText()
    {
        System.TimeSpan timeSpan = DALVIVAN_TimeManager.Instance.GetTimeToResetQuests();
        while (timeSpan.TotalSeconds > 0)
        {
            timeSpan = DALVIVAN_TimeManager.Instance.GetTimeToResetQuests();
            // Only hours, minutes and seconds are shown, two digits each, so 5 h 3 min 9 s reads
            // 05:03:09; any whole days are not shown.
            TimeText.text = timeSpan.Hours.ToString("D2") + ":" + timeSpan.Minutes.ToString("D2") + ":" + timeSpan.Seconds.ToString("D2");
            if (timeSpan.TotalSeconds <= 0)
            {
                DALVIVAN_TimeManager.Instance.CheckQuests();
                StartCoroutine(ResetQuestPanel());
            }
            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// Spends hard coin only when the balance reaches Constants.HARDCOIN_TO_RESET_QUESTS. Quests
    /// reset first, then the coin is taken, the main bar is told to refresh, and the flash redraws
    /// the panel. Otherwise it stores 2 under HardCoinBuyID and opens the purchase popup.
    /// </summary>
    private void ClickReset()
    {
        if (DALVIVAN_PersistentDataManager.Instance.GetData().Player.HardCoin >= Constants.HARDCOIN_TO_RESET_QUESTS)
        {
            ResetQuests();
            DALVIVAN_PersistentDataManager.Instance.UseHardCoin(Constants.HARDCOIN_TO_RESET_QUESTS);
            DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.UPDATE_MAIN_BAR_DATA, this);
            StartCoroutine(ResetQuestPanel());
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Quests:Reset:Clicked");
            GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, "Hardcoin", Constants.HARDCOIN_TO_RESET_QUESTS, "Quest", "Reset");
        }
        else
        {
            PlayerPrefs.SetInt("HardCoinBuyID", 2);
            ShowNoHardCoinPopUp();
        }
    }

    private void Update()
    {
        // For Debug
        if (Input.GetKeyUp(KeyCode.A))
        {
            DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_OPEN_VAULT, this);
        }
        if (Input.GetKeyUp(KeyCode.S))
        {
            DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_CHARACTER_LEVEL_UP, this);
        }
        if (Input.GetKeyUp(KeyCode.D))
        {
            DALVIVAN_OnFightEnd fight = new DALVIVAN_OnFightEnd();
            fight.hardMode = false;
            DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_END_FIGHT, this, fight);
        }
        if (Input.GetKeyUp(KeyCode.F))
        {
            DALVIVAN_OnFightEnd fight = new DALVIVAN_OnFightEnd();
            fight.hardMode = true;
            DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_END_FIGHT, this, fight);
        }
        // For Debug
    }

    public void ShowNoHardCoinPopUp()
    {
        // Fills the purchase popup from the hard coin pack at index 1; price, quantity text and
        // the buy button all use that one entry. Offline it shows the pack's stored Cost with a
        // euro sign; online it asks the IAP manager for a localized price string.
        GameObject pop = NoHardCoinPopUp;
        pop.SetActive(true);

        string price;
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            price = ShopItems.HARDCOIN_PACKS[1].Cost.ToString() + " €";
        }
        else
        {
            price = IAPManager.instance.GetLocalizedPriceString(ShopItems.HARDCOIN_PACKS[1].Id);
        }
        TransformUtils.RecursiveFindChild(pop.transform, "Number").GetComponent<TextMeshProUGUI>().text = price;

        TransformUtils.RecursiveFindChild(pop.transform, "Text Buy").GetComponent<TextMeshProUGUI>().text = "Do you want to buy " + ShopItems.HARDCOIN_PACKS[1].Quantity.ToString();

        // The sender carries pack index 1, which Buy uses to look up the product id.
        DALVIVAN_ShopItemSender shopsender = new DALVIVAN_ShopItemSender(DALVIVAN_ShopItem.ShopItemType.HARD_COIN, 1);
        Button buyButton = TransformUtils.RecursiveFindChild(pop.transform, "Button").GetComponent<Button>();
        // Both buttons are cleared before a listener is added, since the popup can be opened many
        // times.
        buyButton.onClick.RemoveAllListeners();
        buyButton.onClick.AddListener(() =>
        {
            pop.SetActive(false);
            //BUY YOUR SHIT
            Buy(shopsender);
        });

        Button exitButton = TransformUtils.RecursiveFindChild(pop.transform, "Button Exit").GetComponent<Button>();
        exitButton.onClick.RemoveAllListeners();
        exitButton.onClick.AddListener(() =>
        {
            pop.SetActive(false);
        });
    }

    void Buy(DALVIVAN_ShopItemSender sender)
    {
        // Hard coin packs go to a store purchase by product id. Any other item type is first paid
        // for and then granted through the persistent data manager.
        if (sender.Type == DALVIVAN_ShopItem.ShopItemType.HARD_COIN)
        {
            IAPManager.instance.BuyProductID(ShopItems.HARDCOIN_PACKS[sender.Id].Id);
        }
        else
        {
            DALVIVAN_PersistentDataManager.Instance.PayShopReward(sender);
            DALVIVAN_PersistentDataManager.Instance.GetShopReward(sender);
        }
    }

    //----------------------------
    // UI ANIMATION AND EFFECTS 
    //----------------------------

    public void ClaimFX(Vector3 position, GameObject quest, bool removeAfterClaim = true)
    {
        // Announces the claim, then turns the claim effect off and on at the given spot, so it
        // starts again even if an earlier claim's effect is still showing. It hides after 0.65 s;
        // when the row is to be removed, its fade starts at 0.45 s.
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_CLICK_CLAIM, this);
        FX_Claim.SetActive(false);
        FX_Claim.SetActive(true);
        FX_Claim.transform.position = position;
        StartCoroutine(DeactivateGameObjectAfterTime(FX_Claim, 0.65f));
        if (removeAfterClaim)
        {
            StartCoroutine(RemoveQuest(quest, 0.45f));
        }
    }

    public void FragmentFX(Vector3 position, Sprite sprite)
    {
        // Uses the same restart-and-hide pattern as the claim effect. The effect's first two
        // children both take the given sprite, so it needs at least two children with an Image.
        FX_Fragment.SetActive(false);
        FX_Fragment.SetActive(true);
        FX_Fragment.transform.position = position;
        FX_Fragment.transform.GetChild(0).GetComponent<Image>().sprite = sprite;
        FX_Fragment.transform.GetChild(1).GetComponent<Image>().sprite = sprite;
        StartCoroutine(DeactivateGameObjectAfterTime(FX_Fragment, 0.65f));
    }

    /// <summary>
    /// Hides the object after the delay, whatever state it is in by then.
    /// </summary>
    private IEnumerator DeactivateGameObjectAfterTime(GameObject g, float time)
    {
        yield return new WaitForSeconds(time);
        g.SetActive(false);
    }

    /// <summary>
    /// Waits, then fades the row's CanvasGroup at two alpha units per second, about half a second
    /// from full. It then redraws the whole panel rather than removing just this row.
    /// </summary>
    private IEnumerator RemoveQuest(GameObject questRow, float wait)
    {
        yield return new WaitForSeconds(wait);
        // Another claim's rebuild may have destroyed this row already.
        var canvas = questRow != null ? questRow.GetComponent<CanvasGroup>() : null;
        while (canvas != null && canvas.alpha > 0)
        {
            canvas.alpha -= Time.deltaTime * 2;
            yield return null;
        }
        UpdateQuestVisual();
    }

    private IEnumerator ResetQuestPanel()
    {
        // Fades a white overlay in over about 0.2 s (fadeAmount rises by 5 per second), rebuilds
        // the panel while it is covered, then fades back to clear and hides the overlay.
        FX_WhitePanel.SetActive(true);
        Image image = FX_WhitePanel.GetComponent<Image>();
        image.color = Color.clear;
        // Color takes 0..1 components, so 255 clamps to white when rendered; Lerp toward it with
        // fadeAmount above 1 is clamped and ends exactly on this colour, which ends the loop.
        Color color = new Color(255, 255, 255, 0.5f);
        float fadeAmount = 0;
        while (image.color != color)
        {
            yield return null;
            fadeAmount += Time.deltaTime * 5;
            image.color = Color.Lerp(Color.clear, color, fadeAmount);
        }
        // The redraw happens under the full overlay, so the change of rows is hidden.
        UpdateQuestVisual();
        while (image.color != Color.clear)
        {
            yield return null;
            // fadeAmount may have passed 1 on the way in and counts down from there. Lerp clamps
            // values below 0 to Color.clear, which ends the loop.
            fadeAmount -= Time.deltaTime * 5;
            image.color = Color.Lerp(Color.clear, color, fadeAmount);
        }
        FX_WhitePanel.SetActive(false);
    }

    private IEnumerator AnimateBar(float quantity)
    {
        // Moves the fill toward quantity at one unit per second, so empty to full takes one
        // second. The clamp bounds run from 0 to the target when rising and from the target to 1
        // when falling, so the value lands exactly on quantity and the != test ends. Example: 0.2
        // rising to 0.6 is never set above 0.6.
        Image image = TransformUtils.RecursiveFindChild(GeneralData.transform, "Fill Bar").GetComponent<Image>();
        float actual = image.fillAmount;
        float initial = actual;
        int dir = actual < quantity ? 1 : -1;
        while (actual != quantity)
        {
            actual += Time.deltaTime * dir;
            actual = Mathf.Clamp(actual, initial < quantity ? 0 : quantity, initial < quantity ? quantity : 1);
            image.fillAmount = actual;
            yield return null;
        }
    }
}
