using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Level-up panel made by the main bar: shows the player's new level and the prize it gave while
/// the menu behind is faded out, and takes itself away when its button is pressed.
/// </summary>
public class DALVIVAN_LevelUpCanvas : MonoBehaviour
{
    // Seconds each fade takes.
    private const float FADE_TIME = 0.2f;

    private List<CanvasGroup> fadeElements;

    /// <summary>
    /// Elements without a CanvasGroup are left as they are. The prize row is the one for the new
    /// level, read as the rewards screen does (level 1 reads row 0).
    /// </summary>
    public void ShowLevelUpPanel(GameObject[] elements)
    {
        fadeElements = new List<CanvasGroup>();
        foreach (GameObject element in elements)
        {
            CanvasGroup canvasGroup = element.GetComponent<CanvasGroup>();
            if (canvasGroup)
                fadeElements.Add(canvasGroup);
        }

        DALVIVANEditorData data = DALVIVAN_PersistentDataManager.Instance.GetData();
        PlayerLevelCutTable prize = data.GlobalVariablesCollection.PlayerLevelUpCutsTable[data.Player.Level - 1];
        transform.RecursiveFindChild("Level Up Icon").GetComponentInChildren<TextMeshProUGUI>().text = data.Player.Level.ToString();
        transform.RecursiveFindChild("1Soft").GetComponentInChildren<TextMeshProUGUI>().text = prize.SoftCoin.ToString();
        transform.RecursiveFindChild("2Hard").GetComponentInChildren<TextMeshProUGUI>().text = prize.HardCoin.ToString();
        transform.RecursiveFindChild("4Fuel").GetComponentInChildren<TextMeshProUGUI>().text = prize.Energy.ToString();

        GetComponentInChildren<Button>().onClick.AddListener(Close);
        StartCoroutine(Fade(0));
    }

    public void Close()
    {
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_CLICK_BUTTON_GENERIC, this);
        StartCoroutine(CloseRoutine());
    }

    IEnumerator CloseRoutine()
    {
        yield return StartCoroutine(Fade(1));
        Destroy(gameObject);
    }

    /// <summary>
    /// Moves every element's alpha from the other end (1 - to) to "to" over FADE_TIME.
    /// </summary>
    IEnumerator Fade(float to)
    {
        float time = 0;
        while (time < FADE_TIME)
        {
            time += Time.deltaTime;
            foreach (CanvasGroup canvasGroup in fadeElements)
            {
                canvasGroup.alpha = Mathf.Lerp(1 - to, to, time / FADE_TIME);
            }
            yield return null;
        }
    }
}
