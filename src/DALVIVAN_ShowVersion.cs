/*
 * Shows the application version, prefixed with "v", in this object's text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DALVIVAN_ShowVersion : MonoBehaviour {

    // Use this for initialization
    void Start ()
    {
        GetComponent<TextMeshProUGUI>().text = "v" + Application.version;
    }
}
