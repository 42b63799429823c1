/*
 * Builds the character gallery from every catalog character that has neither isBoss nor isMine
 * set. Each entry is unlocked when the player owns a character with the same name, otherwise it is
 * locked. Start runs the steps in a fixed order, because sorting needs the list from GetCharacters
 * and instantiation follows the sorted order. Sorting also rebuilds the persistent list of
 * available gallery characters. Unlocked entries open the character profile scene when clicked,
 * and locked ones try an unlock.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DALVIVAN_MenuGallery : MonoBehaviour {

    [SerializeField]
    GameObject CharacterRarityHolder;
    [SerializeField]
    GameObject RarityPrefab;
    /// <summary>
    /// Gallery entries, in display order once OrderCharacters has run; each GetCharacters call
    /// replaces the list.
    /// </summary>
    private List<CharacterGalleryData> Characters;
    /// <summary>
    /// Game data fetched once in Start; sorting reads fragment counts from it and setup reads the
    /// player's upgrade costs.
    /// </summary>
    private DALVIVANEditorData data;

    void Start ()
    {
        data = DALVIVAN_PersistentDataManager.Instance.GetData();
        GetCharacters();
        OrderCharacters();
        SetUpCharacters();
    }

    /// <summary>
    /// Starts from the full catalog rather than the player's list, so characters the player lacks
    /// still appear, locked. An owned entry shows the player's own copy, so its level comes from
    /// that copy, while an unowned entry shows the catalog character. The new flag is looked up by
    /// the catalog character's name.
    /// </summary>
    void GetCharacters()
    {
        Characters = new List<CharacterGalleryData>();
        foreach (Character c in data.Characters)
        {
            if (!c.isBoss && !c.isMine)
            {
                Character p = GetPlayerCharacter(c, data.Player); //IF I HAVE IT, IT APPEARS UNLOCKED
                Characters.Add(new CharacterGalleryData(p!=null ? p : c, p == null, DALVIVAN_IGNotificationManager.Instance.IsCharacterNew(c.Name)));
            }
        }
    }
    void SetUpCharacters()
    {
        foreach (CharacterGalleryData characterData in Characters)
        {

            Character c = characterData.GalleryCharacter;
            if (!c.isBoss && !c.isMine)
            {
                // Setting transform.parent keeps the world scale, so the local scale is reset
                // afterwards to give the prefab its own size inside the holder.
                GameObject go = Instantiate(RarityPrefab);
                go.transform.parent = CharacterRarityHolder.transform;
                go.transform.localScale = Vector3.one;
                if (!characterData.Locked)
                {
                    // Unlocked: the progress target is the fragment count needed for the next
                    // upgrade, clicking opens the profile, and a status badge may be shown.
                    go.GetComponent<DALVIVAN_GalleryCharacter>().SetUpFromCharacter(c, data.Player.Fragments.QuantityOf(c.Name), DALVIVAN_PersistentDataManager.Instance.GetData().Player.FragmentsToUpgradeCharacter(c.Name), characterData.Locked);
                    go.GetComponent<Button>().onClick.AddListener(() => GoToCharacterScreen(c));
                    SetLabel(TransformUtils.RecursiveFindChild(go.transform, "Labels"), c.Name);
                }
                else
                {
                    // Locked: the target is the first entry of the rarity's level-up table. The
                    // click handler fetches the component when clicked, so the unlock check reads
                    // its state at that moment.
                    go.GetComponent<DALVIVAN_GalleryCharacter>().SetUpFromCharacter(c, data.Player.Fragments.QuantityOf(c.Name), c.Rarity.FragmentsToLevelUp[0], characterData.Locked);
                    go.GetComponent<Button>().onClick.AddListener(() => UnlockCharacter(go.GetComponent<DALVIVAN_GalleryCharacter>()));
                }
                go.GetComponent<DALVIVAN_GalleryCharacter>().LockCharacter(characterData.Locked);
            }
        }
    }

    /// <summary>
    /// Activates at most one badge under the Labels transform, by priority: new (child 0), then
    /// fragments (child 1), then hability (child 2). A character that is both new and has fragments
    /// gets only child 0. With none of the three, no child is touched.
    /// </summary>
    void SetLabel(Transform tr, string Name)
    {
        int activeLabel = -1;
        if (DALVIVAN_IGNotificationManager.Instance.IsCharacterNew(Name))
        {
            activeLabel = 0;
        }
        else if (DALVIVAN_IGNotificationManager.Instance.HasCharacterFragments(Name))
        {
            activeLabel = 1;
        }
        else if (DALVIVAN_IGNotificationManager.Instance.HasCharacterHability(Name))
        {
            activeLabel = 2;
        }
        if (activeLabel >= 0)
        {
            tr.GetChild(activeLabel).gameObject.SetActive(true);
        }
    }
    void OrderCharacters()
    {
        // Order: unlocked before locked; between two locked entries, more owned fragments first (5
        // before 3); then new before not new; then higher Level; then higher MinimumSubRarity;
        // otherwise equal. Locked pairs with equal fragment counts fall through to the later keys,
        // and unlocked pairs skip the fragment step entirely.
        Characters.Sort(delegate (CharacterGalleryData x, CharacterGalleryData y)
        {
            Character first = x.GalleryCharacter;
            Character second = y.GalleryCharacter;

            if (x.Locked && !y.Locked)
            {
                return 1;
            }
            else if (!x.Locked && y.Locked)
            {
                return -1;
            }
            else if (x.Locked && y.Locked && data.Player.Fragments.QuantityOf(first.Name) > data.Player.Fragments.QuantityOf(second.Name))
            {
                return -1;
            }
            else if (x.Locked && y.Locked && data.Player.Fragments.QuantityOf(first.Name) < data.Player.Fragments.QuantityOf(second.Name))
            {
                return 1;
            }
            else if (x.IsNew && !y.IsNew)
            {
                return -1;
            }
            else if (!x.IsNew && y.IsNew)
            {
                return 1;
            }
            else if (first.Level > second.Level)
            {
                return -1;
            }
            else if (first.Level < second.Level)
            {
                return 1;
            }
            else if (first.Rarity.MinimumSubRarity > second.Rarity.MinimumSubRarity)
            {
                return -1;
            }
            else if (first.Rarity.MinimumSubRarity < second.Rarity.MinimumSubRarity)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        });
        
        // Rebuilt after sorting, so the shared list holds only unlocked characters, in the same
        // order as the gallery.
        DALVIVAN_PersistentDataManager.Instance.GalleryCharacterAvailable.Clear();
        foreach(CharacterGalleryData characterData in Characters)
        {
            if (!characterData.Locked)
                DALVIVAN_PersistentDataManager.Instance.GalleryCharacterAvailable.Add(characterData.GalleryCharacter);
        }
    }
    /// <summary>
    /// Linear search by name that returns the first match in the player's list, or null when the
    /// player does not own that character.
    /// </summary>
    Character GetPlayerCharacter(Character c, PlayerData p)
    {
        foreach (Character pc in p.Characters)
        {
            if (c.Name == pc.Name)
            {
                return pc;
            }
        }
        return null;
    }


    #region BUTTON_FUNCTIONS
    public void GoToCharacterScreen(Character c)
    {
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_CLICK_BUTTON_GENERIC);
        DALVIVAN_PersistentDataManager.Instance.GalleryCharacter = c;
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.CHANGE_SCENE, this, new DALVIVAN_ChangeSceneSender() { sceneName = "CharacterProfile" });
    }
    /// <summary>
    /// Does nothing unless the frame reports HasPieces; otherwise it unlocks through the persistent
    /// manager and changes to the UnlockedCharacter scene.
    /// </summary>
    public void UnlockCharacter(DALVIVAN_GalleryCharacter c)
    {
        if (c.HasPieces)
        {
            DALVIVAN_PersistentDataManager.Instance.UnlockCharacter(c.GetCharacter());
            DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.CHANGE_SCENE, this, new DALVIVAN_ChangeSceneSender() { sceneName = "UnlockedCharacter" });
        }
    }
    #endregion
}

/// <summary>
/// Pairs the character to display with its locked and new flags, which the sort and the prefab
/// setup both read.
/// </summary>
public class CharacterGalleryData
{
    public CharacterGalleryData(Character character, bool locked, bool isNew)
    {
        Locked = locked;
        GalleryCharacter = character;
        IsNew = isNew;
    }
    public bool Locked { get; set; }
    public Character GalleryCharacter { get; set; }
    public bool IsNew { get; set; }
}
