/*
 * Runs the daily-rewards scene as a queue of reward panels shown one at a time. Panels come from
 * the container's scene children, unless those are destroyed, plus a prefab instance for each
 * manager-supplied panel data whose panelID isn't already present. After setup, and two seconds
 * after each tile claim, NextStep shows the first panel still pending a claim. Once none remain,
 * it records the claim time, adds one day of play progress and posts a scene change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DailyRewards_PanelManager : MonoBehaviour
{
    private List<DailyRewardsPanel> panels;

    [SerializeField] private Transform panelsContainer;
    [SerializeField] private DailyRewardsPanel panelPrefab;

    public const float TIME_BETWEEN_PANELS = 2f;
    [SerializeField] [Scene] private string sceneToLoadWhenClaimed;
    [SerializeField] private bool usePanelsInScene = true;

    void Awake()
    {
        panels = new List<DailyRewardsPanel>();

        foreach (Transform child in panelsContainer)
        {
            // With usePanelsInScene off, the scene panels are destroyed and the list is filled in
            // Start only from the manager's data.
            if (usePanelsInScene) panels.Add(child.GetComponent<DailyRewardsPanel>());
            else Destroy(child.gameObject);
        }
    }

    void Start()
    {
        foreach (ScriptableRewardsPanelData data in DALVIVAN_DailyRewardsManager.Instance.rewardPanels)
        {
            if (!IsOnTheList(data))
            {
                DailyRewardsPanel newPanel = Instantiate(panelPrefab, panelsContainer);
                newPanel.panelData = data;
                panels.Add(newPanel);
            }
        }

        foreach (DailyRewardsPanel panel in panels) panel.SetUpPanel();
        NextStep();
    }

    private void OnEnable()
    {
        DailyRewardElement.OnClaim += ClaimHandler;
    }

    private void OnDisable()
    {
        DailyRewardElement.OnClaim -= ClaimHandler;
    }

    private bool IsOnTheList(ScriptableRewardsPanelData data)
    {
        foreach (DailyRewardsPanel panel in panels)
            if (panel.panelData != null && panel.panelData.panelID == data.panelID) return true;
        return false;
    }

    private bool ActivateUnclaimedPanel()
    {
        // All panels are hidden first, so at most one is visible: the earliest pending one in list
        // order.
        foreach (DailyRewardsPanel panel in panels) panel.gameObject.SetActive(false);

        foreach (DailyRewardsPanel panel in panels)
        {
            if (panel.ClaimPending())
            {
                panel.gameObject.SetActive(true);
                return true;
            }
        }
        return false;
    }

    private void NextStep()
    {
        if (ActivateUnclaimedPanel() == false)
        {
            // The stored value is DateTime.ToBinary of the local time, written as a string under
            // the manager's key.
            PlayerPrefs.SetString(DALVIVAN_DailyRewardsManager.DAILY_CLAIM_KEY, System.DateTime.Now.ToBinary().ToString());

            AchievementManager.Instance.AddProgress(AchievementProgressCondition.PLAY_FOR_DAYS, 1);

            DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.CHANGE_SCENE, this, new DALVIVAN_ChangeSceneSender() { sceneName = sceneToLoadWhenClaimed });
        }
    }

    private void ClaimHandler()
    {
        // Each claim from any tile starts its own two-second wait before NextStep runs.
        StartCoroutine(WaitUntilNextPanel(TIME_BETWEEN_PANELS));
    }

    private IEnumerator WaitUntilNextPanel(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        NextStep();
    }
}
