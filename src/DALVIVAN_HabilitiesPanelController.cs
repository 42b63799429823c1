/*
 * Drives the ability bar and defines two small records for timed effects, each pairing a state or
 * attribute with a turn count, an effect or multiplier and an optional DALVIVAN_PosturnInfo. The
 * panel reacts to four events: CHARACTER_TURN stores the sender's character controller,
 * SHOW_HABILITIES rebuilds the slots from that character unless it is an enemy and slides the
 * panel in, HIDE_HABILITIES slides and fades it out, and CHARACTER_HABILITY_CHOSEN resets the
 * scale of every other button. SHOW_HABILITIES relies on a CHARACTER_TURN having arrived first.
 * The icon, button and turn-number arrays are parallel, indexed by ability position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;

public class StatesListObject {
    public int Turns;
    public Hability.StatesEnum State;
    public float BaseEffect;
    public DALVIVAN_PosturnInfo posturn;

    /// <summary>
    /// Only the state is required; turns and BaseEffect default to 0 and posturn to null. The
    /// parameter shares the field's name BaseEffect, so this. is what makes the assignment reach
    /// the field.
    /// </summary>
    public StatesListObject(Hability.StatesEnum state, int turns = 0, float BaseEffect = 0f, DALVIVAN_PosturnInfo posturn = null) {
        State = state;
        Turns = turns;
        this.BaseEffect = BaseEffect;
        this.posturn = posturn;
    }
}

public class BoostListObject {
    public int Turns;
    public Hability.AttributtesEnum Attribute;
    public float Multiplier;
    public DALVIVAN_PosturnInfo posturn;

    public BoostListObject(Hability.AttributtesEnum attribute, float multiplier, int turns, DALVIVAN_PosturnInfo posturn = null) {
        Attribute = attribute;
        Multiplier = multiplier;
        Turns = turns;
        this.posturn = posturn;
    }
}

/*
 * 
 * This class will be responsible for:
 *                                      - Change de habilities icons and energy numbers
 *                                      
 */

public class DALVIVAN_HabilitiesPanelController : MonoBehaviour, IListener{
    #region privates

    [SerializeField] private Image[] HabilitiesIcons;
    [SerializeField] private DALVIVAN_HabilityController[] HabilitiesButtons;
    private List<Hability> Habilities;
    private DALVIVAN_CharacterController character;
    [SerializeField] private TextMeshProUGUI[] TurnNumbers;
    private CanvasGroup canvasGroup;
    private float originY;
    #endregion

    /// <summary>
    /// The panel starts fully transparent with every slot locked, and its starting y is kept so
    /// ShowHabilities can return to it before each relative slide.
    /// </summary>
    private void Awake()
    {
        ResetHabilities();
        Habilities = new List<Hability>();
        foreach (var item in TurnNumbers)
        {
            item.gameObject.SetActive(false);
        }
        canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.alpha = 0;
        originY = transform.position.y;
    }

