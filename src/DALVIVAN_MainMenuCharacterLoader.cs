/*
 * Builds the main-menu showcase: Start picks a random generic character, spawns its car under
 * CharacterInstance, seats the mirrored avatar in the car's Avatar child and posts MENU_HAS_CAR
 * with the car; Attack plays the avatar's H1 trigger.
 */
using UnityEngine;
using UnityEngine.UI;

public class DALVIVAN_MainMenuCharacterLoader : MonoBehaviour {

    [SerializeField]
    private GameObject CharacterInstance;

    Animator avatarAnimator;

    public Character character { get; set; }

    public static DALVIVAN_MainMenuCharacterLoader Instance;

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start ()
    {
        character = DALVIVAN_PersistentDataManager.Instance.GetRandomGenericCharacter();

        GameObject car = Instantiate(character.Car, Vector3.zero, Quaternion.identity, CharacterInstance.transform);
        // The prefab's own position is reused as the offset under the parent.
        car.transform.localPosition = character.Car.transform.position;

        GameObject avatar = Instantiate (character.Avatar);
		avatar.transform.parent = TransformUtils.RecursiveFindChild(car.transform, "Avatar");
        // A negative x scale mirrors the avatar horizontally.
        avatar.transform.localScale = new Vector3(-1, 1, 1);
        avatar.transform.localPosition = new Vector3(0, 0, 0);

        avatarAnimator = avatar.GetComponentInChildren<Animator>();

        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.MENU_HAS_CAR, this, car.transform);
    }

    public void Attack()
    {
        // avatarAnimator is set in Start, so Attack must run after it.
        avatarAnimator.SetTrigger("H1");
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.CLICK_CHARACTER_SAMPLE_MENU, this);
    }
}
