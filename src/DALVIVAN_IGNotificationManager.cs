/*
 * Keeps a session-long, sorted list of pending in-game alerts about characters (NEW_CHARACTER,
 * FRAGMENT_UP, HABILITY_UP) and turns them into main-menu badges and a shop highlight. Alerts are
 * added and cleared through DALVIVAN_EventManager events routed by OnEvent. SetSenders and
 * GetSenders convert the list to and from plain info objects. The single persistent instance
 * re-checks the active scene one frame after it starts and again whenever a duplicate wakes in a
 * newly loaded scene. The per-character query methods let other screens ask what is pending.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class DALVIVAN_IGNotificationManager : MonoBehaviour, IListener
{
    /// <summary>
    /// Set by the first instance to wake; later copies never replace it.
    /// </summary>
    private static DALVIVAN_IGNotificationManager instance = null;
    public static DALVIVAN_IGNotificationManager Instance { get { return instance; } }

    /// <summary>
    /// Pending alerts, re-sorted by SortList after each ProcessSender addition; every query and
    /// removal below walks this list.
    /// </summary>
    List<DALVIVAN_IGNotificationSender> senders;

    /// <summary>
    /// Becomes true once the shop highlight has been lit in this session, after which
    /// ProcessMainMenu hides the shop objects on every main-menu visit. It is private and never
    /// written elsewhere, so each run starts with false.
    /// </summary>
    bool hasShownShopNotification = false;

    private void Awake()
    {
        
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);

            senders = new List<DALVIVAN_IGNotificationSender>();
            hasShownShopNotification = false;
        }
        else
        {
            // A duplicate wakes when a scene holding this component loads again. The surviving
            // instance uses that moment to re-check the new scene, then only this component is
            // destroyed and its GameObject stays.
            instance.StartCoroutineLevelLoaded();
            DestroyImmediate(this);
        }
    }

    void Start()
    {
        // Only the surviving instance reaches Start, because the duplicate is destroyed in Awake,
        // so these five listeners are registered once.
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.SEND_IG_NOTIFICATION, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.IGN_ENTER_CHARACTER_PROFILE, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.IGN_UPGRADE_HABILITY, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.IGN_UPGRADE_SUBRARITY, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.IGN_HABILITY_MAX_LEVEL, this);

        StartCoroutineLevelLoaded();
    }

    void Update()
    {
        // Debug aid: pressing K logs each pending alert's character, type and ability index.
        if (Input.GetKeyDown(KeyCode.K))
        {
            foreach (DALVIVAN_IGNotificationSender s in senders)
            {
                Debug.Log(s.Info.CharacterName + " " + s.Info.Type + " " + s.Info.HabilityIndex);
            }
        }
    }

    public void OnEvent(EVENT_TYPE Event_Type, Component Sender, UnityEngine.Object Param = null)
    {
        // Param must be the sender class that matches the event type, because the direct casts
        // below throw InvalidCastException for any other class.
        switch (Event_Type)
        {
            case EVENT_TYPE.SEND_IG_NOTIFICATION:
                ProcessSender((DALVIVAN_IGNotificationSender)Param);
                break;
            case EVENT_TYPE.IGN_ENTER_CHARACTER_PROFILE:
                OnEnterCharacterProfile(((DALVIVAN_CharacterDataSender)Param).Character);
                break;
            case EVENT_TYPE.IGN_UPGRADE_SUBRARITY:
                OnSubRarityUpgrade((DALVIVAN_IGN_UpgradeSubRaritySender)Param);
                break;
            case EVENT_TYPE.IGN_UPGRADE_HABILITY:
                OnHabilityUpgrade((DALVIVAN_IGN_UpgradeHabilitySender)Param);
                break;
            case EVENT_TYPE.IGN_HABILITY_MAX_LEVEL:
                OnHabilityMaxLevel((DALVIVAN_IGN_UpgradeHabilitySender)Param);
                break;

        }
    }

    /// <summary>
    /// Replaces the whole list, wrapping each info in a new sender. It is not re-sorted here, so it
    /// keeps the order it was given.
    /// </summary>
    public void SetSenders(List<IGNNotificationInfo> list)
    {
        senders = new List<DALVIVAN_IGNotificationSender>();

        foreach(IGNNotificationInfo info in list)
        {
            senders.Add(new DALVIVAN_IGNotificationSender(info));
        }

    }
    /// <summary>
    /// Returns a new list of the senders' Info values in their current order, or an empty list when
    /// senders is null.
    /// </summary>
    public List<IGNNotificationInfo> GetSenders()
    {
        if(senders == null)
            return new List<IGNNotificationInfo>();

        List<IGNNotificationInfo> list = new List<IGNNotificationInfo>();
        foreach (DALVIVAN_IGNotificationSender sender in senders)
        {
            list.Add(sender.Info);
        }

        return list;
    }
    

    void ProcessSender(DALVIVAN_IGNotificationSender sender)
    {

        // A HABILITY_UP alert is dropped when any queued alert already has the same character name
        // and ability index. Other types are appended with no duplicate check.
        if (sender.Info.Type == IN_GAME_NOTIFICATION_TYPE.HABILITY_UP)
        {
            foreach(DALVIVAN_IGNotificationSender s in senders)
            {
                if(s.Info.CharacterName == sender.Info.CharacterName &&
                    s.Info.HabilityIndex == sender.Info.HabilityIndex)
                {
                    return;
                }
            }
        }

        senders.Add(sender);
        // Re-sorting after each insertion keeps NEW_CHARACTER alerts at the front.
        SortList();
        
    }

    

    void SortList()
    {
        // The comparer puts new-character alerts first, fragment alerts second and everything else
        // last. Alerts of equal rank compare as 0; the sort does not keep their order from one sort
        // to the next.
        senders.Sort(delegate (DALVIVAN_IGNotificationSender x, DALVIVAN_IGNotificationSender y) {

            // Example: x is FRAGMENT_UP and y is NEW_CHARACTER. The first branch fails on x's
            // type. The second fails because y is NEW_CHARACTER. The third fails because the types
            // differ and y is NEW_CHARACTER. The result is 1, so y sorts ahead of x.
            if (x.Info.Type == IN_GAME_NOTIFICATION_TYPE.NEW_CHARACTER &&
                    y.Info.Type != IN_GAME_NOTIFICATION_TYPE.NEW_CHARACTER)
            {
                return -1;
            }
            else if (x.Info.Type == IN_GAME_NOTIFICATION_TYPE.FRAGMENT_UP &&
                    y.Info.Type != IN_GAME_NOTIFICATION_TYPE.FRAGMENT_UP &&
                    y.Info.Type != IN_GAME_NOTIFICATION_TYPE.NEW_CHARACTER)
            {
                return -1;
            }
            else if (x.Info.Type == y.Info.Type ||
                    (y.Info.Type != IN_GAME_NOTIFICATION_TYPE.NEW_CHARACTER &&
                    y.Info.Type != IN_GAME_NOTIFICATION_TYPE.FRAGMENT_UP))
            {
                return 0;
            }
            else
            {
                return 1;
            }

        });
    }
    

    /// <summary>
    /// Linear scan that returns true at the first alert of the given type.
    /// </summary>
    bool HasSenderOfType(IN_GAME_NOTIFICATION_TYPE Type)
    {
        foreach (DALVIVAN_IGNotificationSender sender in senders)
        {
            if (sender.Info.Type == Type)
            {
                return true;
            }
        }

        return false;
    }


    void StartCoroutineLevelLoaded()
    {
        StartCoroutine(CheckLevelLoaded());
    }
    IEnumerator CheckLevelLoaded()
    {
        // Waiting for the end of the frame lets the loaded scene's objects exist before
        // ProcessMainMenu looks them up by name.
        yield return new WaitForEndOfFrame();

        // Only the scene named MainMenu is handled; any other scene does nothing.
        switch (SceneManager.GetActiveScene().name)
        {
            case "MainMenu":
                ProcessMainMenu();
                break;
        }
    }
    void ProcessMainMenu()
    {
        
        // Only one character badge is lit, chosen by priority: child 0 for NEW_CHARACTER, 1 for
        // FRAGMENT_UP and 2 for HABILITY_UP. With no alerts the index stays -1 and the badges are
        // left untouched.
        int badgeIndex = -1;
        if (HasSenderOfType(IN_GAME_NOTIFICATION_TYPE.NEW_CHARACTER))
        {
            badgeIndex = 0;
        }
        else if (HasSenderOfType(IN_GAME_NOTIFICATION_TYPE.FRAGMENT_UP))
        {
            badgeIndex = 1;
        }
        else if (HasSenderOfType(IN_GAME_NOTIFICATION_TYPE.HABILITY_UP))
        {
            badgeIndex = 2;
        }

        if(badgeIndex >= 0)
        {
            // GameObject.Find returns only active objects, so this holder must be active in
            // MainMenu and have a child at the chosen index.
            GameObject NotifCharacter = GameObject.Find("Notification Labels Characters");
            NotifCharacter.transform.GetChild(badgeIndex).gameObject.SetActive(true);
        }

        // The shop highlight is evaluated only while it has not yet been lit this session and only
        // once the TutorialCompleted pref is above 0. In every other case the else branch hides
        // the three shop objects.
        if (!hasShownShopNotification && PlayerPrefs.GetInt("TutorialCompleted", 0) > 0)
        {
            bool show = false;

            // Vault slots 0 to 2 are checked. The first slot that is both blocked and has a video
            // available lights the highlight and marks it shown. If no slot qualifies, the flag
            // stays false and the check runs again on the next main-menu visit.
            for (int i = 0; i < 3; i++)
            {
                if (DALVIVAN_TimeManager.Instance.GetVaultBlock(i) && DALVIVAN_TimeManager.Instance.CanSeeVideoVault(i))
                {
                    show = true;
                    hasShownShopNotification = true;
                    break;
                }
            }

            GameObject ShopPanel = GameObject.Find("Shop Panel");
            TransformUtils.RecursiveFindChild(ShopPanel.transform, "Button Nav Scene Shop T1").gameObject.SetActive(show);
            TransformUtils.RecursiveFindChild(ShopPanel.transform, "Buy Emphasis").gameObject.SetActive(show);
            // Punches the scale by 0.1 over 2 s with vibrato and elasticity 0. With -1 loops it
            // repeats until the tween is killed, and it is started whether show is true or false.
            TransformUtils.RecursiveFindChild(ShopPanel.transform, "Buy Emphasis").DOPunchScale(Vector3.one*0.1f, 2f, 0, 0f).SetLoops(-1);
            TransformUtils.RecursiveFindChild(ShopPanel.transform, "Notification Label Hability").gameObject.SetActive(show);
        }
        else
        {
            GameObject ShopPanel = GameObject.Find("Shop Panel");

            TransformUtils.RecursiveFindChild(ShopPanel.transform, "Button Nav Scene Shop T1").gameObject.SetActive(false);
            TransformUtils.RecursiveFindChild(ShopPanel.transform, "Buy Emphasis").gameObject.SetActive(false);
            TransformUtils.RecursiveFindChild(ShopPanel.transform, "Notification Label Hability").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// These character queries match the exact name and the alert type, and HasCharacterHabilityAt
    /// also matches the ability index.
    /// </summary>
    public bool IsCharacterNew(string Name)
    {
        foreach(DALVIVAN_IGNotificationSender sender in senders)
        {
            if(sender.Info.CharacterName == Name &&
                sender.Info.Type == IN_GAME_NOTIFICATION_TYPE.NEW_CHARACTER)
            {
                return true;
            }
        }

        return false;
    }
    public bool HasCharacterFragments(string Name)
    {
        foreach (DALVIVAN_IGNotificationSender sender in senders)
        {
            if (sender.Info.CharacterName == Name &&
                sender.Info.Type == IN_GAME_NOTIFICATION_TYPE.FRAGMENT_UP)
            {
                return true;
            }
        }

        return false;
    }
    public bool HasCharacterHability(string Name)
    {
        foreach (DALVIVAN_IGNotificationSender sender in senders)
        {
            if (sender.Info.CharacterName == Name &&
                sender.Info.Type == IN_GAME_NOTIFICATION_TYPE.HABILITY_UP)
            {
                return true;
            }
        }

        return false;
    }
    public bool HasCharacterHabilityAt(string Name, int habilityIndex)
    {
        foreach (DALVIVAN_IGNotificationSender sender in senders)
        {
            if (sender.Info.CharacterName == Name &&
                sender.Info.Type == IN_GAME_NOTIFICATION_TYPE.HABILITY_UP &&
                sender.Info.HabilityIndex == habilityIndex)
            {
                return true;
            }
        }

        return false;
    }

    void OnEnterCharacterProfile(Character character)
    {
        // Walks from the end and stops after one removal, so when a character has two
        // NEW_CHARACTER alerts only the later one is cleared.
        for (int i = senders.Count - 1; i >= 0; i--)
        {
            if (senders[i].Info.CharacterName == character.Name &&
                    senders[i].Info.Type == IN_GAME_NOTIFICATION_TYPE.NEW_CHARACTER)
            {
                senders.RemoveAt(i);
                break;
            }
        }
    }
    void OnSubRarityUpgrade(DALVIVAN_IGN_UpgradeSubRaritySender sender)
    {
        // If the upgrade leaves the character with fragments again, the alert stays. Otherwise
        // every FRAGMENT_UP alert for that character is removed, and the backward loop keeps
        // RemoveAt from skipping entries.
        if (sender.HasFragmentsAgain)
        {
            return;
        }

        for (int i = senders.Count - 1; i >= 0; i--)
        {
            if (sender.Character.Name == senders[i].Info.CharacterName &&
                    senders[i].Info.Type == IN_GAME_NOTIFICATION_TYPE.FRAGMENT_UP)
            {
                senders.RemoveAt(i);
            }
        }
    }
    void OnHabilityUpgrade(DALVIVAN_IGN_UpgradeHabilitySender sender)
    {
        // When the character has objects again, both the removal and the recheck below are
        // skipped.
        if (sender.HasObjectsAgain)
        {
            return;
        }

        for (int i = senders.Count - 1; i >= 0; i--)
        {
            if (sender.Character.Name == senders[i].Info.CharacterName &&
                senders[i].Info.Type == IN_GAME_NOTIFICATION_TYPE.HABILITY_UP &&
                    senders[i].Info.HabilityIndex == sender.HabilityIndex)
            {
                senders.RemoveAt(i);
            }
        }

        // After the removal, every remaining HABILITY_UP alert, for any character, is re-validated
        // against the stored objects.
        CheckHabilityObjects();
    }

    void CheckHabilityObjects()
    {
        for (int i = senders.Count - 1; i >= 0; i--)
        {
            if (senders[i].Info.Type == IN_GAME_NOTIFICATION_TYPE.HABILITY_UP)
            {
                // Finds the character by name in persistent data and asks whether the player holds
                // the objects for that ability index; an alert that fails the check is removed.
                if(!DALVIVAN_PersistentDataManager.Instance.CheckPlayerHasObjectsForHability(
                    DALVIVAN_PersistentDataManager.Instance.GetGenericCharacterByName(senders[i].Info.CharacterName),
                    senders[i].Info.HabilityIndex))
                {
                    senders.RemoveAt(i);
                }
            }
            
        }

        
    }

    void OnHabilityMaxLevel(DALVIVAN_IGN_UpgradeHabilitySender sender)
    {
        // Unlike OnHabilityUpgrade, this removal is unconditional: a maxed ability loses its alert
        // whatever objects the player holds.
        for (int i = senders.Count - 1; i >= 0; i--)
        {
            if (sender.Character.Name == senders[i].Info.CharacterName &&
                senders[i].Info.Type == IN_GAME_NOTIFICATION_TYPE.HABILITY_UP &&
                    senders[i].Info.HabilityIndex == sender.HabilityIndex)
            {
                senders.RemoveAt(i);
            }
        }
    }
}
