using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Menu of the SearchItems scene: lists the levels found by the last search and sends the player to
/// the chosen one, as the map does, remembering that the level was started from here.
/// </summary>
public class DALVIVAN_SearchItemsMenu : MonoBehaviour
{
    [SerializeField]
    private Transform resultsHolder = null;
    /// <summary>
    /// A result row: a Button on its root and the texts "Chapter Name", "Level Name" and
    /// "Energy Cost" below it.
    /// </summary>
    [SerializeField]
    private GameObject resultPrefab = null;
    [SerializeField]
    private LimitMap resultsScroll = null;
    [SerializeField]
    private GameObject PopUp_Fuel = null;

    private List<SearchLevel> results;

    void Start()
    {
        results = DALVIVAN_PersistentDataManager.Instance.GetLevelSearch();
        for (int i = 0; i < results.Count; i++)
        {
            GameObject row = Instantiate(resultPrefab, resultsHolder);
            row.transform.RecursiveFindChild("Chapter Name").GetComponent<TextMeshProUGUI>().text = results[i].Chapter.Name + (IsHard(results[i]) ? " - HARD" : string.Empty);
            row.transform.RecursiveFindChild("Level Name").GetComponent<TextMeshProUGUI>().text = results[i].Level.Name;
            row.transform.RecursiveFindChild("Energy Cost").GetComponent<TextMeshProUGUI>().text = results[i].Fight.EnergyCost.ToString();

            // As on the map, a blocked level can't be started, nor a fragment level with its three
            // attempts used.
            Button button = row.GetComponent<Button>();
            button.interactable = !results[i].Fight.Blocked && !(results[i].Fight.Prize.nFragments > 0 && results[i].Fight.Attempts > 2);
            int index = i;
            button.onClick.AddListener(() => { ChoseLevel(index); });
        }
        PopUp_Fuel.SetActive(false);
    }

    /// <summary>
    /// Sets how far the results can be scrolled to the left.
    /// </summary>
    public void SetLimit(float limit)
    {
        resultsScroll.LimitLeft = limit;
    }

    /// <summary>
    /// Selects the result's chapter, difficulty and level; with enough energy goes on to the party
    /// selection, otherwise opens the fuel popup.
    /// </summary>
    public void ChoseLevel(int index)
    {
        SearchLevel result = results[index];
        DALVIVAN_PersistentDataManager.Instance.Chapter = result.Chapter;
        DALVIVAN_PersistentDataManager.Instance.HardMode = IsHard(result);
        DALVIVAN_PersistentDataManager.Instance.SetLevel(result.Level);

        if (DALVIVAN_PersistentDataManager.Instance.CheckHasEnergy())
        {
            DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_CLICK_LEVEL, this, null);
            // The fight and the rewards screen come back to SearchItems instead of the map.
            DALVIVAN_PersistentDataManager.Instance.levelStartedFromSearch = true;
            DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.CHANGE_SCENE, this, new DALVIVAN_ChangeSceneSender()
            {
                sceneName = "PartySelection"
            });
        }
        else
        {
            PopUp_Fuel.SetActive(true);
        }
    }

    /// <summary>
    /// A level's fight 1 is its hard one.
    /// </summary>
    private bool IsHard(SearchLevel result)
    {
        return result.Level.Fights.IndexOf(result.Fight) == 1;
    }
}
