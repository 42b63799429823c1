/*
 * Drives a fixed, resumable tutorial across the game's scenes, one TutorialProtocol step at a
 * time, and saves the step index to PlayerPrefs under LastTutorialProtocol on each advance. On
 * Start the saved step picks one of six Prepare methods. That method rewrites persistent player
 * and fight data to a known state, rewinds ActualProtocol to the first step of its group, and
 * loads that group's scene through LoadAsync, which then calls DoPostLoad. From then on
 * AdvanceTutorial moves one step forward, and DoProtocol starts the coroutine named after the new
 * step; that coroutine usually waits for its scene, hides scene buttons, instantiates a canvas
 * from Canvases and wires its buttons back to AdvanceTutorial. Some steps advance from OnEvent
 * instead, on ability executions and character-frame clicks posted through DALVIVAN_EventManager.
 * The coroutines share tutorialCanvas, and reaching Count marks the tutorial complete and destroys
 * the component.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GameAnalyticsSDK;
using UnityEngine.Events;

/// <summary>
/// Implements IListener so DALVIVAN_EventManager can deliver the three event types registered in
/// Start to OnEvent. The canvases it instantiates are separate objects, and only the latest one is
/// held, in tutorialCanvas.
/// </summary>
public class DALVIVAN_TutorialManager : MonoBehaviour, IListener
{
    #region Singleton
    /// <summary>
    /// Holds the first instance that ran Awake; Instance returns null before that.
    /// </summary>
    private static DALVIVAN_TutorialManager instance = null;
    public static DALVIVAN_TutorialManager Instance{
        get {return instance;}
    }
    /// <summary>
    /// The first instance claims the singleton slot and marks its whole GameObject to survive scene
    /// loads, which the tutorial needs because its steps span Fight, Rewards, Map, PartySelection
    /// and menu scenes.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            // A later instance removes only this component, not its GameObject, so the surviving
            // singleton stays the one that drives the tutorial.
            DestroyImmediate(this);
        }
    }
    #endregion

    /// <summary>
    /// Steps in play order. AdvanceTutorial moves to the next member by incrementing, and
    /// PlayerPrefs stores the numeric value, so inserting, removing or reordering members shifts
    /// saved progress onto different steps. The leading letter is the group used by
    /// LoadSceneAtProtocol, DoPostLoad and SendDesignEvent. DoProtocol starts a coroutine named
    /// Protocol plus the member name, so renaming a member means renaming its coroutine.
    /// </summary>
    public enum TutorialProtocol{
        //Fight
        /*CANVAS 0*/
        [Description("Canvas 0 - Panel 0 - Scene Fight")]
        A1,
        [Description("Canvas 0 - Panel 1 - Scene Fight")]
        A2,
        [Description("Canvas 0 - Panel 2 - Scene Fight")]
        A3,
        [Description("Canvas 0 - Panel 3 - Scene Fight")]
        A4,
        //Rewards
        /*CANVAS 1*/
        [Description("Canvas 1 - Panel 0 - Scene Rewards")]A5,
        //UnlockedCharacter
        /*CANVAS 2*/
        [Description("Canvas 2 - Panel 0 - Scene UnlockedCharacter")]A6,
        //Map
        /*CANVAS 3*/
        [Description("Canvas 3 - Panel 0 - Scene Map")]
        B1,
        //PartySelection
        /*CANVAS 4a*/
        [Description("Canvas 4a - Panel 0 - Scene PartySelection")]
        B2A,
        /*CANVAS 4*/
        [Description("Canvas 4 - Panel 0 - Scene PartySelection")]
        B2,
        [Description("Canvas 4 - Panel 1 - Scene PartySelection")]
        B3,
        [Description("Canvas 4 - Panel 2 - Scene PartySelection")]
        B4,
        //Fight
        /*CANVAS 5*/
        [Description("Canvas 5 - Panel 0 - Scene Fight")]
        B5,
        //Rewards
        /*CANVAS 1*/
        [Description("Canvas 1 - Panel 0 - Scene Rewards")]B6,
        //MainMenu
        /*CANVAS 6*/
        [Description("Canvas 6 - Panel 0 - Scene MainMenu")]
        C1,
        //CharacterProfile
        /*CANVAS 7*/
        [Description("Canvas 7 - Panel 0 - Scene CharacterProfile")]
        C2,
        //SearchItems
        /*CANVAS 8*/
        [Description("Canvas 8 - Panel 0 - Scene SearchItems")]
        C3,
        //Fight
        /*CANVAS 9*/
        [Description("Canvas 9 - Panel 0 - Scene Fight")]
        C4,
        //Rewards
        /*CANVAS 10*/
        [Description("Canvas 10 - Panel 0 - Scene Rewards")]C5,
        //UnlockedCharacter
        /*CANVAS 2*/
        [Description("Canvas 2 - Panel 0 - Scene UnlockedCharacter")]C6,
        //SearchItems
        /*CANVAS 11*/
        [Description("Canvas 11 - Panel 0 - Scene SearchItems")]
        C7,
        //CharacterProfile
        /*CANVAS 12*/
        [Description("Canvas 12 - Panel 0 - Scene CharacterProfile")]
        C8,
        //MainMenu
        /*CANVAS 13*/
        [Description("Canvas 13 - Panel 0 - Scene MainMenu")]
        C9,
        //Map
        /*CANVAS 14(deprecated)*/
        [Description("Canvas 14(deprecated) - Panel 0 - Scene Map")]
        C10,
        //PartySelection
        /*CANVAS 15*/
        [Description("Canvas 15 - Panel 0 - Scene PartySelection")]
        D1A,
        [Description("Canvas 15 - Panel 0 - Scene PartySelection")]
        D1,
        [Description("Canvas 15 - Panel 1 - Scene PartySelection")]
        D2,
        [Description("Canvas 15 - Panel 2 - Scene PartySelection")]
        D3,
        //Fight
        /*CANVAS _*/
        [Description("Canvas _ - Panel 0 - Scene Fight")]
        D4,
        //Rewards
        /*CANVAS 1*/
        [Description("Canvas 1 - Panel 0 - Scene Rewards")]D5,
        //Map
        /*CANVAS 16(deprecated)*/
        [Description("Canvas 16(deprecated) - Panel 0 - Scene Map")]
        D6,
        //PartySelection
        /*CANVAS 17*/
        [Description("Canvas 17 - Panel 0 - Scene PartySelection")]
        E1,
        //Fight
        /*CANVAS _*/
        [Description("Canvas _ - Panel 0 - Scene Fight")]
        E2,
        //Rewards
        /*CANVAS 1*/
        [Description("Canvas 1 - Panel 0 - Scene Rewards")]E3,
        //UnlockedCharacter
        /*CANVAS 2*/
        [Description("Canvas 2 - Panel 0 - Scene UnlockedCharacter")]E4,
        //Map
        /*CANVAS 18*/
        [Description("Canvas 18 - Panel 0 - Scene Map")]
        F1,
        //WorldSelection
        /*CANVAS 19*/
        [Description("Canvas 19 - Panel 0 - Scene WorldSelection")]
        F2,
        //Map
        /*CANVAS 20*/
        [Description("Canvas 20 - Panel 0 - Scene Map")]
        F3,
        //PartySelection
        /*CANVAS 21*/
        [Description("Canvas 21 - Panel 0 - Scene PartySelection")]
        F4A,
        [Description("Canvas 21 - Panel 0 - Scene PartySelection")]
        F4,
        [Description("Canvas 21 - Panel 1 - Scene PartySelection")]
        F4a,
        [Description("Canvas 21 - Panel 2 - Scene PartySelection")]
        F4b,
        //Fight
        /*CANVAS _*/
        [Description("Canvas _ - Panel 0 - Scene Fight")]
        F5,
        //Rewards
        /*CANVAS 22*/
        [Description("Canvas 22 - Panel 0 - Scene Rewards")]F6,
        //CharacterProfile
        /*CANVAS 23*/
        [Description("Canvas 23 - Panel 0 - Scene CharacterProfile")]
        F7,
        /// <summary>
        /// Sentinel that must stay last: a saved or advanced value at or above it means the
        /// tutorial is finished.
        /// </summary>
        Count
    }
    
    /// <summary>
    /// Scale read from DALVIVAN_AspectRatioManager in Start. CheckAspectRatioCoroutine turns a
    /// negative value into width matching and anything else into height matching.
    /// </summary>
    int actualScaleFactor;

    /// <summary>
    /// Canvas prefabs, indexed by the number each step coroutine passes to Instantiate. Several
    /// steps reuse an index: 1 for the Rewards hints of A5, B6, D5 and E3, 2 for the
    /// UnlockedCharacter hints of A6, C6 and E4, and 3 for the Map hint of B1, C10 and D6.
    /// </summary>
    [SerializeField] private GameObject[] Canvases;
    /// <summary>
    /// The most recently instantiated tutorial canvas. Steps, button listeners, OnEvent and
    /// CheckAspectRatioCoroutine all read this field, so after a new Instantiate the earlier canvas
    /// can no longer be reached from here.
    /// </summary>
    private GameObject tutorialCanvas;
    /// <summary>
    /// Written in PostLoadProtocolA and read in ProtocolA2; outside group A it holds a stale value.
    /// </summary>
    private Vector3 enemyStartPosition;
    /// <summary>
    /// Character taken out of the player's list by the Map hint button in ProtocolB1 and appended
    /// back by ProtocolB2A.
    /// </summary>
    private Character removedCharacter;
    private bool flagAction;
    
    /// <summary>
    /// Runs after Awake. On the surviving instance it restores the saved step, then either leaves
    /// the tutorial or rebuilds the state for that step's group.
    /// </summary>
    private void Start(){

        // A missing key yields 0, which is A1, so a fresh install starts at the first step.
        ActualProtocol = (TutorialProtocol)PlayerPrefs.GetInt("LastTutorialProtocol", 0);
        // At or past Count the tutorial was already finished. Other listeners are told to skip it,
        // and the component removes itself before any listener is registered, so OnEvent never
        // runs on it.
        if(ActualProtocol >= TutorialProtocol.Count){
            DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.DONT_DO_TUTORIAL,this);
            DestroyImmediate(this);
            return;
        }
        // Starts the group's preparation and scene load. LoadAsync waits 1.5 seconds before
        // loading, so the listeners and actualScaleFactor set below are in place before DoPostLoad
        // or any canvas code runs.
        LoadSceneAtProtocol();
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.CHARACTER_HABILITY_EXECUTE, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.CHARACTER_FRAME_ONCLICK, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.CHANGE_SCENE, this);
        actualScaleFactor = DALVIVAN_AspectRatioManager.Instance.GetActualScale();
    }
    /// <summary>
    /// The current step. AdvanceTutorial writes it, each Prepare method writes it when rewinding to
    /// its group's first step, and Start writes it from PlayerPrefs.
    /// </summary>
    private TutorialProtocol ActualProtocol {get; set;}
    /// <summary>
    /// Moves to the next step and saves it, then either finishes or starts the next step's
    /// coroutine. Steps reach this from button listeners, their own coroutines or OnEvent.
    /// DoProtocol runs synchronously inside it, so when the caller's next line runs, the new step's
    /// coroutine has already run up to its first yield.
    /// </summary>
    public void AdvanceTutorial(){
        ActualProtocol ++;
        // The flag is 1 only when the increment reaches Count. F7 plus one equals Count, so
        // TutorialCompleted becomes 1 and LastTutorialProtocol stores Count, which Start then
        // treats as done.
        int completed = (ActualProtocol >= TutorialProtocol.Count)?1:0;
        PlayerPrefs.SetInt("TutorialCompleted", completed);
        PlayerPrefs.SetInt("LastTutorialProtocol", (int)ActualProtocol);
        if(completed == 1){
            // Energy is refilled to Level + 59 on finishing, the same formula the Prepare methods
            // use; at Level 3 this gives 62.
            DALVIVAN_PersistentDataManager.Instance.GetData().Player.Energy = DALVIVAN_PersistentDataManager.Instance.GetData().Player.Level+ 59;
            // Removes this component only, later in the frame. OnDestroy then logs ExitOn with
            // ActualProtocol equal to Count.
            Destroy(this);
        }
        else
            DoProtocol();

    }
    /// <summary>
    /// Resumes a saved session by group rather than by exact step. Every A step runs
    /// PrepareProtocolA, every B step PrepareProtocolB, and so on through F, and each of these
    /// rewinds ActualProtocol to its group's first step. A player who quit at C7 therefore restarts
    /// at C1 with group C's data rebuilt.
    /// </summary>
    private void LoadSceneAtProtocol(){
        switch(ActualProtocol){
            case TutorialProtocol.A1:
                PrepareProtocolA();
            break;
            case TutorialProtocol.A2:
                PrepareProtocolA();
            break;
            case TutorialProtocol.A3:
                PrepareProtocolA();
            break;
            case TutorialProtocol.A4:
                PrepareProtocolA();
            break;
            case TutorialProtocol.A5:
                PrepareProtocolA();
            break;
            case TutorialProtocol.A6:
                PrepareProtocolA();
            break;
            case TutorialProtocol.B1:
                PrepareProtocolB();
            break;
            case TutorialProtocol.B2A:
                PrepareProtocolB();
            break;
            case TutorialProtocol.B2:
                PrepareProtocolB();
            break;
            case TutorialProtocol.B3:
                PrepareProtocolB();
            break;
            case TutorialProtocol.B4:
                PrepareProtocolB();
            break;
            case TutorialProtocol.B5:
                PrepareProtocolB();
            break;
            case TutorialProtocol.B6:
                PrepareProtocolB();
            break;
            case TutorialProtocol.C1:
                PrepareProtocolC();
            break;
            case TutorialProtocol.C2:
                PrepareProtocolC();
            break;
            case TutorialProtocol.C3:
                PrepareProtocolC();
            break;
            case TutorialProtocol.C4:
                PrepareProtocolC();
            break;
            case TutorialProtocol.C5:
                PrepareProtocolC();
            break;
            case TutorialProtocol.C6:
                PrepareProtocolC();
            break;
            case TutorialProtocol.C7:
                PrepareProtocolC();
            break;
            case TutorialProtocol.C8:
                PrepareProtocolC();
            break;
            case TutorialProtocol.C9:
                PrepareProtocolC();
            break;
            case TutorialProtocol.C10:
                PrepareProtocolC();
            break;
            case TutorialProtocol.D1A:
                PrepareProtocolD();
            break;
            case TutorialProtocol.D1:
                PrepareProtocolD();
            break;
            case TutorialProtocol.D2:
                PrepareProtocolD();
            break;
            case TutorialProtocol.D3:
                PrepareProtocolD();
            break;
            case TutorialProtocol.D4:
                PrepareProtocolD();
            break;
            case TutorialProtocol.D5:
                PrepareProtocolD();
            break;
            case TutorialProtocol.D6:
                PrepareProtocolD();
            break;
            case TutorialProtocol.E1:
                PrepareProtocolE();
            break;
            case TutorialProtocol.E2:
                PrepareProtocolE();
            break;
            case TutorialProtocol.E3:
                PrepareProtocolE();
            break;
            case TutorialProtocol.E4:
                PrepareProtocolE();
            break;
            case TutorialProtocol.F1:
                PrepareProtocolF();
            break;
            case TutorialProtocol.F2:
                PrepareProtocolF();
            break;
            case TutorialProtocol.F3:
                PrepareProtocolF();
            break;
            case TutorialProtocol.F4A:
                PrepareProtocolF();
            break;
            case TutorialProtocol.F4:
                PrepareProtocolF();
            break;
            case TutorialProtocol.F4a:
                PrepareProtocolF();
            break;
            case TutorialProtocol.F4b:
                PrepareProtocolF();
            break;
            case TutorialProtocol.F5:
                PrepareProtocolF();
            break;
            case TutorialProtocol.F6:
                PrepareProtocolF();
            break;
            case TutorialProtocol.F7:
                PrepareProtocolF();
            break;

            // Start returns before calling this for Count and above, so this case covers only
            // negative saved values, for which no scene is loaded.
            default:
            break;
        }
    }
    /// <summary>
    /// Called by LoadAsync once the scene has loaded. A Prepare method has just set ActualProtocol
    /// to its group's first step, so this starts PostLoadProtocolA, ProtocolB1, ProtocolC1,
    /// ProtocolD1A, ProtocolE1 or ProtocolF1; later steps of a group map to the same coroutine. No
    /// design event is sent from here, because SendDesignEvent is called only from DoProtocol.
    /// </summary>
    public void DoPostLoad(){
        switch(ActualProtocol){
            case TutorialProtocol.A1:
                StartCoroutine(PostLoadProtocolA());
            break;
            case TutorialProtocol.A2:
                StartCoroutine(PostLoadProtocolA());
            break;
            case TutorialProtocol.A3:
                StartCoroutine(PostLoadProtocolA());
            break;
            case TutorialProtocol.A4:
                StartCoroutine(PostLoadProtocolA());
            break;
            case TutorialProtocol.A5:
                StartCoroutine(PostLoadProtocolA());
            break;
            case TutorialProtocol.A6:
                StartCoroutine(PostLoadProtocolA());
            break;
            case TutorialProtocol.B1:
                StartCoroutine(ProtocolB1());
            break;
            case TutorialProtocol.B2A:
                StartCoroutine(ProtocolB1());
            break;
            case TutorialProtocol.B2:
                StartCoroutine(ProtocolB1());
            break;
            case TutorialProtocol.B3:
                StartCoroutine(ProtocolB1());
            break;
            case TutorialProtocol.B4:
                StartCoroutine(ProtocolB1());
            break;
            case TutorialProtocol.B5:
                StartCoroutine(ProtocolB1());
            break;
            case TutorialProtocol.B6:
                StartCoroutine(ProtocolB1());
            break;
            case TutorialProtocol.C1:
                StartCoroutine(ProtocolC1());
            break;
            case TutorialProtocol.C2:
                StartCoroutine(ProtocolC1());
            break;
            case TutorialProtocol.C3:
                StartCoroutine(ProtocolC1());
            break;
            case TutorialProtocol.C4:
                StartCoroutine(ProtocolC1());
            break;
            case TutorialProtocol.C5:
                StartCoroutine(ProtocolC1());
            break;
            case TutorialProtocol.C6:
                StartCoroutine(ProtocolC1());
            break;
            case TutorialProtocol.C7:
                StartCoroutine(ProtocolC1());
            break;
            case TutorialProtocol.C8:
                StartCoroutine(ProtocolC1());
            break;
            case TutorialProtocol.C9:
                StartCoroutine(ProtocolC1());
            break;
            case TutorialProtocol.C10:
                StartCoroutine(ProtocolC1());
            break;
            case TutorialProtocol.D1A:
                StartCoroutine(ProtocolD1A());
            break;
            case TutorialProtocol.D1:
                StartCoroutine(ProtocolD1A());
            break;
            case TutorialProtocol.D2:
                StartCoroutine(ProtocolD1A());
            break;
            case TutorialProtocol.D3:
                StartCoroutine(ProtocolD1A());
            break;
            case TutorialProtocol.D4:
                StartCoroutine(ProtocolD1A());
            break;
            case TutorialProtocol.D5:
                StartCoroutine(ProtocolD1A());
            break;
            case TutorialProtocol.D6:
                StartCoroutine(ProtocolD1A());
            break;
            case TutorialProtocol.E1:
                StartCoroutine(ProtocolE1());
            break;
            case TutorialProtocol.E2:
                StartCoroutine(ProtocolE1());
            break;
            case TutorialProtocol.E3:
                StartCoroutine(ProtocolE1());
            break;
            case TutorialProtocol.E4:
                StartCoroutine(ProtocolE1());
            break;
            case TutorialProtocol.F1:
                StartCoroutine(ProtocolF1());
            break;
            case TutorialProtocol.F2:
                StartCoroutine(ProtocolF1());
            break;
            case TutorialProtocol.F3:
                StartCoroutine(ProtocolF1());
            break;
            case TutorialProtocol.F4A:
                StartCoroutine(ProtocolF1());
            break;
            case TutorialProtocol.F4:
                StartCoroutine(ProtocolF1());
            break;
            case TutorialProtocol.F4a:
                StartCoroutine(ProtocolF1());
            break;
            case TutorialProtocol.F4b:
                StartCoroutine(ProtocolF1());
            break;
            case TutorialProtocol.F5:
                StartCoroutine(ProtocolF1());
            break;
            case TutorialProtocol.F6:
                StartCoroutine(ProtocolF1());
            break;
            case TutorialProtocol.F7:
                StartCoroutine(ProtocolF1());
            break;

            default:
            break;
        }
    }
    /// <summary>
    /// Starts the coroutine for a step just reached through AdvanceTutorial and logs it. B2, B3,
    /// D1, D2, F4 and F4a have no case, so no coroutine runs for them; they move on only when
    /// OnEvent sees the right character-frame click. The design event is still sent for them.
    /// </summary>
    public void DoProtocol(){
        switch(ActualProtocol){
            // A1 has no ProtocolA1 coroutine and reuses PostLoadProtocolA.
            case TutorialProtocol.A1:
                StartCoroutine(PostLoadProtocolA());
            break;
            case TutorialProtocol.A2:
            case TutorialProtocol.A3:
            case TutorialProtocol.A4:
            case TutorialProtocol.A5:
            case TutorialProtocol.A6:
            case TutorialProtocol.B1:
            case TutorialProtocol.B2A:
            case TutorialProtocol.B4:
            case TutorialProtocol.B5:
            case TutorialProtocol.B6:
            case TutorialProtocol.C1:
            case TutorialProtocol.C2:
            case TutorialProtocol.C3:
            case TutorialProtocol.C4:
            case TutorialProtocol.C5:
            case TutorialProtocol.C6:
            case TutorialProtocol.C7:
            case TutorialProtocol.C8:
            case TutorialProtocol.C9:
            case TutorialProtocol.C10:
            case TutorialProtocol.D1A:
            case TutorialProtocol.D3:
            case TutorialProtocol.D4:
            case TutorialProtocol.D5:
            case TutorialProtocol.D6:
            case TutorialProtocol.E1:
            case TutorialProtocol.E2:
            case TutorialProtocol.E3:
            case TutorialProtocol.E4:
            case TutorialProtocol.F1:
            case TutorialProtocol.F2:
            case TutorialProtocol.F3:
            case TutorialProtocol.F4A:
            case TutorialProtocol.F4b:
            case TutorialProtocol.F5:
            case TutorialProtocol.F6:
            case TutorialProtocol.F7:
                // Resolves the coroutine by name, so the method must be spelled exactly Protocol
                // followed by the member name, case included. F4b starts ProtocolF4b and F4A
                // starts ProtocolF4A.
                StartCoroutine("Protocol"+ActualProtocol);
            break;

            default:
            break;
        }
        SendDesignEvent();
    }
    /// <summary>
    /// Maps the step's group letter to a number from 1 to 6 for the analytics event; step stays 0
    /// for a value outside every case.
    /// </summary>
    private void SendDesignEvent(){
        int step = 0;
        switch(ActualProtocol){
            case TutorialProtocol.A1:
            case TutorialProtocol.A2:
            case TutorialProtocol.A3:
            case TutorialProtocol.A4:
            case TutorialProtocol.A5:
            case TutorialProtocol.A6:
                step = 1;
                break;
            case TutorialProtocol.B1:
            case TutorialProtocol.B2A:
            case TutorialProtocol.B2:
            case TutorialProtocol.B3:
            case TutorialProtocol.B4:
            case TutorialProtocol.B5:
            case TutorialProtocol.B6:
                step = 2;
                break;
            case TutorialProtocol.C1:
            case TutorialProtocol.C2:
            case TutorialProtocol.C3:
            case TutorialProtocol.C4:
            case TutorialProtocol.C5:
            case TutorialProtocol.C6:
            case TutorialProtocol.C7:
            case TutorialProtocol.C8:
            case TutorialProtocol.C9:
            case TutorialProtocol.C10:
                step = 3;
                break;
            case TutorialProtocol.D1A:
            case TutorialProtocol.D1:
            case TutorialProtocol.D2:
            case TutorialProtocol.D3:
            case TutorialProtocol.D4:
            case TutorialProtocol.D5:
            case TutorialProtocol.D6:
                step = 4;
                break;
            case TutorialProtocol.E1:
            case TutorialProtocol.E2:
            case TutorialProtocol.E3:
            case TutorialProtocol.E4:
                step = 5;
                break;
            case TutorialProtocol.F1:
            case TutorialProtocol.F2:
            case TutorialProtocol.F3:
            case TutorialProtocol.F4A:
            case TutorialProtocol.F4:
            case TutorialProtocol.F4a:
            case TutorialProtocol.F4b:
            case TutorialProtocol.F5:
            case TutorialProtocol.F6:
            case TutorialProtocol.F7:
                step = 6;
                break;
            default:
            break;
        }
        // GameAnalytics splits design event ids on colons into a hierarchy; for D2 this sends
        // Tutorial:Step4:ProtocolD2.
        GameAnalytics.NewDesignEvent("Tutorial:Step"+ step +":Protocol" + ActualProtocol);
    }
    /// <summary>
    /// Loads a scene by name after a fixed 1.5 second pause, polls each frame until the
    /// asynchronous load reports done, then hands off to DoPostLoad. Only the Prepare methods start
    /// it.
    /// </summary>
    private IEnumerator LoadAsync(string sceneName)
    {
        yield return new WaitForSeconds(1.5f);
        UnityEngine.AsyncOperation async = SceneManager.LoadSceneAsync(sceneName);
     
        while (!async.isDone)
        {
            yield return null;
        }
        DoPostLoad();
    }

    /// <summary>
    /// Handles the three events registered in Start. At any step not named in a case, an executed
    /// ability or a clicked frame changes nothing here.
    /// </summary>
    public void OnEvent(EVENT_TYPE Event_Type, UnityEngine.Component Sender, UnityEngine.Object Param = null){
        switch(Event_Type){
            case(EVENT_TYPE.CHARACTER_HABILITY_EXECUTE):
                switch(ActualProtocol){
                    // A3 and A4 advance on the first ability execution rather than on a button.
                    // AdvanceTutorial runs before the panel is hidden. ProtocolA4 and ProtocolA5
                    // both yield before touching tutorialCanvas, so the hide still reaches this
                    // canvas.
                    case TutorialProtocol.A3:
                        AdvanceTutorial();
                        tutorialCanvas.transform.GetChild(2).gameObject.SetActive(false);
                        break;
                    case TutorialProtocol.A4:
                        AdvanceTutorial();
                        tutorialCanvas.transform.GetChild(3).gameObject.SetActive(false);
                        // Lifts the scope block that ProtocolA4 set, once the ability has been
                        // used.
                        GameObject.Find("GameManager").GetComponent<DALVIVAN_GameManager>().BlockScopes(false);
                        break;
                    // D4 shows its canvas from ProtocolD4 and completes on the first ability
                    // execution in that fight.
                    case TutorialProtocol.D4:
                        tutorialCanvas.SetActive(false);
                        AdvanceTutorial();
                        break;
                }
            break;
            case(EVENT_TYPE.CHARACTER_FRAME_ONCLICK):
                // frame is used only when ActualProtocol is B2, B3, D1, D2, F4 or F4a, so the
                // sender's component matters only at those steps.
                DALVIVAN_CharacterFrame frame = Sender.GetComponent<DALVIVAN_CharacterFrame>();
                // The nested ifs have no braces. Only a click on a PARTY frame advances
                // from B2, D1 or F4.
                if(ActualProtocol == TutorialProtocol.B2 || ActualProtocol == TutorialProtocol.D1 || ActualProtocol == TutorialProtocol.F4)
                if(frame.GetFrameType() == DALVIVAN_CharacterFrame.CharacterFrameType.PARTY){
                    // Moves B2, D1 or F4 on to B3, D2 or F4a, and swaps panel 1 for panel 2 on the
                    // PartySelection canvas.
                    AdvanceTutorial();
                    tutorialCanvas.transform.GetChild(1).gameObject.SetActive(false);
                    tutorialCanvas.transform.GetChild(2).gameObject.SetActive(true);
                }
                // This check reads ActualProtocol after the block above may already have advanced
                // it to B3, D2 or F4a. The same click cannot pass both checks, because it needs a
                // COLLECTION frame here and a PARTY frame above.
                if(ActualProtocol == TutorialProtocol.B3 || ActualProtocol == TutorialProtocol.D2 || ActualProtocol == TutorialProtocol.F4a)
                if(frame.GetFrameType() ==  DALVIVAN_CharacterFrame.CharacterFrameType.COLLECTION){
                    tutorialCanvas.transform.GetChild(2).gameObject.SetActive(false);
                    tutorialCanvas.transform.GetChild(3).gameObject.SetActive(true);
                    // Closes the collection view, then advances to B4, D3 or F4b, whose coroutines
                    // show Button Play again.
                    GameObject.Find("MenuManager(NotSingleton)").GetComponent<DALVIVAN_PartySelection>().HideCollection();
                    AdvanceTutorial();
                }
            break;

            // A scene change posted through the event manager while this listener is registered
            // hides the current tutorial canvas. The null check covers a change before any canvas
            // exists.
            case(EVENT_TYPE.CHANGE_SCENE):
                if(tutorialCanvas != null)
                    tutorialCanvas.SetActive(false);
            break;
            default:
            break;
        }
    }

    /// <summary>
    /// Writes one multiplier onto each enemy of each wave of the given fight and recomputes its
    /// stats from globalVariables. The FightData is edited in place, so the value stays on that
    /// fight until another call changes it. The tutorial uses values from 0.1 to 0.8; a fight with
    /// no waves is left unchanged.
    /// </summary>
    private void SetStatMultiplierToWave(FightData fight, float statMultiplier, GlobalVariables globalVariables){
        foreach(FightWave wave in fight.Waves){
            foreach(Character enemy in wave.Enemies){
                enemy.StatMultiplier = statMultiplier;
                enemy.UpdateStats(globalVariables);
            }
        }
    }
    //A
    private void PrepareProtocolA(){
        // Rebuilds the state for the opening fight: a one-character squad, normal mode, and the
        // first fight of the first level of the last chapter in the list, with weakened enemies.
        // It then loads Fight.
        ActualProtocol = TutorialProtocol.A1;
        // Energy is computed from the Level before it is reset below. A saved Level of 4 gives 63
        // even though Level then becomes 1. The other Prepare methods follow the same order.
        DALVIVAN_PersistentDataManager.Instance.GetData().Player.Energy = DALVIVAN_PersistentDataManager.Instance.GetData().Player.Level + 59;
        DALVIVAN_PersistentDataManager.Instance.Squad.Clear();
        DALVIVAN_PersistentDataManager.Instance.Squad.Add(DALVIVAN_PersistentDataManager.Instance.GetData().Player.Characters[0]); 
        DALVIVAN_PersistentDataManager.Instance.HardMode = false;
        DALVIVAN_PersistentDataManager.Instance.Chapter = DALVIVAN_PersistentDataManager.Instance.GetData().Chapters[DALVIVAN_PersistentDataManager.Instance.GetData().Chapters.Count-1];
        DALVIVAN_PersistentDataManager.Instance.Level = DALVIVAN_PersistentDataManager.Instance.Chapter.Levels[0];
        DALVIVAN_PersistentDataManager.Instance.Fight = DALVIVAN_PersistentDataManager.Instance.Level.Fights[0];
        DALVIVAN_PersistentDataManager.Instance.NextFight = DALVIVAN_PersistentDataManager.Instance.Fight;
        // Enemies start at a multiplier of 0.1 for the opening fight. ProtocolA4 raises the fight
        // held by the game manager to 0.55.
        SetStatMultiplierToWave(DALVIVAN_PersistentDataManager.Instance.Fight, 0.1f, DALVIVAN_PersistentDataManager.Instance.GetData().GlobalVariablesCollection);
        // The first squad character's second ability starts disabled. ProtocolA4 switches it back
        // on, both in this data and on the live character.
        DALVIVAN_PersistentDataManager.Instance.Squad[0].Habilities[1].Activated = false;
        DALVIVAN_PersistentDataManager.Instance.GetData().Player.Level = 1;
        DALVIVAN_PersistentDataManager.Instance.GetData().Player.Experience = 0;
        DALVIVAN_PersistentDataManager.Instance.GetData().Player.ExpToLevelUp = 5;
        StartCoroutine(LoadAsync("Fight"));
        GameAnalytics.NewDesignEvent("Tutorial:Begin");
    }
    /// <summary>
    /// Entry coroutine for group A, and also the A1 step. It hides the pause and game-mode buttons,
    /// pauses the fight, holds the enemy off to the side, and then shows canvas 0. Each button in
    /// that canvas, active or not, advances the tutorial and hides the object four levels above
    /// itself; A2, A3 and A4 reveal children 1, 2 and 3 in turn.
    /// </summary>
    private IEnumerator PostLoadProtocolA(){
        GameObject.Find("PauseButton").SetActive(false);
        GameObject.Find("GameModeButton").SetActive(false);
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.START_PAUSE,this);
        // Child 1 of the Dynamic object is treated as the enemy. Child 0 is the character whose
        // ability ProtocolA4 unlocks. Both indices depend on the Fight scene's hierarchy.
        Transform enemy = GameObject.Find("Dynamic").transform.GetChild(1);
        enemyStartPosition = enemy.localPosition;
        // The enemy is pushed 100 units to the right while the first hint shows. ProtocolA2 puts
        // it back at the position saved in enemyStartPosition.
        enemy.localPosition += Vector3.right*100;
        yield return new WaitForSeconds(Constants.DRIVE_TO_SCREEN_MARGIN_VALUE);
        tutorialCanvas = Instantiate(Canvases[0]);
        CheckAspectRatio();
        // includeInactive is true so that buttons on panels that are still hidden get their
        // listeners now; the later A steps only toggle panels and add no listeners to this canvas.
        Button[] buttons = tutorialCanvas.GetComponentsInChildren<Button>(true);
        for(int i = 0; i < buttons.Length; i ++){
            var currentButton = buttons[i];
            // currentButton is declared inside the loop, so each lambda captures its own button.
            // Capturing buttons[i] through the shared loop variable i would read i after the loop
            // ended, when it equals buttons.Length.
            currentButton.onClick.AddListener(()=>{
                AdvanceTutorial();
                currentButton.transform.parent.parent.parent.parent.gameObject.SetActive(false);
            });
        }
    }
    /// <summary>
    /// A2 puts the enemy back at its saved position and starts its drive onto the screen. After the
    /// same margin it shows panel 1 and pauses again.
    /// </summary>
    private IEnumerator ProtocolA2(){
        GameObject.Find("Dynamic").transform.GetChild(1).localPosition = enemyStartPosition;
        GameObject.Find("Dynamic").transform.GetChild(1).GetComponent<DALVIVAN_CharacterController>().StartDriveToScreen();
        yield return new WaitForSeconds(Constants.DRIVE_TO_SCREEN_MARGIN_VALUE);
        tutorialCanvas.transform.GetChild(1).gameObject.SetActive(true);
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.START_PAUSE,this);
    }
    /// <summary>
    /// A3 unpauses the fight and shows panel 2 after one transition time. OnEvent advances from
    /// here when an ability is executed.
    /// </summary>
    private IEnumerator ProtocolA3(){
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.END_PAUSE,this);
        yield return new WaitForSeconds(Constants.TRANSITION_STANDARD_TIME);
        tutorialCanvas.transform.GetChild(2).gameObject.SetActive(true);
    }
    /// <summary>
    /// A4 enables the first squad character's second ability, in the squad data and on the live
    /// character, and lowers its first energy requirement to 2. It then pauses for a fixed span,
    /// unpauses, blocks scopes, shows panel 3 and raises enemy stats. OnEvent advances to A5 on the
    /// next ability execution and lifts the scope block.
    /// </summary>
    private IEnumerator ProtocolA4(){
        DALVIVAN_PersistentDataManager.Instance.Squad[0].Habilities[1].Activated = true;
        GameObject.Find("Dynamic").transform.GetChild(0).GetComponent<DALVIVAN_CharacterController>().GetCharacter().Habilities[1].Activated = true;
        GameObject.Find("Dynamic").transform.GetChild(0).GetComponent<DALVIVAN_CharacterController>().GetCharacter().Habilities[1].EnergyBarsNeeded[0] = 2;
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.START_PAUSE,this);
        yield return new WaitForSeconds(Constants.TRANSITION_STANDARD_TIME*3.5f + Constants.DRIVE_TO_SCREEN_MARGIN_VALUE);
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.END_PAUSE,this);
        GameObject.Find("GameManager").GetComponent<DALVIVAN_GameManager>().BlockScopes(true);
        yield return new WaitForSeconds(Constants.TRANSITION_STANDARD_TIME);
        tutorialCanvas.transform.GetChild(3).gameObject.SetActive(true);    
        // Raises the multiplier to 0.55 on the fight returned by
        // DALVIVAN_GameManager.GetActualFight.
        SetStatMultiplierToWave(GameObject.Find("GameManager").GetComponent<DALVIVAN_GameManager>().GetActualFight(),0.55f, DALVIVAN_PersistentDataManager.Instance.GetData().GlobalVariablesCollection);
    }
    /// <summary>
    /// A5 waits for the Rewards scene, hides Retry, and shows canvas 1 after 4.5 seconds. The first
    /// button calls the rewards manager's ChangeToScene and moves from panel 0 to panel 1. The
    /// second button runs ProtocolA5Actions.
    /// </summary>
    private IEnumerator ProtocolA5(){
        yield return new WaitUntil(() => SceneManager.GetActiveScene().name == "Rewards");
        GameObject.Find("Button Retry").gameObject.SetActive(false);
        yield return new WaitForSeconds(4.5f);
        tutorialCanvas = Instantiate(Canvases[1]);
        CheckAspectRatio();
        // GetComponentInChildren without includeInactive returns only a button on an active
        // object, so this picks the one on the panel that is showing. The (true) form below also
        // counts hidden buttons, which is how index 1 reaches the button on panel 1.
        tutorialCanvas.GetComponentInChildren<Button>().onClick.AddListener(()=>{
            GameObject.Find("MenuManager(NotSingleton)").GetComponent<DALVIVAN_RewardsManager>().ChangeToScene();   
            tutorialCanvas.transform.GetChild(0).gameObject.SetActive(false);
            tutorialCanvas.transform.GetChild(1).gameObject.SetActive(true);
        });
        tutorialCanvas.GetComponentsInChildren<Button>(true)[1].onClick.AddListener(()=>{
            StartCoroutine(ProtocolA5Actions());
        });
    }
    /// <summary>
    /// Advances first, so ProtocolA6 is already waiting for the UnlockedCharacter scene. It then
    /// waits one frame, records the second player character as the unlocked one, and requests the
    /// scene change.
    /// </summary>
    private IEnumerator ProtocolA5Actions(){
            AdvanceTutorial();
            yield return null;
            DALVIVAN_PersistentDataManager.Instance.UnlockedCharacter = DALVIVAN_PersistentDataManager.Instance.GetData().Player.Characters[1];
            DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.CHANGE_SCENE,this, new DALVIVAN_ChangeSceneSender{sceneName = "UnlockedCharacter"});
            tutorialCanvas.SetActive(false);   
    }
    /// <summary>
    /// A6 waits for UnlockedCharacter, shows canvas 2 with localization text 19, and hides Button
    /// Cool until the first panel is dismissed. C6 and E4 repeat this flow with texts 20 and 21.
    /// </summary>
    private IEnumerator ProtocolA6(){
        yield return new WaitUntil(() => SceneManager.GetActiveScene().name == "UnlockedCharacter");
        tutorialCanvas = Instantiate(Canvases[2]);
        CheckAspectRatio();
        GameObject buttonCool = GameObject.Find("Button Cool");
        buttonCool.SetActive(false);
        tutorialCanvas.GetComponentInChildren<DALVIVAN_LocalizationText>().SetText(19);
        tutorialCanvas.transform.GetChild(0).GetComponentInChildren<Button>().onClick.AddListener(()=>{
            tutorialCanvas.transform.GetChild(0).gameObject.SetActive(false);
            tutorialCanvas.transform.GetChild(1).gameObject.SetActive(true);            
            buttonCool.SetActive(true);
        });
        tutorialCanvas.transform.GetChild(1).GetComponentInChildren<Button>().onClick.AddListener(()=>{
            StartCoroutine(ProtocolA6Actions());
        });
        // Panel 1 is hidden only after its button has been found, because the lookup above skips
        // inactive objects; the first panel's button reveals it again.
        tutorialCanvas.transform.GetChild(1).gameObject.SetActive(false);
    }
    /// <summary>
    /// Advances to B1 and selects the first chapter before requesting the Map scene.
    /// </summary>
    private IEnumerator ProtocolA6Actions(){
            AdvanceTutorial();
            yield return null;
            DALVIVAN_PersistentDataManager.Instance.Chapter = DALVIVAN_PersistentDataManager.Instance.GetData().Chapters[0];
            DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.CHANGE_SCENE,this, new DALVIVAN_ChangeSceneSender{sceneName = "Map"});
            tutorialCanvas.SetActive(false);
    }

