/*
 * Keeps the top bar in sync with persisted player data: level, name, four resource counters, the
 * player panel with experience and a paid level-up button, and the quests and achievements
 * buttons. UpdateData reloads the data and rebuilds all of it; it runs on Start and on
 * UPDATE_MAIN_BAR_DATA, while fight, vault and character level-up events only refresh the quests
 * button. Opening the quests or achievements popup closes the other, and the openPanel flags make
 * each button toggle its popup. A pending notification swaps the button sprite, shows a label and
 * starts a Blink coroutine that runs until its stop flag is set.
 */
using GameAnalyticsSDK;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class DALVIVAN_MainBarController : MonoBehaviour, IListener
{
    [SerializeField] private TextMeshProUGUI Level;
    [SerializeField] private TextMeshProUGUI Name;
    /// <summary>
    /// Index 0 shows tickets, 1 fuel, 2 hard coin and 3 soft coin, so at least four entries must be
    /// assigned or UpdateData throws.
    /// </summary>
    [SerializeField] private TextMeshProUGUI[] Resources;
    [SerializeField] private GameObject playerPanel;

    /// <summary>
    /// Index 0 is the plain sprite and index 1 the notification sprite; both the quests and
    /// achievements buttons use them, and Blink resets to index 0 when it stops.
    /// </summary>
    [SerializeField] private Sprite[] questButtons;
    [SerializeField] private GameObject levelUpCanvasPrefab;

    [SerializeField] private Sprite ButtonNormal;
    [SerializeField] private Sprite ButtonSelected;

    [SerializeField] private GameObject ButtonHome;
    /// <summary>
    /// Snapshot from the last UpdateData; SetUpFuelText, SetUpPlayerPanel and the cost lookups in
    /// ClickLevelUp read it.
    /// </summary>
    private DALVIVANEditorData data;

    /// <summary>
    /// Limits the "Seen" analytics event to once per lifetime of this component.
    /// </summary>
    private bool hasOpenedQuests = false;
    private bool openPanelQuest = false;
    private bool openPanelAchievements = false;

    /// <summary>
    /// Assigned in Start, not Awake, so other scripts see null until this component has started.
    /// </summary>
    public static DALVIVAN_MainBarController Instance { get; set; }

    /// <summary>
    /// Read by Blink every frame: id 0 watches stopBlinkQuests, id 1 stopBlinkAchievements.
    /// </summary>
    bool stopBlinkQuests = false;
    bool stopBlinkAchievements = false;

    // Use this for initialization
    void Start()
    {
        Instance = this;
        // Filled before listeners are added, so the bar is drawn once even if no event arrives.
        UpdateData();

        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.UPDATE_MAIN_BAR_DATA, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_END_FIGHT, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_OPEN_VAULT, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_CHARACTER_LEVEL_UP, this);
    }

    /// <summary>
    /// Reloads the data and redraws every part of the bar; also called from OnEvent.
    /// </summary>
    public void UpdateData()
    {
        data = DALVIVAN_PersistentDataManager.Instance.GetData();

        Level.text = data.Player.Level.ToString();
        Name.text = data.Player.Name;

        Resources[0].text = data.Player.Tickets.ToString();
        SetUpFuelText(Resources[1]);
        Resources[2].text = data.Player.HardCoin.ToString();
        Resources[3].text = data.Player.SoftCoin.ToString();

        SetUpPlayerPanel();
        // Notifications need both pending items and a finished tutorial.
        SetUpQuestButton(DALVIVAN_QuestsManager.Instance.IsAnyQuestAvailable() && PlayerPrefs.GetInt("TutorialCompleted", 0) > 0);
        SetUpAchievementsButton(AchievementManager.Instance.GetClaimableAchievements() > 0 && PlayerPrefs.GetInt("TutorialCompleted", 0) > 0);

        ButtonHome.SetActive(PlayerPrefs.GetInt("TutorialCompleted", 0) > 0);
        SetUpResourceAddButtons();
    }

    public void ActivatePlayerPanel()
    {
        if(PlayerPrefs.GetInt("TutorialCompleted", 0) > 0)
        {
            playerPanel.SetActive(true);
        }
    }

    void SetUpFuelText(TextMeshProUGUI text)
    {
        int fuel = data.Player.Energy;
        // The fuel cap grows with level, e.g. level 5 gives 64.
        int maxFuel = data.Player.Level + 59;

        // At or above the cap the number gets a different color tag, e.g. 64/64, while 30/64 stays
        // white.
        text.text = ((fuel >= maxFuel) ? "<color=#FF8E4A>" : "<color=#FFFFFF>") + fuel + "<color=#FFFFFF>/" + maxFuel;
    }

    void SetUpPlayerPanel()
    {
        TransformUtils.RecursiveFindChild(playerPanel.transform, "LevelText").GetComponent<TextMeshProUGUI>().text = data.Player.Level.ToString();
        // LevelCutTable is indexed by the current level, so it needs an entry for every reachable
        // level.
        TransformUtils.RecursiveFindChild(playerPanel.transform, "ButtonLevelUpText").GetComponent<TextMeshProUGUI>().text = data.GlobalVariablesCollection.LevelCutTable[data.Player.Level].Money.ToString();
        TransformUtils.RecursiveFindChild(playerPanel.transform, "FillText").GetComponent<TextMeshProUGUI>().text = data.Player.Experience + "/" + data.Player.ExpToLevelUp + " EXP";
        // Integer values are cast to float first, e.g. 30 of 120 experience fills a quarter of the
        // bar.
        TransformUtils.RecursiveFindChild(playerPanel.transform, "Fill Bar").GetComponent<Image>().fillAmount = (float)data.Player.Experience / data.Player.ExpToLevelUp;

        // Clearing listeners first keeps repeated refreshes from stacking handlers, which would
        // run ClickLevelUp once per refresh.
        TransformUtils.RecursiveFindChild(playerPanel.transform, "Button LevelUp").GetComponent<Button>().onClick.RemoveAllListeners();
        TransformUtils.RecursiveFindChild(playerPanel.transform, "Button LevelUp").GetComponent<Button>().onClick.AddListener(ClickLevelUp);
    }

    void SetUpQuestButton(bool notification)
    {
        // Hidden while the tutorial is unfinished, unless LastTutorialProtocol is Count.
        if(PlayerPrefs.GetInt("TutorialCompleted", 0) == 0 && PlayerPrefs.GetInt("LastTutorialProtocol", 0) != (int)DALVIVAN_TutorialManager.TutorialProtocol.Count)
        {
            TransformUtils.RecursiveFindChild(transform, "Quests Button").gameObject.SetActive(false);
        }
        else if (SceneManager.GetActiveScene().name == "Rewards" || SceneManager.GetActiveScene().name == "LevelFailed")
        {
            TransformUtils.RecursiveFindChild(transform, "Quests Button").gameObject.SetActive(false);
        }
        else
        {
            TransformUtils.RecursiveFindChild(transform, "Quests Button").gameObject.SetActive(true);

            Image image = TransformUtils.RecursiveFindChild(transform, "Quests Button").GetComponent<Image>();
            image.sprite = questButtons[(notification) ? 1 : 0];
            TransformUtils.RecursiveFindChild(image.transform, "Notification Label Hability").gameObject.SetActive(notification);

            if (notification)
            {
                stopBlinkQuests = false;

                // StartCoroutine cannot run on an inactive object. Each call with a notification
                // starts another Blink, and all of them stop together when the flag is set.
                if(gameObject.activeSelf)
                    StartCoroutine(Blink(image, 0));

                GameAnalytics.NewDesignEvent("Quests:QuestButton:Showed");
            }
            else
            {
                // Ends any running Blink for id 0 on its next frame.
                stopBlinkQuests = true;
            }
        }
    }

    /// <summary>
    /// Same rules as SetUpQuestButton for the achievements button, using Blink id 1 and the
    /// claimable count.
    /// </summary>
    void SetUpAchievementsButton(bool notification)
    {
        if (PlayerPrefs.GetInt("TutorialCompleted", 0) == 0 && PlayerPrefs.GetInt("LastTutorialProtocol", 0) != (int)DALVIVAN_TutorialManager.TutorialProtocol.Count)
        {
            TransformUtils.RecursiveFindChild(transform, "Achievements Button").gameObject.SetActive(false);
        }
        else if (SceneManager.GetActiveScene().name == "Rewards" || SceneManager.GetActiveScene().name == "LevelFailed")
        {
            TransformUtils.RecursiveFindChild(transform, "Achievements Button").gameObject.SetActive(false);
        }
        else
        {
            TransformUtils.RecursiveFindChild(transform, "Achievements Button").gameObject.SetActive(true);

            Image image = TransformUtils.RecursiveFindChild(transform, "Achievements Button").GetComponent<Image>();
            image.sprite = questButtons[(notification) ? 1 : 0];
            TransformUtils.RecursiveFindChild(image.transform, "Notification Label Hability").gameObject.SetActive(notification);

            if (notification)
            {
                stopBlinkAchievements = false;
                StartCoroutine(Blink(image, 1));

                GameAnalytics.NewDesignEvent("Ahievements:AhievementsButton:Showed");
            }
            else
            {
                stopBlinkAchievements = true;
            }
        }
    }

    private void SetUpResourceAddButtons()
    {
        Transform resources = TransformUtils.RecursiveFindChild(transform, "Resources");
        for (int i = 0; i < resources.childCount; i++)
        {
            // Add buttons are shown only after the tutorial; every child of Resources needs an
            // "Add Resource Button" descendant.
            TransformUtils.RecursiveFindChild(resources.GetChild(i), "Add Resource Button").gameObject.SetActive(!(PlayerPrefs.GetInt("TutorialCompleted", 0) == 0));
        }
    }

    /// <summary>
    /// Toggles the quests popup; a second click closes it.
    /// </summary>
    public void OnOpenQuestsPanel()
    {
        if (!openPanelQuest)
        {
            GameObject panel = TransformUtils.RecursiveFindChild(transform, "PopUpQuests").gameObject;
            Transform buttonQuest = TransformUtils.RecursiveFindChild(transform, "Quests Button");
            panel.SetActive(true);

            RectTransform arrowPanel = TransformUtils.RecursiveFindChild(panel.transform, "Arrow").GetComponent<RectTransform>();
            // The arrow is moved to the button's world position, then its anchored y is reset to
            // 0, so it follows the button only horizontally.
            arrowPanel.position = buttonQuest.position;
            arrowPanel.anchoredPosition = new Vector2(arrowPanel.anchoredPosition.x, 0);

            // Keeps the two popups from being open together.
            OnCloseAchievementsPanel();

            if (DALVIVAN_QuestsManager.Instance.IsAnyQuestAvailable() && !hasOpenedQuests)
            {
                hasOpenedQuests = true;

                GameAnalytics.NewDesignEvent("Quests:QuestButton:Seen");
            }
            openPanelQuest = true;
        }
        else
        {
            OnCloseQuestsPanel();
        }

        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_CLICK_MAIN_BAR, this);
    }

    /// <summary>
    /// Claims are counted in PlayerPrefs while the popup is open; closing reports one claim event
    /// and resets the counter.
    /// </summary>
    public void OnCloseQuestsPanel()
    {
        if(PlayerPrefs.GetInt("Claims", 0) > 0)
        {
            GameAnalytics.NewDesignEvent("Quests:Claim");
            PlayerPrefs.SetInt("Claims", 0);
        }

        TransformUtils.RecursiveFindChild(transform, "PopUpQuests").gameObject.SetActive(false);
        // Redraws the notification state, which claims may have cleared.
        SetUpQuestButtonSprite();
        openPanelQuest = false;
    }

    public void SetUpQuestButtonSprite()
    {
        Transform questButton = TransformUtils.RecursiveFindChild(transform, "Quests Button");
        // Checks availability directly instead of reading the cached data.
        questButton.GetComponent<Image>().sprite = questButtons[(DALVIVAN_QuestsManager.Instance.IsAnyQuestAvailable()) ? 1 : 0];
        TransformUtils.RecursiveFindChild(questButton, "Notification Label Hability").gameObject.SetActive(DALVIVAN_QuestsManager.Instance.IsAnyQuestAvailable());
    }

    /// <summary>
    /// Toggles the achievements popup the same way as the quests popup.
    /// </summary>
    public void OnOpenAchievementsPanel()
    {
        if (!openPanelAchievements)
        {
            GameObject panel = TransformUtils.RecursiveFindChild(transform, "PopUp Achievements").gameObject;
            Transform buttonAchievements = TransformUtils.RecursiveFindChild(transform, "Achievements Button");
            panel.SetActive(true);

            RectTransform arrowPanel = TransformUtils.RecursiveFindChild(panel.transform, "Arrow").GetComponent<RectTransform>();
            arrowPanel.position = buttonAchievements.position;
            arrowPanel.anchoredPosition = new Vector2(arrowPanel.anchoredPosition.x, 0);

            OnCloseQuestsPanel();

            openPanelAchievements = true;

            // Zero offsets make the subgrid fill its anchors again each time the popup opens.
            TransformUtils.RecursiveFindChild(panel.transform, "Achievements-SubGrid").GetComponent<RectTransform>().offsetMin = Vector2.zero;
            TransformUtils.RecursiveFindChild(panel.transform, "Achievements-SubGrid").GetComponent<RectTransform>().offsetMax = Vector2.zero;
        }
        else
        {
            OnCloseAchievementsPanel();
        }

        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_CLICK_MAIN_BAR, this);
    }

    public void OnCloseAchievementsPanel()
    {
        SetUpAchievementsButtonSprite();
        openPanelAchievements = false;

        TransformUtils.RecursiveFindChild(transform, "PopUp Achievements").gameObject.SetActive(false);
    }

    public void SetUpAchievementsButtonSprite()
    {
        Transform achievementsButton = TransformUtils.RecursiveFindChild(transform, "Achievements Button");
        achievementsButton.GetComponent<Image>().sprite = questButtons[(AchievementManager.Instance.GetClaimableAchievements() > 0) ? 1 : 0];
        TransformUtils.RecursiveFindChild(achievementsButton, "Notification Label Hability").gameObject.SetActive((AchievementManager.Instance.GetClaimableAchievements() > 0));
    }

    /// <summary>
    /// Costs hard coin from LevelCutTable at the current level. The balance is read fresh, while
    /// the cost comes from the cached data.
    /// </summary>
    void ClickLevelUp()
    {
        if (DALVIVAN_PersistentDataManager.Instance.GetData().Player.HardCoin >= data.GlobalVariablesCollection.LevelCutTable[data.Player.Level].Money)
        {
            // The cost is spent and reported before AddLevel, so both use the level the player is
            // leaving.
            DALVIVAN_PersistentDataManager.Instance.UseHardCoin(data.GlobalVariablesCollection.LevelCutTable[data.Player.Level].Money);
			GameAnalytics.NewResourceEvent (GAResourceFlowType.Sink, "Hardcoin", data.GlobalVariablesCollection.LevelCutTable [data.Player.Level].Money, "Continuity","LevelUp");
            DALVIVAN_PersistentDataManager.Instance.AddLevelUpPrize();
            DALVIVAN_PersistentDataManager.Instance.AddLevel();

            SetUpPlayerPanel();
            // This component also listens for this event, so the whole bar is refreshed.
            DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.UPDATE_MAIN_BAR_DATA, this);
            ShowLevelUpCanvas();
        }
        else
        {
            // Recorded in PlayerPrefs before the missing-hard-coin popup opens.
            PlayerPrefs.SetInt("HardCoinBuyID", 1);
            DALVIVAN_QuestsManager.Instance.ShowNoHardCoinPopUp();
        }
    }

    /// <summary>
    /// Posts ON_CLICK_MAIN_BAR before and after the level-up events, spawns the level-up canvas
    /// with every object tagged fadeWhenLevelUp, and reports the new level to achievements.
    /// </summary>
    public void ShowLevelUpCanvas()
    {
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_CLICK_MAIN_BAR, this);
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_LEVEL_UP, this);

        GameObject canvas = Instantiate(levelUpCanvasPrefab);
        canvas.GetComponent<DALVIVAN_LevelUpCanvas>().ShowLevelUpPanel(GameObject.FindGameObjectsWithTag("fadeWhenLevelUp"));

        AchievementManager.Instance.SetProgress(AchievementProgressCondition.REACH_PLAYER_LEVEL, DALVIVAN_PersistentDataManager.Instance.GetData().Player.Level);

        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_CLICK_MAIN_BAR, this);
    }

    /// <summary>
    /// Shows the object for the given number of seconds, then hides it.
    /// </summary>
    IEnumerator UseFX(GameObject g, float time)
    {
        g.SetActive(true);
        yield return new WaitForSeconds(time);
        g.SetActive(false);
    }

    IEnumerator Blink(Image image, int id)
    {
        // The first tint waits for the end of the frame.
        yield return new WaitForEndOfFrame();

        while (((id == 0 && !stopBlinkQuests) || (id == 1 && !stopBlinkAchievements)))
        {
            // Alpha swings between 0.6 and 1.0, e.g. at Time.time 1, PingPong(0.5, 0.4) is 0.3,
            // giving 0.9.
            image.color = new Color(image.color.r, image.color.g, image.color.b, Mathf.PingPong(Time.time / 2, 0.4f) + 0.6f);
            yield return null;
        }

        // After stopping, the sprite and full opacity are restored.
        image.sprite = questButtons[0];
        image.color = new Color(image.color.r, image.color.g, image.color.b, 1);
    }

    public void OnEvent(EVENT_TYPE Event_Type, Component Sender, Object Param = null)
    {
        switch (Event_Type)
        {
            case EVENT_TYPE.UPDATE_MAIN_BAR_DATA:
                UpdateData();
                break;

            case EVENT_TYPE.ON_OPEN_VAULT:
            case EVENT_TYPE.ON_CHARACTER_LEVEL_UP:
            case EVENT_TYPE.ON_END_FIGHT:
                // This path passes quest availability without the tutorial check UpdateData
                // applies.
                SetUpQuestButton(DALVIVAN_QuestsManager.Instance.IsAnyQuestAvailable());
                break;
        }
    }

    /// <summary>
    /// Scene changes go through CHANGE_SCENE with the target scene name in the sender.
    /// </summary>
    public void GoToMainMenu()
    {
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_CLICK_MAIN_BAR, this);
        DALVIVAN_ChangeSceneSender sender = new DALVIVAN_ChangeSceneSender();
        sender.sceneName = "MainMenu";
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.CHANGE_SCENE, this, sender);
    }
}
