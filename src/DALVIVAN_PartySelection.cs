/*
 * Runs the party selection screen: four party slots backed by the persistent squad list, a paged
 * six-slot collection of the player's characters, and a panel of the distinct enemies in the
 * current fight. Start fills every panel and subscribes to frame clicks, which OnEvent routes to
 * ClickParty or ClickCollection by frame type. Empty party slots stay as null entries in the
 * squad, so squad indices match PartyPanel indices, and CleanNulls strips them before leaving for
 * another scene. The collection section slides in on the first party click and out in
 * HideCollection, while the enemy section and class badge fade the opposite way.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using DG.Tweening;

public class DALVIVAN_PartySelection : MonoBehaviour, IListener
{
    private DALVIVANEditorData data;

    [SerializeField]
    DALVIVAN_CharacterFrame[] PartyPanel;
    [SerializeField]
    DALVIVAN_CharacterFrame[] EnemyPanel;
    [SerializeField]
    DALVIVAN_CharacterFrame[] CollectionPanel;
    [SerializeField]
    GameObject SectionEnemy;
    [SerializeField]
    GameObject SectionCollection;
    [SerializeField]
    GameObject ButtonPlay;
    [SerializeField]
    GameObject ButtonBack;
    [SerializeField]
    GameObject ClassesBadge;
    [SerializeField]
    TextMeshProUGUI EnergyText;

    /// <summary>
    /// Current collection page; pages hold six characters each.
    /// </summary>
    int page;
    /// <summary>
    /// Last valid page index, counted once in SetFramesInfo.
    /// </summary>
    int totalPages;
    /// <summary>
    /// True while the collection section is shown; ClickParty only animates it in while this is
    /// false.
    /// </summary>
    bool showingCollection;

    /// <summary>
    /// Number of non-null squad members. ClickParty will not remove the last one, and
    /// ClickCollection adds nothing at four.
    /// </summary>
    int squadCount;
    /// <summary>
    /// Party slot index of the most recent party click.
    /// </summary>
    int lastIndexParty;

    //sizes
    [SerializeField]
    int SectionCollectionMovementQuantity;

    #region SETUP
    // Use this for initialization
    void Start ()
    {
        data = DALVIVAN_PersistentDataManager.Instance.GetData();
        RefreshCharacters();

        SetMetaDataFrames();
        SetFramesInfo();

        //update energy
        EnergyText.text = DALVIVAN_PersistentDataManager.Instance.Fight.EnergyCost.ToString();

        SectionCollection.SetActive(true);
        SectionCollection.GetComponent<CanvasGroup>().alpha = 0f;

        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.CHARACTER_FRAME_ONCLICK, this);
    }

    /// <summary>
    /// Calls AddExp with zero experience and the player's level on each owned character before any
    /// frame is filled.
    /// </summary>
    void RefreshCharacters()
    {
        foreach (Character c in data.Player.Characters)
        {
            c.AddExp(data.GlobalVariablesCollection, 0, data.Player.Level);
        }
    }
    /// <summary>
    /// Gives each frame its panel type and slot index, which OnEvent and the click handlers read
    /// back to know what was clicked.
    /// </summary>
    void SetMetaDataFrames()
    {
        for (int i = 0; i < PartyPanel.Length; i++)
        {
            PartyPanel[i].SetUpMetaData(DALVIVAN_CharacterFrame.CharacterFrameType.PARTY, i);
            PartyPanel[i].SetEmpty(false);
        }

        for (int i = 0; i < EnemyPanel.Length; i++)
        {
            EnemyPanel[i].SetUpMetaData(DALVIVAN_CharacterFrame.CharacterFrameType.ENEMY, i);
            EnemyPanel[i].SetEmpty(true);
        }

        for (int i = 0; i < CollectionPanel.Length; i++)
        {
            CollectionPanel[i].SetUpMetaData(DALVIVAN_CharacterFrame.CharacterFrameType.COLLECTION, i);
            CollectionPanel[i].SetEmpty(false);
        }
    }
    void SetFramesInfo()
    {
        //Party
        List<Character> squad = DALVIVAN_PersistentDataManager.Instance.Squad;
        // Counts only real members, then pads the shared squad list with nulls up to four entries
        // so slots 0 to 3 can be assigned in place. The padding changes the persistent list
        // itself.
        squadCount = 0;
        foreach (Character c in squad)
        {
            if (c != null)
            {
                squadCount++;
            }
        }
        for(int i= squad.Count; i < 4; i++)
        {
            squad.Add(null);
        }
        int indexes = Mathf.Min(squad.Count, 4);
        for (int i = 0; i < indexes; i++)
        {
            if (squad[i] != null)
            {
                PartyPanel[i].SetUpFromCharacter(squad[i]);
            }
        }

        //Collection
        for (int i = data.Player.Characters.Count; i > 6; i-=6)
        {
            totalPages++;
        }
        // totalPages is the last page index: for 13 characters the loop above runs at 13 and 7,
        // giving 2, so pages 0 to 2 hold 18 slots. Twelve characters give 1, and six or fewer
        // leave it at 0.
        page = 0;
        SetUpCollection(0);

        //Enemies
        List<Character> enemies = GetEnemiesInLevel();
        // At most six distinct enemies are shown, one per enemy frame.
        indexes = Mathf.Min(enemies.Count, 6);
        for (int i = 0; i < indexes; i++)
        {
            EnemyPanel[i].SetUpFromCharacter(enemies[i], true);
        }
    }

    /// <summary>
    /// Slot i of a page shows character page*6+i, and slots past the end are cleared. Squad members
    /// get false from SetSelectedCollection and others get true, the same rule as
    /// CheckSelectedCharacters.
    /// </summary>
    void SetUpCollection(int page)
    {
        if (page > totalPages) return;
        int max = data.Player.Characters.Count;
        for (int i = 0; i < 6; i++)
        {
            if (page * 6 + i < max)
            {
                CollectionPanel[i].SetUpFromCharacter(data.Player.Characters[page * 6 + i]);
                CollectionPanel[i].SetSelectedCollection(!DALVIVAN_PersistentDataManager.Instance.Squad.Contains(data.Player.Characters[page * 6 + i]));
            }
            else
            {
                CollectionPanel[i].SetEmpty(false);
                CollectionPanel[i].SetSelectedCollection(true);
            }
        }
    }

    public void ChangePage(bool advance)
    {
        if (advance)
        {
            // The page is stepped and then clamped to 0..totalPages, so pressing next on the last
            // page redraws it unchanged.
            page = Mathf.Clamp(++page, 0, totalPages);
        }
        else
        {
            page = Mathf.Clamp(--page, 0, totalPages);
        }
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_CLICK_ARROW, this);
        SetUpCollection(page);
    }

    List<Character> GetEnemiesInLevel()
    {
        List<Character> res = new List<Character>();
        List<string> seenNames = new List<string>();
        // Hard mode reads the level's second fight entry, normal mode the first.
        int fightIndex = DALVIVAN_PersistentDataManager.Instance.HardMode ? 1 : 0;
        FightData fight = DALVIVAN_PersistentDataManager.Instance.Level.Fights[fightIndex];

        foreach (FightWave wave in fight.Waves)
        {
            foreach (Character enemy in wave.Enemies)
            {
                // Enemies are de-duplicated by name across all waves, and each kept one is a new
                // Character constructed from the wave's enemy.
                if (!seenNames.Contains(enemy.Name))
                {
                    seenNames.Add(enemy.Name);
                    res.Add(new Character(enemy));
                }
            }
        }
        return res;
    }
    #endregion

    #region BACKGROUND_FUNC
    //botones generales
    public void GoBack()
    {
        CleanNulls();

        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.CHANGE_SCENE, this, new DALVIVAN_ChangeSceneSender() { sceneName = "Map" });
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_CLICK_BUTTON_GENERIC);
    }

    public void GoPlay()
    {
        CleanNulls();
        DALVIVAN_PersistentDataManager.Instance.SetAttempt();
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.CHANGE_SCENE, this, new DALVIVAN_ChangeSceneSender() { sceneName = "Fight" });
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_CLICK_START_LEVEL, this);

    }

    /// <summary>
    /// Walks from index 3 down, so RemoveAt never shifts an index not yet checked; [A, null, B,
    /// null] becomes [A, B]. Expects the squad to hold at least four entries, as SetFramesInfo
    /// padded it.
    /// </summary>
    void CleanNulls()
    {
        for(int i = 3; i >= 0; i--)
        {
            if(DALVIVAN_PersistentDataManager.Instance.Squad[i] == null)
            {
                DALVIVAN_PersistentDataManager.Instance.Squad.RemoveAt(i);
            }
        }
    }
    #endregion

    /// <summary>
    /// Only frame clicks are handled, and clicks on enemy frames do nothing.
    /// </summary>
    public void OnEvent(EVENT_TYPE Event_Type, Component Sender, Object Param = null)
    {
        switch (Event_Type)
        {
            case EVENT_TYPE.CHARACTER_FRAME_ONCLICK:
                //get who sent the event
                DALVIVAN_CharacterFrame frame = Sender.GetComponent<DALVIVAN_CharacterFrame>();

                switch (frame.GetFrameType())
                {
                    case DALVIVAN_CharacterFrame.CharacterFrameType.PARTY:
                        ClickParty(frame);
                        break;
                    case DALVIVAN_CharacterFrame.CharacterFrameType.ENEMY:
                        break;
                    case DALVIVAN_CharacterFrame.CharacterFrameType.COLLECTION:
                        ClickCollection(frame);
                        break;
                    default:
                        break;
                }

                break;
            default:
                break;
        }
    }

    void ClickParty(DALVIVAN_CharacterFrame frame)
    {
        if (!showingCollection)
        {
            SectionCollection.SetActive(true);
            //animate left
            SectionCollection.transform.DOMoveX(SectionCollectionMovementQuantity, 0f).SetRelative().OnComplete(() => {SectionCollection.GetComponent<CanvasGroup>().alpha = 1f; });
            SectionCollection.transform.DOMoveX(-SectionCollectionMovementQuantity, 0.5f).SetRelative();
            // Stops any fade still running from HideCollection, so two opposing fades do not fight
            // over the same alpha.
            StopAllCoroutines();
            StartCoroutine(FadeOut(SectionEnemy));
            StartCoroutine(FadeOut(ClassesBadge));
            ButtonBack.SetActive(false);
            showingCollection = true;

            foreach(DALVIVAN_CharacterFrame character in CollectionPanel)
            {
                character.ReCalculateBar();
            }

       }

        lastIndexParty = frame.GetIndex();
        // Removes the clicked member only while at least two remain. The slot is set to null
        // rather than removed, so later slots keep their indices.
        if (squadCount > 1 && !PartyPanel[lastIndexParty].GetIsEmpty())
        {
            squadCount--;
            PartyPanel[lastIndexParty].SetEmpty(false);
            DALVIVAN_PersistentDataManager.Instance.Squad[lastIndexParty] = null;
            CheckSelectedCharacters();
            DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_CLICK_PARTY_REMOVE_CHARACTER, this);
        }
    }
    void ClickCollection(DALVIVAN_CharacterFrame frame)
    {
        // Ignores clicks on empty collection slots, a full squad, and characters already in the
        // squad.
        if (frame.GetIndex() + page * 6 >= data.Player.Characters.Count) return;
        if (squadCount >= 4) return;
        if (DALVIVAN_PersistentDataManager.Instance.Squad.Contains(data.Player.Characters[frame.GetIndex() + page*6])) return;

        // party is not full
        if (squadCount < 4)
        {
            // Finds the first empty party frame, scanning from slot 0 and wrapping after 3. The
            // loop ends only if some frame is empty, which a squadCount below four is taken to
            // mean.
            bool added = false;
            int i = 0;
            while (!added)
            {
                if (PartyPanel[i].GetIsEmpty())
                {
                    added = true;
                    PartyPanel[i].SetUpFromCharacter(data.Player.Characters[frame.GetIndex() + page * 6]);
                    DALVIVAN_PersistentDataManager.Instance.Squad[i] = data.Player.Characters[frame.GetIndex() + page * 6];

                    CheckSelectedCharacters();
                    squadCount++;

                    DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_CLICK_PARTY_ADD_CHARACTER, this);
                }
                i = i + 1 > 3 ? 0 : i + 1;
            }
        }
    }

    /// <summary>
    /// Reverses the show animation. It slides the section by the offset, and once the tween ends it
    /// jumps back, is hidden and is deactivated, so the next show starts from the resting position.
    /// </summary>
    public void HideCollection()
    {
        showingCollection = false;
        SectionCollection.transform.DOMoveX(SectionCollectionMovementQuantity, 0.5f).SetRelative().OnComplete(() => {
            SectionCollection.transform.DOMoveX(-SectionCollectionMovementQuantity, 0f).SetRelative();
            SectionCollection.GetComponent<CanvasGroup>().alpha = 0f;
            SectionCollection.SetActive(false);
            
        });
        StopAllCoroutines();
        StartCoroutine(FadeIn(SectionEnemy));
        StartCoroutine(FadeIn(ClassesBadge));
        ButtonBack.SetActive(true);
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_CLICK_BACK, this);

    }

    /// <summary>
    /// Re-marks every collection frame after a squad change; empty frames get true like
    /// non-members.
    /// </summary>
    void CheckSelectedCharacters()
    {
        foreach (DALVIVAN_CharacterFrame frame in CollectionPanel)
        {
            if (!frame.GetIsEmpty() && DALVIVAN_PersistentDataManager.Instance.Squad.Contains(frame.GetCharacter()))
            {
                frame.SetSelectedCollection(false);
            }
            else
            {
                frame.SetSelectedCollection(true);
            }
        }
    }

    //FADE OUT
    IEnumerator FadeOut(GameObject g)
    {
        // Lowers alpha by two per second, so a full fade takes half a second, matching the slide
        // tween; FadeIn rises at the same rate.
        CanvasGroup cg = g.GetComponent<CanvasGroup>();
        while (cg.alpha > 0)
        {
            cg.alpha = Mathf.Clamp01(cg.alpha - Time.deltaTime * 2f);
            yield return null;
        }
    }
    //FADE IN
    IEnumerator FadeIn(GameObject g)
    {
        CanvasGroup cg = g.GetComponent<CanvasGroup>();
        while (cg.alpha < 1f)
        {
            cg.alpha = Mathf.Clamp01(cg.alpha + Time.deltaTime * 2f);
            yield return null;
        }
    }
}
