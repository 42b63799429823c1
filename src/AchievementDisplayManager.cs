/*
 * Keeps a persistent achievements screen in step with AchievementManager across scene loads. After
 * each level load it finds the UI under "Main Bar", rebuilds one Achievement_View per achievement
 * entry and sizes the grid to fit them. The fill bar and "val/max" label show completed tiers out
 * of all tiers, and they refresh whenever any view raises its static OnClaim event.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class AchievementDisplayManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake, whose object survives scene loads; a later copy removes
    /// only its own component with DestroyImmediate.
    /// </summary>
    public static AchievementDisplayManager Instance { get; private set; }

    [Header("Resources")]
    [SerializeField] private GameObject achievementPrefab;
    [SerializeField] private Sprite BackGroundA;
    [SerializeField] private Sprite BackGroundB;

    [SerializeField] private Sprite resourceSoftCoin;
    [SerializeField] private Sprite resourceHardCoin;
    [SerializeField] private Sprite resourceExperience;
    [SerializeField] private Sprite resourceTickets;

    private List<Achievement_View> viewList;

    private GameObject Panel;
    private Transform AchievementsContainer;
    private GameObject GeneralData;
    private GameObject FX_Claim;
    private GameObject FX_Fragment;
    private GameObject FX_WhitePanel;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
            DestroyImmediate(this);

        viewList = new List<Achievement_View>();
    }

    private void OnEnable()
    {
        Achievement_View.OnClaim += SetUpTotalAchievementsProgress;
    }

    private void OnDisable()
    {
        Achievement_View.OnClaim -= SetUpTotalAchievementsProgress;
    }

    void OnLevelWasLoaded()
    {
        // References are refreshed first because the UI belongs to the newly loaded scene, and
        // both setup calls read the fields found here.
        UpdateReferences();
        SetUpAchievements();
        SetUpTotalAchievementsProgress();
    }

    private void UpdateReferences()
    {
        // A lookup that finds nothing throws on .gameObject or GetComponent, so the catch skips
        // the remaining lookups and logs the scene name; fields after the failing one are left as
        // they were.
        try
        {
            GameObject mainBar = GameObject.Find("Main Bar");

            //Panel
            Panel = TransformUtils.RecursiveFindChild(mainBar.transform, "PopUp Achievements").gameObject;
            GeneralData = TransformUtils.RecursiveFindChild(mainBar.transform, "Achievements-CompletedAmount").gameObject;
            AchievementsContainer = TransformUtils.RecursiveFindChild(mainBar.transform, "Achievements-SubGrid");

            //FX
            FX_Claim = TransformUtils.RecursiveFindChild(mainBar.transform, "FX_Claim").gameObject;
            FX_Fragment = TransformUtils.RecursiveFindChild(mainBar.transform, "FX_Fragment").gameObject;
            FX_WhitePanel = TransformUtils.RecursiveFindChild(mainBar.transform, "FX_WhitePanel").gameObject;

            Button sortButton = TransformUtils.RecursiveFindChild(mainBar.transform, "Achievements Button").GetComponent<Button>();
            sortButton.onClick.AddListener(SortAchievements);
        }
        catch
        {
            Debug.LogWarning("There are missing GameObjects for Achievements Display Manager in Scene: " + SceneManager.GetActiveScene().name);
        }
    }

    private void SetUpAchievements()
    {
        if (AchievementsContainer == null) return;

        ClearList();
        viewList.Clear();
        List<AchievementData> list = AchievementManager.Instance.achievementData;
        for (int i = 0; i < list.Count; i++)
        {
            Achievement_View view = Instantiate(achievementPrefab, AchievementsContainer).GetComponent<Achievement_View>();
            // Even indices get BackGroundA and odd ones BackGroundB, so the rows alternate A, B,
            // A.
            view.SetUpAchievement(list[i], i % 2 < 1 ? BackGroundA : BackGroundB);
            viewList.Add(view);
        }

        RectTransform rt = AchievementsContainer.GetComponent<RectTransform>();
        // Row height is the grid's cell height when a GridLayoutGroup exists, otherwise the
        // prefab's own height; 8 entries of height 150 make the container 1200 tall, and it keeps
        // its current width.
        float cellSize = (rt.GetComponent<GridLayoutGroup>() != null) ? rt.GetComponent<GridLayoutGroup>().cellSize.y : achievementPrefab.GetComponent<RectTransform>().sizeDelta.y;
        rt.sizeDelta = new Vector2(rt.rect.width, cellSize * list.Count);
    }

    private void SetUpTotalAchievementsProgress()
    {
        if (GeneralData == null) return;

        int val = AchievementManager.Instance.GetNumberOfCompletedTiers();
        int max = AchievementManager.Instance.GetNumberOfTiers();
        // Target fill is the fraction of completed tiers, for example 3 of 12 tiers gives 0.25; no
        // tiers gives 0.
        StartCoroutine(AnimateBar(max > 0 ? (float)val / max : 0f));
        TransformUtils.RecursiveFindChild(GeneralData.transform, "AmountText").GetComponent<TextMeshProUGUI>().text = string.Format("{0}/{1}", val, max);
    }

    private IEnumerator AnimateBar(float quantity)
    {
        Image image = TransformUtils.RecursiveFindChild(GeneralData.transform, "Fill Bar").GetComponent<Image>();
        float actual = image.fillAmount;
        float initial = actual;

        // The fill moves by Time.deltaTime per frame in this direction, so a change from empty to
        // full takes about one second.
        int dir = actual < quantity ? 1 : -1;
        while (actual != quantity)
        {
            // The clamp keeps each step from passing the target: rising from 0.2 to 0.5 caps at
            // 0.5, so actual ends equal to quantity and the loop stops. If the fill already equals
            // the target, the loop never runs.
            actual = Mathf.Clamp(actual += Time.deltaTime * dir, initial < quantity ? 0f : quantity, initial < quantity ? quantity : 1f);
            image.fillAmount = actual;
            yield return null;
        }
    }

    private void ClearList()
    {
        for (int i = AchievementsContainer.childCount - 1; i >= 0; i--)
            Destroy(AchievementsContainer.GetChild(i).gameObject);
    }

    public void SortAchievements()
    {
        if (AchievementsContainer == null) return;
        viewList.Sort(
            delegate (Achievement_View v1, Achievement_View v2)
            {
                // A positive result puts v1 later, so incomplete achievements come first and
                // completed ones last, with IDs ascending within each group.
                if (v1.Achievement.Completed != v2.Achievement.Completed) return v1.Achievement.Completed ? 1 : -1;
                return (v1.Achievement.ID).CompareTo(v2.Achievement.ID);
            }
        );
        foreach (Achievement_View view in viewList)
        {
            // Sibling order follows the sorted list, and backgrounds are reassigned by the new
            // position so the rows still alternate.
            view.transform.SetSiblingIndex(viewList.IndexOf(view));
            view.SetUpBackground(viewList.IndexOf(view) % 2 < 1 ? BackGroundA : BackGroundB);
        }
    }

    public void ShowPanel()
    {
        Panel.SetActive(!Panel.activeSelf);
    }

    public void ShowPanel(bool show)
    {
        Panel.SetActive(show);
    }
}