//B
    private void PrepareProtocolB(){
        // Rebuilds group B: one squad character, the first fight of the first level of the first
        // chapter, and player Level 2 with 0 of 5 experience. It then loads Map.
        ActualProtocol = TutorialProtocol.B1;
        DALVIVAN_PersistentDataManager.Instance.GetData().Player.Energy = DALVIVAN_PersistentDataManager.Instance.GetData().Player.Level+ 59;
        DALVIVAN_PersistentDataManager.Instance.Squad.Clear();
        DALVIVAN_PersistentDataManager.Instance.Squad.Add(DALVIVAN_PersistentDataManager.Instance.GetData().Player.Characters[0]); 
        DALVIVAN_PersistentDataManager.Instance.HardMode = false;
        DALVIVAN_PersistentDataManager.Instance.Chapter = DALVIVAN_PersistentDataManager.Instance.GetData().Chapters[0];
        DALVIVAN_PersistentDataManager.Instance.Level = DALVIVAN_PersistentDataManager.Instance.Chapter.Levels[0];
        DALVIVAN_PersistentDataManager.Instance.Fight = DALVIVAN_PersistentDataManager.Instance.Level.Fights[0];
        DALVIVAN_PersistentDataManager.Instance.NextFight = DALVIVAN_PersistentDataManager.Instance.Fight;
        DALVIVAN_PersistentDataManager.Instance.GetData().Player.Level = 2;
        DALVIVAN_PersistentDataManager.Instance.GetData().Player.Experience = 0;
        DALVIVAN_PersistentDataManager.Instance.GetData().Player.ExpToLevelUp = 5;
        StartCoroutine(LoadAsync("Map"));
    }
    /// <summary>
    /// B1 waits for Map, sets this group's enemy multiplier, hides the back and auto-win buttons,
    /// and shows canvas 3. It advances at once, so ProtocolB2A is already waiting for
    /// PartySelection before the player taps. The tap chooses the level and takes the third
    /// character out of the list.
    /// </summary>
    private IEnumerator ProtocolB1(){
        yield return new WaitUntil(() => SceneManager.GetActiveScene().name == "Map");
        SetStatMultiplierToWave(DALVIVAN_PersistentDataManager.Instance.Fight, 0.65f, DALVIVAN_PersistentDataManager.Instance.GetData().GlobalVariablesCollection);
        GameObject.Find("Button Nav Scene Back").SetActive(false);
        GameObject.Find("Button AutoWin").SetActive(false);
        tutorialCanvas = Instantiate(Canvases[3]);
        tutorialCanvas.GetComponentInChildren<Button>().onClick.AddListener(()=>{
            GameObject.Find("MenuManager(NotSingleton)").GetComponent<DALVIVAN_MapMenu>().ChoseLevel();
            removedCharacter = DALVIVAN_PersistentDataManager.Instance.GetData().Player.Characters[2];
            // The removed character is kept in removedCharacter. ProtocolB2A adds it back at the end
            // of the list once PartySelection is open.
            DALVIVAN_PersistentDataManager.Instance.GetData().Player.Characters.RemoveAt(2); //aux para que no te ofrezca a otro en PartySelection
        });
        CheckAspectRatio();
        AdvanceTutorial();
    }
    /// <summary>
    /// B2A waits for PartySelection, hides back and play, shows canvas 4, and puts removedCharacter
    /// back. Its button swaps panel 0 for panel 1 and advances to B2, which has no coroutine and
    /// waits for a party-frame click in OnEvent.
    /// </summary>
    private IEnumerator ProtocolB2A(){
        yield return new WaitUntil(() => SceneManager.GetActiveScene().name == "PartySelection");
        GameObject.Find("Button Nav Scene Back").SetActive(false);
        GameObject.Find("Button Play").SetActive(false);
        tutorialCanvas = Instantiate(Canvases[4]);
        tutorialCanvas.GetComponentInChildren<Button>().onClick.AddListener(()=>{
            tutorialCanvas.transform.GetChild(0).gameObject.SetActive(false);
            tutorialCanvas.transform.GetChild(1).gameObject.SetActive(true);
            AdvanceTutorial();
        });
        CheckAspectRatio();
        // The character is appended rather than reinserted. In a list of four, the one removed
        // from index 2 comes back at index 3.
        DALVIVAN_PersistentDataManager.Instance.GetData().Player.Characters.Add(removedCharacter);
    }
    /// <summary>
    /// B4 waits a tenth of a second after the collection click, hides back again, shows Button
    /// Play, and advances to B5. Button Play is reached through RecursiveFindChild from Nav Bottom
    /// Panel because GameObject.Find does not return inactive objects.
    /// </summary>
    private IEnumerator ProtocolB4(){
        yield return new WaitForSeconds(0.1f);
        GameObject.Find("Button Nav Scene Back").SetActive(false);
        TransformUtils.RecursiveFindChild(GameObject.Find("Nav Bottom Panel").transform, "Button Play").gameObject.SetActive(true);
        AdvanceTutorial();
    }
    /// <summary>
    /// B5 waits for Fight, hides the pause and game-mode buttons, pauses, and shows canvas 5; its
    /// button advances to B6.
    /// </summary>
    private IEnumerator ProtocolB5(){
        yield return new WaitUntil(() => SceneManager.GetActiveScene().name == "Fight");
        GameObject.Find("PauseButton").SetActive(false);
        GameObject.Find("GameModeButton").SetActive(false);
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.START_PAUSE,this);
        tutorialCanvas = Instantiate(Canvases[5]);
        CheckAspectRatio();
        tutorialCanvas.GetComponentInChildren<Button>().onClick.AddListener(()=>{
            AdvanceTutorial();
        });    
    }
    /// <summary>
    /// B6 hides the fight canvas and unpauses. On Rewards it hides Retry and shows canvas 1 after
    /// 4.5 seconds with the arrow hidden. The arrow comes back after about three seconds, or as
    /// soon as the active scene is no longer Rewards.
    /// </summary>
    private IEnumerator ProtocolB6(){
        tutorialCanvas.SetActive(false);
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.END_PAUSE,this);
        yield return new WaitUntil(() => SceneManager.GetActiveScene().name == "Rewards");
        GameObject.Find("Button Retry").gameObject.SetActive(false);
        yield return new WaitForSeconds(4.5f);
        tutorialCanvas = Instantiate(Canvases[1]);
        CheckAspectRatio();
        GameObject arrow = TransformUtils.RecursiveFindChild(tutorialCanvas.transform, "TutorialArrow").gameObject;
        arrow.SetActive(false);
        tutorialCanvas.GetComponentInChildren<Button>().onClick.AddListener(()=>{
            StartCoroutine(ProtocolB6Actions());
        });
        // Counts down Time.deltaTime; at 60 frames per second the loop runs about 180 times. The
        // arrow is still set active when the loop ends because the scene changed.
        float arrowDelay = 3;
        while(arrowDelay > 0 && SceneManager.GetActiveScene().name == "Rewards"){
            arrowDelay-= Time.deltaTime;
            yield return null;
        }
        arrow.SetActive(true);
    }
    /// <summary>
    /// Advances to C1, whose coroutine waits for MainMenu, then requests that scene.
    /// PrepareProtocolC does not run on this path; it runs only when a session resumes inside group
    /// C.
    /// </summary>
    private IEnumerator ProtocolB6Actions(){
            AdvanceTutorial();
            yield return null;
            DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.CHANGE_SCENE,this, new DALVIVAN_ChangeSceneSender{sceneName = "MainMenu"});
            tutorialCanvas.SetActive(false);
    }

