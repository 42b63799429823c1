/*
 * Drives one UI character slot: it shows a character's portrait, class badge, rarity stars, level
 * and experience, or an empty slot, and reports clicks through the event manager. Awake fills any
 * serialized reference left unassigned by searching child objects by name, so those children must
 * exist under these exact names. SetUpMetaData must run before clicks do anything, because it
 * attaches the button listener and stores the frame type and index that GetFrameType and GetIndex
 * return. SetUpFromCharacter caches the experience pair that ReCalculateBar reuses. AnimateExp
 * plays back the character's pending level-ups and then settles on the current experience.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using TMPro;

public class DALVIVAN_CharacterFrame : MonoBehaviour
{
    public enum CharacterFrameType
    {
        PARTY=0,
        COLLECTION=1,
        ENEMY=2
    }

    [SerializeField]
    private GameObject AddImage;

    [SerializeField]
    private Image SpriteImage;

    [SerializeField]
    private Image ClassImage;

    [SerializeField]
    private GameObject StarHolder;

    [SerializeField]
    private Image ExperienceBar;

    [SerializeField]
    private GameObject ExperienceBarComplete;

    [SerializeField]
    private TextMeshProUGUI LevelText;

    [SerializeField]
    private TextMeshProUGUI ExperienceText;

    [SerializeField]
    private Image FrameImage;

    [SerializeField]
    private Sprite DefaultFrame;

    /// <summary>
    /// True after SetEmpty and false after SetUpFromCharacter; it starts false.
    /// </summary>
    private bool isEmpty;
    private Character character;

    /// <summary>
    /// Experience shown and bar total, cached by SetUpFromCharacter for ReCalculateBar; both stay
    /// zero until a character below max level is shown.
    /// </summary>
    private int expA;
    private int expB;

    private CharacterFrameType FrameType;
    private int index;

    #region Unity

    private void Awake()
    {
        if (AddImage == null) AddImage = TransformUtils.RecursiveFindChild(this.transform, "Add").gameObject;
        if (SpriteImage == null) SpriteImage = TransformUtils.RecursiveFindChild(this.transform, "Character").GetComponent<Image>();
        if (FrameImage == null) FrameImage = TransformUtils.RecursiveFindChild(this.transform, "Frame").GetComponent<Image>();
        if (ClassImage == null) ClassImage = TransformUtils.RecursiveFindChild(this.transform, "Class Badge").GetComponent<Image>();
        if (StarHolder == null) StarHolder = TransformUtils.RecursiveFindChild(this.transform, "Star Holder").gameObject;
        // The fill image is searched for inside the "Experience bar" child rather than across the
        // whole frame.
        if (ExperienceBar == null) ExperienceBar = TransformUtils.RecursiveFindChild(TransformUtils.RecursiveFindChild(this.transform, "Experience bar"), "Fill").GetComponent<Image>();
        if (ExperienceBarComplete == null) ExperienceBarComplete = TransformUtils.RecursiveFindChild(this.transform, "Experience Bar complete").gameObject;
        if (LevelText == null) LevelText = TransformUtils.RecursiveFindChild(this.transform, "Level").GetComponent<TextMeshProUGUI>();
        if (ExperienceText == null) ExperienceText = TransformUtils.RecursiveFindChild(this.transform, "Experience text").GetComponent<TextMeshProUGUI>();
    }
    #endregion

    public Character GetCharacter()
    {
        return character;
    }

    /// <summary>
    /// Fills every widget from c; enemy mode mirrors the portrait and hides experience while still
    /// showing the level.
    /// </summary>
    public void SetUpFromCharacter(Character c, bool enemy=false)
    {
        isEmpty = false;
        this.character = c;
        AddImage.SetActive(false);
        SpriteImage.gameObject.SetActive(true);
        ClassImage.gameObject.SetActive(true);
        SpriteImage.sprite = c.Icon;
        ClassImage.sprite = c.Class.Badge;

        // StarHolder needs at least five children. Stars shown = 3 + MinimumSubRarity,
        // interactable = SubRarity + MinimumSubRarity; e.g. MinimumSubRarity 1 and SubRarity 2
        // shows four stars, the first three interactable.
        for (int i=0;i<5;i++)
        {
            StarHolder.transform.GetChild(i).gameObject.SetActive(i < 3 + c.Rarity.MinimumSubRarity);
            StarHolder.transform.GetChild(i).GetComponent<Button>().interactable = i < c.SubRarity + c.Rarity.MinimumSubRarity;
            StarHolder.transform.GetChild(i).GetComponent<Image>().sprite = c.Rarity.StarLite;
        }

        LevelText.text = c.Level.ToString();
        FrameImage.sprite = c.Rarity.Frame;


        if(enemy) //if this frame is in enemy state
        {
            SpriteImage.transform.localScale = new Vector3(-1, 1, 1); //invert the character sprite
            ExperienceBar.gameObject.SetActive(false);
            ExperienceText.gameObject.SetActive(false);
            LevelText.gameObject.SetActive(true);
        }
        else
        {
            // Scale is reset explicitly because an earlier enemy setup on this same frame leaves
            // the portrait mirrored.
            SpriteImage.transform.localScale = new Vector3(1, 1, 1); //revert the character sprite
            ExperienceBar.gameObject.SetActive(!(c.ExperienceToNextLevel == 0)); //if this character is not in max level then show the exp bar and text
            ExperienceText.gameObject.SetActive(!(c.ExperienceToNextLevel == 0));
            // ExperienceToNextLevel of zero marks max level; e.g. Experience 30 with 70 to go
            // gives text 30/100 and fill 0.3.
            if (c.ExperienceToNextLevel != 0) //if this character is not in max level then setup the bar and text
            {
                expA = c.Experience;
                expB = c.Experience + c.ExperienceToNextLevel;
                ExperienceBar.fillAmount = (float)expA / expB;
                ExperienceText.text = expA + "/" + expB;
            }
            ExperienceBarComplete.SetActive(c.ExperienceToNextLevel == 0); //if this character is in max level show the complete tag
            LevelText.gameObject.SetActive(true);
        }        
    }

    /// <summary>
    /// Hides all character widgets and shows the add marker, except in enemy slots where it stays
    /// hidden; the stored character and experience pair are kept, so GetCharacter still returns the
    /// last character.
    /// </summary>
    public void SetEmpty(bool enemy)
    {
        isEmpty = true;
        FrameImage.sprite = DefaultFrame;
        SpriteImage.gameObject.SetActive(false);
        ClassImage.gameObject.SetActive(false);

        for (int i=0;i<5;i++)
        {
            StarHolder.transform.GetChild(i).gameObject.SetActive(false);
        }

        ExperienceBar.gameObject.SetActive(false);
        ExperienceText.gameObject.SetActive(false);
        ExperienceBarComplete.SetActive(false);
        LevelText.gameObject.SetActive(false);
                
        AddImage.SetActive(true);
        if (enemy) AddImage.SetActive(false);
    }

    /// <summary>
    /// Reapplies the cached ratio; if no character below max level was ever set, expB is zero and
    /// the float division yields NaN.
    /// </summary>
    public void ReCalculateBar()
    {
        ExperienceBar.fillAmount = (float)expA / expB;
    }

    #region Metadata methods

    public CharacterFrameType GetFrameType()
    {
        return FrameType;
    }

    public int GetIndex()
    {
        return index;
    }

    public bool GetIsEmpty()
    {
        return isEmpty;
    }

    /// <summary>
    /// Each call adds another listener, so calling it twice makes one click post the event twice.
    /// </summary>
    public void SetUpMetaData(CharacterFrameType type, int index)
    {
        FrameType = type;
        this.index = index;
        GetComponent<Button>().onClick.AddListener(() => Select());
    }

    private void Select()
    {
        // Posts the frame itself as sender with no payload.
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.CHARACTER_FRAME_ONCLICK, this, null);
    }

    public void Highlight(bool on)
    {
        FrameImage.color = on ? Color.cyan : Color.white;
    }

    public void SetSelectedCollection(bool selected)
    {
        // Unselected frames drop to 60% opacity; a CanvasGroup must be on the same object.
        GetComponent<CanvasGroup>().alpha = selected ? 1 : 0.6f;
    }

    #endregion

    public void AnimateExp()
    {
        StartCoroutine(AnimateExpRoutine());
    }

    /// <summary>
    /// Without level-up info, only the final fill from zero to current experience plays.
    /// </summary>
    IEnumerator AnimateExpRoutine()
    {
        LevelUpInfo info = character.levelUpInfo;
        bool firstLevelUp = true;



        Transform Label = TransformUtils.RecursiveFindChild(this.transform, "Level up label");

        if(info != null)
        {
            // Each pass animates one gained level, consuming LevelUps from the front; the shown
            // level is the current level minus those still pending, e.g. level 7 with two pending
            // shows 5, then 6.
            while (info.LevelUps.Count > 0)
            {
                LevelText.text = (character.Level - info.LevelUps.Count).ToString();
                float expLastLevel = info.LevelUps[0];
                // Only the first level resumes from LastExp; later levels start from zero.
                float shownLevelUpExp = firstLevelUp ? info.LastExp : 0;
                firstLevelUp = false;
                while (shownLevelUpExp < expLastLevel)
                {
                    // Advances one twenty-fifth of the level's total per frame, so a full bar
                    // takes 25 frames; the last step can overshoot, hence the exact values set
                    // after the loop.
                    shownLevelUpExp += expLastLevel / 25;
                    ExperienceBar.fillAmount = shownLevelUpExp / expLastLevel;
                    ExperienceText.text = ((int)shownLevelUpExp) + "/" + expLastLevel;
                    yield return null;
                }

                ExperienceBar.fillAmount = expLastLevel/ expLastLevel;
                ExperienceText.text = ((int)expLastLevel) + "/" + expLastLevel;
                Label.gameObject.SetActive(true);
                // The label rises one unit over a second, then snaps back instantly, and stays
                // active.
                Label.DOMoveY(1, 1).SetRelative().OnComplete(() =>
                {
                    Label.DOMoveY(-1, 0).SetRelative();
                });
                // Removing the entry changes the character's own levelUpInfo, so a later run finds
                // nothing pending.
                info.LevelUps.RemoveAt(0);
                yield return new WaitForSeconds(1);
            }
        }        

        yield return null;
        // If any level-up was shown, the label keeps bouncing with an endless loop that nothing
        // here stops.
        if (Label.gameObject.activeSelf)
        {
            Label.DOLocalJump(Vector3.up, 1, 1, 0.2f).SetRelative().SetDelay(0.5f).SetLoops(-1);
        }

        LevelText.text = character.Level.ToString();
        // Final pass fills from zero toward current experience out of this level's total; e.g. 40
        // of 100 steps by 4 and takes 10 frames.
        float totalExp = character.Experience + character.ExperienceToNextLevel;
        float shownExp = 0;        
        while (shownExp < character.Experience)
        {
            shownExp += totalExp / 25;
            ExperienceBar.fillAmount = shownExp / totalExp;
            ExperienceText.text = ((int)shownExp) + "/" + totalExp;
            yield return null;
        }
        

        // Sets the exact end value, because the stepped loop can pass it.
        ExperienceBar.fillAmount = character.Experience / totalExp;
        ExperienceText.text = character.Experience + "/" + totalExp;
    }
}
