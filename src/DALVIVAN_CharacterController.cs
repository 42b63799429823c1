/*
 * Runs one battle character on screen. It builds the car and avatar from a Character record, fills
 * a time-based energy bar, and announces the character's turn through the event manager when the
 * bar is full. Timed boosts and states live in two lists. Each entry carries a turn count that
 * UpdateLists lowers, and each add or expiry is posted as a POSTURN notification for other
 * listeners. Feedback such as floating text, tints, flashes, scope and taunt icons runs as
 * coroutines and DOTween sequences on shared scene objects. SetUpFromCharacterData must run before
 * SetIsEnemy, which reads isBoss and the avatar, and SetIsEnemy must run before DriveToScreen,
 * which reads isEnemy once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

/// <summary>
/// Main class that handles almost all functions inside the character object
/// it is a listener of the event system
/// usually many methods are called from the game manager
/// </summary>
public class DALVIVAN_CharacterController : MonoBehaviour, IListener
{
	/// <summary>
	/// Awake finds this and the other scene references below by child name when they are left empty
	/// in the inspector. scn_FrameCharacterBaseSelected, scn_Arrows, scn_EnergyBar_Glow,
	/// scn_ScopeTargetFalse and stunFX have no such lookup, so they must be assigned.
	/// </summary>
	[SerializeField] Image scn_FrameCharacterBase = null;
	[SerializeField] GameObject scn_FrameCharacterBaseSelected = null;
	[SerializeField] GameObject scn_Arrows = null;
	[SerializeField] Image scn_CharacterClass = null;
	[SerializeField] TextMeshProUGUI scn_Level = null;

	[SerializeField] GameObject scn_CarEntryPoint = null;
	[SerializeField] Image scn_HealthBar = null;
	[SerializeField] Image scn_EnergyBar = null;
	[SerializeField] GameObject scn_EnergyBar_Glow = null;
	[SerializeField] GameObject scn_BuffPanel = null;
	[SerializeField] GameObject scn_ScopeTurn = null;
	[SerializeField] GameObject scn_ScopeTarget = null;
	[SerializeField] GameObject scn_ScopeTargetFalse = null;
	[SerializeField] GameObject scn_Taunt = null;
	[SerializeField] TextMeshProUGUI scn_DamageNumber = null;
	[SerializeField] GameObject scn_Shadow = null;
	[SerializeField] GameObject scn_Dust = null;

	[SerializeField] GameObject buffPrefab = null;
	[SerializeField] GameObject stunFX = null;

	/// <summary>
	/// Health is in stat units; both values start from Stats["Health"], and actualHealth is kept
	/// within 0..totalHealth by DoDamage and Heal.
	/// </summary>
	float totalHealth;
	float actualHealth;
	/// <summary>
	/// Energy grows by Time.deltaTime in Update, so totalEnergy is the number of seconds of active
	/// play between two turns of this character.
	/// </summary>
	float totalEnergy;
	float actualEnergy;
	private Character characterData;
	//boolean flags
	private bool isPlaying;
	private bool isPaused;
	private bool isEnemy;
	private bool isBoss;
	private bool isWaitingNextWave;
	/// <summary>
	/// True from Awake until DriveToScreen finishes; while true, AddBoost skips the velocity
	/// measurement for SPEED boosts, so passives added during setup do not trigger it.
	/// </summary>
	private bool isSettingUp;
	//reference lists with the actual buffs
	private List<StatesListObject> actualStates;
	/// <summary>
	/// Each boost stores its multiplier (above 1 raises the stat, below 1 lowers it), its remaining
	/// turns and the POSTURN info posted when it was added.
	/// </summary>
	private List<BoostListObject> actualBoosts;
	/// <summary>
	/// Holds the activated passive that is not an INCREASE or DECREASE boost; UsePasive rolls
	/// against it each time it is called.
	/// </summary>
	private Hability actualPasive;

	//reference to the car character inside the prefabs
	private GameObject carInstance;
	//reference to the avatar character inside the car prefab
	private GameObject avatarInstance;
	//animators
	private Animator avatarAnimator;
	private Animator avatarAnimatorBoss;
	//sprite renderers
	private SpriteRenderer[] avatarRenderers;
	/// <summary>
	/// Both renderer arrays are filled once at the end of SetUpFromCharacterData, including
	/// inactive children, and every tint, flash and outline effect iterates them.
	/// </summary>
	private MeshRenderer[] avatarMeshRenderers;

	/// <summary>
	/// Set when a taunt animation starts, so UpdateLists knows to stop the wiggle and hide the icon
	/// once no PROVOCATION state is left.
	/// </summary>
	private bool taunt;
	private Coroutine tauntWiggle;
	private Coroutine grayTint;
	/// <summary>
	/// Resting local position of the damage text, captured in Awake and restored after every popup.
	/// </summary>
	private Vector3 textOriginPosition;

	//opens the UI to be bigger when using special attacks
	private bool useSFX;

	/// <summary>
	/// Remember what UsingSpecialAttack(true) hid, so UsingSpecialAttack(false) can restore only
	/// what was visible before.
	/// </summary>
	private bool scopeTurnToActivate;
	private bool scopeTargetToActivate;
	private bool baseSelected;

	/// <summary>
	/// Arrow animator state: 0 neutral, 1 when the viewing character's class is STRONG against this
	/// class, 2 when WEAK.
	/// </summary>
	private int arrowsState;

	//is waiting for a due recovery time
	private bool waitForHeal;

	//used to continually re-do the outline if using many renderers of the same object (all the same object)
	private bool redo;

	//the character cant be targeted and its scope will never be shown
	public bool NotShowScopes { get; set; }

	#region Basic Functions
	/// <summary>
	/// Each lookup only runs when the field is empty. If a named child is missing,
	/// RecursiveFindChild has nothing to call GetComponent on, so the prefab must contain every
	/// name used here.
	/// </summary>
	void Awake()
	{
		//loads game objects
		if (scn_FrameCharacterBase == null)
			scn_FrameCharacterBase = TransformUtils.RecursiveFindChild(transform, "Frame Base").GetComponent<Image>();
		if (scn_CharacterClass == null)
			scn_CharacterClass = TransformUtils.RecursiveFindChild(transform, "Level Frame").GetComponent<Image>();
		if (scn_Level == null)
			scn_Level = TransformUtils.RecursiveFindChild(transform, "Level Text").GetComponent<TextMeshProUGUI>();
		if (scn_CarEntryPoint == null)
			scn_CarEntryPoint = TransformUtils.RecursiveFindChild(transform, "Car").gameObject;
		if (scn_BuffPanel == null)
			scn_BuffPanel = TransformUtils.RecursiveFindChild(transform, "Buffs").gameObject;
		if (scn_ScopeTurn == null)
			scn_ScopeTurn = TransformUtils.RecursiveFindChild(transform, "ScopeTurn").gameObject;
		if (scn_ScopeTarget == null)
			scn_ScopeTarget = TransformUtils.RecursiveFindChild(transform, "ScopeTarget").gameObject;
		if (scn_Taunt == null)
			scn_Taunt = TransformUtils.RecursiveFindChild(transform, "Taunt").gameObject;
		if (scn_EnergyBar == null)
			scn_EnergyBar = TransformUtils.RecursiveFindChild(transform, "Energy").GetComponent<Image>();
		if (scn_HealthBar == null)
			scn_HealthBar = TransformUtils.RecursiveFindChild(transform, "Health").GetComponent<Image>();
		if (scn_DamageNumber == null)
			scn_DamageNumber = TransformUtils.RecursiveFindChild(transform, "DamageNumber").GetComponent<TextMeshProUGUI>();
		// Recorded before Update starts repositioning the text, so it holds the prefab's own
		// resting place.
		textOriginPosition = scn_DamageNumber.transform.localPosition;

		stunFX.SetActive(false);

		//starting booleans
		isEnemy = false;
		isWaitingNextWave = false;
		//initializes lists
		actualStates = new List<StatesListObject>();
		actualBoosts = new List<BoostListObject>();
		actualPasive = null;
		//change flags
		isPlaying = false;
		isPaused = false;
		isSettingUp = true;

		taunt = false;
		isBoss = false;
		NotShowScopes = false;

		//energy bar starts empty
		actualEnergy = 0;
		scn_EnergyBar.fillAmount = actualEnergy / totalEnergy;

		scn_EnergyBar_Glow.SetActive(false);
		scn_FrameCharacterBaseSelected.SetActive(false);
	}

	/// <summary>
	/// Subscribes to the four events that OnEvent handles; turn start and end toggle the energy
	/// bar, pause events freeze it.
	/// </summary>
	void Start()
	{
		//attach to the Event System
		DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.CHARACTER_TURN, this);
		DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.CHARACTER_TURN_END, this);
		DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.START_PAUSE, this);
		DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.END_PAUSE, this);
	}

	/// <summary>
	/// Sets a character data from a JSON player data
	/// </summary>
	public void SetUpFromCharacterData(Character character)
	{
		// The Character passed in is copied, and all later reads and buff calculations use this
		// copy.
		characterData = new Character(character);

		scn_Level.text = character.Level.ToString();
		// Both values start equal, so the health bar begins full.
		totalHealth = actualHealth = character.Stats["Health"];
		scn_CharacterClass.sprite = character.Class.Icon;

		//instantiates car for animations
		carInstance = Instantiate(character.Car, Vector3.zero, Quaternion.identity, scn_CarEntryPoint.transform);
		// The car is parented under the entry point, and its local position is taken from the
		// prefab's own position, so each car prefab sets its offset.
		carInstance.transform.localPosition = character.Car.transform.position;

		//instantiates avatar for animations, that is inside the prefab
		if (!character.isBoss && !character.isMine)
		{
			// Regular characters get a separate avatar placed at the car's "Avatar" child and
			// mirrored on x. Characters flagged isMine use the animator inside the car. Bosses
			// also keep a second animator under "Avatar" for the hurt trigger.
			avatarInstance = Instantiate(character.Avatar);
			avatarInstance.transform.parent = TransformUtils.RecursiveFindChild(carInstance.transform, "Avatar");
			avatarInstance.transform.localScale = new Vector3(-1 * avatarInstance.transform.localScale.x, avatarInstance.transform.localScale.y, avatarInstance.transform.localScale.z);
			avatarInstance.transform.localPosition = new Vector3(0, 0, 0);

			avatarAnimator = avatarInstance.GetComponentInChildren<Animator>();
		}
		else if (character.isMine)
		{
			avatarAnimator = carInstance.GetComponentInChildren<Animator>();
		}
		else if (character.isBoss)
		{
			carInstance.transform.localScale = character.Car.transform.localScale;

			isBoss = true;
			avatarAnimator = carInstance.GetComponentInChildren<Animator>();
			avatarAnimatorBoss = TransformUtils.RecursiveFindChild(carInstance.transform, "Avatar").GetComponentInChildren<Animator>();
		}

		totalEnergy = Constants.TOTAL_ENERGY;
		actualEnergy = 0;

		//updates habilities from internal storage (if exist)
		character.UpdateHabilities();

		//Updates list with pasives and set Energybars to the amount charged
		foreach (Hability hability in characterData.Habilities)
		{
			// Every hability starts with the bars needed at its current level already charged, so
			// special abilities are available from the start.
			hability.EnergyBarsCharged = hability.EnergyBarsNeeded[hability.Level];
			// Activated passives split two ways: stat increases or decreases become permanent
			// boosts, and any other passive becomes actualPasive. If several qualify, the last one
			// in the list is kept.
			if (hability.HabilityType == Hability.HabilityTypeEnum.PASIVE && hability.Activated)
			{
				if (hability.ActionType == Hability.ActionEnum.INCREASE || hability.ActionType == Hability.ActionEnum.DECREASE)
				{
					// Passive boosts get int.MaxValue - 1 turns (self adds one), so they never expire.
					// They still go through AddBoost so they count in the calculated stats.
					AddBoost(hability.AttributeType, hability.ActionType, hability.BaseEffect[hability.Level], int.MaxValue - 1, true);
				}

				else
				{
					actualPasive = hability;
				}
			}
		}

        // These children are optional. A missing one leaves the field null, and the null
        // checks in UsingSpecialAttack skip it.
        try
        {
            // The null-conditional keeps a missing child from throwing here, so either field can
            // stay null.
            scn_Shadow = TransformUtils.RecursiveFindChild(this.transform, "UI_FX_Shadow")?.gameObject;
            scn_Dust = TransformUtils.RecursiveFindChild(this.transform, "Dust Particles")?.gameObject;
        }
        catch
        { }

        // Collected after the car and avatar are instantiated so the arrays include their
        // renderers.
        avatarRenderers = scn_CarEntryPoint.GetComponentsInChildren<SpriteRenderer>(true);
		avatarMeshRenderers = scn_CarEntryPoint.GetComponentsInChildren<MeshRenderer>(true);
	}

	/// <summary>
	/// makes the current character drive to the scene (used in setup)
	/// </summary>
	public IEnumerator DriveToScreen(bool infinite = false)
	{
		// With infinite set, the countdown starts at float.MaxValue, so the character keeps
		// driving and never reaches the lines that enable play.
		float delta = infinite ? float.MaxValue : Constants.DRIVE_TO_SCREEN_MARGIN_VALUE;
		// Allies drive toward +x and enemies toward -x at 5 units per second. isEnemy is read
		// once, so SetIsEnemy must run before this starts.
		int dir = isEnemy ? -1 : 1;
		while (delta > 0)
		{
			delta -= Time.deltaTime;
			transform.position = new Vector3(transform.position.x + (Time.deltaTime * dir) * 5, transform.position.y, transform.position.z); ;
			yield return null;
		}

		// Only a finished drive starts the energy bar and ends the setup phase.
		isPlaying = true;
		isSettingUp = false;
	}
	public void StartDriveToScreen(bool infinite = false)
	{
		StartCoroutine(DriveToScreen(infinite));
	}

	public void UsingSpecialAttack(bool use)
	{
		if (use)
		{
			if (scn_FrameCharacterBase)
			{
				scn_FrameCharacterBase.gameObject.SetActive(false);
			}
			if (scn_FrameCharacterBaseSelected)
			{
				// The selected-frame state is saved before hiding it. Calls must alternate true
				// and false, because a second true in a row would record the already hidden state.
				baseSelected = scn_FrameCharacterBaseSelected.activeSelf;
				scn_FrameCharacterBaseSelected.SetActive(false);
			}
			if (scn_Arrows)
			{
				scn_Arrows.SetActive(false);
			}
			if (scn_Shadow)
			{
				scn_Shadow.SetActive(false);
			}
			if (scn_Dust)
			{
				scn_Dust.SetActive(false);
			}
			// The turn scope is only restored later if it was showing now.
			if (scn_ScopeTurn.activeSelf)
			{
				scopeTurnToActivate = true;
				scn_ScopeTurn.SetActive(false);
			}

			// Idle movement is stopped while the special attack plays and restarted when it ends.
			GetComponentInChildren<DALVIVAN_PerlinMovement>().enabled = false;
		}
		else
		{
			if (scn_FrameCharacterBase)
			{
				scn_FrameCharacterBase.gameObject.SetActive(true);
			}
			if (scn_FrameCharacterBaseSelected)
			{
				scn_FrameCharacterBaseSelected.SetActive(baseSelected);
			}
			if (scn_Arrows)
			{
				scn_Arrows.SetActive(true);
			}
			if (scn_Shadow)
			{
				scn_Shadow.SetActive(true);
			}
			if (scn_Dust)
			{
				scn_Dust.SetActive(true);
			}
			if (scopeTurnToActivate)
			{
				scn_ScopeTurn.SetActive(true);
				scopeTurnToActivate = false;
			}

			GetComponentInChildren<DALVIVAN_PerlinMovement>().enabled = true;
		}

		// Read by every text popup, which divides its font size by 1.2 while this is true; for
		// example a size of 60 becomes 50.
		useSFX = use;
	}

	public bool IsUsingSpecialAttack()
    {
		return useSFX;
    }

	#endregion
	#region Energy Methods
	/// <summary>
	/// adds one energy to the charge bars needed for spawning a special attack (fill)
	/// </summary>
	public void AddOneEnergyBar()
	{
		// Adds one bar to every hability with no cap here; Update calls this each time the energy
		// bar fills.
		foreach (var hability in characterData.Habilities)
		{
			hability.EnergyBarsCharged += 1;
		}
	}
	#endregion

	#region Scopes
	/// <summary>
	/// activates the scope visibility if the character is being enemy or if changeScope while attack 
	/// </summary>
	public void ActivateScope(bool active)
	{
		// NotShowScopes blocks both showing and hiding the target scope.
		if (NotShowScopes) return;

		scn_ScopeTarget.SetActive(active);
		if (active)
		{
			// Pop effect: the scope starts at double size, shrinks to 0.9 in 0.15 s, then settles
			// at 1 in another 0.15 s.
			scn_ScopeTarget.transform.localScale = new Vector3(2, 2, 1);
			Sequence seq = DOTween.Sequence();
			seq.Append(scn_ScopeTarget.transform.DOScale(new Vector3(0.9f, 0.9f, 1), 0.15f));
			seq.Append(scn_ScopeTarget.transform.DOScale(Vector3.one, 0.15f));

			// The notification is only posted when the scope is shown, not when it is hidden.
			DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_SCOPE_ACTIVATED, this);
		}
	}
	/// <summary>
	/// sets the scope (arrows) color in the character eyes, its based in the class relation
	/// </summary>
	public void SetScopeColor(Character other)
	{
		// Starts neutral. The loop looks up how the other character's class relates to this class,
		// and if several relations match, the last one decides.
		arrowsState = 0;
		foreach (ClassRelation classRelation in other.Class.Relations)
		{
			if (classRelation.relatedClass == characterData.Class.Name)
			{
				switch (classRelation.ActualRelation)
				{
					case ClassRelation.TypeOfRelation.STRONG:
					{
						arrowsState = 1;
						break;
					}
					case ClassRelation.TypeOfRelation.WEAK:
					{
						arrowsState = 2;
						break;
					}
				}
			}
		}
		// The arrows are always shown, and the animator picks the color from the State integer.
		scn_Arrows.SetActive(true);
		scn_Arrows.GetComponent<Animator>().SetInteger("State", arrowsState);
	}
	#endregion

	#region Int Methods
	/// <summary>
	/// fixes the character model if is inverted as an enemy
	/// </summary>
	/// <param name="isEnemy"></param>
	public void SetIsEnemy(bool isEnemy)
	{
		// The avatar mirror below runs on every call whatever the argument. Together with the
		// mirror in SetUpFromCharacterData, an even number of flips returns the prefab's own
		// facing.
		this.isEnemy = isEnemy;
		if (!characterData.isBoss && !characterData.isMine)
		{
			//fixes the character avatar scale if is the enemy row
			avatarInstance.transform.localScale = new Vector3(-1 * avatarInstance.transform.localScale.x, avatarInstance.transform.localScale.y, avatarInstance.transform.localScale.z);
		}
		if (isEnemy)
		{
			//fixes the scope
			scn_Taunt.transform.localPosition = new Vector3(-3, scn_Taunt.transform.localPosition.y, scn_Taunt.transform.localPosition.z);
			// Enemies get the taunt icon on the left (x = -3), flipped, and a red turn scope;
			// allies keep the icon at x = 3.
			scn_Taunt.GetComponent<SpriteRenderer>().flipX = true;
			scn_ScopeTurn.GetComponent<SpriteRenderer>().color = Color.red;
		}
		else
		{
			scn_Taunt.transform.localPosition = new Vector3(3, scn_Taunt.transform.localPosition.y, scn_Taunt.transform.localPosition.z);
		}

		// isBoss is only set in SetUpFromCharacterData, so this offset needs the setup to have
		// run. It moves the whole character and shifts the frames and arrows by (-2.5, -1) to fit
		// the larger boss model.
		if (isBoss)
		{
			//handles the boss different size model
			transform.localPosition = new Vector3(transform.localPosition.x + 4.75f, transform.localPosition.y + 2.25f, transform.localPosition.z);

			scn_FrameCharacterBase.transform.Translate(new Vector3(-2.5f, -1, 0));
			scn_FrameCharacterBaseSelected.transform.Translate(new Vector3(-2.5f, -1, 0));

			scn_Arrows.transform.Translate(new Vector3(-2.5f, -1, 0));
		}
	}

	public bool GetIsEnemy()
	{
		return isEnemy;
	}

	public bool GetIsBoss()
    {
		return isBoss;
    }

	public Character GetCharacter()
	{
		return characterData;
	}

	public float GetHealth()
	{
		return actualHealth;
	}

	/// <summary>
	/// gets the character stats calculated with their external buffs
	/// </summary>
	public Character GetCharacterCalculated()
	{
		// Boosts are applied to a newly constructed Character, not to characterData itself. AI
		// code can then read boosted stats without the stored stats being rewritten.
		Character c = new Character(characterData);
		CalculateBoosts(ref c);
		return c;
	}

	/// <summary>
	/// sets the character data directly (used by the ia for calculations, not gives damage)
	/// </summary>
	private void CalculateBoosts(ref Character target)
	{
		foreach (var boost in actualBoosts)
		{
			// The stat key is built from the enum name: SPEED becomes "speed" and then "Speed",
			// matching the Stats dictionary keys.
			string key = boost.Attribute.ToString().ToLower();
			key = key[0].ToString().ToUpper() + key.Substring(1);

			// Multipliers compound and truncate to int at each step. For example Speed 100 with
			// two 1.2 boosts becomes 120, then 144; a 0.8 boost on 55 gives 44.
			target.Stats[key] = (int)(target.Stats[key] * boost.Multiplier);
		}
	}
	#endregion

	#region Damage & States Functions
	/// <summary>
	/// does damage and may produce an animation
	/// </summary>
	public void DoDamage(int damage, bool useAnim = true, bool crit = false, bool bleed = false, float timeToAnim = 0)
	{
		// Health is clamped, so overkill stops at 0 and a negative damage cannot raise health
		// above the total.
		actualHealth = Mathf.Clamp(actualHealth - damage, 0, totalHealth);
		// While alive, the bar never shows less than 10%, so 5 of 100 health still shows 0.1; it
		// drops to 0 only at exactly zero health.
		scn_HealthBar.fillAmount = actualHealth > 0 ? Mathf.Clamp(actualHealth / totalHealth, 0.1f, 1) : 0;

		if (useAnim)
		{
			StartCoroutine(DoHurtAfterTime(timeToAnim));
		}
		if (crit)
		{
			AnimationAttackSimpleCrit(damage.ToString());
		}
		else if (bleed)
		{
			AnimationBleed(damage.ToString());
		}
		else
		{
			AnimationAttackSimpleHurt(damage.ToString());
		}

		// Death is announced once health reaches zero. The popup animations above have already
		// been started, so they still play.
		if (actualHealth <= 0)
		{
			DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.CHARACTER_DEATH, this);
		}

	}

	IEnumerator DoHurtAfterTime(float time)
	{
		// The delay lets the hurt animation line up with the attacker's hit.
		yield return new WaitForSeconds(time);
		DoAnim("Hurt");
		carInstance.transform.DOPunchScale((Vector2.up * 0.5f), 0.25f, 10);
	}

	/// <summary>
	/// heals this character based in a percentage of its total health
	/// </summary>
	public void Heal(float percentage)
	{
		// Percentage of the maximum health: with 200 total and 25 percent, 50 is added, clamped to
		// the total. The popup still shows 50 even if less was actually restored.
		actualHealth = Mathf.Clamp(actualHealth + ((totalHealth * percentage) / 100), 0, totalHealth);
		scn_HealthBar.fillAmount = actualHealth > 0 ? Mathf.Clamp(actualHealth / totalHealth, 0.1f, 1) : 0;
		AnimationHealing(((int)((totalHealth * percentage) / 100)).ToString());
	}

	/// <summary>
	/// after a timeToWait, heals this character
	/// used for double attacks (usually)
	/// </summary>
	public IEnumerator WaitForHeal(float value)
	{
		// The coroutine waits each frame until HealAfterWait clears this flag, then heals. It must
		// be started with StartCoroutine by the caller.
		waitForHeal = true;
		while (waitForHeal)
		{
			yield return null;
		}
		Heal(value);
	}

	public void HealAfterWait()
	{
		waitForHeal = false;
	}

	/// <summary>
	/// damage this character (its called every turn) because the hemorrhage
	/// </summary>
	public void Hemorrhage()
	{
		// Bleed damage is a fixed percentage of the maximum health, truncated to int. For example
		// 150 total with a value of 5 gives 7.5, so 7 damage, shown with the bleed popup.
		DoDamage((int)((totalHealth * Constants.HEMORRHAGE_DAMAGE_VALUE) / 100), true, false, true);
	}

	/// <summary>
	/// removes the states of this character through an ability (usually)
	/// </summary>
	public void RemoveStates()
	{
		actualStates.Clear();
	}

	/// <summary>
	/// inmunity ability, removes the negative status in this character
	/// </summary>
	public void Inmunity()
	{
		// Both loops walk backward so RemoveAt does not skip the entry after a removed one. Each
		// removed item posts POSTURN with false so listeners undo what it added.
		bool removed = false;
		//remove states
		for (int i = actualStates.Count - 1; i >= 0; i--)
		{
			if (actualStates[i].State == Hability.StatesEnum.HEMORRHAGE ||
				actualStates[i].State == Hability.StatesEnum.STUN)
			{
				//substract the value it added
				DALVIVAN_PosturnInfo posturn = new DALVIVAN_PosturnInfo(this, false);
				posturn.SetStatus(actualStates[i].State, (int)actualStates[i].BaseEffect);
				DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.POSTURN, this, posturn);

				actualStates.RemoveAt(i);
				removed = true;
			}
		}
		//remove boosts
		for (int i = actualBoosts.Count - 1; i >= 0; i--)
		{
			// A multiplier below 1 marks a DECREASE boost; only those are cleansed, increases
			// stay.
			if (actualBoosts[i].Multiplier < 1)
			{
				//substract the value it added
				DALVIVAN_PosturnInfo posturn = new DALVIVAN_PosturnInfo(this, false);
				posturn.SetBoost(actualBoosts[i].Attribute, (int)actualBoosts[i].Multiplier);
				DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.POSTURN, this, posturn);

				actualBoosts.RemoveAt(i);
				removed = true;
			}
		}

		if (removed)
		{
			AnimationInmunity();
		}
	}

	/// <summary>
	/// checks if this character has negative status
	/// </summary>
	public bool HasNegativeBoosts()
	{
		// Same rule as Inmunity: any boost with a multiplier below 1 counts as negative.
		foreach (var boost in actualBoosts)
		{
			if (boost.Multiplier < 1)
				return true;
		}

		return false;
	}
	#endregion

	#region Time Offset
	/// <summary>
	/// changes the Turn Bar offset (faster or slower) based in its turnBarOffset value
	/// </summary>
	public void AddTimeOffset(float offset)
	{
		// Resetting to the constant before adding means offsets replace each other instead of
		// stacking. A positive offset makes the bar take longer to fill, so turns come less often.
		totalEnergy = Constants.TOTAL_ENERGY;
		totalEnergy += offset;
	}
	#endregion

	#region Wave
	/// <summary>
	/// When a wave finish, this method should be called (also Updates the character barTurn)
	/// </summary>
	public void ResetForNewWave()
	{
		isWaitingNextWave = false;
		// Started by name, so the coroutine method name must stay in step with this string.
		StartCoroutine("PlayAfterNewWave");
	}

	private IEnumerator PlayAfterNewWave()
	{
		// Waits the same time as the setup drive before the energy bar resumes.
		float delta = Constants.DRIVE_TO_SCREEN_MARGIN_VALUE;
		while (delta > 0)
		{
			delta -= Time.deltaTime;
			yield return null;
		}

		isPlaying = true;
	}

	public void SetIsWaitingNextWave(bool isWaitingNextWave)
	{
		this.isWaitingNextWave = isWaitingNextWave;
	}
	#endregion

	#region Add Methods

	/// <summary>
	/// gets this character stats
	/// </summary>
	public CharacterStatsDictionary GetCharacterStats()
	{

		// Returns the raw stored stats without boosts; use GetCharacterCalculated for boosted
		// values.
		return characterData.Stats;
	}

	/// <summary>
	/// Add the boost into the AI list for calculations
	/// </summary>
	public void AddBoost(Hability.AttributtesEnum attribute, Hability.ActionEnum action, float baseEffect, int turn, bool self)
	{
		//add the value to the character list for calculations	
		float multiplier = 1;
		DALVIVAN_PosturnInfo posturn = new DALVIVAN_PosturnInfo(this, true);
		if (action == Hability.ActionEnum.INCREASE)
		{
			// INCREASE 20 gives a multiplier of 1.2. The POSTURN notice is skipped when turn is 0
			// or less, but the entry is still stored.
			multiplier = 1 + (baseEffect / 100);
			posturn.SetBoost(attribute, (int)baseEffect);
			if (turn > 0)
				DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.POSTURN, this, posturn);
		}
		else if (action == Hability.ActionEnum.DECREASE)
		{
			// An active immunity blocks every decrease: only the immune popup plays and nothing is
			// stored.
			if (HasState(Hability.StatesEnum.INMUNITY))
			{
				AnimationInmunity();
				return;
			}

			// DECREASE 20 gives 0.8, posted as -20. An action that is neither INCREASE nor
			// DECREASE leaves the multiplier at 1 and posts nothing.
			multiplier = 1 - (baseEffect / 100);
			posturn.SetBoost(attribute, -(int)baseEffect);
			if (turn > 0)
				DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.POSTURN, this, posturn);
		}

		//self is used for the turns that it will remove because it uses minor number as damage for example
		actualBoosts.Add(new BoostListObject(attribute, multiplier, self ? turn + 1 : turn, posturn));

		// A speed change alters turn order, so velocities are measured again, except during setup.
		if (!isSettingUp && attribute == Hability.AttributtesEnum.SPEED)
		{
			DALVIVAN_GameManager.Instance.MeasureVelocities();
		}

	}

	/// <summary>
	/// add the status from a ability into the character who is being used
	/// </summary>
	public void AddStatus(Hability.StatesEnum state, int turns, float baseEffect, bool self)
	{
		//start taunt animation
		if (state == Hability.StatesEnum.PROVOCATION)
		{
			// Only the first provocation starts the popup and wiggle; later ones just add another
			// entry.
			if (!HasState(Hability.StatesEnum.PROVOCATION)) //taunt animations are not overwritten
			{
				AnimationTaunt();
				taunt = true;
			}
		}
		if (state == Hability.StatesEnum.STUN && !HasState(Hability.StatesEnum.INMUNITY))
		{
			//change animation
			if (!avatarAnimator.GetBool("Idle Stunt"))
            {
				// The stun effect and notification start only when the Idle Stunt bool is false.
				// Only regular avatars set that bool, and a repeated stun on them does not restart
				// the effect.
				if (!characterData.isBoss && !characterData.isMine)
					avatarAnimator.SetBool("Idle Stunt", true);
				stunFX.SetActive(true);
				DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_BUFF_STUN, this);
			}			
		}

		// Immunity blocks stun and bleed entries from being stored. Any other state is stored even
		// while immune.
		if (state == Hability.StatesEnum.HEMORRHAGE || state == Hability.StatesEnum.STUN)
		{
			if (HasState(Hability.StatesEnum.INMUNITY))
			{
				AnimationInmunity();
				return;
			}
		}

		if(state == Hability.StatesEnum.HEMORRHAGE)
        {
			DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_BUFF_BLEED_IN, this);
		}
		
		
		// Every stored state is announced with its effect truncated to int, and keeps the same
		// info object so GetTurnsForBuff can find it later.
		DALVIVAN_PosturnInfo posturn = new DALVIVAN_PosturnInfo(this, true);
		posturn.SetStatus(state, (int)baseEffect);
		DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.POSTURN, this, posturn);
		// A self-applied state gets one extra turn, so 1 turn stored as 2 survives the next
		// UpdateLists call.
		actualStates.Add(new StatesListObject(state, self ? turns + 1 : turns, baseEffect, posturn));
	}
	#endregion

	#region Update Lists
	/// <summary>
	/// Reduces one turn from every buff and substract the value if the buff turns ends
	/// </summary>
	public void UpdateLists()
	{
		//update states
		for (int i = actualStates.Count - 1; i >= 0; i--)
		{
			// Walking backward keeps indices valid when entries are removed below. Each call
			// removes one turn from every state and boost.
			actualStates[i].Turns -= 1;

			if (actualStates[i].Turns <= 0)
			{
				//substract the value it added
				DALVIVAN_PosturnInfo posturn = new DALVIVAN_PosturnInfo(this, false);
				// The expiry is posted with false so listeners remove what the matching add
				// notification applied.
				posturn.SetStatus(actualStates[i].State, (int)actualStates[i].BaseEffect);
				DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.POSTURN, this, posturn);

				// Another stun entry still running keeps the animation and effect on.
				if (actualStates[i].State == Hability.StatesEnum.STUN && actualStates.FindAll(s => s.State == Hability.StatesEnum.STUN).Count == 1)
				{
					//change animation
					if (!characterData.isBoss && !characterData.isMine)
						avatarAnimator.SetBool("Idle Stunt", false);
					stunFX.SetActive(false);
				}

				if (actualStates[i].State == Hability.StatesEnum.HEMORRHAGE)
				{
					DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_BUFF_BLEED_OUT, this);
				}

				// The entry is only removed after the stun count check above, which counts it too;
				// a count of 1 means it was the last stun.
				actualStates.RemoveAt(i);

				//stop taunt animation
				if (!HasState(Hability.StatesEnum.PROVOCATION) && taunt)
				{
					// The taunt wiggle loops forever, so it is stopped here once no provocation
					// entry remains.
					taunt = false;

					if (tauntWiggle != null)
					{
						StopCoroutine(tauntWiggle);
						tauntWiggle = null;
					}
					scn_Taunt.SetActive(false);
				}
			}
		}
		//update boosts
		for (int i = actualBoosts.Count - 1; i >= 0; i--)
		{
			actualBoosts[i].Turns -= 1;

			// Expired boosts leave the list, so CalculateBoosts no longer applies their
			// multiplier.
			if (actualBoosts[i].Turns <= 0)
			{
				//substract the value it added
				DALVIVAN_PosturnInfo posturn = new DALVIVAN_PosturnInfo(this, false);
				posturn.SetBoost(actualBoosts[i].Attribute, (int)actualBoosts[i].Multiplier);
				DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.POSTURN, this, posturn);

				actualBoosts.RemoveAt(i);
			}
		}

	}
	#endregion

	#region State Methods
	/// <summary>
	/// check if this character has a status
	/// </summary>
	public bool HasState(Hability.StatesEnum state)
	{
		foreach (var actualState in actualStates)
		{
			if (actualState.State == state)
				return true;
		}

		return false;
	}

	/// <summary>
	/// gets the character status
	/// </summary>
	public StatesListObject GetState(Hability.StatesEnum state)
	{
		foreach (var actualState in actualStates)
		{
			if (actualState.State == state)
				return actualState;
		}

		return null;
	}

	/// <summary>
	/// gets the buff turns 
	/// </summary>
	public int GetTurnsForBuff(DALVIVAN_PosturnInfo posturn)
	{
		// Entries are matched by the info object's identity, not by type, so each buff icon gets
		// the turns of its own entry.
		foreach (var actualState in actualStates)
		{
			if (actualState.posturn == posturn)
				return actualState.Turns;
		}

		foreach (var boost in actualBoosts)
		{
			if (boost.posturn == posturn)
				return boost.Turns;
		}

		// -999 marks "not found"; a real entry reaches at most 0 before UpdateLists removes it.
		return -999;
	}
	#endregion
	#region Pasive
	/// <summary>
	/// uses this character ability based in its probability to boost
	/// </summary>
	public void UsePasive()
	{
		if (actualPasive == null)
		{
			return;
		}

		// Random.Range with ints returns 0..99, so a probability of 30 succeeds on 0..29, a 30%
		// chance.
		int randomToBoost = Random.Range(0, 100);
		if (randomToBoost < actualPasive.ProbabilityToBoost[actualPasive.Level])
		{
			// The passive status lasts one turn and is flagged self, so it is stored with 2 turns.
			AddStatus(actualPasive.StatusType, 1, actualPasive.BaseEffect[actualPasive.Level], true);
		}
	}
	#endregion

	#region Animations
	/// <summary>
	/// plays a character base animation
	/// </summary>
	public void DoAnim(string key)
	{
		// Without an animator, the call logs an error and does nothing.
		if (avatarAnimator == null)
		{
			Debug.LogError("No tiene animator.");
			return;
		}

		// Keys are compared case-insensitively. A boss's hurt goes to its second animator, and
		// "attack" is sent as the H1 trigger; other keys pass through unchanged.
		if (isBoss && key.ToLower() == "hurt")
		{
			avatarAnimatorBoss.SetTrigger(key);
			return;
		}

		if (key.ToLower() == "attack")
		{
			key = "H1";
		}

		avatarAnimator.SetTrigger(key);
    }

	private IEnumerator ReDoOutline()
	{
		// Reapplies the selected outline to every mesh renderer each frame until redo is cleared,
		// which CHARACTER_TURN_END does.
		redo = true;
		while (redo)
		{
			foreach (MeshRenderer renderer in avatarMeshRenderers)
			{
				renderer.material.SetColor("_OutlineColor", Constants.SELECTED_CHARACTER_OUTLINE);
			}
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// used for the buffs
	/// </summary>
	public void DoInfo(DALVIVAN_PosturnInfo info)
	{
		// type true means the info carries a state, false means a stat boost. An immune character
		// only shows the immune popup for stun, bleed, or when it already holds a negative boost.
		if (info.type)
		{
			//if they dont have inmunity
			if (info.status == Hability.StatesEnum.HEMORRHAGE || info.status == Hability.StatesEnum.STUN || HasNegativeBoosts())
			{
				if (HasState(Hability.StatesEnum.INMUNITY))
				{
					AnimationInmunity();
					return;
				}
			}
		}

		// Defaults to the enum name; the state branch below replaces it with a fixed string and
		// color for the listed states.
		string text = info.type ? info.status.ToString() : info.attribute.ToString();
		Color color = Color.white;

		if (info.type)
		{
			switch (info.status)
			{
				case Hability.StatesEnum.COUNTER_ATTACK:
					text = Constants.STATUS_STRING_COUNTER_ATTACK;
					color = Constants.HEALING_TEXT_COLOR;
					break;
				case Hability.StatesEnum.DOUBLE_ATTACK:
					text = Constants.STATUS_STRING_DOUBLE_ATTACK;
					color = Constants.HEALING_TEXT_COLOR;
					break;
				case Hability.StatesEnum.HEALING:
					text = Constants.STATUS_STRING_HEALING;
					color = Constants.HEALING_TEXT_COLOR;
					break;
				case Hability.StatesEnum.INMUNITY:
					text = Constants.STATUS_STRING_INMUNITY;
					color = Constants.HEALING_TEXT_COLOR;
					break;
				case Hability.StatesEnum.PROVOCATION:
					text = Constants.STATUS_STRING_TAUNT;
					color = Constants.HEALING_TEXT_COLOR;
					break;
				case Hability.StatesEnum.STUN:
					text = Constants.STATUS_STRING_STUN;
					color = Constants.DAMAGE_TEXT_COLOR;
					break;
				case Hability.StatesEnum.HEMORRHAGE:
					text = Constants.STATUS_STRING_BLEED;
					color = Constants.DAMAGE_TEXT_COLOR;
					break;
			}

			StartCoroutine(InfoTextAnimation("<size=" + Constants.FX_FONT_SIZE + ">" + text + "</size>", color));
		}
		else
		{
			color = info.value > 0 ? Constants.HEALING_TEXT_COLOR : Constants.DAMAGE_TEXT_COLOR;
			// Boost names keep their first letter and lowercase the rest, so ATTACK becomes
			// Attack. The color is green-style healing for positive values and damage color
			// otherwise.
			text = text[0] + text.Substring(1).ToLower();
			StartCoroutine(InfoTextAnimation("<size=" + Constants.FX_FONT_SIZE + ">" + text + "</size>", color));
		}
	}

	private void AnimationTurnStart()
	{
		Vector3 startScale = transform.localScale;
		Sequence seq = DOTween.Sequence();
		// The character pulses to 1.2 times its scale over 0.1 s, then returns to the scale read
		// at the start.
		seq.Append(transform.DOScale(new Vector3(1.2f * startScale.x, 1.2f * startScale.y, 1.2f * startScale.z), 0.1f)).SetDelay(0.03f);
		seq.Append(transform.DOScale(startScale, 0.1f));

		// The turn scope is activated and popped from double size down to 0.9, then to 1.
		scn_ScopeTurn.gameObject.SetActive(true);
		scn_ScopeTurn.transform.localScale = new Vector3(2, 2, 1);
		Sequence scopeSeq = DOTween.Sequence();
		scopeSeq.Append(scn_ScopeTurn.transform.DOScale(new Vector3(2, 2, 1), 0.0f));
		scopeSeq.Append(scn_ScopeTurn.transform.DOScale(new Vector3(0.9f, 0.9f, 1), 0.15f));
		scopeSeq.Append(scn_ScopeTurn.transform.DOScale(Vector3.one, 0.15f));

		// Both sides show the selected frame and apply the selected outline after 0.03 s.
		if (!isEnemy)
		{
			scn_FrameCharacterBaseSelected.SetActive(true);
			StartCoroutine(ShaderChangeOutlineWithDelay(Constants.SELECTED_CHARACTER_OUTLINE, 0.03f));
		}
		else
		{
			scn_FrameCharacterBaseSelected.SetActive(true);
			StartCoroutine(ShaderChangeOutlineWithDelay(Constants.SELECTED_CHARACTER_OUTLINE, 0.03f));
		}
	}

	public void AnimationTurnEnd()
	{
		// Turn end returns the outline to black and fades the turn scope; at speed 4 the alpha
		// goes from 1 to 0 in about 0.25 s.
		ShaderChangeOutline(Color.black);
		StartCoroutine(FadeOutGameObject(scn_ScopeTurn, 4f));
	}
	private IEnumerator ShaderChangeOutlineWithDelay(Color c, float delay)
	{
		yield return new WaitForSeconds(delay);
		ShaderChangeOutline(c);
	}

	private void ShaderChangeOutline(Color c)
	{
		foreach (SpriteRenderer renderer in avatarRenderers)
		{
			renderer.material.SetColor("_OutlineColor", c);
		}
		foreach (MeshRenderer renderer in avatarMeshRenderers)
		{
			renderer.material.SetColor("_OutlineColor", c);
		}
	}

	private IEnumerator FadeOutGameObject(GameObject g, float speed = 1, bool delete = false)
	{
		var r = g.GetComponent<SpriteRenderer>();
		// Alpha drops by Time.deltaTime × speed each frame, so speed 1 takes about one second from
		// full.
		while (r.color.a > 0)
		{
			r.color = new Color(r.color.r, r.color.g, r.color.b, r.color.a - Time.deltaTime * speed);
			yield return null;
		}
		// Alpha is reset to full before hiding, so the object is visible again the next time it is
		// activated.
		r.color = new Color(r.color.r, r.color.g, r.color.b, 1);
		if (!delete)
		{
			g.SetActive(false);
		}
		else
		{
			Destroy(g);
		}
	}
	private IEnumerator FadeOutGameObject(Image g, float speed = 1, bool delete = false)
	{
		while (g.color.a > 0)
		{
			g.color = new Color(g.color.r, g.color.g, g.color.b, g.color.a - Time.deltaTime * speed);
			yield return null;
		}
		g.color = new Color(g.color.r, g.color.g, g.color.b, 1);
		if (!delete)
		{
			g.gameObject.SetActive(false);
		}
		else
		{
			Destroy(g.gameObject);
		}
	}

	private void AnimationAttackSimpleHurt(string damage)
	{
		// Normal hits flash at speed 9 in and out; crits use the slower speed 4, so their flash
		// lasts longer.
		StartCoroutine(Flash(new Color(1, 1, 1, 0.4f), 9, 9));
		float size = (useSFX ? 1.2f : 1f);
		StartCoroutine(InfoTextAnimation("<size=" + Constants.FX_FONT_SIZE / size + ">" + damage + "</size>", Constants.DAMAGE_TEXT_COLOR, false));
	}

	private void AnimationAttackSimpleCrit(string damage)
	{
		StartCoroutine(Flash(new Color(1, 1, 1, 0.4f), 4, 4));
		float size = (useSFX ? 1.2f : 1f);
		// The crit popup nests a smaller "Critical Hit!" line under the number and uses the scale
		// animation for states.
		StartCoroutine(InfoTextAnimation("<size=" + Constants.FX_FONT_SIZE / size + ">" + damage + "<size=" + Constants.FX_FONT_SIZE_SMALL / size + ">\nCritical Hit!</size></size>", Constants.CRITICAL_TEXT_COLOR));
	}

	private void AnimationBleed(string damage)
	{
		if (!characterData.isBoss && !characterData.isMine)
			avatarAnimator.SetTrigger("Hurt");
		// The red tint enters at speed 8 and fades at speed 2, so it appears in about 1/8 s and
		// clears in about 1/2 s.
		StartCoroutine(Tint(Color.red, 8, 2));
		float size = (useSFX ? 1.2f : 1f);
		StartCoroutine(InfoTextAnimation("<size=" + Constants.FX_FONT_SIZE / size + ">" + damage + "</size>" +
			"\n<size=" + Constants.FX_FONT_SIZE_LARGE / size + ">Bleed</size>", Constants.DAMAGE_TEXT_COLOR, false));
	}

	private void AnimationHealing(string health)
	{
		float size = (useSFX ? 1.2f : 1f);
		StartCoroutine(InfoTextAnimation("<size=" + Constants.FX_FONT_SIZE / size + ">" + health + "</size>" +
			"\n<size=" + Constants.FX_FONT_SIZE_LARGE / size + ">Healing</size>", Constants.HEALING_TEXT_COLOR, false));
	}
	public void AnimationStun()
	{
		float size = (useSFX ? 1.2f : 1f);
		StartCoroutine(InfoTextAnimation("<size=" + Constants.FX_FONT_SIZE / size + ">Stun</size>", Constants.DAMAGE_TEXT_COLOR));
	}

	private void AnimationInmunity()
	{
		float size = (useSFX ? 1.2f : 1f);
		StartCoroutine(InfoTextAnimation("<size=" + Constants.FX_FONT_SIZE / size + ">Inmune</size>", Constants.HEALING_TEXT_COLOR));
	}

	public void AnimationDoubleAttack()
	{
		float size = (useSFX ? 1.2f : 1f);
		StartCoroutine(InfoTextAnimation("<size=" + Constants.FX_FONT_SIZE / size + ">2x Attack</size>", Constants.HEALING_TEXT_COLOR));
	}

	public void AnimationCounterAttack()
	{
		float size = (useSFX ? 1.2f : 1f);
		StartCoroutine(InfoTextAnimation("<size=" + Constants.FX_FONT_SIZE / size + ">Counter</size>", Constants.HEALING_TEXT_COLOR));
	}

	//note: tinting affects the material model still,tint can be disable in the model instead of activating from here!
	private IEnumerator Tint(Color c, float tintSpeedEnter, float tintSpeedExit, bool exitAfterTint = false)
	{
		// _Color is first forced to white on every renderer, so a tint always starts from white
		// whatever was applied before.
		float delta = 0;
		foreach (SpriteRenderer renderer in avatarRenderers)
		{
			renderer.material.SetColor("_Color", Color.white);
		}
		foreach (MeshRenderer renderer in avatarMeshRenderers)
		{
			renderer.material.SetColor("_Color", Color.white);
		}
		// Color.Lerp clamps its factor, so the loop ends once delta reaches 1. Only the first
		// sprite renderer is tested, so avatarRenderers needs at least one entry.
		while (avatarRenderers[0].material.GetColor("_Color") != c)
		{
			foreach (SpriteRenderer renderer in avatarRenderers)
			{
				renderer.material.SetColor("_Color", Color.Lerp(Color.white, c, delta));
			}
			foreach (MeshRenderer renderer in avatarMeshRenderers)
			{
				renderer.material.SetColor("_Color", Color.Lerp(Color.white, c, delta));
			}
			delta += Time.deltaTime * tintSpeedEnter;
			yield return null;
		}

		// With exitAfterTint, the color stays at the target. ChangeGray relies on this to keep the
		// gray.
		if (exitAfterTint)
			yield break;

		// delta falls from about 1 toward 0 at the exit speed until the color reaches white again.
		while (avatarRenderers[0].material.GetColor("_Color") != Color.white)
		{
			foreach (SpriteRenderer renderer in avatarRenderers)
			{
				renderer.material.SetColor("_Color", Color.Lerp(Color.white, c, delta));
			}
			foreach (MeshRenderer renderer in avatarMeshRenderers)
			{
				renderer.material.SetColor("_Color", Color.Lerp(Color.white, c, delta));
			}
			delta -= Time.deltaTime * tintSpeedExit;
			yield return null;
		}
	}

	private IEnumerator Flash(Color c, float tintSpeedEnter, float tintSpeedExit)
	{
		// Same two-phase pattern as Tint, on _BlendColor: from clear up to c, then back to clear.
		float delta = 0;
		foreach (SpriteRenderer renderer in avatarRenderers)
		{
			renderer.material.SetColor("_BlendColor", Color.clear);
		}
		foreach (MeshRenderer renderer in avatarMeshRenderers)
		{
			renderer.material.SetColor("_BlendColor", Color.clear);
		}
		while (avatarRenderers[0].material.GetColor("_BlendColor") != c)
		{
			foreach (SpriteRenderer renderer in avatarRenderers)
			{
				renderer.material.SetColor("_BlendColor", Color.Lerp(Color.clear, c, delta));
			}
			foreach (MeshRenderer renderer in avatarMeshRenderers)
			{
				renderer.material.SetColor("_BlendColor", Color.Lerp(Color.clear, c, delta));
			}
			delta += Time.deltaTime * tintSpeedEnter;
			yield return null;
		}

		while (avatarRenderers[0].material.GetColor("_BlendColor") != Color.clear)
		{
			foreach (SpriteRenderer renderer in avatarRenderers)
			{
				renderer.material.SetColor("_BlendColor", Color.Lerp(Color.clear, c, delta));
			}
			foreach (MeshRenderer renderer in avatarMeshRenderers)
			{
				renderer.material.SetColor("_BlendColor", Color.Lerp(Color.clear, c, delta));
			}
			delta -= Time.deltaTime * tintSpeedExit;
			yield return null;
		}
	}


	private IEnumerator InfoTextAnimation(string text, Color c, bool isState = true)
	{
		// Popups for states also get a scale bump to 1.28, settling at 1.14 and then snapping back
		// to 1. Damage popups skip it and use the faster movement constants.
		if (isState)
		{
			Sequence seq = DOTween.Sequence();
			seq.Append(scn_DamageNumber.transform.DOScale(new Vector3(1.28f, 1.28f, 1), 0.3f));
			seq.Append(scn_DamageNumber.transform.DOScale(new Vector3(1.14f, 1.14f, 1), 1.5f)).OnComplete
					(() =>
					{
						scn_DamageNumber.transform.localScale = Vector3.one;
					}
				);
		}

		// All popups share this one text object, so overlapping calls drive the same text and
		// position.
		scn_DamageNumber.text = text;
		scn_DamageNumber.color = c;
		scn_DamageNumber.gameObject.SetActive(true);
		// The resting position is kept from Awake, so each popup rises from the same spot.
		Vector3 originPosition = textOriginPosition;

		float delta = 0;
		scn_DamageNumber.color = new Color(scn_DamageNumber.color.r, scn_DamageNumber.color.g, scn_DamageNumber.color.b, 0);
		// Fade-in: delta grows at 2.5 per second, so the text becomes opaque in about 0.4 s while
		// rising.
		while (delta < 1)
		{
			scn_DamageNumber.color = new Color(scn_DamageNumber.color.r, scn_DamageNumber.color.g, scn_DamageNumber.color.b, delta);
			delta += Time.deltaTime * 5 / 2;
			if (isState)
			{
				scn_DamageNumber.transform.Translate(Vector3.up * Time.deltaTime * Constants.TEXT_MOVEMENT_SPEED_FADE_IN / 2);
			}
			else
			{
				scn_DamageNumber.transform.Translate(Vector3.up * Time.deltaTime * Constants.TEXT_MOVEMENT_SPEED_FADE_IN_FAST / 2);
			}
			yield return 0;
		}
		// Hold: delta starts at 0.1 and falls at 0.5 per second, about 0.2 s at full alpha.
		delta = 0.1f;
		scn_DamageNumber.color = new Color(scn_DamageNumber.color.r, scn_DamageNumber.color.g, scn_DamageNumber.color.b, 1);
		while (delta > 0)
		{
			if (isState)
			{
				scn_DamageNumber.transform.Translate(Vector3.up * Time.deltaTime * Constants.TEXT_MOVEMENT_SPEED_DELAY / 2);
			}
			else
			{
				scn_DamageNumber.transform.Translate(Vector3.up * Time.deltaTime * Constants.TEXT_MOVEMENT_SPEED_DELAY_FAST / 2);
			}
			yield return 0;
			delta -= Time.deltaTime / 2;
		}

		// Fade-out: delta falls at 2 per second, about 0.5 s, so a popup lasts roughly 1.1 s in
		// all.
		delta = 1;
		while (delta > 0)
		{
			delta -= Time.deltaTime * 4 / 2;
			scn_DamageNumber.color = new Color(scn_DamageNumber.color.r, scn_DamageNumber.color.g, scn_DamageNumber.color.b, delta);
			if (isState)
			{
				scn_DamageNumber.transform.Translate(Vector3.up * Time.deltaTime * Constants.TEXT_MOVEMENT_SPEED_FADE_OUT / 2);
			}
			else
			{
				scn_DamageNumber.transform.Translate(Vector3.up * Time.deltaTime * Constants.TEXT_MOVEMENT_SPEED_FADE_OUT_FAST / 2);
			}
			yield return 0;
		}
		scn_DamageNumber.color = new Color(scn_DamageNumber.color.r, scn_DamageNumber.color.g, scn_DamageNumber.color.b, 0);
		// Returning the text to its origin lets the next popup rise from the same spot.
		scn_DamageNumber.transform.localPosition = originPosition;
		scn_DamageNumber.gameObject.SetActive(false);
	}

	private void AnimationTaunt()
	{
		float size = (useSFX ? 1.2f : 1f);
		StartCoroutine(InfoTextAnimation("<size=" + Constants.FX_FONT_SIZE / size + ">Taunt</size>", Constants.HEALING_TEXT_COLOR));
		// The handle is kept so UpdateLists can stop this endless wiggle when the taunt ends.
		tauntWiggle = StartCoroutine(TauntWiggle());
	}

	private IEnumerator TestWiggle()
	{
		//test
		StartCoroutine(TauntWiggle());
		yield return new WaitForSeconds(5);
		StopCoroutine(TauntWiggle());
		scn_Taunt.SetActive(false);
	}
	private IEnumerator TauntWiggle()
	{
		scn_Taunt.SetActive(true);
		// The icon pops from double size to normal in 0.3 s before the wiggle starts.
		scn_Taunt.transform.localScale = new Vector3(2, 2, 2);
		Sequence seqA = DOTween.Sequence();
		seqA.Append(scn_Taunt.transform.DOScale(Vector3.one, 0.3f));
		// Every 2.5 s the icon waits 0.6 s, tilts to -20 degrees, then swings back to 5. The loop
		// only ends when the coroutine is stopped.
		while (true)
		{
			Sequence seq = DOTween.Sequence();
			seq.Append(scn_Taunt.transform.DORotate(new Vector3(0, 0, -20), 0.2f)).SetDelay(0.6f);
			seq.Append(scn_Taunt.transform.DORotate(new Vector3(0, 0, 5), 0.2f));

			float delta = 0;

			while (delta < 2.5f)
			{
				delta += Time.deltaTime;
				yield return null;
			}
		}
	}
	#endregion

	#region Buffs GameObjects

	/// <summary>
	/// spawns a buff UI sprite
	/// </summary>
	public void AddBuff(Sprite sprite, DALVIVAN_PosturnInfo posturn)
	{
		// The buff controller gets the same info object that was posted, plus this character, so
		// it can look up its turns through GetTurnsForBuff.
		GameObject buff = Instantiate(buffPrefab);
		buff.GetComponent<DALVIVAN_BuffController>().posturn = posturn;
		buff.GetComponent<DALVIVAN_BuffController>().character = this;
		buff.GetComponent<Image>().sprite = sprite;
		buff.transform.parent = scn_BuffPanel.transform;
		buff.transform.localPosition = new Vector3(buff.transform.localPosition.x, buff.transform.localPosition.y, 0);

		BuffAnim(buff);
	}

	/// <summary>
	/// deletes a buff UI sprite
	/// </summary>
	public void RemoveBuff(Sprite sprite)
	{
		Image[] buffs;
		// Every icon in the panel using this sprite fades out and is destroyed, so two buffs
		// sharing a sprite leave together.
		if (scn_BuffPanel.transform.childCount > 0)
		{
			buffs = scn_BuffPanel.GetComponentsInChildren<Image>();
			foreach (var buff in buffs)
			{
				if (buff.sprite == sprite)
				{
					StartCoroutine(FadeOutGameObject(buff, 1f, true));
				}
			}
		}
	}

	private void BuffAnim(GameObject Buff)
	{
		LayoutElement layout = Buff.GetComponent<LayoutElement>();
		StartCoroutine(FadeIn(Buff.GetComponent<Image>()));
		// The layout element is turned off so the layout group does not move the icon during the
		// tween; it is switched back on when the sequence completes.
		layout.enabled = false;

		// The icon starts 1 unit low, rises 1.2 and drops 0.2, ending at its original height.
		Buff.transform.position = new Vector3(Buff.transform.position.x, Buff.transform.position.y - 1, Buff.transform.position.z);
		Sequence seq = DOTween.Sequence();
		seq.Append(Buff.transform.DOMoveY(1.2f, 0.2f).SetRelative());
		seq.Join(Buff.transform.DOShakeScale(0.2f, 1f, 10, 0, true));
		seq.Append(Buff.transform.DOMoveY(-0.2f, 0.2f).SetRelative()).OnComplete(() => { layout.enabled = true; });
	}

	private IEnumerator FadeIn(Image image)
	{
		image.color = Color.clear;
		float progress = 0;
		// progress grows by 4 per second, so the icon is fully opaque after about 0.25 s.
		while (image.color != Color.white)
		{
			image.color = Color.Lerp(Color.clear, Color.white, progress);
			progress += Time.deltaTime * 4;

			yield return null;
		}
	}
	#endregion

	#region Gray Tint Extra Animations
	public void ChangeGray(bool activate)
	{
		// Any running tint is stopped first so two tint coroutines do not overwrite each other's
		// colors.
		if (grayTint != null)
			StopCoroutine(grayTint);
		if (activate)
		{
			// A fixed gray is reached at speed 2 (about 0.5 s) and kept; deactivating tints back
			// to white and keeps it.
			grayTint = StartCoroutine(Tint(new Color(0.67058825f, 0.67058825f, 0.67058825f, 1), 2, 1, true));
		}
		else
		{
			grayTint = StartCoroutine(Tint(Color.white, 2, 1, true));
		}
	}
	#endregion

	#region Listener Methods
	/// <summary>
	/// Turn phase listener
	/// </summary>
	public void OnEvent(EVENT_TYPE Event_Type, Component Sender, Object Param = null)
	{
		switch (Event_Type)
		{
			case EVENT_TYPE.CHARACTER_TURN:
				// Any character's turn start stops every listener's energy bar, so bars only fill
				// while nobody is acting.
				isPlaying = false;
				break;
			case EVENT_TYPE.CHARACTER_TURN_END:
				// A character waiting for the next wave stays stopped until PlayAfterNewWave
				// resumes it.
				if (!isWaitingNextWave)
					isPlaying = true;

				// Ending the turn stops ReDoOutline and hides the turn-only visuals: glow, arrows
				// and the selected frame.
				redo = false;
				scn_EnergyBar_Glow.SetActive(false);
				scn_Arrows.SetActive(false);
				scn_FrameCharacterBaseSelected.SetActive(false);
				break;
			case EVENT_TYPE.START_PAUSE:
				isPaused = true;
				break;
			case EVENT_TYPE.END_PAUSE:
				isPaused = false;
				break;
		}
	}
	#endregion

	#region Update methods and AreaTargeting
	/// <summary>
	/// from the unityEngine:
	/// updates the time bar and the health bar if it is not paused or the player is not playing
	/// </summary>
	void Update()
	{
		//UPDATE THAT RUNS ONLY IF THE BAR IS PLAYING AND IT IS NOT PAUSED
		if (isPlaying && !isPaused)
		{
			// Energy is clamped to 0..totalEnergy. Once it reaches the total, the block below
			// hands out the turn.
			actualEnergy = Mathf.Clamp(actualEnergy += Time.deltaTime, 0, totalEnergy);
			// Health is refreshed here too, using the same 10% floor as DoDamage.
			scn_EnergyBar.fillAmount = actualEnergy / totalEnergy;
			scn_HealthBar.fillAmount = actualHealth > 0 ? Mathf.Clamp(actualHealth / totalHealth, 0.1f, 1) : 0;

			//events when the energy hits the top
			if (actualEnergy >= totalEnergy)
			{
				//activates the bar glow
				scn_EnergyBar_Glow.SetActive(true);

				// Add an energy bar as reward for making a turn
				AddOneEnergyBar();

				//Reboot Time Bar
				actualEnergy = 0;

				AnimationTurnStart();
				// The turn notification also reaches this character's OnEvent, which stops its own
				// bar until the turn ends.
				DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.CHARACTER_TURN, this);
			}

		}

		//updates sfx damage position
		if (useSFX)
		{
			// The popup is kept centered during a special attack, shifted to x = -2 for enemies
			// and x = 2 for allies, and placed in front of the car on z.
			scn_DamageNumber.transform.localPosition = new Vector3(0, scn_DamageNumber.transform.localPosition.y, scn_CarEntryPoint.transform.position.z - 1);
		}
		else if (isEnemy)
		{
			scn_DamageNumber.transform.localPosition = new Vector3(-2, scn_DamageNumber.transform.localPosition.y, scn_CarEntryPoint.transform.position.z - 1);
		}
		else
		{
			scn_DamageNumber.transform.localPosition = new Vector3(2, scn_DamageNumber.transform.localPosition.y, scn_CarEntryPoint.transform.position.z - 1);
		}

		//Input para pruebas

		if (Input.GetKeyDown(KeyCode.Q))
		{
			AnimationAttackSimpleHurt("holaholita");
		}

		if (Input.GetKeyDown(KeyCode.W))
		{
			AnimationAttackSimpleCrit("samplecrit");
		}

		if (Input.GetKeyDown(KeyCode.UpArrow))
		{
			foreach (SpriteRenderer renderer in avatarRenderers)
			{
				renderer.material.SetColor("_Color", Color.cyan);
			}
			foreach (MeshRenderer renderer in avatarMeshRenderers)
			{
				renderer.material.SetColor("_Color", Color.red);
			}
		}
	}

	/// <summary>
	/// If they click on this character when he is enemy and during his CharacterTurn, other players will be able to targeting him
	/// </summary>
	private void OnMouseDown()
	{
		// && binds tighter than ||, so this passes in three cases. The first is an enemy during a
		// player turn whose ability targets enemies. The second is an enemy during an AI turn
		// whose acting character is not an enemy. The third is any character while
		// changeScopeWhileAttack is set.
		if (isEnemy && DALVIVAN_GameManager.Instance.GetGameState() == DALVIVAN_GameManager.GameState.CHARACTER_TURN && DALVIVAN_GameManager.Instance.GetActualHability().Target == Hability.TargetEnum.ENEMY ||
			(isEnemy && DALVIVAN_GameManager.Instance.GetGameState() == DALVIVAN_GameManager.GameState.IA_TURN && !DALVIVAN_GameManager.Instance.GetActualCharacter().isEnemy) ||
			DALVIVAN_GameManager.Instance.changeScopeWhileAttack)
		{
			// When some character holds a provocation, clicks on characters without one are
			// ignored, so only the taunting character can be picked.
			if (!HasState(Hability.StatesEnum.PROVOCATION) && DALVIVAN_GameManager.Instance.GetHasProvocate())
			{
				return;
			}

			DALVIVAN_GameManager.Instance.EnemyOnMouseOver(this, false);
		}
	}
	#endregion

	public void PossibleScope(bool activate)
    {
		// Shows or hides the separate scope object used for the false-target state, independent of
		// ActivateScope.
		scn_ScopeTargetFalse.SetActive(activate);
	}


}