//C
    private void PrepareProtocolC(){
        // Rebuilds group C. It sets the first ability's level to 0 and the items for its first
        // upgrade to exact counts, fixes soft coin, puts the first two characters in the squad,
        // and selects the first fight of the first chapter. It then loads MainMenu.
        ActualProtocol = TutorialProtocol.C1;
        DALVIVAN_PersistentDataManager.Instance.GetData().Player.Energy = DALVIVAN_PersistentDataManager.Instance.GetData().Player.Level+ 59;
        DALVIVANEditorData data = DALVIVAN_PersistentDataManager.Instance.GetData();
        data.Player.Characters[0].Habilities[0].Level = 0;                                                     
        // Each amount passed is the target minus the current quantity; the targets are 1, 2, 2 and
        // 2 for Keys[0] to Keys[3]. Holding 0 of Keys[1] passes 2, and holding 5 passes -3.
        data.Player.Objects.AddObject(data.Player.Characters[0].Habilities[0].ObjectsToLevelUp[0].Keys[0], 
                                                            1-data.Player.Objects.QuantityOf(data.Player.Characters[0].Habilities[0].ObjectsToLevelUp[0].Keys[0]));
        data.Player.Objects.AddObject(data.Player.Characters[0].Habilities[0].ObjectsToLevelUp[0].Keys[1], 
                                                            2-data.Player.Objects.QuantityOf(data.Player.Characters[0].Habilities[0].ObjectsToLevelUp[0].Keys[1]));
        data.Player.Objects.AddObject(data.Player.Characters[0].Habilities[0].ObjectsToLevelUp[0].Keys[2], 
                                                            2-data.Player.Objects.QuantityOf(data.Player.Characters[0].Habilities[0].ObjectsToLevelUp[0].Keys[2]));
        data.Player.Objects.AddObject(data.Player.Characters[0].Habilities[0].ObjectsToLevelUp[0].Keys[3], 
                                                            2-data.Player.Objects.QuantityOf(data.Player.Characters[0].Habilities[0].ObjectsToLevelUp[0].Keys[3]));
        // Soft coin becomes the starting constant plus the prizes of the two fights used by groups
        // A and B: the first fight of the last chapter and the first fight of the first chapter.
        data.Player.SoftCoin = Constants.NG_SOFTCOIN + data.Chapters[0].Levels[0].Fights[0].Prize.SoftCoin + data.Chapters[data.Chapters.Count - 1].Levels[0].Fights[0].Prize.SoftCoin;
        DALVIVAN_PersistentDataManager.Instance.Squad.Clear();
        DALVIVAN_PersistentDataManager.Instance.Squad.Add(data.Player.Characters[0]); 
        DALVIVAN_PersistentDataManager.Instance.Squad.Add(data.Player.Characters[1]);
        DALVIVAN_PersistentDataManager.Instance.HardMode = false;
        DALVIVAN_PersistentDataManager.Instance.Chapter = data.Chapters[0];
        DALVIVAN_PersistentDataManager.Instance.Level = DALVIVAN_PersistentDataManager.Instance.Chapter.Levels[0];
        DALVIVAN_PersistentDataManager.Instance.Fight = DALVIVAN_PersistentDataManager.Instance.Level.Fights[0];
        DALVIVAN_PersistentDataManager.Instance.NextFight = DALVIVAN_PersistentDataManager.Instance.Fight;
        DALVIVAN_PersistentDataManager.Instance.GetData().Player.Level = 2;
        DALVIVAN_PersistentDataManager.Instance.GetData().Player.Experience = 6;
        DALVIVAN_PersistentDataManager.Instance.GetData().Player.ExpToLevelUp = 10;
        StartCoroutine(LoadAsync("MainMenu"));
    }
    /// <summary>
    /// C1 waits for MainMenu, sets enemy multiplier 0.7 on the persistent Fight, and shows canvas
    /// 6. Its first active button reveals panel 1, whose button, found with includeInactive, runs
    /// ProtocolC1Actions.
    /// </summary>
    private IEnumerator ProtocolC1(){
        yield return new WaitUntil(() => SceneManager.GetActiveScene().name == "MainMenu");
        SetStatMultiplierToWave(DALVIVAN_PersistentDataManager.Instance.Fight, 0.7f, DALVIVAN_PersistentDataManager.Instance.GetData().GlobalVariablesCollection);
        tutorialCanvas = Instantiate(Canvases[6]);
        CheckAspectRatio();
        tutorialCanvas.GetComponentsInChildren<Button>()[0].onClick.AddListener(()=>{
            tutorialCanvas.transform.GetChild(0).gameObject.SetActive(false);
            tutorialCanvas.transform.GetChild(1).gameObject.SetActive(true);
        }); 
        tutorialCanvas.GetComponentsInChildren<Button>(true)[1].onClick.AddListener(()=>{
            StartCoroutine(ProtocolC1Actions());
        });
    }
    /// <summary>
    /// Advances to C2 before requesting CharacterProfile, so ProtocolC2 is already waiting for that
    /// scene.
    /// </summary>
    private IEnumerator ProtocolC1Actions(){
            AdvanceTutorial();
            yield return null;
            DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.CHANGE_SCENE,this, new DALVIVAN_ChangeSceneSender{sceneName = "CharacterProfile"});
            tutorialCanvas.SetActive(false);
    }
    /// <summary>
    /// C2 shows canvas 7 on CharacterProfile and advances at once, adding no listener to that
    /// canvas. ProtocolC3 then waits for SearchItems to become the active scene.
    /// </summary>
    private IEnumerator ProtocolC2(){
        yield return new WaitUntil(() => SceneManager.GetActiveScene().name == "CharacterProfile");
        tutorialCanvas = Instantiate(Canvases[7]);        
        CheckAspectRatio();
        GameObject.Find("Button Nav Scene Back").SetActive(false);
        AdvanceTutorial();
    }
    /// <summary>
    /// C3 waits for SearchItems and shows canvas 8. Its first button swaps panels through
    /// ProtocolC3Actions1; the second starts ProtocolC3Actions2.
    /// </summary>
    private IEnumerator ProtocolC3(){
        yield return new WaitUntil(() => SceneManager.GetActiveScene().name == "SearchItems");
        GameObject.Find("Button Nav Scene Back").SetActive(false);
        tutorialCanvas = Instantiate(Canvases[8]);
        CheckAspectRatio();
        tutorialCanvas.GetComponentInChildren<Button>().onClick.AddListener(ProtocolC3Actions1);
        tutorialCanvas.GetComponentsInChildren<Button>(true)[1].onClick.AddListener(()=>{
            StartCoroutine(ProtocolC3Actions2());
        });
    }
    private void ProtocolC3Actions1(){
            tutorialCanvas.transform.GetChild(0).gameObject.SetActive(false);
            tutorialCanvas.transform.GetChild(1).gameObject.SetActive(true);
    }
    /// <summary>
    /// Advances to C4 before requesting the Fight scene.
    /// </summary>
    private IEnumerator ProtocolC3Actions2(){
            AdvanceTutorial();
            yield return null;
            DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.CHANGE_SCENE,this, new DALVIVAN_ChangeSceneSender{sceneName = "Fight"});
            tutorialCanvas.SetActive(false);
    }

    /// <summary>
    /// C4 waits for Fight, shows canvas 9, pauses, and advances at once, so ProtocolC5 is already
    /// waiting for Rewards. The canvas button later unpauses, switches the game mode and hides the
    /// canvas.
    /// </summary>
    private IEnumerator ProtocolC4(){
        yield return new WaitUntil(() => SceneManager.GetActiveScene().name == "Fight");
        GameObject.Find("PauseButton").SetActive(false);
        tutorialCanvas = Instantiate(Canvases[9]);
        CheckAspectRatio();
        tutorialCanvas.GetComponentInChildren<Button>().onClick.AddListener(ProtocolC4Actions);
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.START_PAUSE,this);
        AdvanceTutorial();  
    }
    private void ProtocolC4Actions(){
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.END_PAUSE,this);
        GameObject.Find("GameManager").GetComponent<DALVIVAN_GameManager>().ChangeGameMode();
        tutorialCanvas.SetActive(false);
    }
    /// <summary>
    /// C5 waits for Rewards and shows canvas 10 after 4 seconds. Three buttons step through panels
    /// 0, 1 and 2. The second button calls ChangeToScene and is the one that advances to C6, so
    /// ProtocolC5Actions only sets the unlocked character and requests the scene.
    /// </summary>
    private IEnumerator ProtocolC5(){
        yield return new WaitUntil(() => SceneManager.GetActiveScene().name == "Rewards");
        GameObject.Find("Button Retry").gameObject.SetActive(false);
        yield return new WaitForSeconds(4f);
        tutorialCanvas = Instantiate(Canvases[10]);
        CheckAspectRatio();
        tutorialCanvas.GetComponentsInChildren<Button>(true)[0].onClick.AddListener(()=>{
            tutorialCanvas.transform.GetChild(0).gameObject.SetActive(false);
            tutorialCanvas.transform.GetChild(1).gameObject.SetActive(true);            
        });
        tutorialCanvas.GetComponentsInChildren<Button>(true)[1].onClick.AddListener(()=>{
            GameObject.Find("MenuManager(NotSingleton)").GetComponent<DALVIVAN_RewardsManager>().ChangeToScene();
            AdvanceTutorial();
            tutorialCanvas.transform.GetChild(1).gameObject.SetActive(false);            
            tutorialCanvas.transform.GetChild(2).gameObject.SetActive(true);   
        });       
        tutorialCanvas.GetComponentsInChildren<Button>(true)[2].onClick.AddListener(()=>{
            StartCoroutine(ProtocolC5Actions());
        });    
    }
    /// <summary>
    /// Selects the third player character as the unlocked one, waits a frame, then requests
    /// UnlockedCharacter.
    /// </summary>
    private IEnumerator ProtocolC5Actions(){
            DALVIVAN_PersistentDataManager.Instance.UnlockedCharacter = DALVIVAN_PersistentDataManager.Instance.GetData().Player.Characters[2];
            yield return null;
            DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.CHANGE_SCENE,this, new DALVIVAN_ChangeSceneSender{sceneName = "UnlockedCharacter"});
            tutorialCanvas.SetActive(false);
    }
    /// <summary>
    /// C6 follows the ProtocolA6 flow with localization text 20; its Actions coroutine leads to
    /// SearchItems instead of Map.
    /// </summary>
    private IEnumerator ProtocolC6(){
        yield return new WaitUntil(() => SceneManager.GetActiveScene().name == "UnlockedCharacter");
        tutorialCanvas = Instantiate(Canvases[2]);
        CheckAspectRatio();
        GameObject buttonCool = GameObject.Find("Button Cool");
        buttonCool.SetActive(false);
        tutorialCanvas.GetComponentInChildren<DALVIVAN_LocalizationText>().SetText(20);
        tutorialCanvas.transform.GetChild(0).GetComponentInChildren<Button>().onClick.AddListener(()=>{
            tutorialCanvas.transform.GetChild(0).gameObject.SetActive(false);
            tutorialCanvas.transform.GetChild(1).gameObject.SetActive(true);            
            buttonCool.SetActive(true);
        });
        tutorialCanvas.transform.GetChild(1).GetComponentInChildren<Button>().onClick.AddListener(()=>{
            StartCoroutine(ProtocolC6Actions());
        });
        tutorialCanvas.transform.GetChild(1).gameObject.SetActive(false);
    }
    private IEnumerator ProtocolC6Actions(){
            AdvanceTutorial();
            yield return null;
            DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.CHANGE_SCENE,this, new DALVIVAN_ChangeSceneSender{sceneName = "SearchItems"});
            tutorialCanvas.SetActive(false);
    }
    /// <summary>
    /// C7 shows canvas 11 on SearchItems, with no listener, and advances at once to C8, which waits
    /// for CharacterProfile.
    /// </summary>
    private IEnumerator ProtocolC7(){
        yield return new WaitUntil(() => SceneManager.GetActiveScene().name == "SearchItems");
        tutorialCanvas = Instantiate(Canvases[11]);
        CheckAspectRatio();
        AdvanceTutorial();
    }
    /// <summary>
    /// C8 waits for CharacterProfile and shows canvas 12. The first button presses the upgrade for
    /// ability 0, hides panel 0, and shows panel 1 after 1.5 seconds. The second button advances to
    /// C9 and requests MainMenu.
    /// </summary>
    private IEnumerator ProtocolC8(){
        yield return new WaitUntil(() => SceneManager.GetActiveScene().name == "CharacterProfile");
        tutorialCanvas = Instantiate(Canvases[12]);
        CheckAspectRatio();
        tutorialCanvas.GetComponentsInChildren<Button>(true)[0].onClick.AddListener(()=>{
            StartCoroutine(ProtocolC8Actions1());
        }); 
        tutorialCanvas.GetComponentsInChildren<Button>(true)[1].onClick.AddListener(()=>{
            StartCoroutine(ProtocolC8Actions2());
        });
    }
    private IEnumerator ProtocolC8Actions1(){
            GameObject.Find("MenuManager(NotSingleton)").GetComponent<CharacterProfileMenu>().PressImproveHability(0);
            tutorialCanvas.transform.GetChild(0).gameObject.SetActive(false);
            yield return new WaitForSeconds(1.5f);
            tutorialCanvas.transform.GetChild(1).gameObject.SetActive(true);
    }
    private IEnumerator ProtocolC8Actions2(){
            AdvanceTutorial();
            yield return null;
            DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.CHANGE_SCENE,this, new DALVIVAN_ChangeSceneSender{sceneName = "MainMenu"});
            tutorialCanvas.SetActive(false);
    }
    /// <summary>
    /// C9 waits for MainMenu and shows canvas 13. The includeInactive lookup finds its button even
    /// on a hidden panel; pressing it advances to C10 and requests Map.
    /// </summary>
    private IEnumerator ProtocolC9(){
        yield return new WaitUntil(() => SceneManager.GetActiveScene().name == "MainMenu");
        tutorialCanvas = Instantiate(Canvases[13]);
        CheckAspectRatio();
        tutorialCanvas.GetComponentInChildren<Button>(true).onClick.AddListener(()=>{
            StartCoroutine(ProtocolC9Actions());
        });
    }
    private IEnumerator ProtocolC9Actions(){
            AdvanceTutorial();
            yield return null;
            DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.CHANGE_SCENE,this, new DALVIVAN_ChangeSceneSender{sceneName = "Map"});
            tutorialCanvas.SetActive(false);
    }
    /// <summary>
    /// C10 waits for Map and reuses canvas 3, whose button chooses the level. It hides back and
    /// auto-win, sets up the map from level 1, and advances to D1A, which waits for PartySelection.
    /// </summary>
    private IEnumerator ProtocolC10(){
        yield return new WaitUntil(() => SceneManager.GetActiveScene().name == "Map");
        tutorialCanvas = Instantiate(Canvases[3]);
        tutorialCanvas.GetComponentInChildren<Button>().onClick.AddListener(()=>{
            GameObject.Find("MenuManager(NotSingleton)").GetComponent<DALVIVAN_MapMenu>().ChoseLevel();
        });
        CheckAspectRatio();
        GameObject.Find("Button Nav Scene Back").SetActive(false);
        GameObject.Find("Button AutoWin").SetActive(false);
        GameObject.Find("MenuManager(NotSingleton)").GetComponent<DALVIVAN_MapMenu>().SetUpDataFromLevel(1,false);
        AdvanceTutorial();
    }

