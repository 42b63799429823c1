/*
 * Drives one chapter entry in the world selection list. SetUpData fills its title, star counts,
 * image and lock state. PostLoadWorld stores the chosen chapter and difficulty in persistent data,
 * then posts the scene change to Map. SetUpData must run first, because PostLoadWorld picks the
 * chapter by the index it stores.
 */
using UnityEngine.UI;
using UnityEngine;
using TMPro;

public class WorldController : MonoBehaviour {

    [SerializeField] TextMeshProUGUI title;
    [SerializeField] Image background;
    [SerializeField] TextMeshProUGUI normalLevels;
    [SerializeField] TextMeshProUGUI hardLevels;
    [SerializeField] GameObject blockedPanel;
    int index;
    bool hard;
    [SerializeField] Button[] buttons;
    [SerializeField] CanvasGroup HardAlpha;
    public void SetUpData(string name, int index, Sprite image, bool block, bool blockHard, int starsNormal, int starsNormalTotal, int starsHard, int starsHardTotal)
    {
        title.text = name;
        this.index = index;
        normalLevels.text = starsNormal + "/" + starsNormalTotal;
        hardLevels.text = starsHard + "/" + starsHardTotal;
        blockedPanel.SetActive(block);
        // A blocked chapter leaves the buttons untouched, so they keep their earlier state.
        // Otherwise buttons, which needs at least two entries, gets buttons[0] enabled and
        // buttons[1] set by blockHard, and HardAlpha dims to 0.6.
        if (!block)
        {
            buttons[0].interactable = true;
            buttons[1].interactable = !blockHard;
            HardAlpha.alpha = blockHard ? 0.6f : 1;
        }
        
        background.sprite = image;
    }

    public void PostLoadWorld(bool hard)
    {
        this.hard = hard;
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_CLICK_BUTTON_GENERIC, this, null);
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.CHOSE_CHAPTER, this, null);
        
        // index must be a valid position in Chapters. The scene change below is posted only after
        // Chapter and HardMode are stored.
        DALVIVAN_PersistentDataManager.Instance.Chapter = DALVIVAN_PersistentDataManager.Instance.GetData().Chapters[index];
        DALVIVAN_PersistentDataManager.Instance.HardMode = hard;
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.CHANGE_SCENE, this, new DALVIVAN_ChangeSceneSender() { sceneName = "Map" });
    }

   
}
