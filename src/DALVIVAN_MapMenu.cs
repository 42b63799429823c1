/*
 * Builds the chapter map screen for the chapter held by the persistent data manager. It places one
 * clickable icon per level and fills a shared level info panel when a level is picked. Awake shows
 * only that chapter's map, picks each icon's prefab from the level's blocked flag and fragment
 * prize, and wires the panel buttons once; Start then opens the panel on the next fight.
 * SetUpDataFromLevel stores the chosen level in currentLevel and index, which SetUpAttemptData,
 * the button handlers and both coroutines read later. Fragment-prize levels limit attempts, and
 * from three attempts on a twelve-hour countdown replaces the Fight and AutoWin buttons until it
 * ends or a refill is used.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using TMPro;
using System;
using ElveviaGames.AdMobManager;

public class DALVIVAN_MapMenu : MonoBehaviour {
	public TMPro.TextMeshProUGUI title;
	/// <summary>
	/// Instantiated icons in the same order as chapter.Levels, so levels[i] always belongs to
	/// chapter.Levels[i].
	/// </summary>
	private List<GameObject> levels;
	public GameObject canvasReference;
	public GameObject levelInfo;
	public GameObject levelPanel;
	public GameObject levelPanelBlocked;
	public GameObject levelPanelHard;
	public GameObject levelPanelBlockedHard;
	public GameObject levelBoss;
	public GameObject levelBossBlocked;
	public GameObject levelBossHard;
	public GameObject levelBossBlockedHard;
	/// <summary>
	/// Element 0 is the info panel's container sprite in normal mode and element 1 in hard mode.
	/// </summary>
	public Sprite[] panelContainer;

	/// <summary>
	/// One map object per chapter, indexed by the chapter's position in data.Chapters; Awake
	/// activates only the current one.
	/// </summary>
	[SerializeField]
	private GameObject[] Maps = null;
    private int chapterIndex;

    /// <summary>
    /// Shown by ChoseLevel and UseTickets when the player lacks energy; Start hides it.
    /// </summary>
    [SerializeField]
    private GameObject PopUp_Fuel = null;

    private Chapter chapter;

	/// <summary>
	/// 1 in hard mode and 0 otherwise, used directly as the index into each level's Fights list.
	/// </summary>
	private int isHard;
	/// <summary>
	/// Level last shown in the panel; the button handlers act on it, so SetUpDataFromLevel must
	/// have set it first.
	/// </summary>
	private ChapterLevelData currentLevel;
	/// <summary>
	/// Index of currentLevel in chapter.Levels; left unchanged when SetUpDataFromLevel receives an
	/// index past the end.
	/// </summary>
	private int index;
	/// <summary>
	/// Lets each icon's click callback look up its own level index.
	/// </summary>
	private Dictionary<GameObject, int> keys;
	/// <summary>
	/// Resting position of the panel, captured in Awake before any tween moves it; the slide-in
	/// starts from it.
	/// </summary>
	private Vector3 originPositionLevelInfo;
	/// <summary>
	/// Part of the PlayerPrefs key that records a video refill for this level on a given day.
	/// </summary>
	private string levelName;

	void Awake () {
		DALVIVANEditorData data = DALVIVAN_PersistentDataManager.Instance.GetData();
		chapter = DALVIVAN_PersistentDataManager.Instance.Chapter;
        // A chapter with an empty name falls back to data.Chapters[1], the second chapter in the
        // list.
        if(chapter.Name == string.Empty){
            chapter = data.Chapters[1];
        }
        // chapterIndex selects the map object below, so Maps must be ordered like data.Chapters.
        chapterIndex = data.Chapters.IndexOf(chapter);
        bool hard = DALVIVAN_PersistentDataManager.Instance.HardMode;
		isHard = hard ? 1 : 0;

		// Every map is hidden first so that only the current chapter's map stays active.
		foreach(GameObject m in Maps){
			m.SetActive(false);
		}

		Maps[chapterIndex].SetActive(true);
		// Hard mode tints the map with a fixed colour; normal mode resets it to white.
		Maps[chapterIndex].GetComponent<UnityEngine.UI.Image>().color = hard ? new Color(227/255f, 182/255f, 200/255f) : Color.white;

        title.text = chapter.Name;
		if(hard){
			title.text += " - HARD";
		}



		// The container sprite and both skull icons mark hard mode on the info panel.
		levelInfo.transform.RecursiveFindChild("Container").GetComponent<UnityEngine.UI.Image>().sprite = hard ? panelContainer[1] : panelContainer[0];
		levelInfo.transform.RecursiveFindChild ("Skull Hard").gameObject.SetActive (hard);
		levelInfo.transform.RecursiveFindChild ("Skull Hard (1)").gameObject.SetActive (hard);

		// Listeners are added once here; both ReloadHard buttons call UseReloadHard, and every
		// handler acts on the level the panel last stored.
		levelInfo.transform.RecursiveFindChild ("Button Fight").GetComponent<Button> ().onClick.AddListener (ChoseLevel);
		levelInfo.transform.RecursiveFindChild ("Button AutoWin").GetComponent<Button> ().onClick.AddListener (UseTickets);
		levelInfo.transform.RecursiveFindChild ("Button ReloadHard").GetComponent<Button> ().onClick.AddListener (UseReloadHard);
		levelInfo.transform.RecursiveFindChild ("Button ReloadVideo").GetComponent<Button> ().onClick.AddListener (UseReloadVideo);
		levelInfo.transform.RecursiveFindChild ("Button ReloadHard (1)").GetComponent<Button> ().onClick.AddListener (UseReloadHard);
		
		originPositionLevelInfo = levelInfo.transform.position;

		levels = new List<GameObject> ();
		keys = new Dictionary<GameObject, int> ();
		// GetComponentsInChildren includes the holder itself at element 0, so level i is parented
		// to element i + 1; the first level goes to element 1.
		Transform[] levelsHolder = Maps[chapterIndex].transform.RecursiveFindChild ("Map Levels").GetComponentsInChildren<Transform> ();

		for (int i = 0; i < chapter.Levels.Count; i++) {
			//Instantiate the level icon on the right hierarchy (index of the level that's not activated on first)
			//make the level with the boss of the chapter a bigger version of the level icon
			if (i < chapter.Levels.Count - 1) {
				GameObject panelLevel = null;
				// A fragment prize selects the Hard prefab family and a blocked fight its locked
				// variant; a blocked level that awards fragments gets levelPanelBlockedHard.
				if(chapter.Levels[i].Fights[isHard].Prize.nFragments > 0){
					if(chapter.Levels[i].Fights[isHard].Blocked){
						panelLevel = levelPanelBlockedHard;
					}
					else{
						panelLevel = levelPanelHard;	
					}
				}else{
					if(chapter.Levels[i].Fights[isHard].Blocked){
						panelLevel = levelPanelBlocked;
					}
					else{
						panelLevel = levelPanel;
					}
				}
				// Instantiate places the icon at the world origin under its slot, hence the local
				// reset below.
				levels.Add (Instantiate (panelLevel, Vector3.zero, Quaternion.identity, levelsHolder [i + 1]));
			} else if (i == chapter.Levels.Count - 1) {
				// The last level uses the larger boss prefabs, chosen by the same two tests.
				GameObject panelBoss = null;
				if(chapter.Levels[i].Fights[isHard].Prize.nFragments > 0){
					if(chapter.Levels[i].Fights[isHard].Blocked){
						panelBoss = levelBossBlockedHard;
					}
					else{
						panelBoss = levelBossHard;	
					}
				}else{
					if(chapter.Levels[i].Fights[isHard].Blocked){
						panelBoss = levelBossBlocked;
					}
					else{
						panelBoss = levelBoss;
					}
				}
				levels.Add (Instantiate (panelBoss, Vector3.zero, Quaternion.identity, levelsHolder [i + 1]));
			}
			// Each pass adds exactly one icon, so levels[i] exists here; zeroing the local
			// position puts the icon on its slot.
			levels [i].transform.localPosition = Vector3.zero;
			levels [i].transform.RecursiveFindChild ("Level Name").GetComponent<TextMeshProUGUI> ().text = chapter.Levels [i].Name;
			keys.Add (levels [i], i);

			//To apply the correct highlighted on the level container
			GameObject go = levels [i];
			// A PointerClick trigger opens the panel for this icon; go is a new variable each
			// pass, so every callback looks up its own icon.
			EventTrigger trigger = go.AddComponent<EventTrigger> ();
			EventTrigger.Entry mouseDownEvent = new EventTrigger.Entry ();
			mouseDownEvent.eventID = EventTriggerType.PointerClick;
			mouseDownEvent.callback.AddListener ((eventData) => {
				SetUpDataFromLevel (keys [go]);
			});
			trigger.triggers.Add (mouseDownEvent);
			// The controller's selected look reuses the button's highlighted sprite.
			go.GetComponent<DALVIVAN_LevelController>().SelectedSprite = go.GetComponent<Button>().spriteState.highlightedSprite;

			//Give it different star states for each level
			Button[] starHolder = levels [i].transform.RecursiveFindChild ("Stars holder").GetComponentsInChildren<Button> ();
			// WIN_1 to WIN_3 make the first one to three star buttons interactable; any other
			// result leaves them as the prefab set them. "Stars holder" needs at least three
			// buttons.
			switch (chapter.Levels [i].Fights[isHard].Result.Result) {
			case FightEndResultData.ResultType.WIN_1:
				starHolder [0].interactable = true;
				break;
			case FightEndResultData.ResultType.WIN_2:
				starHolder [0].interactable = true;
				starHolder [1].interactable = true;
				break;
			case FightEndResultData.ResultType.WIN_3:
				starHolder [0].interactable = true;
				starHolder [1].interactable = true;
				starHolder [2].interactable = true;
				break;
			default:
				break;
			}

			// Fragment levels log the prize and show the fragment's icon on the map icon.
			if(chapter.Levels[i].Fights[isHard].Prize.nFragments > 0){
				Debug.LogFormat("Chapter {0} - Level {1} - Prize Fragment: {2}", chapter.Name, chapter.Levels[i].Name, chapter.Levels[i].Fights[isHard].Prize.Fragment);
                levels[i].transform.RecursiveFindChild("Char Piece").GetComponent<UnityEngine.UI.Image>().sprite = DALVIVAN_PersistentDataManager.Instance.GetFragment(chapter.Levels[i].Fights[isHard].Prize.Fragment).Icon;
            }
		}
	}

	private void Start(){
		// Opens the panel on the next fight of the chapter, muted so no click sound is posted at
		// scene start.
		SetUpDataFromLevel (DALVIVAN_PersistentDataManager.Instance.GetNextFightOfCurrentChapter(), true);
        PopUp_Fuel.SetActive(false);
    }

	public void HideData(){
		levelInfo.SetActive (false);
	}

	public void SetUpDataFromLevel(int index, bool muted = false){
		// Stops a Tick countdown or ChangeButtons fade started for the previously shown level
		// before the panel is rebuilt.
		StopAllCoroutines ();

		if (!muted) {
			DALVIVAN_EventManager.Instance.PostNotification (EVENT_TYPE.ON_CLICK_BUTTON_GENERIC, this, null);
		}

		// Snaps the panel 400 units right of its saved x with zero duration, then slides it 400
		// left over 0.25 s, ending on the saved x.
		levelInfo.transform.DOMoveX (originPositionLevelInfo.x+400, 0, false);
		levelInfo.transform.DOMoveX (-400, 0.25f, false).SetRelative ();

		EventSystem.current.SetSelectedGameObject (null);
		for (int i = 0; i < chapter.Levels.Count; i++) {
			// Highlights only the icon at index; an index past the end leaves every icon
			// deselected.
			levels [i].GetComponent<DALVIVAN_LevelController> ().Select (i == index);
		}

		levelInfo.SetActive (true);

		// An index past the last level stops here after the panel is shown, keeping currentLevel
		// and this.index from the previous selection.
		if (index >= chapter.Levels.Count)
			return;

		currentLevel = chapter.Levels [index];
        levelName = currentLevel.Name;
		this.index = index;

        // The "World name" label receives the level's name and "Level name" receives the chapter's
        // name.
        levelInfo.transform.RecursiveFindChild("Level holder").GetComponent<Image>().sprite = chapter.Image;
        levelInfo.transform.RecursiveFindChild("World name").GetComponent<TextMeshProUGUI>().text = levelName;
        levelInfo.transform.RecursiveFindChild("Level name").GetComponent<TextMeshProUGUI>().text = chapter.Name;
		levelInfo.transform.RecursiveFindChild ("Locked Level").gameObject.SetActive (currentLevel.Fights[isHard].Blocked);

		// The panel is reused for every level, so unlike the map icons every case sets all three
		// stars explicitly.
		Button[] starHolder = levelInfo.transform.RecursiveFindChild ("Star Holder").GetComponentsInChildren<Button> ();
		switch (currentLevel.Fights[isHard].Result.Result) {
		case FightEndResultData.ResultType.WIN_1:
			starHolder [0].interactable = true;
			starHolder [1].interactable = false;
			starHolder [2].interactable = false;
			break;
		case FightEndResultData.ResultType.WIN_2:
			starHolder [0].interactable = true;
			starHolder [1].interactable = true;
			starHolder [2].interactable = false;
			break;
		case FightEndResultData.ResultType.WIN_3:
			starHolder [0].interactable = true;
			starHolder [1].interactable = true;
			starHolder [2].interactable = true;
			break;
		default:
			starHolder [0].interactable = false;
			starHolder [1].interactable = false;
			starHolder [2].interactable = false;
			break;
		}

        //Prize data - Items and Piece
        Transform panelPrizes = levelInfo.transform.RecursiveFindChild("Items holder");
        // Prize object names are resolved to object data; only four slots exist, so objects beyond
        // the fourth are not shown. With two objects, slots 0 and 1 show and 2 and 3 hide.
        var objectDataFromLevel = DALVIVAN_PersistentDataManager.Instance.GetData().GetObjectsByStrings(currentLevel.Fights[isHard].Prize.Objects);
        for(int i = 0; i < 4; i++){
            panelPrizes.GetChild(i).gameObject.SetActive(i < objectDataFromLevel.Count);
        }
        
        for(int i = 0; i < 4; i++){
            if (i < objectDataFromLevel.Count){
                panelPrizes.GetChild(i).transform.RecursiveFindChild("Object").GetComponent<UnityEngine.UI.Image>().sprite = objectDataFromLevel[i].Icon;
                // The slot frame comes from the player's frame for the object's category.
                panelPrizes.GetChild(i).transform.RecursiveFindChild("Holder").GetComponent<UnityEngine.UI.Image>().sprite = GetFrameForObject(objectDataFromLevel[i].Name, DALVIVAN_PersistentDataManager.Instance.GetData().Player);
            }
        }

		// The fragment icon appears only for levels with a fragment prize and is hidden otherwise.
		if (chapter.Levels [index].Fights[isHard].Prize.nFragments > 0) {
			levelInfo.transform.RecursiveFindChild ("Char Piece").gameObject.SetActive(true);
			levelInfo.transform.RecursiveFindChild ("Char Piece").GetComponent<UnityEngine.UI.Image> ().sprite = DALVIVAN_PersistentDataManager.Instance.GetFragment(chapter.Levels [index].Fights[isHard].Prize.Fragment).Icon;
		} else {
			levelInfo.transform.RecursiveFindChild ("Char Piece").gameObject.SetActive(false);
		}

		//button and attempts holders
		SetUpAttemptData();
	}

	/// <summary>
	/// Registers currentLevel with the data manager, which UseTickets later reads back as Level,
	/// then chooses the attempt display and buttons from its attempt count.
	/// </summary>
	private void SetUpAttemptData(){
		//Attempts data
		DALVIVAN_PersistentDataManager.Instance.SetLevel (currentLevel);
		int attempts = DALVIVAN_PersistentDataManager.Instance.Level.Fights[isHard].Attempts;
		// Only fragment-prize levels limit attempts; a count above 2 switches the panel to the
		// countdown and refill buttons.
		if(chapter.Levels[index].Fights[isHard].Prize.nFragments > 0){
			GameObject attemptHolder = levelInfo.transform.RecursiveFindChild ("Attempts").gameObject;
			if(attempts > 2){
				attemptHolder.gameObject.SetActive(false);
				levelInfo.transform.RecursiveFindChild("Attempts Text").gameObject.SetActive(false);
				levelInfo.transform.RecursiveFindChild("Counter").gameObject.SetActive(true);
				SetUpButtonsHaveNoAttempts();
				// Tick counts down to the end of the lockout and then refreshes the panel.
				StartCoroutine(Tick(levelInfo.transform.RecursiveFindChild("Counter").GetComponent<TextMeshProUGUI>(), chapter.Levels[index]));
			}
			else{
				attemptHolder.gameObject.SetActive(true);
                levelInfo.transform.RecursiveFindChild("Attempts Text").gameObject.SetActive(true);
                for (int i = 0; i < 3; i++){
					// Each tick marks a used attempt; with 2 attempts ticks 0 and 1 show and tick
					// 2 hides.
					attemptHolder.transform.GetChild(i).RecursiveFindChild ("Tick").gameObject.SetActive (attempts > i);
				}
				levelInfo.transform.RecursiveFindChild ("Counter").gameObject.SetActive (false);
				SetUpButtonsHaveAttempts (attempts);
			}
		}else{
			// Levels without fragments show no attempt UI, but the count is still passed on for
			// the buttons.
			levelInfo.transform.RecursiveFindChild("Attempts").gameObject.SetActive(false);
            levelInfo.transform.RecursiveFindChild("Attempts Text").gameObject.SetActive(false);
			SetUpButtonsHaveAttempts(attempts);
		}

		// The Fight label shows the energy cost and the AutoWin label the ticket cost.
		levelInfo.transform.RecursiveFindChild("Button Fight").GetChild(0).GetComponent<TextMeshProUGUI>().text = currentLevel.Fights[isHard].EnergyCost.ToString();
		levelInfo.transform.RecursiveFindChild("Button AutoWin").GetChild(0).GetComponent<TextMeshProUGUI>().text = currentLevel.Fights[isHard].TicketCost.ToString();
	}

	/// <summary>
	/// Shows Fight and AutoWin; in hard mode the three reload buttons are hidden first.
	/// </summary>
	private void SetUpButtonsHaveAttempts(int attempts){
		levelInfo.transform.RecursiveFindChild ("Button Fight").gameObject.SetActive (true);
		levelInfo.transform.RecursiveFindChild ("Button AutoWin").gameObject.SetActive (true);
		if (isHard > 0) {
			levelInfo.transform.RecursiveFindChild ("Button ReloadHard").gameObject.SetActive (false);
			levelInfo.transform.RecursiveFindChild ("Button ReloadVideo").gameObject.SetActive (false);
			levelInfo.transform.RecursiveFindChild ("Button ReloadHard (1)").gameObject.SetActive (false);
		}
		levelInfo.transform.RecursiveFindChild ("Button Fight").GetComponent<Button> ().interactable = !chapter.Levels[index].Fights[isHard].Blocked;
		// Missing energy only dims Fight to 0.85 alpha; the button stays usable and ChoseLevel
		// then opens the fuel popup.
		levelInfo.transform.RecursiveFindChild ("Button Fight").GetComponent<CanvasGroup> ().alpha = DALVIVAN_PersistentDataManager.Instance.CheckHasEnergy ()  ? 1f : 0.85f;

		if (isHard > 0) {
			// In hard mode a level that is not blocked also needs an attempt left.
			levelInfo.transform.RecursiveFindChild ("Button Fight").GetComponent<Button> ().interactable = attempts < 3 && !chapter.Levels[index].Fights[isHard].Blocked;
			// AutoWin needs enough tickets and a previous three-star win on this fight; hard mode
			// also needs fewer than 3 attempts. With 10 tickets, cost 3 and a WIN_2 result it is
			// disabled.
			levelInfo.transform.RecursiveFindChild ("Button AutoWin").GetComponent<Button> ().interactable = DALVIVAN_PersistentDataManager.Instance.GetData().Player.Tickets >= currentLevel.Fights[1].TicketCost
			&& chapter.Levels[index].Fights [1].Result.Result == FightEndResultData.ResultType.WIN_3 && attempts < 3 ;
		} else {
			levelInfo.transform.RecursiveFindChild ("Button AutoWin").GetComponent<Button> ().interactable = DALVIVAN_PersistentDataManager.Instance.GetData().Player.Tickets >= currentLevel.Fights[0].TicketCost
			&& chapter.Levels[index].Fights [0].Result.Result == FightEndResultData.ResultType.WIN_3;
		}
	}

	/// <summary>
	/// Replaces Fight and AutoWin with refill buttons once a level's attempts are used up.
	/// </summary>
	private void SetUpButtonsHaveNoAttempts(){
		levelInfo.transform.RecursiveFindChild ("Button Fight").gameObject.SetActive (false);
		levelInfo.transform.RecursiveFindChild ("Button AutoWin").gameObject.SetActive (false);
		// The key stores day + month * 100 of the last video refill, so 5 March gives 305. A
		// stored value that is not today's, including the -1 default, offers both the paid and the
		// video refill; otherwise only the "(1)" paid button shows.
		if (PlayerPrefs.GetInt ("AttemptRefill" + levelName, -1) != DateTime.Today.Day + DateTime.Today.Month * 100) {
			levelInfo.transform.RecursiveFindChild ("Button ReloadHard").gameObject.SetActive (true);
			levelInfo.transform.RecursiveFindChild ("Button ReloadVideo").gameObject.SetActive (true);
			levelInfo.transform.RecursiveFindChild ("Button ReloadHard (1)").gameObject.SetActive (false);
			// The paid refill is enabled only when the player's HardCoin covers
			// HARDCOIN_ENERGY_VALUE.
			levelInfo.transform.RecursiveFindChild ("Button ReloadHard").GetComponent<Button> ().interactable = DALVIVAN_PersistentDataManager.Instance.GetData().Player.HardCoin >= Constants.HARDCOIN_ENERGY_VALUE;
		} else {
			levelInfo.transform.RecursiveFindChild ("Button ReloadHard").gameObject.SetActive (false);
			levelInfo.transform.RecursiveFindChild ("Button ReloadVideo").gameObject.SetActive (false);
			levelInfo.transform.RecursiveFindChild ("Button ReloadHard (1)").gameObject.SetActive (true);
			levelInfo.transform.RecursiveFindChild ("Button ReloadHard (1)").GetComponent<Button> ().interactable = DALVIVAN_PersistentDataManager.Instance.GetData().Player.HardCoin >= Constants.HARDCOIN_ENERGY_VALUE;
		}
	}

	/// <summary>
	/// Auto-wins the level: with energy, deducts tickets and energy, marks the run as won by
	/// tickets, counts an attempt on fragment levels, records 3 stars and moves to the Rewards
	/// scene.
	/// </summary>
	public void UseTickets(){
		if (DALVIVAN_PersistentDataManager.Instance.CheckHasEnergy ()) {
			DALVIVAN_EventManager.Instance.PostNotification (EVENT_TYPE.ON_CLICK_LEVEL, this, null);

            DALVIVAN_PersistentDataManager.Instance.GetData().Player.Tickets -= currentLevel.Fights[isHard].TicketCost;
            DALVIVAN_PersistentDataManager.Instance.GetData().Player.Energy -= currentLevel.Fights[isHard].EnergyCost;

            DALVIVAN_PersistentDataManager.Instance.UsedTickets = true;
			DALVIVAN_PersistentDataManager.Instance.levelStartedFromSearch = false;
			// Level is the one SetUpAttemptData registered, so only fragment-prize fights spend an
			// attempt here.
			if (DALVIVAN_PersistentDataManager.Instance.Level.Fights[isHard].Prize.nFragments > 0) {
				DALVIVAN_PersistentDataManager.Instance.Level.Fights[isHard].DoLevelAttempt();
			}
			PlayerPrefs.SetInt ("StarsResult", 3);
			// A LOSE result on the data manager's current Fight becomes WIN_3; any other result is
			// left unchanged.
			if (DALVIVAN_PersistentDataManager.Instance.Fight.Result.Result == FightEndResultData.ResultType.LOSE) {
				DALVIVAN_PersistentDataManager.Instance.Fight.Result.Result = FightEndResultData.ResultType.WIN_3;
			}

			DALVIVAN_OnFightEnd data = new DALVIVAN_OnFightEnd (){
				hardMode = (isHard == 1)	
			};

			// ON_END_FIGHT, carrying the hard mode flag, is posted before the scene change.
			DALVIVAN_EventManager.Instance.PostNotification (EVENT_TYPE.ON_END_FIGHT, this, data);
			DALVIVAN_EventManager.Instance.PostNotification (EVENT_TYPE.CHANGE_SCENE, this, new DALVIVAN_ChangeSceneSender () {
				sceneName = "Rewards"
			});
		} else {
			PopUp_Fuel.SetActive (true);
		}
	}

	/// <summary>
	/// Only checks energy before opening PartySelection; no currency is deducted here.
	/// </summary>
	public void ChoseLevel(){
		if (DALVIVAN_PersistentDataManager.Instance.CheckHasEnergy ()) {
			DALVIVAN_EventManager.Instance.PostNotification (EVENT_TYPE.ON_CLICK_LEVEL, this, null);
			DALVIVAN_PersistentDataManager.Instance.levelStartedFromSearch = false;
			DALVIVAN_EventManager.Instance.PostNotification (EVENT_TYPE.CHANGE_SCENE, this, new DALVIVAN_ChangeSceneSender () {
				sceneName = "PartySelection"	
			});
		} else {
			PopUp_Fuel.SetActive (true);
		}
	}

	/// <summary>
	/// Resets the attempts, charges HARDCOIN_ENERGY_VALUE in HardCoin, saves, refreshes the top
	/// bar, then fades the buttons over.
	/// </summary>
	public void UseReloadHard(){
        currentLevel.Fights[isHard].ResetLevelAttempts();
		DALVIVAN_PersistentDataManager.Instance.RemoveCurrency(ShopItemBase.ShopCoin.HARDCOIN, Constants.HARDCOIN_ENERGY_VALUE);
        DALVIVAN_PersistentDataManager.Instance.SavePlayerData();
        DALVIVAN_EventManager.Instance.PostNotification (EVENT_TYPE.UPDATE_MAIN_BAR_DATA, this, null);
        StartCoroutine (ChangeButtons ());
    }

	public void UseReloadVideo(){
		// The first callback does nothing; the second resets attempts, saves, and stores today's
		// day + month * 100 key so the video refill is hidden until the day changes.
		AdMobManager.Instance.ShowRewardedVideo (() => {}, () => {
			currentLevel.Fights[isHard].ResetLevelAttempts();
			DALVIVAN_PersistentDataManager.Instance.SavePlayerData();
            DALVIVAN_EventManager.Instance.PostNotification (EVENT_TYPE.UPDATE_MAIN_BAR_DATA, this, null);
			PlayerPrefs.SetInt ("AttemptRefill" + levelName, DateTime.Today.Day + DateTime.Today.Month*100);
			StartCoroutine (ChangeButtons ());
		});
	}

	/// <summary>
	/// Notes which reload buttons are visible, rebuilds the panel with SetUpAttemptData, then shows
	/// those buttons again to fade them out while Fight and AutoWin fade in at 2 alpha per second,
	/// about half a second.
	/// </summary>
	private IEnumerator ChangeButtons(){
        List<CanvasGroup> fadeInElements = new List<CanvasGroup>();
        List<CanvasGroup> fadeOutElements = new List<CanvasGroup>();
        
		GameObject reloadButton = levelInfo.transform.RecursiveFindChild ("Button ReloadHard").gameObject;
        if (reloadButton.activeSelf){
            fadeOutElements.Add(reloadButton.GetComponent<CanvasGroup>());
        }

		reloadButton = levelInfo.transform.RecursiveFindChild ("Button ReloadVideo").gameObject;
        if (reloadButton.activeSelf){
            fadeOutElements.Add(reloadButton.GetComponent<CanvasGroup>());
        }

		reloadButton = levelInfo.transform.RecursiveFindChild ("Button ReloadHard (1)").gameObject;
        if (reloadButton.activeSelf){
            fadeOutElements.Add(reloadButton.GetComponent<CanvasGroup>());
        }

        // Visibility is read above before this call, which hides the reload buttons now that
        // attempts were reset.
        SetUpAttemptData();

        fadeInElements.Add(levelInfo.transform.RecursiveFindChild("Button Fight").GetComponent<CanvasGroup>());
        fadeInElements.Add(levelInfo.transform.RecursiveFindChild("Button AutoWin").GetComponent<CanvasGroup>());
        // The attempt rows stay hidden during the fade and return at the end.
        levelInfo.transform.RecursiveFindChild("Attempts").gameObject.SetActive(false);
        levelInfo.transform.RecursiveFindChild("Attempts Text").gameObject.SetActive(false);

        foreach (CanvasGroup cg in fadeInElements){
            cg.alpha = 0;
        }

        foreach (CanvasGroup cg in fadeOutElements){
            cg.gameObject.SetActive(true);
            cg.alpha = 1;
        }

        // Stops when the last fade-in group reaches 1 or the last fade-out group reaches 0; the
        // fade-out list needs at least one entry.
        while(fadeInElements[fadeInElements.Count-1].alpha < 1 && fadeOutElements[fadeOutElements.Count-1].alpha > 0){
            foreach (CanvasGroup cg in fadeInElements){
                cg.alpha += Time.deltaTime * 2;
            }
            
            foreach (CanvasGroup cg in fadeOutElements){
                cg.alpha -= Time.deltaTime * 2;
            }
            yield return null;
        }

        // Snaps to the final state, since the last frame can leave alpha short of 1 or above 0.
        foreach (CanvasGroup cg in fadeInElements){
            cg.alpha = 1;
        }

        foreach (CanvasGroup cg in fadeOutElements){
            cg.gameObject.SetActive(false);
        }

        // The attempt rows come back once the fade is done.
        levelInfo.transform.RecursiveFindChild("Attempts").gameObject.SetActive(true);
        levelInfo.transform.RecursiveFindChild("Attempts Text").gameObject.SetActive(true);

    }

    /// <summary>
    /// LastTime is read as a binary DateTime, and the lockout ends twelve hours after it. If it was
    /// 9 hours ago the label shows 03:00:00, updated once per second; a lockout already past skips
    /// the loop.
    /// </summary>
    private IEnumerator Tick(TextMeshProUGUI text, ChapterLevelData level){
        DateTime date = DateTime.FromBinary(Convert.ToInt64(level.Fights[isHard].LastTime));
        TimeSpan ts = new TimeSpan(12,0,0) - (DateTime.Now-date);
        while (ts.TotalSeconds > 0){
            text.text = ts.Hours.ToString("D2") + ":" + ts.Minutes.ToString("D2") + ":" + ts.Seconds.ToString("D2");
            yield return new WaitForSeconds(1);
            ts = new TimeSpan(12, 0, 0) - (DateTime.Now - date);
        }
        // Clears the attempts once the countdown ends and reopens the panel, unmuted, on
        // GetIndexOfLastLevel.
        level.Fights[isHard].Attempts = 0;
        SetUpDataFromLevel(DALVIVAN_PersistentDataManager.Instance.GetIndexOfLastLevel());
        
    }

    /// <summary>
    /// Searches all objects for the first one named key and returns the player's frame for its
    /// category; null if none matches.
    /// </summary>
    private Sprite GetFrameForObject(string key, PlayerData player){
        foreach (var item in DALVIVAN_PersistentDataManager.Instance.GetData().Objects){
            if (key == item.Name){
                return player.ObjectFrames[item.Category];
            }
        }
        return null;
    }

	/// <summary>
	/// Returns the Maps array itself, so callers see and change the same elements.
	/// </summary>
	public GameObject[] GetMaps(){
		return Maps;
	}
}
