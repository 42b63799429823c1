/*
 * Shows a boot screen whose text fades in and out, and after a quarter-second delay loads the
 * LoadingManagers scene on top of the current one.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingScreen : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI flashText;

    void Start()
    {
        StartCoroutine(LoadAsync());
    }

    private void Update()
    {
        if (flashText != null)
        {
            flashText.color = new Color
            (
                flashText.color.r,
                flashText.color.g,
                flashText.color.b,
                Mathf.PingPong(Time.time, 1f)
            );
        }
    }

    private IEnumerator LoadAsync()
    {
        yield return new WaitForSeconds(0.25f);

        // Additive mode keeps this scene loaded next to the new one.
        AsyncOperation async = SceneManager.LoadSceneAsync("LoadingManagers", LoadSceneMode.Additive);
        async.allowSceneActivation = false;

        while (async.progress < 0.9f)
        {
            yield return null;
        }

        async.allowSceneActivation = true;
    }
}
