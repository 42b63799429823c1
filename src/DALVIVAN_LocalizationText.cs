using TMPro;
using UnityEngine;

/// <summary>
/// Sits on a text of a tutorial canvas and shows one of the tutorial lines in it.
/// </summary>
public class DALVIVAN_LocalizationText : MonoBehaviour
{
    /// <summary>
    /// id is the column of LocalizationTexts.TUTORIAL_TEXTS; row 0 holds the texts in use.
    /// </summary>
    public void SetText(int id)
    {
        GetComponent<TextMeshProUGUI>().text = LocalizationTexts.TUTORIAL_TEXTS[0, id];
    }
}
