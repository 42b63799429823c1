/*
 * Drives scene changes from menu screens. On start it fades every CanvasGroup tagged
 * fadeWhenLevelUp, except Main Bar, from alpha 0 to 1. Every scene change runs FadeOut, which
 * slides the menu car off if one was registered, fades the elements to 0, starts the async load
 * and then shows a loading canvas. Scene changes come from the UI methods or from CHANGE_SCENE
 * events. currentFadeState is shared by both coroutines, so starting a fade-out cuts a running
 * fade-in short.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;


public class DALVIVAN_MenuManager : MonoBehaviour, IListener
{
    enum FadeStates { NONE, FADE_IN, FADE_OUT };

    private FadeStates currentFadeState;
    private List<CanvasGroup> fadeElements;
	/// <summary>
	/// Alpha change per second. At 5, a full fade takes about 0.2 s, for example 12 frames at 60
	/// fps each adding about 0.083.
	/// </summary>
	private float fadeSpeed =  5;

	[SerializeField] GameObject LoadingCanvas;
	private GameObject loading;


    private bool hasCar;
    private Transform menuCar;

    void Start()
	{
        hasCar = false;
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.CHANGE_SCENE, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.MENU_HAS_CAR, this);

        // The loading canvas is optional; without it FadeOut only loads the scene.
        if (LoadingCanvas != null){
			loading = Instantiate(LoadingCanvas);
			loading.SetActive(false);
		}

		currentFadeState = FadeStates.NONE;
        UpdateReferences();
		// Elements start invisible so that FadeIn can raise them from 0.
		ChangeAllAlphas(0);
		StartCoroutine(FadeIn());
	}

	void UpdateReferences()
	{
		// Rebuilt on each call, so FadeOut fades whatever tagged objects exist at that moment.
		fadeElements = new List<CanvasGroup>();

        GameObject[] taggedObjects = GameObject.FindGameObjectsWithTag("fadeWhenLevelUp");
        for (int i = 0; i < taggedObjects.Length; i++){
			// Main Bar is skipped and so never fades, and tagged objects without a CanvasGroup are
			// ignored.
			if (taggedObjects[i].name != "Main Bar")
            {
                CanvasGroup canvasGroup = taggedObjects[i].GetComponent<CanvasGroup>();

				if (canvasGroup)
				    fadeElements.Add(canvasGroup);                               
            }
        }

	}

	void ChangeAllAlphas(float value)
	{
		foreach (var fadeElement in fadeElements)
		{
			fadeElement.alpha = value;
		}
	}

    IEnumerator FadeIn()
    {
        yield return new WaitForEndOfFrame();

        if (fadeElements.Count > 0)
        {
			currentFadeState = FadeStates.FADE_IN;

            // Only the first element's alpha ends the loop, since all elements start at 0 and rise
            // together. The loop also ends early if FadeOut has changed the state.
            while (fadeElements[0].alpha < 1 && currentFadeState == FadeStates.FADE_IN)
            {
                foreach (var fadeElement in fadeElements)
                {                
					fadeElement.alpha += Time.deltaTime*fadeSpeed;                
                }
                yield return null;
            }

            if (currentFadeState == FadeStates.FADE_IN)
            {
                foreach (var fadeElement in fadeElements)
                {
                    fadeElement.alpha = 1;
                }
            }
        }
        // A fade-out started meanwhile keeps its state.
        if (currentFadeState == FadeStates.FADE_IN)
            currentFadeState = FadeStates.NONE;
    }

    IEnumerator FadeOut(string sceneName)
    {

        // A car registered through MENU_HAS_CAR slides 30 units right over 0.5 s while the fade
        // runs.
        if (hasCar)
        {
            menuCar.DOMoveX(30, 0.5f).SetRelative();
        }
        UpdateReferences();

        if (fadeElements.Count > 0)
        {
            currentFadeState = FadeStates.FADE_OUT;
            
            while (fadeElements[0].alpha > 0 && currentFadeState == FadeStates.FADE_OUT)
            {
                foreach (var fadeElement in fadeElements)
                {
                    fadeElement.alpha -= Time.deltaTime * fadeSpeed;
                }
                yield return null;
            }

            if (currentFadeState == FadeStates.FADE_OUT)
            {
                foreach (var fadeElement in fadeElements)
                {
                    fadeElement.alpha = 0;
                }
            }


        }
        // The load starts after the fade finishes, or right away when there are no tagged
        // elements. The loading canvas is shown 0.2 s later, provided this object still exists
        // then.
        SceneManager.LoadSceneAsync(sceneName);
        currentFadeState = FadeStates.NONE;

		yield return new WaitForSeconds(0.2f);
		if (loading != null)
		{
			loading.SetActive(true);
		}


	}

	public void ChangeToScene(string sceneName)
	{
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_CLICK_BUTTON_GENERIC, this);
        // Clears fastStart before leaving the scene; ChangeToSceneFromMainBar does the same.
        DALVIVAN_PersistentDataManager.Instance.fastStart = false;
        StartCoroutine(FadeOut(sceneName));
	}

    public void ChangeToMap(int chapterIndex)
    {
        DALVIVANEditorData data = DALVIVAN_PersistentDataManager.Instance.GetData();

        // An out-of-range chapter index does nothing: no click event is posted and no scene change
        // happens.
        if (chapterIndex < 0 || chapterIndex >= data.Chapters.Count)
        {
            return;
        }
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_CLICK_BUTTON_GENERIC, this);
        DALVIVAN_PersistentDataManager.Instance.Chapter = data.Chapters[chapterIndex];
        // HardMode is true when the first fight of the chapter's last level has any result other
        // than LOSE. For example, with three levels it checks Levels[2].Fights[0]. The chapter
        // needs at least one level with at least one fight, or the indexing throws.
        DALVIVAN_PersistentDataManager.Instance.HardMode = (data.Chapters[chapterIndex].Levels[data.Chapters[chapterIndex].Levels.Count - 1].Fights[0].Result.Result != FightEndResultData.ResultType.LOSE);
        StartCoroutine(FadeOut("Map"));
    }

	public void ChangeToSceneFromMainBar(int mainBarKey)
	{
        // Always goes to Shop, after storing the key and a FromMainBar flag of 1 in PlayerPrefs.
        string scene = "Shop";
        PlayerPrefs.SetInt("MainBarKey", mainBarKey);
		PlayerPrefs.SetInt("FromMainBar", 1);
		DALVIVAN_PersistentDataManager.Instance.fastStart = false;
		StartCoroutine(FadeOut(scene));
	}
    
    public void OnEvent(EVENT_TYPE Event_Type, Component Sender, UnityEngine.Object Param = null)
    {
        switch (Event_Type)
        {
            case EVENT_TYPE.CHANGE_SCENE:
                StartCoroutine(FadeOut(((DALVIVAN_ChangeSceneSender)Param).sceneName));
                break;
            case EVENT_TYPE.MENU_HAS_CAR:
                hasCar = true;

                menuCar = ((Transform)Param);
                // Moves the car 30 units left instantly, then tweens it 30 units right over 0.15
                // s, so it slides into its placed position; FadeOut later moves it a further 30
                // units right.
                menuCar.DOMoveX(-30, 0).SetRelative();
                menuCar.DOMoveX(30, 0.15f).SetRelative();
                break;
        }
    }

    public void SaveGalleryData()
    {
        DALVIVAN_PersistentDataManager.Instance.SaveCharacterGallery();
    }


    public void DebugMessage(string s)
    {
        Debug.Log(s);
    }

}

/// <summary>
/// Carries a scene name as the Param of a CHANGE_SCENE event, and derives from UnityEngine.Object
/// because that is the type OnEvent accepts.
/// </summary>
public class DALVIVAN_ChangeSceneSender : UnityEngine.Object
{
    public string sceneName;
}
