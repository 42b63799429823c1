/*
 * Runs a turn-based fight scene. On Start it builds the chapter background, spawns up to four
 * squad characters and the first enemy wave, and subscribes to event-manager notifications. Each
 * CHARACTER_TURN first resolves start-of-turn states on the acting character. It then waits for
 * the player's skill choice in manual mode, or picks a target and skill itself. UseHability
 * applies damage, statuses or boosts, and can hand control to counter, double-attack, multi-heal
 * or special-cinematic coroutines; EndTurn and PostEndTurn then play queued post-turn buffs and
 * post CHARACTER_TURN_END. Handling CHARACTER_TURN_END removes the dead, then loads the next wave
 * or ends the fight with a star result. One turn's data lives in shared fields (actualCharacter,
 * actualEnemy, actualHability, the damage calculator), and the counterToUse and isUsingSpecialAnim
 * flags decide which coroutine may end the turn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene-wide manager reached through the static Instance and registered as an event listener; only
/// the first instance in a scene keeps running.
/// </summary>
public class DALVIVAN_GameManager : MonoBehaviour, IListener {
	#region Private Variables
	/// <summary>
	/// Living player characters in spawn order. When an enemy uses a single-target skill,
	/// PrepareScopes falls back to index 0 if no player has PROVOCATION.
	/// </summary>
	private List<DALVIVAN_CharacterController> playerCharacters;
	/// <summary>
	/// Living enemies of the current wave. SetUpWaveEnemy clears and refills it, and finding it
	/// empty after dead removal starts the next wave.
	/// </summary>
	private List<DALVIVAN_CharacterController> enemyCharacters;
	/// <summary>
	/// Characters reported by CHARACTER_DEATH. They stay in the side lists until
	/// RemoveDeadCharacters removes and destroys them, then this list is cleared.
	/// </summary>
	private List<DALVIVAN_CharacterController> deadCharacters;
	
	// Datos cargados en esta escena.
	private DALVIVANEditorData data;
	/// <summary>
	/// Fight being played: NextFight from the persistent data, or a fixed fallback fight when none
	/// is set.
	/// </summary>
	private FightData actualFight;
	/// <summary>
	/// 1-based index of the current wave, shown as waves/totalWaves; GoToNextWave pre-increments it
	/// before loading.
	/// </summary>
	private int         waves;
	/// <summary>
	/// Wave count of actualFight, read once in Start for the wave label.
	/// </summary>
	private int         totalWaves;
	private int         playerCharacterQuantity;
	private int         enemyCharacterQuantity;

	// State.
	private GameState actualGameState;

	// Damage Calculator.
	private DamageCalculatorData damagecalculator;

	/// <summary>
	/// Optional parent for spawned characters; if it is unassigned they stay at the scene root.
	/// </summary>
	[SerializeField]
	private GameObject dynamicContainer;
	
	// Hability in use
	private Hability actualHability;
	/// <summary>
	/// Copied from the chosen skill. SetUpSequence reads the proximity to decide how far an
	/// attacker travels in a special pose, and SpecialAttackFX passes the FX value to UseFX.
	/// </summary>
	private Hability.Proximity actualHabilityProximity;
	private Hability.FX actualHabilityFX;

	// IA Use.
	private DALVIVAN_CharacterController actualCharacter;
	/// <summary>
	/// Current single target. It is a player character when an enemy acts, and scopes,
	/// single-target hits, side effects on ENEMY and the hit flash all use it.
	/// </summary>
	private DALVIVAN_CharacterController actualEnemy;
	/// <summary>
	/// True while StateCounter is running. EndTurn returns at once while it is set, so the counter
	/// coroutine is the one that ends the turn.
	/// </summary>
	private bool counterToUse;
	/// <summary>
	/// Queue of attacked characters holding COUNTER_ATTACK, consumed front-first by StateCounter.
	/// </summary>
	private List<DALVIVAN_CharacterController> charactersToCounter;
	/// <summary>
	/// Set when a PROVOCATION holder was forced as the target. PrepareScopes resets it for
	/// single-enemy skills, while TurnAuto only ever sets it.
	/// </summary>
	private bool hasProvocate;

	// Game Mode.
	private GameMode actualGameMode;

	// Pause.
	private bool paused;

	// Posturn.
	private List<DALVIVAN_PosturnInfo> posturnInfo;

	/// <summary>
	/// Makes the Fight:Auto analytics event fire only the first time auto mode is switched on in
	/// this scene.
	/// </summary>
	private bool hasPlayedAuto;
	/// <summary>
	/// Target the player pinned for automatic turns; TurnAuto uses it while HasDefaultAutoTarget is
	/// false.
	/// </summary>
	private DALVIVAN_CharacterController autoTarget;
	/// <summary>
	/// Handle of the delayed slow-down started for manual turns. It is kept so that executing a
	/// skill or switching to auto can stop it before it fires.
	/// </summary>
	private Coroutine setTimeScale;
	#endregion
    
	#region Editor Variables
	[SerializeField]
	private GameObject       characterPrefab;
	/// <summary>
	/// One anchor per squad slot. AddCharacter indexes it by slot, so it needs as many entries as
	/// squad members spawned (up to four).
	/// </summary>
	[SerializeField]
	private GameObject[]     playerPositions;
	/// <summary>
	/// Parent whose child n-1 holds the layout for a wave of n enemies, each layout having one
	/// child per enemy slot.
	/// </summary>
	[SerializeField]
	private GameObject       enemyPositions;
	/// <summary>
	/// Indexed by fixed slots in EditBuff and GetSpriteForHability: 0-7 are attack, defense, speed
	/// and critical as raise/lower pairs, and 8-14 are the state icons, so at least 15 entries are
	/// needed.
	/// </summary>
	[SerializeField]
	private Sprite[]         buffsSprites;
	[SerializeField]
	private Sprite           GameModeButtonSprite;
	[SerializeField]
	private Sprite           GameModeButtonSelectedSprite;
	/// <summary>
	/// Shows the current wave as waves/totalWaves, rewritten each time a wave is set up.
	/// </summary>
	[SerializeField]
	private TextMeshProUGUI  waveText;
	/// <summary>
	/// Swapped between the normal and selected sprites when the mode toggles.
	/// </summary>
	[SerializeField]
	private Image            gameModeButton;
	[SerializeField]
	private TextMeshProUGUI  endGameText;
	[SerializeField]
	private TextMeshProUGUI  prizeTestText;
	/// <summary>
	/// Hidden in Awake.
	/// </summary>
	[SerializeField]
	private GameObject       endGamePanel;
	/// <summary>
	/// Optional overlay shown during special-attack cinematics; every use checks it for null.
	/// </summary>
	[SerializeField]
	private GameObject       SpecialAttackFXObject;
	/// <summary>
	/// Its CanvasGroup alpha drops to 0 during the special-attack zoom and returns to 1 afterwards,
	/// so it needs a CanvasGroup component.
	/// </summary>
	[SerializeField]
	private GameObject       MainCanvas;
	/// <summary>
	/// Shaken on deaths and critical hits, and zoomed by SpecialAttackFX through its orthographic
	/// size.
	/// </summary>
	[SerializeField]
	private Camera           MainCamera;
	#endregion
    
	#region Reference Variables
	/// <summary>
	/// Set by the first Awake. Any later copy removes its own component.
	/// </summary>
	private static DALVIVAN_GameManager instance;
	/// <summary>
	/// Set when a regular attack animation starts and cleared at turn end. While it is set,
	/// hovering an enemy moves the scope even outside the targeting states handled first in
	/// EnemyOnMouseOver.
	/// </summary>
	public bool               changeScopeWhileAttack;

	public static DALVIVAN_GameManager Instance {
		get {
			return instance;
		}
	}
	#endregion

	#region Singleton
	/// <summary>
	/// True from UseCharacterSpecial until SpecialAttackFX finishes. It blocks target changes by
	/// hover and makes EndTurn defer through PostEndTurn.
	/// </summary>
	private bool                isUsingSpecialAnim;
	/// <summary>
	/// Squad size at Start. EndGame compares the survivors against it to give one to three stars.
	/// </summary>
	private int                 initialSquadQuantity;
	/// <summary>
	/// Index in enemyCharacters of the last target picked in EnemyOnMouseOver; IndexOf yields -1 if
	/// that target is not an enemy.
	/// </summary>
	private int                 lastCharacterIndexChosen;
	[SerializeField]
	private DALVIVAN_SkillInfoController HabilityInfo;
	[SerializeField]
	private DALVIVAN_BuffInfoController  BuffInfo;

	[SerializeField, Range(0, 2), Tooltip("Distancia entre personajes al ejecutar la animación a una cuadrilla de 2 a 4 miembros.")]
	private float spacing;

	/// <summary>
	/// Letterbox bars slid in and out by SpecialAttackFX.
	/// </summary>
	public GameObject Bar1, Bar2;
	/// <summary>
	/// Pool of death explosions; ShowExplosionDeath takes the first inactive child.
	/// </summary>
	public GameObject DeathAnims;
	/// <summary>
	/// Parent searched by name for the hit and skill effects, which are reused scene objects rather
	/// than new instances.
	/// </summary>
	public GameObject FXs;

	[SerializeField]
	private Transform LayerHolder;

	/// <summary>
	/// Time scale captured as a turn starts. Executing a skill restores it, undoing the manual-turn
	/// slow-down.
	/// </summary>
	private float     actualTimeScale;

	[SerializeField]
	private SpriteRenderer TurnBack;

	[HeaderAttribute("SpecialFXVariables")]
	[SerializeField, Range(0.1f, 2), Tooltip("Velocidad lateral de movimiento de los personajes, en caso de moverse.")]
	private float speedSlowMovementX = 1;
	[SerializeField]
	private float speedSlowMovementY = 1;
	[SerializeField, Range(0, 30), Tooltip("Ángulo mínimo para cálcular las rotaciones de los movimietos especiales, en caso de rotarse.")]
	private float smallAngle = 10;
	[SerializeField, Range(0, 30), Tooltip("Rango de ángulo que se va a sumar a smallAngle. Para no randomizar ángulos, situar en 0.")]
	private float angleAmplitude = 20;

	[TextArea(11, 11)]
	public string MyTextArea = "NO EDITAR - AVISO DE ÑAPA\n-------------------------\n 1: Ataque 1v1 jugador\n 2: Ataque 1vX jugador\n 3: Ataque 1v1 cpu\n 4: Ataque 1vX cpu\n 5: Buff individual jugador\n 6: Buff individual cpu\n 7: Buff grupal jugador\n 8: Buff grupal cpu\n 9: Sorpresa sorpresa";
	/// <summary>
	/// When true, automatic player turns choose their own target. It is reset to true when an enemy
	/// dies or auto mode is switched on, and set false once the player pins a target.
	/// </summary>
	public bool HasDefaultAutoTarget = true;

	/// <summary>
	/// Set from outside. A positive value shifts spawned players 1.5 units left and enemies 2.5
	/// units right, and a negative value makes SpecialAttackFX use the longer bar travel.
	/// </summary>
	public int AspectRatioFactor { get; set; }
	#endregion

	#region Delegates
	public delegate void DestroyEnemyAction(Character character);
	/// <summary>
	/// Raised from RemoveDeadCharacters with the Character data of each removed enemy; player
	/// deaths do not raise it.
	/// </summary>
	public static event DestroyEnemyAction OnDestroyEnemy;
	#endregion

	#region MONOBEHAVIOR & INIT  - - - - - - - - - - - - - - - - - - - - - - - -
	/// <summary>
	/// Initialises the lists, the damage calculator and the turn flags before any Start runs, and
	/// hides the end panel and the turn backdrop.
	/// </summary>
	private void Awake () {
		if (instance == null) {
			instance = this;

			playerCharacters = new List < DALVIVAN_CharacterController > ();
			enemyCharacters = new List < DALVIVAN_CharacterController > ();
			deadCharacters = new List < DALVIVAN_CharacterController > ();
			charactersToCounter = new List < DALVIVAN_CharacterController > ();
			actualGameState = GameState.IDDLE;
			// The calculator starts in A_TO_B, attacker against target. StateCounter switches it
			// to B_TO_A, and AttackCharacterTarget sets it back before every hit.
			damagecalculator = new DamageCalculatorData () {
				ActualState = DamageCalculatorData.DamageCalculatorStates.A_TO_B
			};
			counterToUse = false;
			hasProvocate = false;
			actualGameMode = GameMode.MANUAL;
			paused = false;
			endGamePanel.SetActive (false);
			isUsingSpecialAnim = false;
			posturnInfo = new List < DALVIVAN_PosturnInfo > ();
			lastCharacterIndexChosen = 0;
			// Stays hidden until a manual turn fades it in.
			TurnBack.gameObject.SetActive (false);
		} else {
			// A second manager destroys only this component, leaving the first instance in charge.
			DestroyImmediate (this);
		}
	}

	/// <summary>
	/// Loads the data, builds the background, spawns the squad and the first wave, and subscribes
	/// to events. It depends on DALVIVAN_PersistentDataManager and DALVIVAN_EventManager already
	/// existing.
	/// </summary>
	void Start () {
		// Leo los datos.
		data = DALVIVAN_PersistentDataManager.Instance.GetData ();

		#region CHAPTER BG
		// Four layers are instantiated under LayerHolder from back to front; the middle and front
		// layers are shifted 4 units left.
		Chapter ch = DALVIVAN_PersistentDataManager.Instance.Chapter;
		GameObject bg = Instantiate (ch.BG_Back);
		bg.transform.parent = LayerHolder;
		bg = Instantiate (ch.BG_Middle);
		bg.transform.parent = LayerHolder;
		bg.transform.Translate (Vector2.left * 4);
		bg = Instantiate (ch.BG_Front);
		bg.transform.parent = LayerHolder;
		bg.transform.Translate (Vector2.left * 4);
		bg = Instantiate (ch.FG);
		bg.transform.parent = LayerHolder;
		// Posted only after all four layers are parented under LayerHolder.
		DALVIVAN_EventManager.Instance.PostNotification (EVENT_TYPE.LAYERS_SETTED, this, null);
		#endregion CHAPTER BG

		// At most the first four squad members are spawned, in slots 0-3. With an empty squad, the
		// player's first stored character fills slot 0.
		if (DALVIVAN_PersistentDataManager.Instance.Squad.Count > 0) {
			int index = 0;
			foreach (Character c in DALVIVAN_PersistentDataManager.Instance.Squad) {
				AddCharacter (c, index++);
				if (index >= 4) {
					break;
				}
			}
		} else {
			AddCharacter (data.Player.Characters[0], 0);
		}
		// Recorded before any fighting, so EndGame can compare survivors against the starting
		// size.
		initialSquadQuantity = playerCharacters.Count;
		// Agrego y coloco a los jugadores y enemigos.

		if (DALVIVAN_PersistentDataManager.Instance.NextFight != null) {
			actualFight = DALVIVAN_PersistentDataManager.Instance.NextFight;
		} else {
			// Fallback fight used when the persistent data has no next fight.
			actualFight = data.Chapters[4].Levels[0].Fights[0];
		}

		// Activo sus comportamientos y recuerdo cuantas oleadas hay.
		totalWaves = actualFight.Waves.Count;
		// Waves are 1-based, so this reads Waves[0]; it also runs MeasureVelocities once the first
		// enemies exist.
		SetUpWaveEnemy (1);
		if (SpecialAttackFXObject != null) {
			SpecialAttackFXObject.SetActive (false);
		}
		// Subscribes to the turn, skill, death, post-turn and hover events that OnEvent
		// dispatches.
		DALVIVAN_EventManager.Instance.AddListener (EVENT_TYPE.CHARACTER_TURN, this);
		DALVIVAN_EventManager.Instance.AddListener (EVENT_TYPE.CHARACTER_HABILITY_CHOSEN, this);
		DALVIVAN_EventManager.Instance.AddListener (EVENT_TYPE.CHARACTER_HABILITY_EXECUTE, this);
		DALVIVAN_EventManager.Instance.AddListener (EVENT_TYPE.CHARACTER_TURN_END, this);
		DALVIVAN_EventManager.Instance.AddListener (EVENT_TYPE.CHARACTER_DEATH, this);
		DALVIVAN_EventManager.Instance.AddListener (EVENT_TYPE.POSTURN, this);
		DALVIVAN_EventManager.Instance.AddListener (EVENT_TYPE.HABILITY_ON_HOVER, this);
		DALVIVAN_EventManager.Instance.AddListener (EVENT_TYPE.HABILITY_ON_HOVER_END, this);
		DALVIVAN_EventManager.Instance.AddListener (EVENT_TYPE.BUFF_ON_HOVER, this);
		DALVIVAN_EventManager.Instance.AddListener (EVENT_TYPE.BUFF_ON_HOVER_END, this);

		GameAnalyticsSDK.GameAnalytics.NewDesignEvent ("Fight:Start");
	}

	void Update () {
	}
	#endregion  - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -

	#region GAMEPLAY  - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
	/// <summary>
	/// Dispatches event-manager notifications. Sender is the source component and Param carries
	/// extra data where an event needs it.
	/// </summary>
	void IListener.OnEvent (EVENT_TYPE Event_Type, Component Sender, UnityEngine.Object Param = null) {
		switch (Event_Type) {
			case EVENT_TYPE.CHARACTER_TURN:
				// Remembers the time scale before a manual turn can slow it, so
				// CHARACTER_HABILITY_EXECUTE can restore it.
				actualTimeScale = Time.timeScale;
				DALVIVAN_CharacterController c = Sender.GetComponent < DALVIVAN_CharacterController > ();
				actualCharacter = c;
				// HEALING, HEMORRHAGE and STUN are resolved by CheckInitialStates before the turn
				// proper; with none of them the turn starts at once.
				if (actualCharacter.HasState (Hability.StatesEnum.STUN) ||
				    actualCharacter.HasState (Hability.StatesEnum.HEALING) ||
				    actualCharacter.HasState (Hability.StatesEnum.HEMORRHAGE)) {
					StartCoroutine (CheckInitialStates ());
				} else {
					StartTurn ();
				}

				break;
			// Raised when the player presses a skill: it cancels the pending slow-down, restores
			// the time scale, removes the gray-out and the tooltip, then runs the skill.
			case EVENT_TYPE.CHARACTER_HABILITY_EXECUTE:
				// SetTimeScale is started with an IEnumerator, so it is stopped by its handle.
				if (setTimeScale != null)
					StopCoroutine (setTimeScale);
				Time.timeScale = actualTimeScale;
				RemoveGrays ();
				HabilityInfo.gameObject.SetActive (false);
				// The Sender must carry a DALVIVAN_HabilityController; its skill replaces the
				// first skill that TurnPlayer preselected.
				actualHability = Sender.GetComponent < DALVIVAN_HabilityController > ().GetHability ();
				actualHabilityProximity = actualHability.HabilityProximity;
				actualHabilityFX = actualHability.FXToUse;
				DALVIVAN_EventManager.Instance.PostNotification (EVENT_TYPE.HIDE_HABILITIES, this, null);
				DALVIVAN_EventManager.Instance.PostNotification (EVENT_TYPE.ON_ABILITY_EXECUTE, this, null);
				// Using a skill empties its energy bars.
				actualHability.EnergyBarsCharged = 0;
				StartCoroutine (UseHability ());
				break;
			// Turn end: scopes are hidden, the dead are removed, and win, loss or the next wave is
			// checked before the state returns to IDDLE.
			case EVENT_TYPE.CHARACTER_TURN_END:
				HideAllScopes ();
				// Dead characters must leave the side lists before CheckAfterDeadCharacters counts
				// them.
				RemoveDeadCharacters ();
				CheckAfterDeadCharacters ();
				changeScopeWhileAttack = false;
				// RemoveDeadCharacters may just have destroyed the actor, and Unity's object truth
				// test is false for a destroyed object, so the call is skipped then.
				if (actualCharacter)
					actualCharacter.AnimationTurnEnd ();
				actualGameState = GameState.IDDLE;
				break;
			case EVENT_TYPE.CHARACTER_DEATH:
				DALVIVAN_CharacterController deadCharacter = Sender.GetComponent < DALVIVAN_CharacterController > ();
				// Only recorded here. Removing from the side lists now could break the foreach
				// loops of a skill that is still running.
				deadCharacters.Add (deadCharacter);
				break;
			case EVENT_TYPE.POSTURN:
				// Param must be a DALVIVAN_PosturnInfo; entries queue until PostEndTurn plays
				// them.
				DALVIVAN_PosturnInfo p = (DALVIVAN_PosturnInfo) Param;
				posturnInfo.Add (p);
				break;
			case EVENT_TYPE.HABILITY_ON_HOVER:
				DALVIVAN_HabilityController h = (DALVIVAN_HabilityController) Sender;
				HabilityInfo.gameObject.SetActive (true);
				// The tooltip shows the acting character's name and is placed at the button's x
				// position.
				HabilityInfo.SetUpFromHability (h.GetHability (), actualCharacter.GetCharacter ().Name, h.transform.position.x);
				break;
			case EVENT_TYPE.HABILITY_ON_HOVER_END:
				HabilityInfo.gameObject.SetActive (false);
				break;
			case EVENT_TYPE.BUFF_ON_HOVER:
				DALVIVAN_BuffController b = (DALVIVAN_BuffController) Sender;
				BuffInfo.gameObject.SetActive (true);
				// The third argument is true when the buff icon lies right of world x = 0.
				BuffInfo.SetUpFromPosturn (b.posturn, b.character.GetTurnsForBuff (b.posturn), (b.transform.position.x > 0));
				break;
			case EVENT_TYPE.BUFF_ON_HOVER_END:
				BuffInfo.gameObject.SetActive (false);
				break;
		}
	}

	/// <summary>
	/// Applies start-of-turn states in a fixed order (healing, hemorrhage, stun) with a standard
	/// pause after each one. A hemorrhage that leaves health at 0 or below ends the turn, a stun
	/// always ends it, and otherwise StartTurn runs.
	/// </summary>
	IEnumerator CheckInitialStates () {
		if (actualCharacter.HasState (Hability.StatesEnum.HEALING)) {
			actualCharacter.Heal (actualCharacter.GetState (Hability.StatesEnum.HEALING).BaseEffect);
			yield return new WaitForSeconds (Constants.TRANSITION_STANDARD_TIME);
		}
		if (actualCharacter.HasState (Hability.StatesEnum.HEMORRHAGE)) {
			actualCharacter.Hemorrhage ();
			yield return new WaitForSeconds (Constants.TRANSITION_STANDARD_TIME);
			if (actualCharacter.GetHealth () <= 0) {
				EndTurn ();
				yield break;
			}
		}
		if (actualCharacter.HasState (Hability.StatesEnum.STUN)) {
			actualCharacter.AnimationStun ();
			yield return new WaitForSeconds (Constants.TRANSITION_STANDARD_TIME);
			EndTurn ();
			yield break;
		}
		StartTurn ();
	}

	/// <summary>
	/// Enemies act automatically while any player is alive. Player characters get the manual UI in
	/// MANUAL mode, or act automatically in AUTO.
	/// </summary>
	private void StartTurn () {
		if (actualCharacter.GetIsEnemy () && playerCharacters.Count > 0) {
			StartCoroutine (TurnAuto (actualCharacter, true));
		} else if (actualGameMode == GameMode.MANUAL) {
			TurnPlayer (actualCharacter);
			DALVIVAN_EventManager.Instance.PostNotification (EVENT_TYPE.SHOW_HABILITIES, this, null);
			// After 0.4 s of scaled time the game slows to 0.4 while the player chooses. The
			// handle is kept so executing a skill or switching mode can cancel it.
			setTimeScale = StartCoroutine (SetTimeScale (0.4f, 0.4f));
			ChangeCharacterGrays ();
		} else if (actualGameMode == GameMode.AUTO) {
			StartCoroutine (TurnAuto (actualCharacter, false));
		}
	}

	/// <summary>
	/// WaitForSeconds runs on scaled time, so the delay stretches if the time scale is already low.
	/// </summary>
	private IEnumerator SetTimeScale (float value, float time) {
		yield return new WaitForSeconds (time);
		Time.timeScale = value;
	}

	/// <summary>
	/// Lerps from clear to black at alpha 125/255 at four times delta time, about 0.25 s at scale
	/// 1. Color.Lerp clamps t at 1, so the exact target colour is reached and the loop ends.
	/// </summary>
	private IEnumerator FadeInTurnBack () {
		TurnBack.gameObject.SetActive (true);
		TurnBack.color = Color.clear;
		Color colorToGo = new Color (0, 0, 0, 125.0f/255.0f);
		float dt = 0;
		while (TurnBack.color != colorToGo) {
			TurnBack.color = Color.Lerp (Color.clear, colorToGo, dt);
			dt += Time.deltaTime * 4; 
			
					
			yield return null;
		}
	}

	/// <summary>
	/// Fades from the current colour to clear at the same rate, then disables the backdrop so it
	/// stops drawing.
	/// </summary>
	private IEnumerator FadeOutTurnBack () {
		Color colorFromGo = TurnBack.color;
		float dt = 0;
		while (TurnBack.color != Color.clear) {
			TurnBack.color = Color.Lerp (colorFromGo, Color.clear, dt);
			dt += Time.deltaTime * 4;
					
			yield return null;
		}
		TurnBack.gameObject.SetActive (false);
	}

	/// <summary>
	/// Grays every player character except the acting one and fades in the backdrop behind them.
	/// </summary>
	private void ChangeCharacterGrays () {
		
		StartCoroutine (FadeInTurnBack ());
		foreach (DALVIVAN_CharacterController c in playerCharacters) {
			c.ChangeGray (actualCharacter != c);
		}
	}

	/// <summary>
	/// Counterpart of ChangeCharacterGrays: it fades out the backdrop and un-grays every player
	/// character.
	/// </summary>
	private void RemoveGrays () {
		StartCoroutine (FadeOutTurnBack ());
		foreach (DALVIVAN_CharacterController c in playerCharacters) {
			c.ChangeGray (false);
		}
	}

	public FightData GetActualFight () {
		return actualFight;
	}

	public GameObject GetSpecialAttackFXObject () {
		return SpecialAttackFXObject;
	}

	/// <summary>
	/// Reads the first enemy of the current wave, so it needs a non-empty enemy list.
	/// </summary>
	public bool IsNextEnemyABoss () {
		return enemyCharacters[0].GetCharacter ().isBoss;
	}

	/// <summary>
	/// Returns the live list itself, so callers see later removals and wave changes.
	/// </summary>
	public List < DALVIVAN_CharacterController > GetEnemyCharacters () {
		return enemyCharacters;
	}

	/// <summary>
	/// Spawns a character prefab, loads its data, hides its scope and places it. Players go to
	/// playerPositions[positionIndex]; enemies go to child waveQuantity-1 of enemyPositions and
	/// then its child positionIndex, so a 3-enemy wave uses layout 2, slots 0-2. Every character
	/// then starts its drive onto the screen.
	/// </summary>
	private void AddCharacter (Character newCharacter, int positionIndex, bool isEnemy = false, int waveQuantity = 4) {
		GameObject     characterInstance = Instantiate (characterPrefab);
		AddToDynamicContainer (characterInstance);
		DALVIVAN_CharacterController applyTo = characterInstance.GetComponent < DALVIVAN_CharacterController > ();
		applyTo.SetUpFromCharacterData (newCharacter);
		applyTo.ActivateScope (false);
		if (!isEnemy) {
			characterInstance.transform.position = playerPositions[positionIndex].transform.position;
			if (AspectRatioFactor > 0) {
				characterInstance.transform.Translate (Vector2.left * 1.5f);
			}
			playerCharacters.Add (applyTo);
			// One analytics design event per player character spawned.
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent ("Fight:Character:" + newCharacter.Name);
		} else {
			characterInstance.transform.position = enemyPositions.transform.GetChild (waveQuantity - 1).GetChild (positionIndex).position;
			if (AspectRatioFactor > 0) {
				characterInstance.transform.Translate (Vector2.right * 2.5f);
			}
			enemyCharacters.Add (applyTo);
			applyTo.SetIsEnemy (true);
		}
		applyTo.StartDriveToScreen ();
	}

	/// <summary>
	/// index is 1-based. Past the last wave the fight is won: with 3 waves, GoToNextWave after wave
	/// 3 passes 4, and 4 &gt; 3 ends the game.
	/// </summary>
	private void SetUpWaveEnemy (int index) {
		if (index > actualFight.Waves.Count) {
			actualGameState = GameState.PLAYER_WINS;
			DALVIVAN_EventManager.Instance.PostNotification (EVENT_TYPE.START_PAUSE, this, null);
			EndGame ();
			return;
		}
		waves = index;
		waveText.text = waves + "/" + totalWaves;
		// Clears any enemies left in the list before the new wave is spawned into it.
		enemyCharacters.Clear ();
		for (int i = 0; i < actualFight.Waves[index - 1].Enemies.Count; i++) {
			AddCharacter (actualFight.Waves[index - 1].Enemies[i], i, true,
			              actualFight.Waves[index - 1].Enemies.Count);
		}
		// Players are reset only between waves, not at the start of the fight.
		if (index != 1)
			foreach (DALVIVAN_CharacterController c in playerCharacters) {
				c.ResetForNewWave ();
			}
		// Turn offsets are recomputed for each wave from the current players and the new enemies.
		MeasureVelocities ();
	}

	/// <summary>
	/// Every enemy's scope takes its colour from the acting character's data.
	/// </summary>
	private void SetScopesColor (Character other) {
		foreach (DALVIVAN_CharacterController c in enemyCharacters) {
			c.SetScopeColor (other);
		}
	}

	/// <summary>
	/// Shows target scopes for the current skill: on the caster, on its own squad, on the whole
	/// opposing squad, or on one opposing target. For a single target a PROVOCATION holder is
	/// forced; otherwise players default to the lowest-health enemy and enemies to
	/// playerCharacters[0].
	/// </summary>
	private void PrepareScopes (bool isEnemy = false) {
		// Forced, so that auto mode also starts from a clean set of scopes.
		HideAllScopes (true);
		if (actualHability == null) {
			return;
		}
		switch (actualHability.Target) {
			case Hability.TargetEnum.OWN:
				actualCharacter.ActivateScope (true);
				break;
			case Hability.TargetEnum.OWN_SQUAD:
				if (!isEnemy) {
					foreach (DALVIVAN_CharacterController c in playerCharacters) {
						c.ActivateScope (true);
					}
				} else {
					foreach (DALVIVAN_CharacterController c in enemyCharacters) {
						c.ActivateScope (true);
					}
				}
				break;
			case Hability.TargetEnum.ENEMY:
				// Reset for each single-target skill, then set again only if a PROVOCATION holder
				// is found below.
				hasProvocate = false;
				if (!isEnemy) {
					foreach (DALVIVAN_CharacterController c in enemyCharacters) {
						if (c.HasState (Hability.StatesEnum.PROVOCATION)) {
							hasProvocate = true;
							actualEnemy = c;
							c.ActivateScope (true);
							return;
						}
					}
					// The strict comparison keeps the first of equal values: health 50, 30, 30
					// picks index 1.
					DALVIVAN_CharacterController lowestHealthEnemy = enemyCharacters[0];
					for (int i = 1; i < enemyCharacters.Count; i++) {
						if (lowestHealthEnemy.GetHealth () > enemyCharacters[i].GetHealth ()) {
							lowestHealthEnemy = enemyCharacters[i];
						}
					}
					actualEnemy = lowestHealthEnemy;
					actualEnemy.ActivateScope (true);
				} else {
					foreach (DALVIVAN_CharacterController c in playerCharacters) {
						if (c.HasState (Hability.StatesEnum.PROVOCATION)) {
							hasProvocate = true;
							actualEnemy = c;
							c.ActivateScope (true);
							return;
						}
					}
					// An enemy's single-target default is the first player, not the weakest one.
					actualEnemy = playerCharacters[0];
					playerCharacters[0].ActivateScope (true);
				}
				break;
			case Hability.TargetEnum.ENEMY_SQUAD:
				if (!isEnemy) {
					foreach (DALVIVAN_CharacterController c in enemyCharacters) {
						c.ActivateScope (true);
					}
				} else {
					foreach (DALVIVAN_CharacterController c in playerCharacters) {
						c.ActivateScope (true);
					}
				}
				break;
		}
	}

	/// <summary>
	/// In AUTO mode scopes stay visible unless forceHide is passed.
	/// </summary>
	public void HideAllScopes (bool forceHide = false) {
		if (actualGameMode == GameMode.AUTO && !forceHide) {
			return;
		}
		foreach (DALVIVAN_CharacterController c in playerCharacters) {
			c.ActivateScope (false);
		}
		foreach (DALVIVAN_CharacterController c in enemyCharacters) {
			c.ActivateScope (false);
		}
	}

	/// <summary>
	/// While a manual or automatic turn has a single-enemy skill and no special animation is
	/// playing, moves the target scope to c. A player hover (fromIA false) during an automatic turn
	/// also pins c as the auto target. Otherwise, while a regular attack plays, hovering an enemy
	/// moves the scope and in AUTO mode pins it for later turns.
	/// </summary>
	public void EnemyOnMouseOver (DALVIVAN_CharacterController c, bool fromIA = false) {
		if ((actualGameState == GameState.CHARACTER_TURN || actualGameState == GameState.IA_TURN) &&
		    actualHability != null && actualHability.Target == Hability.TargetEnum.ENEMY &&
		    actualEnemy != null && !isUsingSpecialAnim) {
			actualEnemy.ActivateScope (false);
			actualEnemy = c;
			c.ActivateScope (true);
			// IndexOf yields -1 when c is not in enemyCharacters.
			lastCharacterIndexChosen = enemyCharacters.IndexOf (actualEnemy);
			if (actualGameState == GameState.IA_TURN && !fromIA) {
				HasDefaultAutoTarget = false;
				autoTarget = c;
			}
			return;
		}
		// Second case: the attack has already been launched, so only future automatic turns are
		// affected by the new target.
		if (changeScopeWhileAttack && c.GetIsEnemy ()) {
			HideAllScopes (true);
			c.ActivateScope (true);
			if (actualGameMode == GameMode.AUTO && !fromIA) {
				HasDefaultAutoTarget = false;
				autoTarget = c;
				actualEnemy = c;
				lastCharacterIndexChosen = enemyCharacters.IndexOf (actualEnemy);
			}
		}
	}

	/// <summary>
	/// Sets NotShowScopes on the current enemies only; enemies spawned in later waves keep their
	/// own value.
	/// </summary>
	public void BlockScopes (bool block) {
		foreach (DALVIVAN_CharacterController c in enemyCharacters) {
			c.NotShowScopes = block;
		}
	}

	/// <summary>
	/// Flags every player as waiting, pauses for one standard transition, then loads the next wave.
	/// Going past the last wave ends the fight as a win inside SetUpWaveEnemy.
	/// </summary>
	private IEnumerator GoToNextWave () {
		foreach (DALVIVAN_CharacterController c in playerCharacters) {
			c.SetIsWaitingNextWave (true);
		}
		yield return new WaitForSeconds (Constants.TRANSITION_STANDARD_TIME);
		// The pre-increment advances waves first, so the next 1-based index is passed.
		SetUpWaveEnemy (++waves);
	}

	public GameState GetGameState () {
		return actualGameState;
	}

	/// <summary>
	/// Keeps the spawned object at the scene root when no container is assigned.
	/// </summary>
	private void AddToDynamicContainer (GameObject g) {
		if (dynamicContainer != null) {
			g.transform.SetParent (dynamicContainer.transform);
		}
	}

	/// <summary>
	/// Plays one camera shake and one explosion event per batch of deaths. Each dead character is
	/// removed from whichever side list holds it, shown exploding and destroyed. An enemy death
	/// also restores default auto-targeting and raises OnDestroyEnemy.
	/// </summary>
	private void RemoveDeadCharacters () {
		if (deadCharacters.Count > 0) {
			MainCamera.DOShakePosition (0.9f, 0.25f, 10, 90, true);
			DALVIVAN_EventManager.Instance.PostNotification (EVENT_TYPE.ON_CHARACTER_EXPLODES, this, null);
		}
		foreach (DALVIVAN_CharacterController c in deadCharacters) {
			if (playerCharacters.Contains (c)) {
				playerCharacters.Remove (c);
				ShowExplosionDeath (c.gameObject.transform.position);
			}
			if (enemyCharacters.Contains (c)) {
				enemyCharacters.Remove (c);
				ShowExplosionDeath (c.gameObject.transform.position);
				HasDefaultAutoTarget = true;
				if (OnDestroyEnemy != null) {
					OnDestroyEnemy (c.GetCharacter ());
				}
			}
			Destroy (c.gameObject);
		}
		// Cleared after the loop, since the list cannot change while foreach runs over it.
		deadCharacters.Clear ();
	}

	/// <summary>
	/// Uses the first inactive pooled effect; if all of them are active, no explosion is shown. The
	/// effect starts 1.5 below and 0.3 in front of the character, drifts 1.5 left over 0.9 s, then
	/// deactivates itself to return to the pool.
	/// </summary>
	private void ShowExplosionDeath (Vector3 position) {
		for (int i = 0; i < DeathAnims.transform.childCount; ++i) {
			GameObject destroyedCharacterEffect = DeathAnims.transform.GetChild (i).gameObject;
			if (!destroyedCharacterEffect.activeSelf) {
				destroyedCharacterEffect.SetActive (true);
				destroyedCharacterEffect.transform.position = position + new Vector3 (0f, -1.5f, -0.3f);
				destroyedCharacterEffect.transform.DOMoveX (-1.5f, 0.9f).SetRelative().OnComplete (delegate {
					destroyedCharacterEffect.SetActive (false);
				});
				break;
			}
		}
	}

	/// <summary>
	/// Loss is checked first, so if both sides are empty at once the enemy wins.
	/// </summary>
	private void CheckAfterDeadCharacters () {
		if (playerCharacters.Count == 0) {
			actualGameState = GameState.ENEMY_WINS;
			DALVIVAN_EventManager.Instance.PostNotification (EVENT_TYPE.START_PAUSE, this, null);
			EndGame ();
			return;
		}
		if (enemyCharacters.Count == 0) {
			StartCoroutine (GoToNextWave ());
		}
	}

	#region BUTTONS FUNCTIONS  - - - - - - - - - - - - - - - - - - - - - - - - -
	/// <summary>
	/// Toggles between MANUAL and AUTO. AUTO runs at time scale 1.5 and restores default targeting;
	/// MANUAL goes back to 1.
	/// </summary>
	public void ChangeGameMode () {
		DALVIVAN_EventManager.Instance.PostNotification (EVENT_TYPE.ON_CLICK_BUTTON_GENERIC, this, null);
		actualGameMode = (actualGameMode == GameMode.AUTO ? GameMode.MANUAL : GameMode.AUTO);
		gameModeButton.sprite = (actualGameMode == GameMode.AUTO ? GameModeButtonSelectedSprite : GameModeButtonSprite);
		switch (actualGameMode) {
			case GameMode.AUTO:
				HasDefaultAutoTarget = true;
				Time.timeScale = 1.5f;
				RemoveGrays ();
				if (!hasPlayedAuto) {
					hasPlayedAuto = true;
					GameAnalyticsSDK.GameAnalytics.NewDesignEvent ("Fight:Auto");
				}
				break;
			case GameMode.MANUAL:
				Time.timeScale = 1;
				break;
		}
		// CHARACTER_TURN is set only by TurnPlayer in manual mode, so this hands the pending
		// manual turn to TurnAuto, keeping the enemy currently under the scope as the pinned
		// target.
		if (actualGameState == GameState.CHARACTER_TURN) {
			HasDefaultAutoTarget = false;
			autoTarget = actualEnemy;
			if (setTimeScale != null)
				StopCoroutine (setTimeScale);
			// Cancels the pending 0.4 slow-down so it cannot fire in the middle of the automatic
			// turn.
			Time.timeScale = 1.5f;
			RemoveGrays ();
			StartCoroutine (TurnAuto (actualCharacter, false));
			DALVIVAN_EventManager.Instance.PostNotification (EVENT_TYPE.HIDE_HABILITIES, this, null);
		}
	}

	/// <summary>
	/// Freezing stores the current time scale in lastTimeScale and resuming restores it, so a
	/// resume expects an earlier pause, the only place lastTimeScale is written.
	/// </summary>
	public void Pause (bool paused) {
		this.paused = paused;
		DALVIVAN_EventManager.Instance.PostNotification (EVENT_TYPE.ON_CLICK_BUTTON_GENERIC, this, null);
		if (paused) {
			lastTimeScale = Time.timeScale;
			Time.timeScale = 0;
			DALVIVAN_EventManager.Instance.PostNotification (EVENT_TYPE.START_PAUSE, this, null);
		} else {
			Time.timeScale = lastTimeScale;
			DALVIVAN_EventManager.Instance.PostNotification (EVENT_TYPE.END_PAUSE, this, null);
		}
	}

	/// <summary>
	/// Time.timeScale is global and persists across scene loads, so it is reset to 1 before
	/// leaving.
	/// </summary>
	public void GoToMenu () {
		DALVIVAN_EventManager.Instance.PostNotification (EVENT_TYPE.ON_CLICK_BUTTON_GENERIC, this, null);
		Time.timeScale = 1;
		if (DALVIVAN_PersistentDataManager.Instance.levelStartedFromSearch) {
			UnityEngine.SceneManagement.SceneManager.LoadScene ("SearchItems");
		} else {
			
			UnityEngine.SceneManagement.SceneManager.LoadScene ("Map");
		}
	}

	#endregion BUTTONS FUNCTIONS  - - - - - - - - - - - - - - - - - - - - - - - -

	#region ENDGAME  - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
	/// <summary>
	/// Posts ON_END_FIGHT with the hard-mode flag. On a win it records a star result from starting
	/// squad size against survivors and drives the survivors off-screen before the Rewards scene;
	/// on a loss it requests LevelFailed.
	/// </summary>
	private void EndGame () {
		DALVIVAN_OnFightEnd fightEnd = new DALVIVAN_OnFightEnd () {
			hardMode = DALVIVAN_PersistentDataManager.Instance.HardMode
		};
		DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_END_FIGHT, this, fightEnd);
		if (actualGameState == GameState.PLAYER_WINS) {
			// Stars depend on how many of the starting squad survive. Starting with 4 and keeping
			// 3 gives WIN_2 and StarsResult 2; keeping all of any size gives 3; starting with 4
			// and keeping 1 or 2 gives 1.
			switch (initialSquadQuantity) {
				case 1:
					DALVIVAN_PersistentDataManager.Instance.SetResult (FightEndResultData.ResultType.WIN_3);
					PlayerPrefs.SetInt ("StarsResult", 3);
					break;
				case 2:
					switch (playerCharacters.Count) {
						case 1:
							DALVIVAN_PersistentDataManager.Instance.SetResult (FightEndResultData.ResultType.WIN_2);
							PlayerPrefs.SetInt ("StarsResult", 2);
							break;
						case 2:
							DALVIVAN_PersistentDataManager.Instance.SetResult (FightEndResultData.ResultType.WIN_3);
							PlayerPrefs.SetInt ("StarsResult", 3);
							break;
					}
					break;
				case 3:
					switch (playerCharacters.Count) {
						case 1:
							DALVIVAN_PersistentDataManager.Instance.SetResult (FightEndResultData.ResultType.WIN_1);
							PlayerPrefs.SetInt ("StarsResult", 1);
							break;
						case 2:
							DALVIVAN_PersistentDataManager.Instance.SetResult (FightEndResultData.ResultType.WIN_2);
							PlayerPrefs.SetInt ("StarsResult", 2);
							break;
						case 3:
							DALVIVAN_PersistentDataManager.Instance.SetResult (FightEndResultData.ResultType.WIN_3);
							PlayerPrefs.SetInt ("StarsResult", 3);
							break;
					}
					break;
				case 4:
					switch (playerCharacters.Count) {
						case 1:
							DALVIVAN_PersistentDataManager.Instance.SetResult (FightEndResultData.ResultType.WIN_1);
							PlayerPrefs.SetInt ("StarsResult", 1);
							break;
						case 2:
							DALVIVAN_PersistentDataManager.Instance.SetResult (FightEndResultData.ResultType.WIN_1);
							PlayerPrefs.SetInt ("StarsResult", 1);
							break;
						case 3:
							DALVIVAN_PersistentDataManager.Instance.SetResult (FightEndResultData.ResultType.WIN_2);
							PlayerPrefs.SetInt ("StarsResult", 2);
							break;
						case 4:
							DALVIVAN_PersistentDataManager.Instance.SetResult (FightEndResultData.ResultType.WIN_3);
							PlayerPrefs.SetInt ("StarsResult", 3);
							break;
					}
					break;
			}
			foreach (DALVIVAN_CharacterController chara in playerCharacters) {
				// Each survivor's Character Canvas child is hidden, and the survivor drives 32
				// units right over a random 1.8 to 2.1 s.
				TransformUtils.RecursiveFindChild (chara.transform, "Character Canvas").gameObject.SetActive (false);
				chara.transform.DOMoveX (32, UnityEngine.Random.Range (1.8f, 2.1f)).SetRelative ().SetEase (Ease.InOutBack);
			}
			StartCoroutine (WinRoutine ());
		} else if (actualGameState == GameState.ENEMY_WINS) {
			DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.CHANGE_SCENE, this, new DALVIVAN_ChangeSceneSender () {
				sceneName = "LevelFailed"
			});
		}
	}

	/// <summary>
	/// Waits 2 s of scaled time so the drive-off can play before the Rewards scene is requested.
	/// </summary>
	private IEnumerator WinRoutine () {
		yield return new WaitForSeconds (2);
		DALVIVAN_EventManager.Instance.PostNotification (EVENT_TYPE.CHANGE_SCENE, this, new DALVIVAN_ChangeSceneSender () {
			sceneName = "Rewards"
		});
	}

	/// <summary>
	/// Builds a multi-line text from the current fight's prize fields, one "Label: value" line
	/// each.
	/// </summary>
	private string GetPrizes () {
		string prizes = string.Empty;
		prizes += "Player Experience: " + actualFight.Prize.PlayerExperience + "\n";
		prizes += "Character Experience: " + actualFight.Prize.CharacterExperience + "\n";
		prizes += "Energy: " + actualFight.Prize.Energy + "\n";
		prizes += "SoftCoin: " + actualFight.Prize.SoftCoin + "\n";
		prizes += "HardCoin: " + actualFight.Prize.HardCoin + "\n";
		prizes += "Tickets: " + actualFight.Prize.Tickets + "\n";
		prizes += "Objects: ";
		return prizes;
	}
	#endregion ENDGAME  - - - - - - - - - - - - - - - - - - - - - - - - - - - - -

	#region Ability effects
	/// <summary>
	/// Runs the chosen skill for actualCharacter. A tier above 0 or a boss caster makes it a
	/// special attack routed through UseCharacterSpecial. isEnemy swaps which list counts as own
	/// squad and which as the opposing squad. The coroutine ends the turn itself unless a counter,
	/// special cinematic, double attack or multi-heal takes that over.
	/// </summary>
	private IEnumerator UseHability (bool isEnemy = false) {
		actualGameState = GameState.POSTURN;

		// Zero boost turns at the skill's level means the side effect applies before the main
		// action; any other value applies it after.
		bool useEffectBefore = actualHability.TurnsWithBoost[actualHability.Level] == 0;
		// Random.Range(int, int) excludes 100, so a boost probability of 100 always passes and 0
		// never does; the same roll is used before or after.
		int chance = UnityEngine.Random.Range (0, 100);
		bool specialAttack = (actualHability.Tier > 0 || actualCharacter.GetIsBoss ());
		if (useEffectBefore) {
			if (chance < actualHability.ProbabilityToBoost[actualHability.Level]) {
				CheckHabilityEffect (actualEnemy, isEnemy);
				// A side effect on the caster or its squad changes its stats, so the recalculated
				// caster is stored again as the calculator's attacker.
				if (actualHability.TargetToBoost == Hability.TargetEnum.OWN || actualHability.TargetToBoost == Hability.TargetEnum.OWN_SQUAD) {
					PickCharacterForAttack (actualCharacter.GetCharacterCalculated ());
				}
			}
		}
		switch (actualHability.HabilityType) {
			case Hability.HabilityTypeEnum.ATTACK:
				switch (actualHability.Target) {
					case Hability.TargetEnum.ENEMY:
						if (!specialAttack) {
							AttackCharacterTarget (actualEnemy);
							yield return new WaitForSeconds (Constants.TRANSITION_STANDARD_TIME);
						} else {
							List<DALVIVAN_CharacterController> list = new List<DALVIVAN_CharacterController> () {
								actualEnemy
							};
							UseCharacterSpecial (list);
						}
						break;
					case Hability.TargetEnum.ENEMY_SQUAD:
						// Squad attacks hit each target in turn, with a standard pause between
						// hits.
						if (!specialAttack) {
							if (isEnemy) {
								foreach (DALVIVAN_CharacterController c in playerCharacters) {
									AttackCharacterTarget (c);
									yield return new WaitForSeconds (Constants.TRANSITION_STANDARD_TIME);
								}
							} else {
								foreach (DALVIVAN_CharacterController c in enemyCharacters) {
									AttackCharacterTarget (c);
									yield return new WaitForSeconds (Constants.TRANSITION_STANDARD_TIME);
								}
							}
						} else {
							if (isEnemy) {
								List<DALVIVAN_CharacterController> list = new List<DALVIVAN_CharacterController> ();
								foreach (DALVIVAN_CharacterController enem in playerCharacters) {
									list.Add (enem);
								}
								UseCharacterSpecial (list);
							} else {
								List<DALVIVAN_CharacterController> list = new List<DALVIVAN_CharacterController> ();
								foreach (DALVIVAN_CharacterController enem in enemyCharacters) {
									list.Add (enem);
								}
								UseCharacterSpecial (list);
							}
						}
						break;
					case Hability.TargetEnum.OWN:
						AttackCharacterTarget (actualCharacter);
						yield return new WaitForSeconds (Constants.TRANSITION_STANDARD_TIME);
						break;
					case Hability.TargetEnum.OWN_SQUAD:
						if (isEnemy) {
							foreach (DALVIVAN_CharacterController c in enemyCharacters) {
								AttackCharacterTarget (c);
								yield return new WaitForSeconds (Constants.TRANSITION_STANDARD_TIME);
							}
						} else {
							foreach (DALVIVAN_CharacterController c in playerCharacters) {
								AttackCharacterTarget (c);
								yield return new WaitForSeconds (Constants.TRANSITION_STANDARD_TIME);
							}
						}
						break;
				}
				break;
			// Status skills add StatusBaseEffect for StatusTurns at the level's BaseEffect; the
			// last argument is false on the opposing side and true on the caster's side.
			case Hability.HabilityTypeEnum.STATUS:
				switch (actualHability.Target) {
					case Hability.TargetEnum.ENEMY:
						actualEnemy.AddStatus (actualHability.StatusBaseEffect,
						                       actualHability.StatusTurns, actualHability.BaseEffect[actualHability.Level], false);
						break;
					case Hability.TargetEnum.ENEMY_SQUAD:
						if (isEnemy) {
							foreach (DALVIVAN_CharacterController c in playerCharacters) {
								
								c.AddStatus (actualHability.StatusBaseEffect,
								             actualHability.StatusTurns, actualHability.BaseEffect[actualHability.Level], false);
							}
						} else {
							foreach (DALVIVAN_CharacterController c in enemyCharacters) {
								c.AddStatus (actualHability.StatusBaseEffect,
								             actualHability.StatusTurns, actualHability.BaseEffect[actualHability.Level], false);
							}
						}
						break;
					case Hability.TargetEnum.OWN:
						if (!specialAttack) {
							actualCharacter.AddStatus (actualHability.StatusBaseEffect,
							                           actualHability.StatusTurns, actualHability.BaseEffect[actualHability.Level], true);
						} else {
							List<DALVIVAN_CharacterController> list = new List<DALVIVAN_CharacterController> () {
								actualCharacter
							};
							// A special self-status plays the cinematic on the caster and applies
							// the status right away.
							UseCharacterSpecial (list, isSelf: true);
							actualCharacter.AddStatus (actualHability.StatusBaseEffect,
							                           actualHability.StatusTurns, actualHability.BaseEffect[actualHability.Level], true);
						}
						break;
					case Hability.TargetEnum.OWN_SQUAD:
						if (!specialAttack) {
							if (isEnemy) {
								// A regular group heal runs StateMultipleHealing, which heals one
								// member at a time and ends the turn itself, so this coroutine
								// stops here and skips its after-effect step.
								if (actualHability.StatusBaseEffect == Hability.StatesEnum.HEALING) {
									StartCoroutine (StateMultipleHealing (enemyCharacters, actualHability.BaseEffect[actualHability.Level]));
									yield break;
								}
								foreach (DALVIVAN_CharacterController c in enemyCharacters) {
									c.AddStatus (actualHability.StatusBaseEffect,
									             actualHability.StatusTurns, actualHability.BaseEffect[actualHability.Level], true);
								}
							} else {
								if (actualHability.StatusBaseEffect == Hability.StatesEnum.HEALING) {
									StartCoroutine (StateMultipleHealing (playerCharacters, actualHability.BaseEffect[actualHability.Level]));
									yield break;
								}
								foreach (DALVIVAN_CharacterController c in playerCharacters) {
									// STATE
									c.AddStatus (actualHability.StatusBaseEffect,
									             actualHability.StatusTurns, actualHability.BaseEffect[actualHability.Level], true);
								}
							}
						} else {
							// Special own-squad status: the caster leads the pose list and the
							// others follow it. HEALING starts each member's WaitForHeal, and wait
							// makes CheckForEndSpecialAttack release the heals; other states apply
							// at once.
							List<DALVIVAN_CharacterController> list = new List<DALVIVAN_CharacterController> () {
								actualCharacter
							};
							bool wait = false;
							if (isEnemy) {
								foreach (DALVIVAN_CharacterController c in enemyCharacters) {
									if (actualHability.StatusBaseEffect == Hability.StatesEnum.HEALING) {
										StartCoroutine (c.WaitForHeal (actualHability.BaseEffect[actualHability.Level]));
										wait = true;
									} else {
										c.AddStatus (actualHability.StatusBaseEffect,
										             actualHability.StatusTurns, actualHability.BaseEffect[actualHability.Level], true);
									}
									if (c != actualCharacter)
										list.Add (c);
								}
							} else {
								foreach (DALVIVAN_CharacterController c in playerCharacters) {
									if (actualHability.StatusBaseEffect == Hability.StatesEnum.HEALING) {
										StartCoroutine (c.WaitForHeal (actualHability.BaseEffect[actualHability.Level]));
										wait = true;
									} else {
										c.AddStatus (actualHability.StatusBaseEffect,
										             actualHability.StatusTurns, actualHability.BaseEffect[actualHability.Level], true);
									}
									if (c != actualCharacter)
										list.Add (c);
								}
							}
							UseCharacterSpecial (list, false, true, wait);
						}
						break;
				}
				break;
		}
		// Side effects flagged to come after the main action use the same chance roll taken at the
		// start.
		if (!useEffectBefore) {
			if (chance < actualHability.ProbabilityToBoost[actualHability.Level]) {
				CheckHabilityEffect (actualEnemy, isEnemy);
			}
		}
		// With DOUBLE_ATTACK, the non-special attack path leaves ending the turn to StateDouble,
		// which finishes the second hit.
		if (actualCharacter.HasState (Hability.StatesEnum.DOUBLE_ATTACK) &&
		    !specialAttack && actualHability.HabilityType == Hability.HabilityTypeEnum.ATTACK) {
			yield break;
		}

		// Clears any leftover gray-out before the turn ends.
		RemoveGrays ();
		// Restores the mode's speed after a possible manual slow-down: 1.5 in AUTO, 1 in MANUAL.
		Time.timeScale = (actualGameMode == GameMode.AUTO ? 1.5f : 1);

		// A running counter or special cinematic calls EndTurn later on its own.
		if (!counterToUse && !isUsingSpecialAnim) {
			EndTurn ();
		}
	}

	/// <summary>
	/// Applies a skill's side effect. ACTIVATE and DEACTIVATE add StatusType as a state; INCREASE
	/// and DECREASE add an AttributeType boost. Both last TurnsWithBoost turns at the level's
	/// BaseEffect and go to target, the opposing squad, the caster or its squad, as TargetToBoost
	/// says. An own-squad HEALING instead heals members one by one without ending the turn.
	/// </summary>
	private void CheckHabilityEffect (DALVIVAN_CharacterController target, bool isEnemy = false) {
		switch (actualHability.ActionType) {
			case Hability.ActionEnum.ACTIVATE:
			case Hability.ActionEnum.DEACTIVATE:
				switch (actualHability.TargetToBoost) {
					case Hability.TargetEnum.ENEMY:
						target.AddStatus (actualHability.StatusType,
						                  actualHability.TurnsWithBoost[actualHability.Level],
						                  actualHability.BaseEffect[actualHability.Level], false);
						break;
					case Hability.TargetEnum.ENEMY_SQUAD:
						if (isEnemy) {
							foreach (DALVIVAN_CharacterController c in playerCharacters) {
								c.AddStatus (actualHability.StatusType,
								             actualHability.TurnsWithBoost[actualHability.Level], 
								             actualHability.BaseEffect[actualHability.Level], false);
							}
						} else {
							foreach (DALVIVAN_CharacterController c in enemyCharacters) {
								c.AddStatus (actualHability.StatusType,
								             actualHability.TurnsWithBoost[actualHability.Level], 
								             actualHability.BaseEffect[actualHability.Level], false);
							}
						}
						break;
					case Hability.TargetEnum.OWN:
						actualCharacter.AddStatus (actualHability.StatusType,
						                           actualHability.TurnsWithBoost[actualHability.Level], 
						                           actualHability.BaseEffect[actualHability.Level], true);
						break;
					case Hability.TargetEnum.OWN_SQUAD:
						if (isEnemy) {
							if (actualHability.StatusType == Hability.StatesEnum.HEALING) {
								// false keeps StateMultipleHealing from ending the turn, since the
								// skill carrying this side effect still does that.
								StartCoroutine (StateMultipleHealing (enemyCharacters, actualHability.BaseEffect[actualHability.Level], false));
								return;
							}
							foreach (DALVIVAN_CharacterController c in enemyCharacters) {
								c.AddStatus (actualHability.StatusType,
								             actualHability.TurnsWithBoost[actualHability.Level], 
								             actualHability.BaseEffect[actualHability.Level], true);
							}
						} else {
							if (actualHability.StatusType == Hability.StatesEnum.HEALING) {
								StartCoroutine (StateMultipleHealing (playerCharacters, actualHability.BaseEffect[actualHability.Level], false));
								return;
							}
							foreach (DALVIVAN_CharacterController c in playerCharacters) {
								c.AddStatus (actualHability.StatusType,
								             actualHability.TurnsWithBoost[actualHability.Level], 
								             actualHability.BaseEffect[actualHability.Level], true);
							}
						}
						break;
				}
				break;
			case Hability.ActionEnum.INCREASE:
			case Hability.ActionEnum.DECREASE:
				switch (actualHability.TargetToBoost) {
					case Hability.TargetEnum.ENEMY:
						target.AddBoost (actualHability.AttributeType,
						                 actualHability.ActionType, actualHability.BaseEffect[actualHability.Level],
						                 actualHability.TurnsWithBoost[actualHability.Level], false);
						break;
					case Hability.TargetEnum.ENEMY_SQUAD:
						if (isEnemy) {
							foreach (DALVIVAN_CharacterController c in playerCharacters) {
								c.AddBoost (actualHability.AttributeType, actualHability.ActionType,
								            actualHability.BaseEffect[actualHability.Level], actualHability.TurnsWithBoost[actualHability.Level], false);
							}
						} else {
							foreach (DALVIVAN_CharacterController c in enemyCharacters) {
								c.AddBoost (actualHability.AttributeType,
								            actualHability.ActionType, actualHability.BaseEffect[actualHability.Level],
								            actualHability.TurnsWithBoost[actualHability.Level], false);
							}
						}
						break;
					case Hability.TargetEnum.OWN:
						actualCharacter.AddBoost (actualHability.AttributeType,
						                          actualHability.ActionType, actualHability.BaseEffect[actualHability.Level],
						                          actualHability.TurnsWithBoost[actualHability.Level], true);
						break;
					case Hability.TargetEnum.OWN_SQUAD:
						if (isEnemy) {
							foreach (DALVIVAN_CharacterController c in enemyCharacters) {
								c.AddBoost (actualHability.AttributeType, actualHability.ActionType,
								            actualHability.BaseEffect[actualHability.Level], actualHability.TurnsWithBoost[actualHability.Level], true);
							}
						} else {
							foreach (DALVIVAN_CharacterController c in playerCharacters) {
								c.AddBoost (actualHability.AttributeType, actualHability.ActionType,
								            actualHability.BaseEffect[actualHability.Level], actualHability.TurnsWithBoost[actualHability.Level], true);
							}
						}
						break;
				}
				break;
			case Hability.ActionEnum.NONE:
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Calculates damage with the caster as A and c as B, then either hands over to StateDouble
	/// (tier-0 skill on a DOUBLE_ATTACK caster) or deals one hit. Special attacks pass useAnim
	/// false because they play their own poses. A surviving target with COUNTER_ATTACK is queued,
	/// and the first one queued starts StateCounter.
	/// </summary>
	private void AttackCharacterTarget (DALVIVAN_CharacterController c, bool useAnim = true) {
		damagecalculator.ActualState = DamageCalculatorData.DamageCalculatorStates.A_TO_B;
		// Setting the target triggers the damage calculation, so CharacterA must already be the
		// caster for this skill.
		PickCharacterForAttack (c.GetCharacterCalculated (), true);
		if (actualHability.Tier == 0 && actualCharacter.HasState (Hability.StatesEnum.DOUBLE_ATTACK)) {
			// StateDouble deals both hits and ends the turn itself.
			StartCoroutine ("StateDouble", c);
		} else {
			if (useAnim) {
				actualCharacter.DoAnim ("H1");
				// Lets hover retarget later automatic turns while this attack plays.
				changeScopeWhileAttack = true;
				StartCoroutine (DoFXH1 ());
			}
			// The target's hurt reaction is delayed to match the hit timing of this FX type.
			c.DoDamage (damagecalculator.damageValues.DamageTotal, useAnim, damagecalculator.IsCrit (), false, GetDelayForH1Hurt ());
			if (damagecalculator.IsCrit ()) {
				DoScreenShakeCritic ();
			}
			// A target that died from this hit cannot counter.
			if (c == null || c.GetHealth () <= 0) {
				return;
			}
			if (c.HasState (Hability.StatesEnum.COUNTER_ATTACK)) {
				charactersToCounter.Add (c);
				// Only the first queued target starts StateCounter; later ones join the running
				// queue.
				if (!counterToUse) {
					StartCoroutine ("StateCounter");
					counterToUse = true;
				}
			}
		}
	}

	/// <summary>
	/// Only regular (tier 0) skills show the hit flash. Melee types wait their matching global
	/// delay, ranged types wait the ranged FX delay, and other types show nothing. The shared
	/// FX_Hit object goes to actualEnemy's x and y, keeps its own z, and is hidden after 1 s.
	/// </summary>
	private IEnumerator DoFXH1 () {
		if (actualHability.Tier != 0) {
			yield break;
		}
		List<GameObject> currentFXs = new List<GameObject> ();
		bool showHit = true;
		float delay = 0;
		switch (actualHability.H1_FX) {
			case Hability.H1_FX_TYPE.MELEE_BIG:
				delay = data.GlobalVariablesCollection.DelayMeleeSlow;
				break;
			case Hability.H1_FX_TYPE.MELEE_MEDIUM:
				delay = data.GlobalVariablesCollection.DelayMeleeMedium;
				break;
			case Hability.H1_FX_TYPE.MELEE_FAST:
				delay = data.GlobalVariablesCollection.DelayMeleeFast;
				break;
			case Hability.H1_FX_TYPE.RANGED_SMALL:
			case Hability.H1_FX_TYPE.RANGED_BIG:
			case Hability.H1_FX_TYPE.RANGED_HUGE:
			case Hability.H1_FX_TYPE.RANGED_THROW:
			case Hability.H1_FX_TYPE.RANGED_MACHINEGUN:
				delay = data.GlobalVariablesCollection.DelayRangedFX;
				break;
			default:
				showHit = false;
				break;
		}
		if (showHit) {
			yield return new WaitForSeconds (delay);
			GameObject hit = TransformUtils.RecursiveFindChild (FXs.transform, "FX_Hit").gameObject;
			hit.transform.position = new Vector3 (actualEnemy.transform.position.x, actualEnemy.transform.position.y, hit.transform.position.z);
			hit.SetActive (true);
			currentFXs.Add (hit);
		}
		yield return new WaitForSeconds (1);
		foreach (GameObject fx in currentFXs) {
			fx.SetActive (false);
		}
	}

	/// <summary>
	/// Delay before the target's hurt reaction for each FX type; types not listed return 0.
	/// </summary>
	private float GetDelayForH1Hurt () {
		switch (actualHability.H1_FX) {
			case Hability.H1_FX_TYPE.MELEE_BIG:
				return data.GlobalVariablesCollection.DelayMeleeSlow;
			case Hability.H1_FX_TYPE.MELEE_MEDIUM:
				return data.GlobalVariablesCollection.DelayMeleeMedium;
			case Hability.H1_FX_TYPE.MELEE_FAST:
				return data.GlobalVariablesCollection.DelayMeleeFast;
			case Hability.H1_FX_TYPE.RANGED_SMALL:
			case Hability.H1_FX_TYPE.RANGED_BIG:
			case Hability.H1_FX_TYPE.RANGED_THROW:
			case Hability.H1_FX_TYPE.RANGED_MACHINEGUN:
				return data.GlobalVariablesCollection.DelayRangedHit;
		}
		return 0;
	}

	/// <summary>
	/// Starts a special cinematic. Attacks pose each target at slot i and the caster at slot 0, and
	/// CheckForEndSpecialAttack deals the damage 0.4 s in. isSelf poses only targets[0] in the self
	/// slot, and selfSquad poses targets in slots 4+i; both deal no damage and, with heal, release
	/// waiting heals. SpecialAttackFX runs alongside and clears isUsingSpecialAnim when it ends.
	/// </summary>
	private void UseCharacterSpecial (List<DALVIVAN_CharacterController> targets, bool isSelf = false, bool selfSquad = false, bool heal = false) {
		DALVIVAN_EventManager.Instance.PostNotification (EVENT_TYPE.ON_SPECIAL_ATTACK, this, null);
		// Set before any pose, so hover retargeting is blocked and EndTurn defers from this point.
		isUsingSpecialAnim = true;
		HideAllScopes (true);
		if (!isSelf && !selfSquad) {
			for (int i = 0; i < targets.Count; ++i) {
				SetUpSequence (targets[i], false, targets[i].GetIsEnemy (), i);
			}
			SetUpSequence (actualCharacter, true, actualCharacter.GetIsEnemy (), 0);
			StartCoroutine (CheckForEndSpecialAttack (targets));
		} else if (isSelf) {
			SetUpSequence (targets[0], false, targets[0].GetIsEnemy (), 0, isSelf);
			if (heal) {
				StartCoroutine (CheckForEndSpecialAttack (targets, false, true));
			} else {
				StartCoroutine (CheckForEndSpecialAttack (targets, false, false));
			}
		} else if (selfSquad) {
			
			for (int i = 0; i < targets.Count; ++i) {
				SetUpSequence (targets[i], false, targets[i].GetIsEnemy (), i, false, selfSquad);
			}
			if (heal) {
				StartCoroutine (CheckForEndSpecialAttack (targets, false, true));
			} else {
				StartCoroutine (CheckForEndSpecialAttack (targets, false, false));
			}
		}
		StartCoroutine (SpecialAttackFX (actualCharacter.GetIsEnemy ()));
	}
	#endregion

	#region IA FUNCTIONS - - - - - - - - - - - - - - - - - - - - - - - - - - - -
	/// <summary>
	/// Sets up a manual turn: the caster becomes attacker A, enemy scopes take its colours, and the
	/// first skill is preselected so PrepareScopes can show a default target before the player
	/// picks.
	/// </summary>
	private void TurnPlayer (DALVIVAN_CharacterController c) {
		actualGameState = GameState.CHARACTER_TURN;
		PickCharacterForAttack (c.GetCharacterCalculated ());
		SetScopesColor (c.GetCharacter ());
		actualHability = c.GetCharacter ().Habilities[0];
		actualHabilityProximity = actualHability.HabilityProximity;
		PrepareScopes ();
	}

	/// <summary>
	/// Chooses the target and skill for an automatic turn. Enemies aim at a PROVOCATION holder or
	/// at a random player. Players aim at the pinned autoTarget, else at a PROVOCATION enemy, else
	/// at the lowest-health enemy. The skill is picked at random among activated, non-passive
	/// skills with enough charge.
	/// </summary>
	private IEnumerator TurnAuto (DALVIVAN_CharacterController c, bool isEnemy) {
		actualGameState = GameState.IA_TURN;
		PickCharacterForAttack (c.GetCharacterCalculated ());
		DALVIVAN_CharacterController target = null;
		
		if (isEnemy) {
			foreach (DALVIVAN_CharacterController ch in playerCharacters) {
				if (ch.HasState (Hability.StatesEnum.PROVOCATION)) {
					hasProvocate = true;
					actualEnemy = ch;
					target = ch;
					break;
				}
			}
			if (target == null) {
				// StartTurn only sends enemies here while a player is alive, so the list is not
				// empty; the exclusive upper bound gives any index from 0 to Count-1.
				target = playerCharacters[UnityEngine.Random.Range (0, playerCharacters.Count)];
				actualEnemy = target;
			}
		} else if (!HasDefaultAutoTarget) {
			target = autoTarget;
			actualEnemy = autoTarget;
		} else {
			foreach (DALVIVAN_CharacterController ch in enemyCharacters) {
				if (ch.HasState (Hability.StatesEnum.PROVOCATION)) {
					hasProvocate = true;
					actualEnemy = ch;
					target = ch;
					break;
				}
			}
			if (target == null) {
				target = enemyCharacters[0];
				for (int i = 1; i < enemyCharacters.Count; i++) {
					if (target.GetHealth () > enemyCharacters[i].GetHealth ()) {
						target = enemyCharacters[i];
					}
				}
				actualEnemy = target;
			}
		}
		List<Hability> possibleHabilities = new List<Hability> ();
		possibleHabilities.Clear ();
		foreach (Hability h in c.GetCharacter ().Habilities) {
			// Strictly greater than the bars needed, so a skill whose charge only equals its
			// requirement is not offered. If nothing qualifies, the turn ends without acting.
			if (h.Activated && h.EnergyBarsCharged > h.EnergyBarsNeeded[h.Level]) {
				if (h.HabilityType != Hability.HabilityTypeEnum.PASIVE) {
					possibleHabilities.Add (h);
				}
			}
		}
		if (possibleHabilities.Count == 0) {
			EndTurn ();
			yield break;
		}
		// Random.Range(int, int) excludes the upper bound, so every eligible skill has an equal
		// chance.
		actualHability = possibleHabilities[UnityEngine.Random.Range (0, possibleHabilities.Count)];
		// The charge is spent as soon as the skill is picked, before the pause.
		actualHability.EnergyBarsCharged = 0;
		actualHabilityProximity = actualHability.HabilityProximity;
		actualHabilityFX = actualHability.FXToUse;
		// For a player's single-target skill, fromIA true moves the scope without pinning the
		// target.
		if (actualHability.Target == Hability.TargetEnum.ENEMY && !isEnemy) {
			EnemyOnMouseOver (target, true);
		}
		DALVIVAN_EventManager.Instance.PostNotification (EVENT_TYPE.HIDE_HABILITIES, this, null);
		yield return new WaitForSeconds (Constants.TRANSITION_STANDARD_TIME);
		// StartCoroutine runs UseHability until its first yield before returning, so the checks
		// below see the state just after the skill begins.
		StartCoroutine (UseHability (isEnemy));
		// The notification is skipped for tier-above-0 skills, a DOUBLE_ATTACK caster or a
		// COUNTER_ATTACK target; StateDouble and StateCounter post it themselves for each of their
		// hits.
		if (actualHability.Tier == 0 && !actualCharacter.HasState (Hability.StatesEnum.DOUBLE_ATTACK)
		    && !actualEnemy.HasState (Hability.StatesEnum.COUNTER_ATTACK)) {
			DALVIVAN_EventManager.Instance.PostNotification (EVENT_TYPE.CHARACTER_IA_HABILITY_EXECUTE, this, null);
		}
	}

	public Damage GetDamageCalculation () {
		return damagecalculator.damageValues;
	}

	public bool IsCrit () {
		return damagecalculator.IsCrit ();
	}

	/// <summary>
	/// isEnemy means the target slot here. False stores the attacker as CharacterA; true stores the
	/// target as CharacterB and calculates damage at once with the current skill's AttackDamage at
	/// its level, so actualHability must already be set.
	/// </summary>
	private void PickCharacterForAttack (Character character, bool isEnemy = false) {
		if (!isEnemy) {
			damagecalculator.CharacterA = character;
		} else {
			damagecalculator.CharacterB = character;
			damagecalculator.CalculateDmg (data.GlobalVariablesCollection, actualHability.AttackDamage[actualHability.Level]);
		}
	}

	/// <summary>
	/// Sorts all combatants by calculated Speed and gives each a time offset proportional to how
	/// much slower it is than the fastest: (max - speed) / (max - min) * TOTAL_ENERGY_OFFSET.
	/// Speeds 10, 15 and 20 get 1, 0.5 and 0 times the offset. The list must not be empty.
	/// </summary>
	public void MeasureVelocities () {
		List<DALVIVAN_CharacterController> characters = new List < DALVIVAN_CharacterController > ();
		characters.Clear ();
		characters.AddRange (playerCharacters);
		characters.AddRange (enemyCharacters);
		characters.Sort(delegate(DALVIVAN_CharacterController x, DALVIVAN_CharacterController y) {
			Character charaA = x.GetCharacterCalculated();
			Character charaB = y.GetCharacterCalculated();
			return charaA.Stats["Speed"].CompareTo(charaB.Stats["Speed"]);
		});

		int max = characters[characters.Count - 1].GetCharacterCalculated().Stats["Speed"];
		int min = characters[0].GetCharacterCalculated().Stats["Speed"];
		// With equal speeds the range is zero, so no offsets are added and no division happens.
		if (min == max) {
			return;
		}
		foreach (DALVIVAN_CharacterController character in characters) {
			float percentage = (float) (max - character.GetCharacterCalculated().Stats["Speed"]) / (max - min);
			character.AddTimeOffset(percentage * Constants.TOTAL_ENERGY_OFFSET);
		}
	}
	#endregion - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -

	#region SKILLS EXECUTE FUNCTIONS - - - - - - - - - - - - - - - - - - - - - -
	/// <summary>
	/// Ends the acting character's turn unless a counter is running. During a special cinematic it
	/// defers 1.55 s through PostEndTurn without removing the dead here. Otherwise the dead are
	/// removed, and an immune caster that is still alive goes through StateInmunity first.
	/// </summary>
	private void EndTurn () {
		if (counterToUse) {
			return;
		}
		if (!isUsingSpecialAnim) {
			RemoveDeadCharacters ();
		} else {
			StartCoroutine (PostEndTurn (1.55f, true));
			return;
		}
		if (actualCharacter != null && actualCharacter.GetHealth () >= 0 && actualCharacter.HasState (Hability.StatesEnum.INMUNITY)) {
			StartCoroutine ("StateInmunity");
		} else {
			StartCoroutine(PostEndTurn(Constants.TRANSITION_STANDARD_TIME * 1.25f));
		}
	}

	/// <summary>
	/// After initialTime, drops post-turn entries of dead characters and plays the rest, waiting
	/// one transition per remaining entry. Then a caster that is still alive updates its lists and
	/// uses its passive. If that queued more entries, PostTurn(true) plays them and posts
	/// CHARACTER_TURN_END; otherwise it is posted here.
	/// </summary>
	private IEnumerator PostEndTurn (float initialTime, bool removeChar = false) {
		yield return new WaitForSeconds(initialTime);
		CleanPostTurnInfoCollection ();
		if (posturnInfo.Count != 0) {
			StartCoroutine (PostTurn ());
			yield return new WaitForSeconds (Constants.TRANSITION_STANDARD_TIME * (posturnInfo.Count));
		}
		if (actualCharacter != null && actualCharacter.GetHealth () >= 0) {
			actualCharacter.UpdateLists ();
			actualCharacter.UsePasive ();
		}
		if (posturnInfo.Count != 0) {
			StartCoroutine (PostTurn (true));
			yield return new WaitForSeconds (Constants.TRANSITION_STANDARD_TIME * (posturnInfo.Count + 1));
		} else {
			DALVIVAN_EventManager.Instance.PostNotification (EVENT_TYPE.CHARACTER_TURN_END, this, null);
		}
	}

	/// <summary>
	/// Plays queued post-turn entries. The sort moves state entries (type true) to the end, and
	/// entries are popped from the end, so states play before attribute boosts; List.Sort is
	/// unstable, so order inside each group is not kept. Entering entries add the icon, show DoInfo
	/// and wait; leaving entries only remove the icon.
	/// </summary>
	private IEnumerator PostTurn (bool end = false) {
		posturnInfo.Sort (delegate(DALVIVAN_PosturnInfo x, DALVIVAN_PosturnInfo y) {
			if (x.type && !y.type) {
				return 1;
			} else if (!x.type && y.type) {
				return -1;
			} else {
				return 0;
			}
		});
		while (posturnInfo.Count > 0) {
			DALVIVAN_PosturnInfo info = posturnInfo[posturnInfo.Count - 1];
			posturnInfo.RemoveAt (posturnInfo.Count - 1);
			if (info.enter) {
				
				if (info.type) {
					EditBuff (info.status, info.character, info);
				} else {
					// A value above 0 selects the raise icon, anything else the lower icon.
					EditBuff (info.attribute, info.value > 0, info.character, info);
				}
				info.character.DoInfo (info);
				yield return new WaitForSeconds (Constants.TRANSITION_STANDARD_TIME);
			} else {
				if (info.type) {
					EditBuff (info.status, info.character, info, false);
				} else {
					EditBuff (info.attribute, info.value > 0, info.character, info, false);
				}
			}
		}
		if (end) {
			StopCoroutine ("PostEndTurn");
			DALVIVAN_EventManager.Instance.PostNotification (EVENT_TYPE.CHARACTER_TURN_END, this, null);
		}
	}

	/// <summary>
	/// Iterates backwards so that RemoveAt does not shift entries still to be visited.
	/// </summary>
	private void CleanPostTurnInfoCollection () {
		for (int i = posturnInfo.Count - 1; i >= 0; --i) {
			if (posturnInfo[i].character.GetHealth () <= 0) {
				posturnInfo.RemoveAt (i);
			}
		}
	}

	public bool GetHasProvocate () {
		return hasProvocate;
	}

	public Hability GetActualHability () {
		return actualHability;
	}

	public DALVIVAN_CharacterController GetActualCharacter () {
		return actualCharacter;
	}

	/// <summary>
	/// Plays queued counters one at a time after a pause. Each counter hits the caster with damage
	/// calculated B_TO_A from the caster's current skill damage, and the caster's scope shows while
	/// it is hit. When the queue empties it clears counterToUse and calls EndTurn, which would
	/// otherwise return early.
	/// </summary>
	private IEnumerator StateCounter () {
		yield return new WaitForSeconds (Constants.TRANSITION_STANDARD_TIME);
		while (charactersToCounter.Count > 0) {
			// If an earlier counter has killed the attacker, the rest are dropped, and counterToUse
			// is cleared first so that EndTurn ends the turn.
			if (actualCharacter.GetHealth () <= 0) {
				charactersToCounter.Clear ();
				counterToUse = false;
				EndTurn ();
				yield break;
			}
			DALVIVAN_CharacterController characterToCounter = charactersToCounter[0];
			charactersToCounter.RemoveAt (0);
			characterToCounter.AnimationCounterAttack ();
			// The countering character becomes B; the caster stays A from the original hit.
			damagecalculator.CharacterB = characterToCounter.GetCharacterCalculated ();
			actualCharacter.ActivateScope (true);
			yield return new WaitForSeconds (Constants.TRANSITION_STANDARD_TIME);
			// Switches the calculator to compute damage from B against A.
			damagecalculator.ActualState = DamageCalculatorData.DamageCalculatorStates.B_TO_A;
			damagecalculator.CalculateDmg (data.GlobalVariablesCollection, actualHability.AttackDamage[actualHability.Level]);
			DALVIVAN_EventManager.Instance.PostNotification (EVENT_TYPE.ON_COUNTER_ATTACK, this, null);
			DALVIVAN_EventManager.Instance.PostNotification (EVENT_TYPE.CHARACTER_IA_HABILITY_EXECUTE, this, null);
			characterToCounter.DoAnim ("H1");
			StartCoroutine (DoFXH1 ());
			actualCharacter.DoDamage (damagecalculator.damageValues.DamageTotal, true, damagecalculator.IsCrit (), false, GetDelayForH1Hurt ());
			if (damagecalculator.IsCrit ()) {
				DoScreenShakeCritic ();
			}
			actualCharacter.ActivateScope (false);
			yield return new WaitForSeconds (Constants.TRANSITION_STANDARD_TIME);
		}
		counterToUse = false;
		EndTurn ();
	}

	/// <summary>
	/// If the caster has died it ends the turn directly. With INMUNITY plus hemorrhage or negative
	/// boosts, or with a stun, it plays Inmunity and pauses, then continues to PostEndTurn.
	/// </summary>
	private IEnumerator StateInmunity () {
		if (actualCharacter.GetHealth () <= 0) {
			DALVIVAN_EventManager.Instance.PostNotification (EVENT_TYPE.CHARACTER_TURN_END, this, null);
			yield break;
		}
		if ((actualCharacter.HasState (Hability.StatesEnum.INMUNITY) &&
		     (actualCharacter.HasState (Hability.StatesEnum.HEMORRHAGE) || actualCharacter.HasNegativeBoosts ())) ||
		    actualCharacter.HasState (Hability.StatesEnum.STUN)) {
			actualCharacter.Inmunity ();
			yield return new WaitForSeconds (Constants.TRANSITION_STANDARD_TIME);
		}
		StartCoroutine(PostEndTurn(Constants.TRANSITION_STANDARD_TIME * 1.25f));
	}

	/// <summary>
	/// Heals each listed character by the same amount, with a standard pause between heals.
	/// </summary>
	private IEnumerator StateMultipleHealing (List<DALVIVAN_CharacterController> HealList, int healing, bool endTurn = true) {
		foreach (DALVIVAN_CharacterController c in HealList) {
			c.Heal (healing);
			yield return new WaitForSeconds (Constants.TRANSITION_STANDARD_TIME);
		}
		// A side effect's healing leaves ending the turn to the skill that carries it.
		if (endTurn)
			EndTurn ();
	}

	/// <summary>
	/// Deals two hits with the damage calculated in AttackCharacterTarget, posting
	/// CHARACTER_IA_HABILITY_EXECUTE before each hit. The second hit is skipped if the first one
	/// kills. Afterwards a surviving COUNTER_ATTACK target queues a counter; otherwise the turn
	/// ends.
	/// </summary>
	private IEnumerator StateDouble (DALVIVAN_CharacterController c) {
		actualCharacter.AnimationDoubleAttack ();
		yield return new WaitForSeconds (Constants.TRANSITION_STANDARD_TIME);
		DALVIVAN_EventManager.Instance.PostNotification (EVENT_TYPE.CHARACTER_IA_HABILITY_EXECUTE, this, null);
		c.DoDamage (damagecalculator.damageValues.DamageTotal, true, damagecalculator.IsCrit (), false, GetDelayForH1Hurt ());
		if (damagecalculator.IsCrit ()) {
			DoScreenShakeCritic ();
		}
		actualCharacter.DoAnim ("H1");
		StartCoroutine (DoFXH1 ());
		yield return new WaitForSeconds (Constants.TRANSITION_STANDARD_TIME);
		// Unity's null check is also true for a destroyed object, so a removed target is covered
		// too.
		if (c == null || c.GetHealth () <= 0) {
			EndTurn ();
			yield break;
		}
		DALVIVAN_EventManager.Instance.PostNotification (EVENT_TYPE.CHARACTER_IA_HABILITY_EXECUTE, this, null);
		c.DoDamage (damagecalculator.damageValues.DamageTotal, true, damagecalculator.IsCrit (), false, GetDelayForH1Hurt ());
		if (damagecalculator.IsCrit ()) {
			DoScreenShakeCritic ();
		}
		actualCharacter.DoAnim ("H1");
		StartCoroutine (DoFXH1 ());
		c.ActivateScope (false);
		if (c == null || c.GetHealth () <= 0) {
			EndTurn ();
			yield break;
		}
		if (c.HasState (Hability.StatesEnum.COUNTER_ATTACK)) {
			charactersToCounter.Add (c);
			if (!counterToUse) {
				StartCoroutine ("StateCounter");
				counterToUse = true;
			}
		} else {
			EndTurn ();
		}
	}
	#endregion

	#region SPECIALS  - - - - - - - - - - - - - - - - - - - - - - - - - - - - -

	#region SPECIALS FX  - - - - - - - - - - - - - - - - - - - - - - - - - - - 
	/// <summary>
	/// Plays the special cinematic. Letterbox bars slide in and out, characters that are not posing
	/// are hidden, and the background layers tilt 15 degrees (-15 when the caster is an enemy). The
	/// camera shakes and zooms in by 2 orthographic units, and the skill FX spawn at the targets.
	/// After 0.9 s everything is restored and isUsingSpecialAnim is cleared.
	/// </summary>
	private IEnumerator SpecialAttackFX (bool attackEnemy = false) {
		// Movement bars.
		if (AspectRatioFactor >= 0) {
			Bar1.transform.position = new Vector3(Bar1.transform.position.x, Bar1.transform.position.y - 4.5f, Bar1.transform.position.z);
			Bar2.transform.position = new Vector3(Bar2.transform.position.x, Bar2.transform.position.y + 4.5f, Bar2.transform.position.z);
            
			Sequence DownSeq = DOTween.Sequence();
			// The slide-in starts after 0.05 s and the slide-out after 1.3 s, each taking 0.35 s;
			// both sequences run at the same time.
			DownSeq.Append(Bar1.transform.DOMoveY(4.5f, 0.35f).SetRelative()).SetDelay(0.05f);
			Sequence UpSeq = DOTween.Sequence();
			UpSeq.Append(Bar1.transform.DOMoveY(-4.5f, 0.35f).SetRelative()).SetDelay(1.3f).OnComplete(delegate {
				Bar1.transform.position = new Vector3(Bar1.transform.position.x, Bar1.transform.position.y + 4.5f, Bar1.transform.position.z);
			});              
            
			Sequence DownSeq2 = DOTween.Sequence();
			DownSeq2.Join(Bar2.transform.DOMoveY(-4.5f, 0.35f).SetRelative()).SetDelay(0.05f);
			Sequence UpSeq2 = DOTween.Sequence();
			UpSeq2.Append(Bar2.transform.DOMoveY(4.5f, 0.35f).SetRelative()).SetDelay(1.3f).OnComplete(delegate {
				Bar2.transform.position = new Vector3(Bar2.transform.position.x, Bar2.transform.position.y - 4.5f, Bar2.transform.position.z);
			});
		} else {
			Bar1.transform.position = new Vector3(Bar1.transform.position.x, Bar1.transform.position.y - 6.5f, Bar1.transform.position.z);
			Bar2.transform.position = new Vector3(Bar2.transform.position.x, Bar2.transform.position.y + 6.5f, Bar2.transform.position.z);

			Sequence DownSeq = DOTween.Sequence();
			DownSeq.Append(Bar1.transform.DOMoveY(5.5f, 0.35f).SetRelative()).SetDelay(0.05f);
			Sequence UpSeq = DOTween.Sequence();
			UpSeq.Append(Bar1.transform.DOMoveY(-5.5f, 0.35f).SetRelative()).SetDelay(1.3f).OnComplete(delegate {
				Bar1.transform.position = new Vector3(Bar1.transform.position.x, Bar1.transform.position.y + 6.5f, Bar1.transform.position.z);
			});              
            
			Sequence DownSeq2 = DOTween.Sequence();
			DownSeq2.Join(Bar2.transform.DOMoveY(-5.5f, 0.35f).SetRelative()).SetDelay(0.05f);
			Sequence UpSeq2 = DOTween.Sequence();
			UpSeq2.Append(Bar2.transform.DOMoveY(5.5f, 0.35f).SetRelative()).SetDelay(1.3f).OnComplete(delegate {
				Bar2.transform.position = new Vector3(Bar2.transform.position.x, Bar2.transform.position.y - 6.5f, Bar2.transform.position.z);
			});
		}
		// Enemigos
		List<DALVIVAN_CharacterController>  charactersToEnable = new List < DALVIVAN_CharacterController >();
		foreach (DALVIVAN_CharacterController chara in playerCharacters) {
			if (!chara.IsUsingSpecialAttack()) {
				charactersToEnable.Add(chara);
				chara.gameObject.SetActive(false);
			}
		}
		foreach (DALVIVAN_CharacterController enem in enemyCharacters) {
			if (!enem.IsUsingSpecialAttack()) {
				charactersToEnable.Add(enem);
				enem.gameObject.SetActive(false);
			}
		}
		float rotation = (attackEnemy ? -15 : 15);
		for (int i = 0; i < LayerHolder.childCount; ++i) {
			Transform t = LayerHolder.GetChild(i);
			Sequence BG = DOTween.Sequence();
			// Each layer tilts in 0.35 s, holds for 0.9 s and returns in 0.35 s. Its
			// DALVIVAN_BGLayerManager is disabled meanwhile and re-enabled on completion.
			BG.Append(t.DORotate(new Vector3(0, 0, rotation), 0.35f)).SetDelay(0.05f);
			BG.Append(t.DORotate(new Vector3(0, 0, rotation), 0.9f));
			BG.Append(t.DORotate(new Vector3(0, 0, 0), 0.35f)).OnComplete(delegate {
				t.GetComponent < DALVIVAN_BGLayerManager > ().enabled = true;
			});
			t.GetComponent < DALVIVAN_BGLayerManager > ().enabled = false;
		}
		// Screen-shake.
		MainCamera.DOShakePosition (0.9f, 0.25f, 10, 90, true).SetDelay (0.4f);
		yield return new WaitForSeconds (0.05f);
		if (SpecialAttackFXObject != null) {
			SpecialAttackFXObject.SetActive (true);
		}
		if (MainCanvas != null) {
			MainCanvas.GetComponent<CanvasGroup> ().alpha = 0;
		}
		float originOrthographicSize = MainCamera.orthographicSize;
		// A size of 5 zooms to 3 over 0.35 s of scaled time.
		float zoomQuantity = originOrthographicSize - 2.0f;
		float delta = 0;
		while (delta <= 0.35f) {
			MainCamera.orthographicSize = Mathf.Lerp(originOrthographicSize, zoomQuantity, delta / 0.35f);
			delta += Time.deltaTime;
			yield return null;
		}
		// Snaps to the exact zoom, since the loop stops on the first step past 0.35 s.
		MainCamera.orthographicSize = zoomQuantity;
		switch (actualHability.Target) {
			case Hability.TargetEnum.ENEMY:
				// FX are flipped when the caster is an enemy or a boss.
				UseFX (actualHabilityFX, actualEnemy.transform.position, actualCharacter.GetIsEnemy () || actualCharacter.GetIsBoss ());
				break;
			case Hability.TargetEnum.ENEMY_SQUAD:
				if (actualCharacter.GetIsEnemy ()) {
					foreach (DALVIVAN_CharacterController chara in playerCharacters) {
						UseFX (actualHabilityFX, chara.transform.position, actualCharacter.GetIsEnemy () || actualCharacter.GetIsBoss ());
					}
				} else {
					foreach (DALVIVAN_CharacterController enem in enemyCharacters) {
						UseFX (actualHabilityFX, enem.transform.position, actualCharacter.GetIsEnemy () || actualCharacter.GetIsBoss ());
					}
				}
				break;
			case Hability.TargetEnum.OWN:
				UseFX (actualHabilityFX, actualCharacter.transform.position, actualCharacter.GetIsEnemy () || actualCharacter.GetIsBoss ());
				break;
			case Hability.TargetEnum.OWN_SQUAD:
				if (actualCharacter.GetIsEnemy ()) {
					foreach (DALVIVAN_CharacterController enem in enemyCharacters) {
						UseFX (actualHabilityFX, enem.transform.position, actualCharacter.GetIsEnemy () || actualCharacter.GetIsBoss ());
					}
				} else {
					foreach (DALVIVAN_CharacterController chara in playerCharacters) {
						UseFX (actualHabilityFX, chara.transform.position, actualCharacter.GetIsEnemy () || actualCharacter.GetIsBoss ());
					}
				}
				break;
		}
		// Holds the zoomed view for 0.9 s of scaled time before restoring the scene.
		yield return new WaitForSeconds (0.9f);
		foreach (DALVIVAN_CharacterController chara in charactersToEnable) {
			chara.gameObject.SetActive (true);
		}
		if (SpecialAttackFXObject != null) {
			SpecialAttackFXObject.SetActive (false);
		}
		delta = 0;
		while (delta <= 0.35f) {
			MainCamera.orthographicSize = Mathf.Lerp(zoomQuantity, originOrthographicSize, delta / 0.35f);
			delta += Time.deltaTime;
			yield return null;
		}
		if (MainCanvas != null) {
			MainCanvas.GetComponent<CanvasGroup> ().alpha = 1;
		}
		if (MainCamera != null) {
			MainCamera.orthographicSize = originOrthographicSize;
		}
		isUsingSpecialAnim = false;
	}

	/// <summary>
	/// After 0.4 s, attack mode damages every target without per-hit animation, and heal mode
	/// releases each target's waiting heal. It then calls EndTurn, which defers while the cinematic
	/// runs.
	/// </summary>
	private IEnumerator CheckForEndSpecialAttack (List<DALVIVAN_CharacterController> targets, bool attack = true, bool heal = false) {
		yield return new WaitForSeconds (0.4f);
		if (attack) {
			foreach (DALVIVAN_CharacterController c in targets) {
				AttackCharacterTarget (c, false);
			}
		} else if (heal) {
			foreach (DALVIVAN_CharacterController c in targets) {
				c.HealAfterWait ();
			}
		}
		EndTurn ();
	}

	/// <summary>
	/// Poses one character for a special cinematic. It snaps in 0.1 s to a fixed spot at 1.7x scale
	/// (bosses use 1.1x and a fixed offset), drifts for 1.45 s, then returns and restores scale,
	/// tilt and the special flag. index picks the spot: 0 is the caster or first target, 1-3
	/// further targets, -1 self, and 4-7 own-squad slots.
	/// </summary>
	private void SetUpSequence (DALVIVAN_CharacterController character, bool attacking = true, bool isEnemy = false, int index = 0, bool self = false, bool selfSquad = false) {
		Transform originTransform = character.transform;
		Transform selectedTransform = originTransform;
		float tiltAngle = isEnemy ? (smallAngle + UnityEngine.Random.Range(0, angleAmplitude)) : 
		                    -(smallAngle + UnityEngine.Random.Range(0, angleAmplitude));
		float addX = 0;
		float addY = 0;
		if (self) {
			// Self pose: centre spot, no tilt, upward drift only.
			index = -1;
			tiltAngle = 0;
			addX = 0;
			addY = speedSlowMovementY;
		} else if (selfSquad) {
			// Own-squad poses use slots 4-7, and only the first of them (slot 4) drifts upward.
			index += 4;
			tiltAngle = 0;
			addX = 0;
			if (index == 4) {
				addY = speedSlowMovementY;
			}
		}
		Vector3 toMove = new Vector3();
		switch (index) {
			#region CASE 0
			case 0:
				if (attacking) {
					if (actualHabilityProximity == Hability.Proximity.DISTANCE || actualHabilityProximity == Hability.Proximity.NONE) {
						toMove = isEnemy ? new Vector3(6f, -0.5f, -2.22f) : new Vector3(-5f, -0.5f, -2.22f);
						addX = isEnemy ? speedSlowMovementX * 1.5f : -speedSlowMovementX * 1.5f;
					} else if (actualHabilityProximity == Hability.Proximity.CLOSE) {
						toMove = isEnemy ? new Vector3(8f, -0.5f, -2.22f) : new Vector3(-7f, -0.5f, -2.22f);
						// Closer skills start farther out and drift back toward the centre: for a
						// player with CLOSE, spot x -7 drifts +8.5, ending near x 1.5 when
						// speedSlowMovementX is 1.
						addX = isEnemy ?  -speedSlowMovementX * 8.5f : speedSlowMovementX * 8.5f;
					} else if (actualHabilityProximity == Hability.Proximity.VERY_CLOSE) {
						toMove = isEnemy ? new Vector3(14f, -0.5f, -2.22f) : new Vector3(-13f, -0.5f, -2.22f);
						addX = isEnemy ?  -speedSlowMovementX * 15.5f : speedSlowMovementX * 15.5f;
					}
				} else {
					toMove = isEnemy ? new Vector3(5f, -0.5f, -2.2f) : new Vector3(-2f, -0.5f, -2.2f);
					addX = isEnemy ? speedSlowMovementX * 1.5f : -speedSlowMovementX * 1.5f;
				}
				break;
			#endregion
			#region CASE 1
			case 1:
				// spacing shifts the spot toward or away from the centre for this slot.
				toMove = isEnemy ? new Vector3(-2f - spacing + 5f, 0.5f, -2.1f) : new Vector3(2f + spacing - 2f, 0.5f, -2.1f);
				addX = isEnemy ? speedSlowMovementX * 1.5f : -speedSlowMovementX * 1.5f;
				break;
			#endregion
			#region CASE 2
			case 2: // center up
				toMove = isEnemy ? new Vector3(3f - spacing + 5f, 0.75f, -2f) : new Vector3(-3f + spacing - 2f, 0.75f, -2f);
				addX = isEnemy ? speedSlowMovementX * 1.5f : -speedSlowMovementX * 1.5f;
				break;
			#endregion
			#region CASE 3
			case 3:
				toMove = isEnemy ? new Vector3(4f - spacing + 5f, -1.5f, -2.3f) : new Vector3(-4f + spacing - 2f, -1.5f, -2.3f);
				addX = isEnemy ? speedSlowMovementX * 1.5f : -speedSlowMovementX * 1.5f;
				break;
			#endregion
			#region CASE -1
			// THIS IS THE CASE FOR SELF.
			case -1:
				toMove = new Vector3(0, -1.5f, -2.2f);
				break;
			#endregion
			#region CASE 4
			case 4:
				toMove = isEnemy ? new Vector3(-4f, -1.5f, -2.2f) : new Vector3(5f, -1.5f, -2.2f);
				break;
			#endregion
			#region CASE 5
			case 5:
				toMove = isEnemy ? new Vector3(5f - spacing * 1, -0.5f, -2.2f) : new Vector3(-4f + spacing * 1, -0.5f, -2.2f);
				break;
			#endregion
			#region CASE 6
			case 6:
				toMove = isEnemy ? new Vector3(9f - spacing * 1.2f, 0.0f, -2f) : new Vector3(-8f + spacing * 1.2f, 0.0f, -2f);
				break;
			#endregion
			#region CASE 7
			case 7:
				toMove = isEnemy ? new Vector3(1f - spacing * 0.8f, 0.5f, -2.1f) : new Vector3(0 + spacing * 0.8f, 0.5f, -2.1f);
				break;
			#endregion
		}
		Vector3 originScale = selectedTransform.localScale;

		var seq = DOTween.Sequence();
		if (!character.GetIsBoss()) {
			seq.Append(selectedTransform.DOMove(toMove, 0.1f));
			seq.Join(selectedTransform.DOScale(originScale * 1.7f, 0.1f));
			seq.Append(selectedTransform.DOMoveX(addX, 1.45f).SetRelative());
			seq.Join(selectedTransform.DOMoveY(addY, 1.45f).SetRelative());
			// The return position is read now, while the character is still at its start, so it
			// tweens back to where it began.
			seq.Append(selectedTransform.DOMove(originTransform.position, 0.1f));
			seq.Join(selectedTransform.DOScale(originScale, 0.1f)).OnComplete(delegate {
				TransformUtils.RecursiveFindChild(character.transform, "Car").rotation = Quaternion.Euler(0, 0, 0);
				character.transform.position = originTransform.position;
				character.UsingSpecialAttack(false);
			});
		} else {
			seq.Append(selectedTransform.DOMove(toMove + new Vector3(1f, -0.3f, 0f), 0.1f));
			seq.Join(selectedTransform.DOScale(originScale * 1.1f, 0.1f));
			// Bosses drift a fixed 2 units left with no vertical drift.
			seq.Append(selectedTransform.DOMoveX(-2f, 1.45f).SetRelative());
			seq.Join(selectedTransform.DOMoveY(0f, 1.45f).SetRelative());
			seq.Append(selectedTransform.DOMove(originTransform.position, 0.1f));
			seq.Join(selectedTransform.DOScale(originScale, 0.1f)).OnComplete(delegate {
				TransformUtils.RecursiveFindChild(character.transform, "Car").rotation = Quaternion.Euler(0, 0, 0);
				character.transform.position = originTransform.position;
				character.UsingSpecialAttack(false);
			});
		}
		// Attackers, a self pose and the first own-squad character play H plus tier+1; everyone
		// else plays HHurt.
		if (attacking || ((selfSquad && index == 4) || self)) {
			string animToUse = "H" + (actualHability.Tier + 1);
			character.DoAnim(animToUse);
		} else {
			character.DoAnim("HHurt");
		}

		// Only the Car child tilts; the completion callback resets it to zero rotation.
		TransformUtils.RecursiveFindChild(character.transform, "Car").rotation = Quaternion.Euler(0, 0, tiltAngle);
		character.UsingSpecialAttack(true);
	}
	#endregion

	#region FX
	/// <summary>
	/// Shows a skill's effect at position; NONE and MELEE show nothing. Bomb-type FX pair an
	/// explosion at the target with a prop that starts 7 units to one side (positive x when
	/// flipped) and travels 7 back in 0.3 s. Shots appear 1.87 units off the target on that same
	/// side.
	/// </summary>
	private void UseFX(Hability.FX fx, Vector3 position, bool flip = false) {
		float propStartX = flip ? 7 : -7;
		float shotOffsetX = flip ? 1.87f: -1.87f;
		switch (fx) {
			case Hability.FX.NONE:
			case Hability.FX.MELEE:
				break;
			case Hability.FX.SMALL_SHOT:
			case Hability.FX.MACHINE_GUN:
				SpawnFX (TransformUtils.RecursiveFindChild (FXs.transform, "UI_FX_Shot").gameObject, position + Constants.GAMEPLAY_Z_OFFSET + new Vector3 (shotOffsetX,0,0), flip);
				break;
			case Hability.FX.BIG_SHOT:
			case Hability.FX.OBUS:
				SpawnFX (TransformUtils.RecursiveFindChild (FXs.transform, "UI_FX_Shot_Big").gameObject, position + Constants.GAMEPLAY_Z_OFFSET + new Vector3 (shotOffsetX,0,0), flip);
				break;
			case Hability.FX.HEAL:
				SpawnFX (TransformUtils.RecursiveFindChild (FXs.transform, "UI_FX_Heal_WIP").gameObject,
				         position + Constants.GAMEPLAY_Z_OFFSET + new Vector3 (0, 0, 0), flip);
				break;
			case Hability.FX.BUFF:
				SpawnFX (TransformUtils.RecursiveFindChild (FXs.transform, "UI_FX_Buff").gameObject,
				         position + Constants.GAMEPLAY_Z_OFFSET + new Vector3 (0, 0, 4), flip);
				break;
			case Hability.FX.TNT:
				SpawnFX (TransformUtils.RecursiveFindChild (FXs.transform, "UI_FX_Explosion").gameObject,
				         position + Constants.GAMEPLAY_Z_OFFSET + new Vector3 (0, 0, 0), flip);
				SpawnPropFX (TransformUtils.RecursiveFindChild (FXs.transform, "UI_FX_TNT").gameObject,
				             position + Constants.GAMEPLAY_Z_OFFSET + new Vector3 (propStartX, 0, 0), flip);
				break;
			case Hability.FX.STUN_BOMB:
				SpawnFX (TransformUtils.RecursiveFindChild (FXs.transform, "UI_FX_Explosion").gameObject,
				         position + Constants.GAMEPLAY_Z_OFFSET + new Vector3 (0, 0, 0), flip);
				SpawnPropFX (TransformUtils.RecursiveFindChild (FXs.transform, "UI_FX_StunBomb").gameObject,
				             position + Constants.GAMEPLAY_Z_OFFSET + new Vector3 (propStartX, 0, 0), flip);
				break;
			case Hability.FX.BLEED_BOMB:
				SpawnFX (TransformUtils.RecursiveFindChild (FXs.transform, "UI_FX_Explosion").gameObject,
				         position + Constants.GAMEPLAY_Z_OFFSET + new Vector3 (0, 0, 0), flip);
				SpawnPropFX (TransformUtils.RecursiveFindChild (FXs.transform, "UI_FX_HemorrhageBomb").gameObject,
				             position + Constants.GAMEPLAY_Z_OFFSET + new Vector3 (propStartX, 0, 0), flip);
				break;
			case Hability.FX.EXPLOSION:
				SpawnFX (TransformUtils.RecursiveFindChild (FXs.transform, "UI_FX_Explosion").gameObject,
				         position + Constants.GAMEPLAY_Z_OFFSET + new Vector3 (0, 0, 0), flip);
				break;
			case Hability.FX.SKULL_BOMB:
				SpawnFX (TransformUtils.RecursiveFindChild (FXs.transform, "UI_FX_Explosion").gameObject,
				         position + Constants.GAMEPLAY_Z_OFFSET + new Vector3 (0, 0, 0), flip);
				SpawnPropFX (TransformUtils.RecursiveFindChild (FXs.transform, "UI_FX_SkullBomb").gameObject,
				             position + Constants.GAMEPLAY_Z_OFFSET + new Vector3 (propStartX, 0, 0), flip);
				break;
			case Hability.FX.TORPEDO:
				SpawnFX (TransformUtils.RecursiveFindChild (FXs.transform, "UI_FX_Explosion").gameObject,
				         position + Constants.GAMEPLAY_Z_OFFSET + new Vector3 (0, 0, 0), flip);
				SpawnPropFX (TransformUtils.RecursiveFindChild (FXs.transform, "UI_FX_Torpedo").gameObject,
				             position + Constants.GAMEPLAY_Z_OFFSET + new Vector3 (propStartX, 0, 0), flip);
				break;
		}
	}

	/// <summary>
	/// Reuses a scene object instead of instantiating one: it faces it by the sign of its x scale
	/// and places it. The relative Z tween by 0 acts only as a timer that hides it after 0.3 s plus
	/// 0.6 s.
	/// </summary>
	private void SpawnFX(GameObject prefab, Vector3 position, bool flip = false) {
		if (flip) {
			prefab.transform.localScale = new Vector3(Mathf.Abs(prefab.transform.localScale.x) * -1, prefab.transform.localScale.y, prefab.transform.localScale.z);
		} else {
			prefab.transform.localScale = new Vector3(Mathf.Abs(prefab.transform.localScale.x), prefab.transform.localScale.y, prefab.transform.localScale.z);
		}
		prefab.SetActive(true);
		prefab.transform.position = position;
		prefab.transform.DOMoveZ(0, 0.6f).SetRelative().SetDelay(0.3f).OnComplete(delegate {
			prefab.SetActive(false);
		});
	}

	/// <summary>
	/// Like SpawnFX, but the prop travels 7 units in x over 0.3 s toward the target, then hides
	/// itself.
	/// </summary>
	private void SpawnPropFX(GameObject prefab, Vector3 position, bool flip = false) {
		float travelX = flip ? -7 : 7;
		if (flip) {
			prefab.transform.localScale = new Vector3(Mathf.Abs(prefab.transform.localScale.x) * -1, prefab.transform.localScale.y, prefab.transform.localScale.z);
		} else {
			prefab.transform.localScale = new Vector3(Mathf.Abs(prefab.transform.localScale.x), prefab.transform.localScale.y, prefab.transform.localScale.z);
		}
		prefab.SetActive(true);
		prefab.transform.position = position;
		prefab.transform.DOMoveX(travelX, 0.3f).SetRelative().OnComplete(delegate {
			prefab.SetActive(false);
		});
	}
	#endregion

	#region POSTURN
	/// <summary>
	/// Adds or removes a state's icon from slots 8-14. Adding any listed state except STUN also
	/// posts ON_BUFF_GENERIC, and states not listed change nothing.
	/// </summary>
	private void EditBuff(Hability.StatesEnum state, DALVIVAN_CharacterController character, DALVIVAN_PosturnInfo posturn, bool add = true) {
		switch (state) {
			case Hability.StatesEnum.STUN:
				if (add) {
					character.AddBuff(buffsSprites[8], posturn);
				} else {
					character.RemoveBuff(buffsSprites[8]);
				}
				break;
			case Hability.StatesEnum.HEMORRHAGE:
				if (add) {
					character.AddBuff(buffsSprites[9], posturn);
					DALVIVAN_EventManager.Instance.PostNotification (EVENT_TYPE.ON_BUFF_GENERIC, this, null);
				} else {
					character.RemoveBuff(buffsSprites[9]);
				}
				break;
			case Hability.StatesEnum.HEALING:
				if (add) {
					character.AddBuff(buffsSprites[10], posturn);
					DALVIVAN_EventManager.Instance.PostNotification (EVENT_TYPE.ON_BUFF_GENERIC, this, null);
				} else {
					character.RemoveBuff(buffsSprites[10]);
				}
				break;
			case Hability.StatesEnum.PROVOCATION:
				if (add) {
					character.AddBuff(buffsSprites[11], posturn);
					DALVIVAN_EventManager.Instance.PostNotification (EVENT_TYPE.ON_BUFF_GENERIC, this, null);
				} else {
					character.RemoveBuff(buffsSprites[11]);
				}
				break;
			case Hability.StatesEnum.DOUBLE_ATTACK:
				if (add) {
					character.AddBuff(buffsSprites[12], posturn);
					DALVIVAN_EventManager.Instance.PostNotification (EVENT_TYPE.ON_BUFF_GENERIC, this, null);
				} else {
					character.RemoveBuff(buffsSprites[12]);
				}
				break;
			case Hability.StatesEnum.COUNTER_ATTACK:
				if (add) {
					character.AddBuff(buffsSprites[13], posturn);
					DALVIVAN_EventManager.Instance.PostNotification (EVENT_TYPE.ON_BUFF_GENERIC, this, null);
				} else {
					character.RemoveBuff(buffsSprites[13]);
				}
				break;
			case Hability.StatesEnum.INMUNITY:
				if (add) {
					character.AddBuff(buffsSprites[14], posturn);
					DALVIVAN_EventManager.Instance.PostNotification (EVENT_TYPE.ON_BUFF_GENERIC, this, null);
				} else {
					character.RemoveBuff(buffsSprites[14]);
				}
				break;
		}
	}

	/// <summary>
	/// Raise icons sit at even slots 0, 2, 4 and 6, with the matching lower icon in the next odd
	/// slot. Adding posts ON_BUFF_POSITIVE or ON_BUFF_NEGATIVE; removing posts nothing.
	/// </summary>
	private void EditBuff(Hability.AttributtesEnum attribute, bool boost, DALVIVAN_CharacterController character, DALVIVAN_PosturnInfo posturn, bool add = true) {
		switch (attribute) {
			case Hability.AttributtesEnum.ATTACK:
				if (boost) {
					if (add) {
						character.AddBuff(buffsSprites[0], posturn);
						DALVIVAN_EventManager.Instance.PostNotification (EVENT_TYPE.ON_BUFF_POSITIVE, this, null);

					} else {
						character.RemoveBuff(buffsSprites[0]);
					}
				} else {
					if (add) {
						character.AddBuff(buffsSprites[1], posturn);
						DALVIVAN_EventManager.Instance.PostNotification (EVENT_TYPE.ON_BUFF_NEGATIVE, this, null);
					} else {
						character.RemoveBuff(buffsSprites[1]);
					}
				}
				break;
			case Hability.AttributtesEnum.DEFENSE:
				if (boost) {
					if (add) {
						character.AddBuff(buffsSprites[2], posturn);
						DALVIVAN_EventManager.Instance.PostNotification (EVENT_TYPE.ON_BUFF_POSITIVE, this, null);
					} else {
						character.RemoveBuff(buffsSprites[2]);
					}
				} else {
					if (add) {
						character.AddBuff(buffsSprites[3], posturn);
						DALVIVAN_EventManager.Instance.PostNotification (EVENT_TYPE.ON_BUFF_NEGATIVE, this, null);
					} else {
						character.RemoveBuff(buffsSprites[3]);
					}
				}
				break;
			case Hability.AttributtesEnum.SPEED:
				if (boost) {
					if (add) {
						character.AddBuff(buffsSprites[4], posturn);
						DALVIVAN_EventManager.Instance.PostNotification (EVENT_TYPE.ON_BUFF_POSITIVE, this, null);
					} else {
						character.RemoveBuff(buffsSprites[4]);
					}
				} else {
					if (add) {
						character.AddBuff(buffsSprites[5], posturn);
						DALVIVAN_EventManager.Instance.PostNotification (EVENT_TYPE.ON_BUFF_NEGATIVE, this, null);
					} else {
						character.RemoveBuff(buffsSprites[5]);
					}
				}
				break;
			case Hability.AttributtesEnum.CRITICAL:
				if (boost) {
					if (add) {
						character.AddBuff(buffsSprites[6], posturn);
						DALVIVAN_EventManager.Instance.PostNotification (EVENT_TYPE.ON_BUFF_POSITIVE, this, null);
					} else {
						character.RemoveBuff(buffsSprites[6]);
					}
				} else {
					if (add) {
						character.AddBuff(buffsSprites[7], posturn);
						DALVIVAN_EventManager.Instance.PostNotification (EVENT_TYPE.ON_BUFF_NEGATIVE, this, null);
					} else {
						character.RemoveBuff(buffsSprites[7]);
					}
				}
				break;
		}
	}

	/// <summary>
	/// Maps a skill's side effect to the same icon slots EditBuff uses; returns null for NONE or
	/// any unmatched attribute or state.
	/// </summary>
	private Sprite GetSpriteForHability(Hability h) {
		switch (h.ActionType) {
			case Hability.ActionEnum.INCREASE:
				switch(h.AttributeType) {
					case Hability.AttributtesEnum.ATTACK:
					return buffsSprites[0];
						case Hability.AttributtesEnum.DEFENSE:
						return buffsSprites[2];
						case Hability.AttributtesEnum.SPEED:
						return buffsSprites[4];
						case Hability.AttributtesEnum.CRITICAL:
						return buffsSprites[6];
				}
			break;
			case Hability.ActionEnum.DECREASE:
				switch(h.AttributeType) {
					case Hability.AttributtesEnum.ATTACK:
					return buffsSprites[1];
						case Hability.AttributtesEnum.DEFENSE:
						return buffsSprites[3];
						case Hability.AttributtesEnum.SPEED:
						return buffsSprites[5];
						case Hability.AttributtesEnum.CRITICAL:
						return buffsSprites[7];
				}
			break;
 			case Hability.ActionEnum.ACTIVATE:
			case Hability.ActionEnum.DEACTIVATE:
				switch(h.StatusType) {
					case Hability.StatesEnum.STUN:
						return buffsSprites[8];
					case Hability.StatesEnum.HEMORRHAGE:
						return buffsSprites[9];
					case Hability.StatesEnum.HEALING:
						return buffsSprites[10];
					case Hability.StatesEnum.PROVOCATION:
						return buffsSprites[11];
					case Hability.StatesEnum.DOUBLE_ATTACK:
						return buffsSprites[12];
					case Hability.StatesEnum.COUNTER_ATTACK:
						return buffsSprites[13];
					case Hability.StatesEnum.INMUNITY:
						return buffsSprites[14];
				}
			break;

		}
		return null;
	}
	#endregion
	#endregion
	#endregion

	#region SCREEN SHAKE
	/// <summary>
	/// Shorter and stronger than the death shake: 0.5 s at strength 0.38, against 0.9 s at 0.25.
	/// </summary>
	private void DoScreenShakeCritic() {
		MainCamera.DOShakePosition(0.5f, 0.38f, 10, 90, true);
	}
	#endregion
	/// <summary>
	/// Written only when pausing, and read back on resume.
	/// </summary>
	private float lastTimeScale;

	#region MONO DELT - - - - - - - - - - - - - - - - - - - - - - - - - - - - - 
	/// <summary>
	/// Time.timeScale is global and survives scene changes, so leaving during a pause or slow-down
	/// would otherwise carry that speed over.
	/// </summary>
	private void OnDestroy () {
		Time.timeScale = 1;
	}
	#endregion MONO DELT - - - - - - - - - - - - - - - - - - - - - - - - - - - -

	/// <summary>
	/// Within this manager, CHARACTER_TURN is a manual turn waiting for a skill, IA_TURN an
	/// automatic one, POSTURN a skill that is resolving, and IDDLE the time between turns.
	/// </summary>
	public enum GameState {
		INTRO,
		IDDLE,
		CHARACTER_TURN,
		CHARACTER_HABILITY_SELECTED,
		IA_TURN,
		PLAYER_WINS,
		ENEMY_WINS,
		POSTURN,
	}

	/// <summary>
	/// ChangeGameMode toggles between the two; AUTO also raises the time scale to 1.5.
	/// </summary>
	public enum GameMode {
		MANUAL,
		AUTO
	}
}
