/*
 * Fills one quest panel with its localized description, progress, background and reward slots, and
 * wires its single action button. SetUpQuest is the entry point: it chooses between the Search and
 * Claim buttons, binds a fresh listener that captures the quest, and then calls SetUpItems. Claim
 * hands out the prize and plays effects through DALVIVAN_QuestsManager. Search posts a scene
 * change that fits the quest's requirement type. Because panels are reused, every binding first
 * clears the button's earlier listeners.
 */
using GameAnalyticsSDK;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DALVIVAN_QuestController : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI Description;
    [SerializeField] GameObject[] Items;
    [SerializeField] Image Background;
    [SerializeField] GameObject SearchButton;
    [SerializeField] GameObject ClaimButton;

    public void SetUpQuest(QuestItem quest, Sprite background, bool completed, bool last = false)
    {
        // Progress is clamped into 0..RequirementQuantity, so a current count of 7 on a
        // requirement of 5 shows "5/5", and a negative count shows "0/5".
        Description.text = LocalizationTexts.QUEST_TEXTS[0, quest.DescriptionID] + "\n" + Mathf.Clamp(quest.RequirementCurrent, 0, quest.RequirementQuantity) + "/" + quest.RequirementQuantity;

        Background.sprite = background;
        // The last quest never offers Search, and its Claim button appears only while
        // QuestsInfo.finalQuest reports Available, whatever the completed flag says.
        if (last)
        {
            SearchButton.SetActive(false);
            ClaimButton.SetActive(QuestsInfo.finalQuest.Available);
            // Listeners are cleared before adding, because this panel can be set up again for
            // another quest and the old lambdas would otherwise fire alongside the new one.
            ClaimButton.GetComponentInChildren<Button>().onClick.RemoveAllListeners();
            ClaimButton.GetComponentInChildren<Button>().onClick.AddListener(() => Claim(quest));
        }
        else
        {
            SearchButton.SetActive(!completed);
            ClaimButton.SetActive(completed);
            if (completed)
            {
                ClaimButton.GetComponentInChildren<Button>().onClick.RemoveAllListeners();
                ClaimButton.GetComponentInChildren<Button>().onClick.AddListener(() => Claim(quest));
            }
            else
            {
                SearchButton.GetComponentInChildren<Button>().onClick.RemoveAllListeners();
                SearchButton.GetComponentInChildren<Button>().onClick.AddListener(() => Search(quest));
            }
        }
        SetUpItems(quest);
    }

    private void SetUpItems(QuestItem quest)
    {
        // Rewards fill slots in a fixed order: fragment, tickets, experience, hard coin, soft
        // coin. Each reward present takes the next free slot, so currentItem ends as the number of
        // rewards shown.
        int currentItem = 0;
        // A FragmentID of -1 or less means there is no fragment. A fragment icon is sized 150 and
        // always labelled "+1", while the currency icons use 130.
        if (quest.FragmentID > -1)
        {
            Items[currentItem].GetComponentInChildren<Image>().sprite = DALVIVAN_PersistentDataManager.Instance.GetData().Fragments[quest.FragmentID].Icon;
            TransformUtils.RecursiveFindChild(Items[currentItem].transform, "Image").GetComponent<RectTransform>().sizeDelta = new Vector2(150, 150);
            TransformUtils.RecursiveFindChild(Items[currentItem].transform, "Image").GetComponent<RectTransform>().localScale = Vector3.one;

            Items[currentItem].GetComponentInChildren<TextMeshProUGUI>().text = "+1";
            currentItem++;
        }

        if (quest.Tickets > 0)
        {
            Items[currentItem].GetComponentInChildren<Image>().sprite = DALVIVAN_QuestsManager.Instance.resourceTickets;
            TransformUtils.RecursiveFindChild(Items[currentItem].transform, "Image").GetComponent<RectTransform>().sizeDelta = new Vector2(130, 130);
            TransformUtils.RecursiveFindChild(Items[currentItem].transform, "Image").GetComponent<RectTransform>().localScale = Vector3.one;

            Items[currentItem].GetComponentInChildren<TextMeshProUGUI>().text = "+" + quest.Tickets.ToString();
            currentItem++;
        }

        if (quest.PlayerExperience > 0)
        {
            Items[currentItem].GetComponentInChildren<Image>().sprite = DALVIVAN_QuestsManager.Instance.resourceExperience;
            TransformUtils.RecursiveFindChild(Items[currentItem].transform, "Image").GetComponent<RectTransform>().sizeDelta = new Vector2(130, 130);
            TransformUtils.RecursiveFindChild(Items[currentItem].transform, "Image").GetComponent<RectTransform>().localScale = Vector3.one;

            Items[currentItem].GetComponentInChildren<TextMeshProUGUI>().text = "+" + quest.PlayerExperience.ToString();
            currentItem++;
        }

        if (quest.HardCoin > 0)
        {
            Items[currentItem].GetComponentInChildren<Image>().sprite = DALVIVAN_QuestsManager.Instance.resourceHardCoin;
            TransformUtils.RecursiveFindChild(Items[currentItem].transform, "Image").GetComponent<RectTransform>().sizeDelta = new Vector2(130, 130);
            TransformUtils.RecursiveFindChild(Items[currentItem].transform, "Image").GetComponent<RectTransform>().localScale = Vector3.one;

            Items[currentItem].GetComponentInChildren<TextMeshProUGUI>().text = "+" + quest.HardCoin.ToString();
            currentItem++;
        }

        if (quest.SoftCoin > 0)
        {
            Items[currentItem].GetComponentInChildren<Image>().sprite = DALVIVAN_QuestsManager.Instance.resourceSoftCoin;
            TransformUtils.RecursiveFindChild(Items[currentItem].transform, "Image").GetComponent<RectTransform>().sizeDelta = new Vector2(130, 130);
            TransformUtils.RecursiveFindChild(Items[currentItem].transform, "Image").GetComponent<RectTransform>().localScale = Vector3.one;

            Items[currentItem].GetComponentInChildren<TextMeshProUGUI>().text = "+" + quest.SoftCoin.ToString();
            currentItem++;
        }

        // Only the first currentItem slots of four stay visible. For example, a quest with tickets
        // and soft coins fills slots 0 and 1, so slots 2 and 3 are hidden.
        for (int i = 0; i < 4; i++)
        {
            if (i < currentItem)
            {
                Items[i].SetActive(true);
            }
            else
            {
                Items[i].SetActive(false);
            }
        }
    }

    private void Claim(QuestItem quest)
    {
        // When GivePrize returns true, the level-up canvas is opened on the object found by the
        // exact name "Main Bar", so an object with that name must exist in the scene.
        if (quest.GivePrize())
        {
            GameObject.Find("Main Bar").GetComponent<DALVIVAN_MainBarController>().ShowLevelUpCanvas();
        }

        // The claim effect starts at the second child of the claim button.
        DALVIVAN_QuestsManager.Instance.ClaimFX(ClaimButton.transform.GetChild(1).position, this.gameObject, true);

        //Animación de activación del eso
        if (quest.FragmentID > -1)
        {
            // The fragment effect starts from the last child of "Resources Grid" and uses the same
            // fragment icon shown in the slot.
            Transform resourcesGrid = TransformUtils.RecursiveFindChild(this.transform, "Resources Grid");
            Vector3 fragmentPosition = resourcesGrid.GetChild(resourcesGrid.childCount - 1).position;
            DALVIVAN_QuestsManager.Instance.FragmentFX(fragmentPosition, DALVIVAN_PersistentDataManager.Instance.GetData().Fragments[quest.FragmentID].Icon);
        }

        // "Claims" is a running count in PlayerPrefs that starts from 0. After it is raised, the
        // main bar's quest button sprite is refreshed.
        PlayerPrefs.SetInt("Claims", PlayerPrefs.GetInt("Claims", 0) + 1);
        DALVIVAN_MainBarController.Instance.SetUpQuestButtonSprite();
    }

    private void Search(QuestItem quest)
    {
        // Each requirement type leads to the scene where it can be worked on. Requirement types
        // without a case do nothing.
        switch (quest.RequirementType)
        {
            case QuestItem.Quest_Requirements.CHARACTER_LEVEL_UP:
                DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.CHANGE_SCENE, this, new DALVIVAN_ChangeSceneSender { sceneName = "Characters" });
                break;
            case QuestItem.Quest_Requirements.FIGHT_LEVEL_HARD:
                // The last available chapter, hard in this case and normal below, is selected
                // first. If that selection fails, the method returns without changing scene.
                if (!DALVIVAN_PersistentDataManager.Instance.SelectLastChapterAvailable(true))
                    return;

                DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.CHANGE_SCENE, this, new DALVIVAN_ChangeSceneSender { sceneName = "Map" });
                break;

            case QuestItem.Quest_Requirements.FIGHT_LEVEL_NORMAL:
                if (!DALVIVAN_PersistentDataManager.Instance.SelectLastChapterAvailable(false))
                    return;
                DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.CHANGE_SCENE, this, new DALVIVAN_ChangeSceneSender { sceneName = "Map" });
                break;
            case QuestItem.Quest_Requirements.OPEN_VAULT:
                DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.CHANGE_SCENE, this, new DALVIVAN_ChangeSceneSender { sceneName = "Shop" });
                break;
        }
    }
}