//D
    private void PrepareProtocolD(){
        // Rebuilds group D: two squad characters, the first fight of the second level of the first
        // chapter, and player Level 3 with 2 of 15 experience. It then loads PartySelection.
        ActualProtocol = TutorialProtocol.D1A;
        DALVIVAN_PersistentDataManager.Instance.GetData().Player.Energy = DALVIVAN_PersistentDataManager.Instance.GetData().Player.Level+ 59;
        DALVIVAN_PersistentDataManager.Instance.Squad.Clear();
        DALVIVAN_PersistentDataManager.Instance.Squad.Add(DALVIVAN_PersistentDataManager.Instance.GetData().Player.Characters[0]); 
        DALVIVAN_PersistentDataManager.Instance.Squad.Add(DALVIVAN_PersistentDataManager.Instance.GetData().Player.Characters[1]);
        DALVIVAN_PersistentDataManager.Instance.HardMode = false;
        DALVIVAN_PersistentDataManager.Instance.Chapter = DALVIVAN_PersistentDataManager.Instance.GetData().Chapters[0];
        DALVIVAN_PersistentDataManager.Instance.Level = DALVIVAN_PersistentDataManager.Instance.Chapter.Levels[1];
        DALVIVAN_PersistentDataManager.Instance.Fight = DALVIVAN_PersistentDataManager.Instance.Level.Fights[0];
        DALVIVAN_PersistentDataManager.Instance.NextFight = DALVIVAN_PersistentDataManager.Instance.Fight;
        DALVIVAN_PersistentDataManager.Instance.GetData().Player.Level = 3;
        DALVIVAN_PersistentDataManager.Instance.GetData().Player.Experience = 2;
        DALVIVAN_PersistentDataManager.Instance.GetData().Player.ExpToLevelUp = 15;
        StartCoroutine(LoadAsync("PartySelection"));
    }
    /// <summary>
    /// D1A follows the ProtocolB2A flow on canvas 15, without re-adding a character, and sets enemy
    /// multiplier 0.8. Its button advances to D1, which then depends on the frame clicks handled in
    /// OnEvent.
    /// </summary>
    private IEnumerator ProtocolD1A(){
        yield return new WaitUntil(() => SceneManager.GetActiveScene().name == "PartySelection");
        GameObject.Find("Button Nav Scene Back").SetActive(false);
        GameObject.Find("Button Play").SetActive(false);
        tutorialCanvas = Instantiate(Canvases[15]);
        tutorialCanvas.GetComponentInChildren<Button>().onClick.AddListener(()=>{
            tutorialCanvas.transform.GetChild(0).gameObject.SetActive(false);
            tutorialCanvas.transform.GetChild(1).gameObject.SetActive(true);
            AdvanceTutorial();
        });
        CheckAspectRatio();
        SetStatMultiplierToWave(DALVIVAN_PersistentDataManager.Instance.Fight,0.8f, DALVIVAN_PersistentDataManager.Instance.GetData().GlobalVariablesCollection);
    }
    /// <summary>
    /// D3 mirrors ProtocolB4: it restores Button Play and advances to D4.
    /// </summary>
    private IEnumerator ProtocolD3(){
        yield return new WaitForSeconds(0.1f);
        GameObject.Find("Button Nav Scene Back").SetActive(false);
        TransformUtils.RecursiveFindChild(GameObject.Find("Nav Bottom Panel").transform, "Button Play").gameObject.SetActive(true);
        AdvanceTutorial();
    }
    /// <summary>
    /// D4 waits for Fight, hides pause and game-mode, shifts the first enemy's timing by -0.1, and
    /// shows canvas 16 after a fixed wait. OnEvent hides the canvas and advances on the first
    /// ability execution.
    /// </summary>
    private IEnumerator ProtocolD4(){
        yield return new WaitUntil(() => SceneManager.GetActiveScene().name == "Fight");
        GameObject.Find("PauseButton").SetActive(false);
        GameObject.Find("GameModeButton").SetActive(false);
        GameObject.Find("GameManager").GetComponent<DALVIVAN_GameManager>().GetEnemyCharacters()[0].AddTimeOffset(-0.1f);
        yield return new WaitForSeconds(Constants.TRANSITION_STANDARD_TIME*4.2f+ Constants.DRIVE_TO_SCREEN_MARGIN_VALUE);
        tutorialCanvas = Instantiate(Canvases[16]);
        CheckAspectRatio();
    }
    /// <summary>
    /// D5 shows canvas 1 on Rewards after 4.5 seconds; its button advances to D6 and requests Map.
    /// </summary>
    private IEnumerator ProtocolD5(){
        yield return new WaitUntil(() => SceneManager.GetActiveScene().name == "Rewards");
        GameObject.Find("Button Retry").gameObject.SetActive(false);
        yield return new WaitForSeconds(4.5f);
        tutorialCanvas = Instantiate(Canvases[1]);
        CheckAspectRatio();
        tutorialCanvas.GetComponentInChildren<Button>().onClick.AddListener(()=>{
            StartCoroutine(ProtocolD5Actions());
        });
    }
    private IEnumerator ProtocolD5Actions(){
            AdvanceTutorial();
            yield return null;
            DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.CHANGE_SCENE,this, new DALVIVAN_ChangeSceneSender{sceneName = "Map"});
            tutorialCanvas.SetActive(false);
    }
    /// <summary>
    /// D6 works like ProtocolC10 but sets up the map from level 2 before advancing to E1.
    /// </summary>
    private IEnumerator ProtocolD6(){
        yield return new WaitUntil(() => SceneManager.GetActiveScene().name == "Map");
        tutorialCanvas = Instantiate(Canvases[3]);
        tutorialCanvas.GetComponentInChildren<Button>().onClick.AddListener(()=>{
            GameObject.Find("MenuManager(NotSingleton)").GetComponent<DALVIVAN_MapMenu>().ChoseLevel();
        });
        CheckAspectRatio();
        GameObject.Find("Button Nav Scene Back").SetActive(false);
        GameObject.Find("Button AutoWin").SetActive(false);
        GameObject.Find("MenuManager(NotSingleton)").GetComponent<DALVIVAN_MapMenu>().SetUpDataFromLevel(2,false);
        AdvanceTutorial();
    }

