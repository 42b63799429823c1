/*
 * On Start, builds the unlock screen from the character held by the persistent data manager. It
 * spawns the character's car under CharacterInstance, mounts the avatar on the car's Avatar child,
 * and sets stars, name and badge. Then it posts ON_CHARACTER_UNLOCK.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DALVIVAN_UnlockedCharacterManager : MonoBehaviour
{
    [SerializeField]
    private GameObject CharacterInstance;

    [SerializeField]
    private GameObject StarHolder;

    [SerializeField]
    private TextMeshProUGUI CharacterName;

    [SerializeField]
    private Image CharacterBadge;

    // Start is called before the first frame update
    void Start()
    {
        Character character = DALVIVAN_PersistentDataManager.Instance.UnlockedCharacter;
        GameObject car = Instantiate(character.Car, Vector3.zero, Quaternion.identity, CharacterInstance.transform);
        // The prefab's own world position becomes the car's local offset under the holder.
        car.transform.localPosition = character.Car.transform.position;

        GameObject avatar = Instantiate(character.Avatar);
        avatar.transform.parent = TransformUtils.RecursiveFindChild(car.transform, "Avatar");
        // The avatar is mirrored horizontally and centred on the mount point.
        avatar.transform.localScale = new Vector3(-1, 1, 1);
        avatar.transform.localPosition = new Vector3(0, 0, 0);

        for (int i=0;i<5;i++)
        {
            StarHolder.transform.GetChild(i).gameObject.SetActive(i < 3 + character.Rarity.MinimumSubRarity);
            StarHolder.transform.GetChild(i).GetComponent<Button>().interactable = i < character.SubRarity + character.Rarity.MinimumSubRarity;
            // Uses the Star sprite, where the frame and gallery views use StarLite.
            StarHolder.transform.GetChild(i).GetComponent<Image>().sprite = character.Rarity.Star;
        }

        CharacterName.text = character.Name;
        CharacterBadge.sprite = character.Class.Badge;

        // Posted last, once the screen is filled.
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_CHARACTER_UNLOCK, this, null);
    }
}