    #region EventSystem methods
    private void Start()
    {
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.CHARACTER_TURN, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.SHOW_HABILITIES, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.HIDE_HABILITIES, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.CHARACTER_HABILITY_CHOSEN, this);
    }


    public void OnEvent(EVENT_TYPE Event_Type, Component Sender, Object Param = null)
    {
        switch (Event_Type)
        {
            case EVENT_TYPE.CHARACTER_TURN:
                character = Sender.GetComponent<DALVIVAN_CharacterController>();
                break;
            case EVENT_TYPE.SHOW_HABILITIES:
                if(!character.GetIsEnemy())SetUpHabilities(character.GetCharacter());
                break;
            case EVENT_TYPE.HIDE_HABILITIES:
                StartCoroutine(HideHabilities());
                break;
            case EVENT_TYPE.CHARACTER_HABILITY_CHOSEN:
                // Every button except the sender goes back to unit scale, so only the chosen one
                // keeps a scale set elsewhere.
                foreach (var item in HabilitiesButtons)
                {
                    if (item != Sender) {
                        item.gameObject.transform.localScale = Vector3.one;
                    }
                }
                break;
            default:
                break;
        }
    }
    #endregion
    /// <summary>
    /// Reset the panel with all habilities hidden
    /// </summary>
    private void ResetHabilities() {
        foreach (var item in HabilitiesIcons)
        {
            // Black marks a slot as empty; ShowHabilityInfo ignores black icons, and the grey that
            // SetUpHabilities gives unaffordable abilities stays distinct from it.
            item.color = Color.black;
            item.sprite = null;

        }
        foreach (var item in HabilitiesButtons)
        {
            item.Interactable = false;
            item.Pasive = false;
        }
        foreach (var item in TurnNumbers)
        {
            item.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Abilities map to slots by list position, so each serialized array must be at least as long
    /// as the character's ability list.
    /// </summary>
    private void SetUpHabilities(Character character) {
        ResetHabilities();
        for (int i = 0; i < character.Habilities.Count; i++)
        {
            if (character.Habilities[i].Activated)
            {
                HabilitiesIcons[i].gameObject.SetActive(true);
                if (character.Habilities[i].HabilityType == Hability.HabilityTypeEnum.PASIVE) {
                    HabilitiesButtons[i].Interactable = false;
                    HabilitiesButtons[i].Pasive = true;
                    HabilitiesIcons[i].sprite = character.Habilities[i].Icon;
                    HabilitiesIcons[i].color = Color.white;
                    TurnNumbers[i].gameObject.SetActive(false);
                    // Only passive icons move along x: x = -195.2 + (5 - count) * 55, so with 5
                    // abilities x is -195.2 and with 4 it is -140.2.
                    HabilitiesIcons[i].gameObject.transform.localPosition = new Vector2(-195.2f + ((5 - character.Habilities.Count) * 55), (HabilitiesIcons[i].gameObject.transform.localPosition.y));
                }
                else if (character.Habilities[i].EnergyBarsNeeded[character.Habilities[i].Level] + 1 <= character.Habilities[i].EnergyBarsCharged)
                {
                    // Ready means charged bars reach EnergyBarsNeeded[Level] + 1; with
                    // EnergyBarsNeeded[Level] = 2, 3 charged bars enable the button. Level indexes
                    // that array directly, so it must lie within its bounds.
                    HabilitiesButtons[i].Interactable = true;
                    HabilitiesIcons[i].sprite = character.Habilities[i].Icon;
                    HabilitiesIcons[i].color = Color.white;
                    TurnNumbers[i].gameObject.SetActive(false);
                }
                else
                {
                    HabilitiesButtons[i].Interactable = false;
                    HabilitiesIcons[i].sprite = character.Habilities[i].Icon;
                    HabilitiesIcons[i].color = new Color(0.4f, 0.4f, 0.4f);
                    TurnNumbers[i].gameObject.SetActive(true);
                    // The number shown is the bars still missing: with 2 needed at the current
                    // level and 1 charged, it reads 2 + 1 - 1 = 2.
                    TurnNumbers[i].text = (character.Habilities[i].EnergyBarsNeeded[character.Habilities[i].Level] + 1 - character.Habilities[i].EnergyBarsCharged).ToString();
                }
            }
            else {
                HabilitiesIcons[i].gameObject.SetActive(false);
            }
        }
        // Slots past the character's ability count are deactivated, since ResetHabilities only
        // blackens icons without hiding them.
        for (int i = character.Habilities.Count; i < HabilitiesIcons.Length; i++)
        {
            HabilitiesIcons[i].gameObject.SetActive(false);
        }
        // The panel keeps the character's own list, not a copy; DALVIVAN_HabilityController reads
        // abilities from it by index through GetHabilities.
        this.Habilities = character.Habilities;
        StartCoroutine(ShowHabilities());
    }

    public void ShowHabilityInfo(int index) {
        if (index < 0 || index >= Habilities.Count || HabilitiesIcons[index].color == Color.black) {
            return;
        }
    }

    IEnumerator HideHabilities()
    {
        // A panel that is already transparent is left alone, so repeated hide events start no
        // tween or fade.
        if (canvasGroup.alpha <= 0)
        {
            yield break;
        }
        // The panel drops 60 units over 0.4 seconds, then jumps back up 60 at once when that tween
        // completes, so it rests at its original y while invisible.
        transform.DOMoveY(-60, .4f).SetEase(Ease.OutBack).SetRelative().OnComplete(() => { transform.DOMoveY(60, 0).SetRelative(); });

        float delta = 0;
        // Fades out over 0.2 seconds.
        while (delta < .2f)
        {
            // Time.deltaTime is scaled, so the fade lengthens when the time scale is lowered; at
            // delta = 0.1 alpha is 0.5.
            canvasGroup.alpha = Mathf.Lerp(1f, 0f, delta / .2f);
            delta += Time.deltaTime;
            yield return null;
        }
        // The last frame can stop short of zero, so alpha is set exactly; slots are cleared only
        // once the panel is invisible.
        canvasGroup.alpha = 0;
        ResetHabilities();
    }

    IEnumerator ShowHabilities()
    {
        // Snapping to originY first makes each relative tween start from the same place, even if
        // an earlier slide was cut short.
        transform.position = new Vector3(transform.position.x, originY, transform.position.z) ;
        transform.DOMoveY(-60, 0).SetRelative();
        // The slide lasts 0.4 seconds while the fade below lasts 0.2, so the panel is fully opaque
        // halfway through its rise.
        transform.DOMoveY(60, .4f).SetEase(Ease.OutBack).SetRelative();

        float delta = 0;
        while (delta < .2f)
        {
            canvasGroup.alpha = Mathf.Lerp(0f, 1f, delta / .2f);
            delta += Time.deltaTime;
            yield return null;
        }
        canvasGroup.alpha = 1;
    }

    /// <summary>
    /// Holds the empty list from Awake until the first SetUpHabilities.
    /// </summary>
    public List<Hability> GetHabilities() {
        return this.Habilities;
    }
}