//E
    private void PrepareProtocolE(){
        // Rebuilds group E: three squad characters, the first fight of the third level of the
        // first chapter, a character list trimmed to three, and player Level 3 with 8 of 15
        // experience. It then loads PartySelection.
        ActualProtocol = TutorialProtocol.E1;
        DALVIVAN_PersistentDataManager.Instance.GetData().Player.Energy = DALVIVAN_PersistentDataManager.Instance.GetData().Player.Level+ 59;
        DALVIVAN_PersistentDataManager.Instance.Squad.Clear();
        DALVIVAN_PersistentDataManager.Instance.Squad.Add(DALVIVAN_PersistentDataManager.Instance.GetData().Player.Characters[0]); 
        DALVIVAN_PersistentDataManager.Instance.Squad.Add(DALVIVAN_PersistentDataManager.Instance.GetData().Player.Characters[1]);
        DALVIVAN_PersistentDataManager.Instance.Squad.Add(DALVIVAN_PersistentDataManager.Instance.GetData().Player.Characters[2]);
        DALVIVAN_PersistentDataManager.Instance.HardMode = false;
        DALVIVAN_PersistentDataManager.Instance.Chapter = DALVIVAN_PersistentDataManager.Instance.GetData().Chapters[0];
        DALVIVAN_PersistentDataManager.Instance.Level = DALVIVAN_PersistentDataManager.Instance.Chapter.Levels[2];
        DALVIVAN_PersistentDataManager.Instance.Fight = DALVIVAN_PersistentDataManager.Instance.Level.Fights[0];
        DALVIVAN_PersistentDataManager.Instance.NextFight = DALVIVAN_PersistentDataManager.Instance.Fight;
        // The guard skips the trim when there are three or fewer characters. With five characters,
        // RemoveRange(3, 2) drops indices 3 and 4.
        if(DALVIVAN_PersistentDataManager.Instance.GetData().Player.Characters.Count > 3)
            DALVIVAN_PersistentDataManager.Instance.GetData().Player.Characters.RemoveRange(3, DALVIVAN_PersistentDataManager.Instance.GetData().Player.Characters.Count - 3); //Aux
        DALVIVAN_PersistentDataManager.Instance.GetData().Player.Level = 3;
        DALVIVAN_PersistentDataManager.Instance.GetData().Player.Experience = 8;
        DALVIVAN_PersistentDataManager.Instance.GetData().Player.ExpToLevelUp = 15;
        StartCoroutine(LoadAsync("PartySelection"));
    }
    /// <summary>
    /// E1 waits for PartySelection, hides back, shows canvas 17 with no listener, sets multiplier
    /// 0.65, and advances at once to E2, which waits for Fight.
    /// </summary>
    private IEnumerator ProtocolE1(){
        yield return new WaitUntil(() => SceneManager.GetActiveScene().name == "PartySelection");
        GameObject.Find("Button Nav Scene Back").SetActive(false);
        tutorialCanvas = Instantiate(Canvases[17]);
        CheckAspectRatio();
        SetStatMultiplierToWave(DALVIVAN_PersistentDataManager.Instance.Fight, 0.65f, DALVIVAN_PersistentDataManager.Instance.GetData().GlobalVariablesCollection);
        AdvanceTutorial();
    }
    /// <summary>
    /// E2 hides pause in Fight and advances to E3, which waits for Rewards.
    /// </summary>
    private IEnumerator ProtocolE2(){
        yield return new WaitUntil(() => SceneManager.GetActiveScene().name == "Fight");
        GameObject.Find("PauseButton").SetActive(false);
        AdvanceTutorial();  
    }
    /// <summary>
    /// E3 shows canvas 1 on Rewards after 4.5 seconds, with the arrow under panel 0 hidden; its
    /// button starts ProtocolE3Actions.
    /// </summary>
    private IEnumerator ProtocolE3(){
        yield return new WaitUntil(() => SceneManager.GetActiveScene().name == "Rewards");
        GameObject.Find("Button Retry").gameObject.SetActive(false);
        yield return new WaitForSeconds(4.5f);
        tutorialCanvas = Instantiate(Canvases[1]);
        CheckAspectRatio();
        TransformUtils.RecursiveFindChild(tutorialCanvas.transform.GetChild(0), "TutorialArrow").gameObject.SetActive(false);
        tutorialCanvas.GetComponentInChildren<Button>().onClick.AddListener(()=>{
            StartCoroutine(ProtocolE3Actions());
        });
    }
    /// <summary>
    /// Unlocks the character named Bulletstorm, then advances to E4 and requests UnlockedCharacter.
    /// </summary>
    private IEnumerator ProtocolE3Actions(){
            DALVIVAN_PersistentDataManager.Instance.UnlockCharacter(DALVIVAN_PersistentDataManager.Instance.GetData().GetCharacterByName("Bulletstorm")); 
            AdvanceTutorial();
            yield return null;
            DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.CHANGE_SCENE,this, new DALVIVAN_ChangeSceneSender{sceneName = "UnlockedCharacter"});
            tutorialCanvas.SetActive(false);
    }
    /// <summary>
    /// E4 follows the ProtocolA6 flow with localization text 21 and leads to Map and F1.
    /// </summary>
    private IEnumerator ProtocolE4(){
        yield return new WaitUntil(() => SceneManager.GetActiveScene().name == "UnlockedCharacter");
        tutorialCanvas = Instantiate(Canvases[2]);
        CheckAspectRatio();
        GameObject buttonCool = GameObject.Find("Button Cool");
        buttonCool.SetActive(false);
        tutorialCanvas.GetComponentInChildren<DALVIVAN_LocalizationText>().SetText(21);
        tutorialCanvas.transform.GetChild(0).GetComponentInChildren<Button>().onClick.AddListener(()=>{
            tutorialCanvas.transform.GetChild(0).gameObject.SetActive(false);
            tutorialCanvas.transform.GetChild(1).gameObject.SetActive(true);            
            buttonCool.SetActive(true);
        });
        tutorialCanvas.transform.GetChild(1).GetComponentInChildren<Button>().onClick.AddListener(()=>{
            StartCoroutine(ProtocolE4Actions());
        });
        tutorialCanvas.transform.GetChild(1).gameObject.SetActive(false);
    }
    private IEnumerator ProtocolE4Actions(){
            AdvanceTutorial();
            yield return null;
            DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.CHANGE_SCENE,this, new DALVIVAN_ChangeSceneSender{sceneName = "Map"});
            tutorialCanvas.SetActive(false);
    }

