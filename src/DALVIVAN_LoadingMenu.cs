/*
 * Controls the first scene and chooses between the tutorial and the next scene. If PlayerPrefs
 * already marks the tutorial complete, or NotLoadTutorial is set, it loads at once; otherwise it
 * spawns the tutorial prefab and waits for a DONT_DO_TUTORIAL event, which marks completion and
 * starts the same load. The daily rewards scene is loaded when a claim is pending, otherwise the
 * main menu.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DALVIVAN_LoadingMenu : MonoBehaviour, IListener
{
    [SerializeField]
    private GameObject TutorialManagerPrefab;
    [SerializeField]
    private bool NotLoadTutorial;

    [Header("Scenes")]
    [SerializeField, Scene]
    private string dailyRewardsScene;
    [SerializeField, Scene]
    private string mainMenuScene;

    private void Start()
    {
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.DONT_DO_TUTORIAL, this);
        if(PlayerPrefs.GetInt("TutorialCompleted", 0) > 0 || NotLoadTutorial)
        {
            PlayerPrefs.SetInt("TutorialCompleted", 1);
            // The coroutine is started by its name string, so renaming LoadAsync breaks this call
            // and the one in OnEvent.
            StartCoroutine("LoadAsync");
        }
        else
        {
            Instantiate(TutorialManagerPrefab);
        }

        // Keeps the device screen from dimming or sleeping.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    private IEnumerator LoadAsync()
    {
        yield return new WaitForSeconds(1.5f);
        
        AsyncOperation async = SceneManager.LoadSceneAsync(DALVIVAN_DailyRewardsManager.Instance.ClaimPending() ? dailyRewardsScene : mainMenuScene);
        // While activation is held back, Unity stops progress at 0.9, so the loop waits for that
        // value and then lets the scene switch in.
        async.allowSceneActivation = false;
        
        while (async.progress < 0.9f)
        {
            yield return null;
        }
        
        async.allowSceneActivation = true;
    }
    
    public void OnEvent(EVENT_TYPE Event_Type, Component Sender, Object Param = null)
    {
        if (Event_Type == EVENT_TYPE.DONT_DO_TUTORIAL)
        {
            PlayerPrefs.SetInt("TutorialCompleted", 1);
            StartCoroutine("LoadAsync");
        }
    }
}
