/*
 * Fills one gallery card from a character: frame, portrait, class badge, level, rarity stars and a
 * fragment progress bar. LockCharacter switches the card to a locked look by hiding the badge,
 * level and stars and tinting the portrait. SetUpFromCharacter writes the public HasPieces flag
 * and LockCharacter writes IsLocked.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DALVIVAN_GalleryCharacter : MonoBehaviour
{
    [SerializeField]
    private Image FrameImage;

    [SerializeField]
    private Image CharacterImage;

    [SerializeField]
    private Image ClassBadgeImage;

    [SerializeField]
    private TextMeshProUGUI LevelText;

    [SerializeField]
    private GameObject StarHolder;

    [SerializeField]
    private GameObject FragmentBarGameObject;

    [SerializeField]
    private Image FragmentBarImage;

    [SerializeField]
    private GameObject FragmentBarCompleted;

    [SerializeField]
    private TextMeshProUGUI FragmentBarText;

    [SerializeField]
    private GameObject NewLabel;

    [SerializeField]
    private GameObject Locked;

    private Character character;

    public bool IsLocked;
    /// <summary>
    /// Written only in the fragment branch, so an unlocked card at full sub-rarity keeps whatever
    /// value it had before.
    /// </summary>
    public bool HasPieces;    

    public void SetUpFromCharacter(Character c, int fragmentQuantity, int fragmentQuantityTotal, bool locked)
    {
        character = c;
        FrameImage.sprite = c.Rarity.Frame;
        CharacterImage.sprite = c.Icon;
        ClassBadgeImage.sprite = c.Class.Badge;
        LevelText.text = c.Level.ToString();

        // Same star rule as the character frame: 3 + MinimumSubRarity stars shown, SubRarity +
        // MinimumSubRarity of them interactable.
        for (int i = 0; i < 5; i++)
        {
            StarHolder.transform.GetChild(i).gameObject.SetActive(i < 3 + c.Rarity.MinimumSubRarity);
            StarHolder.transform.GetChild(i).GetComponent<Button>().interactable = i < c.SubRarity + c.Rarity.MinimumSubRarity;
            StarHolder.transform.GetChild(i).GetComponent<Image>().sprite = c.Rarity.StarLite;
        }

        // The bar applies while sub-rarity upgrades remain or the card is locked; e.g. 3 of 5
        // fragments gives fill 0.6 and text 3/5, and 5 of 5 hides the bar and shows the completed
        // tag.
        if (c.SubRarity < c.Rarity.SubRarityQuantity || locked) //If this character have tier
        {
            FragmentBarImage.gameObject.SetActive(fragmentQuantity < fragmentQuantityTotal); //If this character don't have enough fragments enable bar                
            FragmentBarCompleted.SetActive(fragmentQuantity >= fragmentQuantityTotal); //If this character have enough fragments then show the  completed tag
            HasPieces = fragmentQuantity >= fragmentQuantityTotal; //set if this character have enough fragmentes

            FragmentBarImage.fillAmount = (float)fragmentQuantity / fragmentQuantityTotal;
            FragmentBarText.text = fragmentQuantity + "/" + fragmentQuantityTotal;
        }            
        else
        {
            // An unlocked character at full sub-rarity shows only the completed tag, with empty
            // text.
            FragmentBarImage.gameObject.SetActive(false);
            FragmentBarCompleted.SetActive(true);
            FragmentBarText.text = string.Empty;
        }
            

        
    }

    public void LockCharacter(bool locked)
    {
        IsLocked = locked;
        ClassBadgeImage.gameObject.SetActive(!locked);
        LevelText.gameObject.SetActive(!locked);
        StarHolder.gameObject.SetActive(!locked);
        Locked.gameObject.SetActive(locked);

        // Locked portraits get a blue tint instead of white.
        CharacterImage.color = locked ? new Color(.2784314f, .5529412f, .6980392f) : Color.white;
    }

    public Character GetCharacter()
    {
        return character;
    }
}