//F
    private void PrepareProtocolF(){
        // Rebuilds group F. It sets three squad characters, trims the list to three, unlocks
        // Bulletstorm, and selects the third level of the first chapter. The second squad member
        // gets sub-rarity 1, its second ability off and 14 fragments, and two fights are marked
        // lost. It then loads Map.
        ActualProtocol = TutorialProtocol.F1;
        DALVIVAN_PersistentDataManager.Instance.GetData().Player.Energy = DALVIVAN_PersistentDataManager.Instance.GetData().Player.Level+ 59;
        DALVIVAN_PersistentDataManager.Instance.Squad.Clear();
        DALVIVAN_PersistentDataManager.Instance.Squad.Add(DALVIVAN_PersistentDataManager.Instance.GetData().Player.Characters[0]); 
        DALVIVAN_PersistentDataManager.Instance.Squad.Add(DALVIVAN_PersistentDataManager.Instance.GetData().Player.Characters[1]);
        DALVIVAN_PersistentDataManager.Instance.Squad.Add(DALVIVAN_PersistentDataManager.Instance.GetData().Player.Characters[2]);
        // Indexing Characters[2] above requires at least three characters, so Count - 3 is never
        // negative here; with exactly three, RemoveRange(3, 0) removes nothing.
        DALVIVAN_PersistentDataManager.Instance.GetData().Player.Characters.RemoveRange(3,DALVIVAN_PersistentDataManager.Instance.GetData().Player.Characters.Count - 3);
        DALVIVAN_PersistentDataManager.Instance.UnlockCharacter(DALVIVAN_PersistentDataManager.Instance.GetData().GetCharacterByName("Bulletstorm"));
        DALVIVAN_PersistentDataManager.Instance.HardMode = false;
        DALVIVAN_PersistentDataManager.Instance.Chapter = DALVIVAN_PersistentDataManager.Instance.GetData().Chapters[0];
        DALVIVAN_PersistentDataManager.Instance.Level = DALVIVAN_PersistentDataManager.Instance.Chapter.Levels[2];
        DALVIVAN_PersistentDataManager.Instance.Fight = DALVIVAN_PersistentDataManager.Instance.Level.Fights[0];
        DALVIVAN_PersistentDataManager.Instance.NextFight = DALVIVAN_PersistentDataManager.Instance.Fight;
        DALVIVAN_PersistentDataManager.Instance.Squad[1].SubRarity = 1;
        DALVIVAN_PersistentDataManager.Instance.Squad[1].Habilities[1].Activated = false;
        DALVIVANEditorData data = DALVIVAN_PersistentDataManager.Instance.GetData();
        // Passes 14 minus the held fragment count for the second character's name, so the total
        // reaches 14; holding 4 passes 10.
        data.Player.Fragments.AddObject(data.Player.Characters[1].Name,14-data.Player.Fragments.QuantityOf(data.Player.Characters[1].Name));
        // Marks the second fight of the first level of chapter 0 as lost with zero attempts, and
        // the first fight of chapter 1 as lost.
        DALVIVAN_PersistentDataManager.Instance.GetData().Chapters[0].Levels[0].Fights[1].Attempts = 0;
        DALVIVAN_PersistentDataManager.Instance.GetData().Chapters[0].Levels[0].Fights[1].Result.Result = FightEndResultData.ResultType.LOSE;
        DALVIVAN_PersistentDataManager.Instance.GetData().Chapters[1].Levels[0].Fights[0].Result.Result = FightEndResultData.ResultType.LOSE;
        DALVIVAN_PersistentDataManager.Instance.GetData().Player.Level = 3;
        DALVIVAN_PersistentDataManager.Instance.GetData().Player.Experience = 14;
        DALVIVAN_PersistentDataManager.Instance.GetData().Player.ExpToLevelUp = 15;
        StartCoroutine(LoadAsync("Map"));
    }
    /// <summary>
    /// F1 waits for Map, hides auto-win and back, sets up level 2, and shows canvas 18. Its second
    /// button restores the back button and advances to F2, which waits for WorldSelection.
    /// </summary>
    private IEnumerator ProtocolF1(){
        yield return new WaitUntil(() => SceneManager.GetActiveScene().name == "Map");
        // The back button is found before it is hidden and kept in a local, because
        // GameObject.Find cannot return it once it is inactive and the listener below needs it.
        GameObject backButton = GameObject.Find("Button Nav Scene Back");
        GameObject.Find("Button AutoWin").SetActive(false);
        backButton.SetActive(false);
        GameObject.Find("MenuManager(NotSingleton)").GetComponent<DALVIVAN_MapMenu>().SetUpDataFromLevel(2,false);
        tutorialCanvas = Instantiate(Canvases[18]);
        CheckAspectRatio();
        tutorialCanvas.GetComponentsInChildren<Button>(true)[0].onClick.AddListener(()=>{
            tutorialCanvas.transform.GetChild(0).gameObject.SetActive(false);
            tutorialCanvas.transform.GetChild(1).gameObject.SetActive(true);            
        });
        tutorialCanvas.GetComponentsInChildren<Button>(true)[1].onClick.AddListener(()=>{
            tutorialCanvas.transform.GetChild(1).gameObject.SetActive(false);            
            tutorialCanvas.transform.GetChild(2).gameObject.SetActive(true);
            backButton.SetActive(true);
            AdvanceTutorial();  
        });
    }
    /// <summary>
    /// F2 waits for WorldSelection, hides back, and shows canvas 19, whose first button calls
    /// PostLoadWorld(true) on the world(Clone) object. It advances at once to F3, which waits for
    /// Map.
    /// </summary>
    private IEnumerator ProtocolF2(){
        yield return new WaitUntil(() => SceneManager.GetActiveScene().name == "WorldSelection");
        GameObject.Find("Button Nav Scene Back").SetActive(false);
        tutorialCanvas = Instantiate(Canvases[19]);
        tutorialCanvas.GetComponentsInChildren<Button>(true)[0].onClick.AddListener(()=>{ 
            GameObject.Find("world(Clone)").GetComponent<WorldController>().PostLoadWorld(true);
        });
        CheckAspectRatio();
        AdvanceTutorial();
    }
    /// <summary>
    /// F3 waits for Map, hides back and the auto-win button under Level Panel, sets up level 0,
    /// shows canvas 20, and advances to F4A.
    /// </summary>
    private IEnumerator ProtocolF3(){
        yield return new WaitUntil(() => SceneManager.GetActiveScene().name == "Map");
        GameObject.Find("Button Nav Scene Back").SetActive(false);
        // Level Panel is found with GameObject.Find, so it must be active; the auto-win button
        // under it is reached through RecursiveFindChild.
        TransformUtils.RecursiveFindChild(GameObject.Find("Level Panel").transform, "Button AutoWin").gameObject.SetActive(false);
        GameObject.Find("MenuManager(NotSingleton)").GetComponent<DALVIVAN_MapMenu>().SetUpDataFromLevel(0,false); // Para que se libere la misión del comienzo
        tutorialCanvas = Instantiate(Canvases[20]);
        CheckAspectRatio();
        AdvanceTutorial();
    }
    /// <summary>
    /// F4A follows the ProtocolD1A flow on canvas 21. Its first button advances to F4, which leaves
    /// the next two steps to OnEvent.
    /// </summary>
    private IEnumerator ProtocolF4A(){
        yield return new WaitUntil(() => SceneManager.GetActiveScene().name == "PartySelection");
        GameObject.Find("Button Nav Scene Back").SetActive(false);
        GameObject.Find("Button Play").SetActive(false);
        tutorialCanvas = Instantiate(Canvases[21]);
        tutorialCanvas.GetComponentsInChildren<Button>(true)[0].onClick.AddListener(()=>{
            tutorialCanvas.transform.GetChild(0).gameObject.SetActive(false);
            tutorialCanvas.transform.GetChild(1).gameObject.SetActive(true);
            AdvanceTutorial();
        });
        CheckAspectRatio();
        //To keep the piece in RED
        SetStatMultiplierToWave(DALVIVAN_PersistentDataManager.Instance.Fight,0.7f, DALVIVAN_PersistentDataManager.Instance.GetData().GlobalVariablesCollection);
    }
    /// <summary>
    /// F4b mirrors ProtocolB4 and advances to F5.
    /// </summary>
    private IEnumerator ProtocolF4b(){
        yield return new WaitForSeconds(0.1f);
        GameObject.Find("Button Nav Scene Back").SetActive(false);
        TransformUtils.RecursiveFindChild(GameObject.Find("Nav Bottom Panel").transform, "Button Play").gameObject.SetActive(true);
        AdvanceTutorial();
    }
    /// <summary>
    /// F5 hides pause in Fight and advances at once to F6, which waits for Rewards.
    /// </summary>
    private IEnumerator ProtocolF5(){
        yield return new WaitUntil(() => SceneManager.GetActiveScene().name == "Fight");
        GameObject.Find("PauseButton").SetActive(false);
        AdvanceTutorial();  
    }
    /// <summary>
    /// F6 waits for Rewards, hides Retry, Continue and Character Piece Holder, and shows canvas 22
    /// after 4.5 seconds. Its second button advances to F7 and starts ProtocolF6Actions.
    /// </summary>
    private IEnumerator ProtocolF6(){
        yield return new WaitUntil(() => SceneManager.GetActiveScene().name == "Rewards");
        GameObject.Find("Button Retry").gameObject.SetActive(false);
        GameObject.Find("Button Continue").SetActive(false);
        GameObject.Find("Character Piece Holder").SetActive(false);
        yield return new WaitForSeconds(4.5f);
        tutorialCanvas = Instantiate(Canvases[22]);
        CheckAspectRatio();
        tutorialCanvas.GetComponentInChildren<Button>().onClick.AddListener(()=>{
            GameObject.Find("MenuManager(NotSingleton)").GetComponent<DALVIVAN_RewardsManager>().ChangeToScene();   
            tutorialCanvas.transform.GetChild(0).gameObject.SetActive(false);
            tutorialCanvas.transform.GetChild(1).gameObject.SetActive(true);
        });
        // AdvanceTutorial runs before ProtocolF6Actions, so ProtocolF7 is already waiting for
        // CharacterProfile when that scene is requested.
        tutorialCanvas.GetComponentsInChildren<Button>(true)[1].onClick.AddListener(()=>{
            AdvanceTutorial();
            StartCoroutine(ProtocolF6Actions());
        });
    }
    /// <summary>
    /// Sets GalleryCharacter to the second player character, waits one frame, then requests
    /// CharacterProfile.
    /// </summary>
    private IEnumerator ProtocolF6Actions(){
            DALVIVAN_PersistentDataManager.Instance.GalleryCharacter = DALVIVAN_PersistentDataManager.Instance.GetData().Player.Characters[1];
            yield return null;
            DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.CHANGE_SCENE,this, new DALVIVAN_ChangeSceneSender{sceneName = "CharacterProfile"});
            tutorialCanvas.SetActive(false);
    }
    /// <summary>
    /// F7 is the last step; it waits for CharacterProfile and shows canvas 23. Button 0 reveals
    /// panel 1. Button 1 upgrades sub-rarity and, through ProtocolF7Actions, shows panel 2 after
    /// 4.5 seconds. Button 2 hides the canvas, restores back, and advances to Count, which ends the
    /// tutorial.
    /// </summary>
    private IEnumerator ProtocolF7(){
        yield return new WaitUntil(() => SceneManager.GetActiveScene().name == "CharacterProfile");
        tutorialCanvas = Instantiate(Canvases[23]);
        CheckAspectRatio();
        tutorialCanvas.GetComponentsInChildren<Button>(true)[0].onClick.AddListener(()=>{
            tutorialCanvas.transform.GetChild(0).gameObject.SetActive(false);
            tutorialCanvas.transform.GetChild(1).gameObject.SetActive(true);            
        });
        tutorialCanvas.GetComponentsInChildren<Button>(true)[1].onClick.AddListener(()=>{
            GameObject.Find("MenuManager(NotSingleton)").GetComponent<CharacterProfileMenu>().UpgradeSubRarity();
            tutorialCanvas.transform.GetChild(1).gameObject.SetActive(false);            
            StartCoroutine(ProtocolF7Actions());
        });
        // Found while still active and kept for button 2's listener, as in ProtocolF1.
        GameObject backButton = GameObject.Find("Button Nav Scene Back");
        backButton.SetActive(false);
        tutorialCanvas.GetComponentsInChildren<Button>(true)[2].onClick.AddListener(()=>{
            tutorialCanvas.SetActive(false);
            backButton.SetActive(true);
            AdvanceTutorial();
        });
    }
    private IEnumerator ProtocolF7Actions(){
        yield return new WaitForSeconds(4.5f);
        tutorialCanvas.transform.GetChild(2).gameObject.SetActive(true);    
    }
    //Things that every canvas needs
    private void CheckAspectRatio(){
        // Call this right after tutorialCanvas is assigned, because the coroutine reads that field
        // when it starts and again after its wait.
        StartCoroutine(CheckAspectRatioCoroutine());
    }
    private IEnumerator CheckAspectRatioCoroutine(){
        // In CanvasScaler, matchWidthOrHeight 0 matches width and 1 matches height. A negative
        // actualScaleFactor picks width; zero or positive picks height.
        tutorialCanvas.GetComponent<CanvasScaler>().matchWidthOrHeight = actualScaleFactor < 0?0:1;
        // SetUp runs after the next fixed update, not in the frame the canvas was instantiated. If
        // tutorialCanvas were replaced during the wait, the newer canvas would be the one set up.
        yield return new WaitForFixedUpdate();
        // includeInactive is true so that movers on hidden panels are set up now, before those
        // panels are shown.
        DALVIVAN_LinearMovement[] linearMovementObjects = tutorialCanvas.GetComponentsInChildren<DALVIVAN_LinearMovement>(true);
        foreach(var linearMovement in linearMovementObjects){ 
            linearMovement.SetUp(); //Cambiar a horizontal o vertical
        }    
    }
    /// <summary>
    /// Logs the step the component was on when destroyed; after the last step this sends
    /// Tutorial:ExitOn:Count.
    /// </summary>
    private void OnDestroy() {
        GameAnalytics.NewDesignEvent("Tutorial:ExitOn:" + ActualProtocol);
    }
}
