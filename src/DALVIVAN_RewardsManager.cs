/*
 * Drives the victory screen after a won fight. Start grants and saves the fight prize, hides the
 * reward widgets, then schedules four timed steps by name with Invoke: stars at 1s, squad at 1.6s,
 * reward panel at 2.8s and navigation at 4.6s. Each step runs coroutines that pop widgets with
 * DOTween scale sequences, fade CanvasGroups in, and count numbers or fill bars upward while
 * posting counter notifications. A PLAYER_LEVEL_UP notification only sets a flag, which
 * ChangeToScene reads to show a level-up panel before the scene change is posted.
 */
using ElveviaGames.AdMobManager;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DALVIVAN_RewardsManager : MonoBehaviour, IListener
{
    /// <summary>
    /// ShowStarsRoutine indexes three entries, so this needs at least three, each with a
    /// CanvasGroup and a Button.
    /// </summary>
    [SerializeField]
    Transform[] Stars;
    /// <summary>
    /// Indexed 0 to 3 by ShowCharacters, so at least four entries, each with a CanvasGroup and a
    /// DALVIVAN_CharacterFrame.
    /// </summary>
    [SerializeField]
    Transform[] Characters;
    /// <summary>
    /// Indexed 0 to 3 by ShowPanelRoutine, so at least four slots, each with a CanvasGroup and
    /// children named Object, Holder and Number.
    /// </summary>
    [SerializeField]
    Transform[] Objects;
    [SerializeField]
    Transform DataPanel;
    [SerializeField]
    Transform SoftCoin;
    [SerializeField]
    Transform HardCoin;
    /// <summary>
    /// Looked up by the child names Piece, Fill and Text, both on first display and again after a
    /// rewarded video.
    /// </summary>
    [SerializeField]
    Transform Fragment;
    /// <summary>
    /// Needs children named Fill, Text and Level for the experience bar.
    /// </summary>
    [SerializeField]
    Transform PlayerLevel;
    [SerializeField]
    Transform NavPanel;
    [SerializeField]
    Transform TopPanel;
    [SerializeField]
    Transform StarFX;
    [SerializeField]
    private TextMeshProUGUI EnergyText;
    [SerializeField]
    private GameObject PopUpFuel;
    [SerializeField]
    GameObject FragmentX2Button;
    [SerializeField]
    GameObject PlayerLevelUpPanel;
    [SerializeField]
    GameObject RewardsPanel;

    /// <summary>
    /// Set by OnEvent when the player levels up, and cleared by ShowPlayerLevelUp so the level-up
    /// panel is inserted only once before leaving.
    /// </summary>
    private bool playerLevelUps;

    void Start()
    {
        // Registered before GetPrize below, so a level-up notification posted later in Start still
        // reaches OnEvent.
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.PLAYER_LEVEL_UP, this);

        DALVIVAN_PersistentDataManager.Instance.SetSuccessfulAttempt();

        // Every animated widget starts invisible; the FadeIn coroutines later raise each one to
        // full alpha.
        foreach (var item in Stars)
        {
            item.GetComponent<CanvasGroup>().alpha = 0;
        }

        foreach (var item in Characters)
        {
            item.GetComponent<CanvasGroup>().alpha = 0;
        }

        foreach (var item in Objects)
        {
            item.GetComponent<CanvasGroup>().alpha = 0;
        }

        DataPanel.GetComponent<CanvasGroup>().alpha = 0;
        SoftCoin.GetComponent<CanvasGroup>().alpha = 0;
        HardCoin.GetComponent<CanvasGroup>().alpha = 0;
        Fragment.GetComponent<CanvasGroup>().alpha = 0;
        PlayerLevel.GetComponent<CanvasGroup>().alpha = 0;
        StarFX.GetComponent<CanvasGroup>().alpha = 0;

        // The double-fragment button stays visible only in hard mode.
        if (!DALVIVAN_PersistentDataManager.Instance.HardMode)
        {
            FragmentX2Button.SetActive(false);
        }
        // Retry is offered only while fewer than three attempts have been used, e.g. Attempts 2
        // shows it and Attempts 3 hides it.
        NavPanel.RecursiveFindChild("Button Retry").gameObject.SetActive(DALVIVAN_PersistentDataManager.Instance.Fight.Attempts < 3);

        // The coroutine hides the panels only after this frame ends, so they remain active for the
        // rest of the first frame.
        StartCoroutine(LateStart());

        // The prize is granted before the energy text and main bar are refreshed, so the bar
        // already shows the new totals.
        DALVIVAN_PersistentDataManager.Instance.GetPrize(DALVIVAN_PersistentDataManager.Instance.Fight.Prize, "Continuity", "LevelComplete", false);

        EnergyText.text = DALVIVAN_PersistentDataManager.Instance.Fight.EnergyCost.ToString();
        GameObject.Find("Main Bar").GetComponent<DALVIVAN_MainBarController>().UpdateData();

        // These string-based Invoke calls must match the method names exactly; renaming a method
        // silently stops its step.
        Invoke("ShowStars", 1f);
        Invoke("ShowCharacters", 1.6f);
        Invoke("ShowPanel", 2.8f);
        Invoke("ShowButtons", 4.6f);

        // Saving comes after the prize grant so the reward is persisted.
        DALVIVAN_PersistentDataManager.Instance.SavePlayerData();

        PopUpFuel.SetActive(false);
    }

    /// <summary>
    /// Hides both panels at the end of the first frame; ShowButtons reactivates them at 4.6s.
    /// </summary>
    IEnumerator LateStart()
    {
        yield return new WaitForEndOfFrame();
        NavPanel.gameObject.SetActive(false);
        TopPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// The star count comes from the StarsResult preference and defaults to 0 when it is missing.
    /// </summary>
    void ShowStars()
    {
        int amountStars = PlayerPrefs.GetInt("StarsResult", 0);
        StartCoroutine(ShowStarsRoutine(amountStars));
    }

    void ShowCharacters()
    {
        StartCoroutine(ShowCharacters(DALVIVAN_PersistentDataManager.Instance.Squad));
    }

    void ShowPanel()
    {
        StartCoroutine(ShowPanelRoutine(DALVIVAN_PersistentDataManager.Instance.Fight.Prize.SoftCoin, DALVIVAN_PersistentDataManager.Instance.Fight.Prize.HardCoin, DALVIVAN_PersistentDataManager.Instance.RewardObjects, DALVIVAN_PersistentDataManager.Instance.RewardFragment));
    }

    /// <summary>
    /// Panels jump 200 units off-screen at once (Nav down, Top up) with a zero-duration relative
    /// move, then slide back 200 units over 0.2s, giving a net offset of zero.
    /// </summary>
    void ShowButtons()
    {
        NavPanel.gameObject.SetActive(true);
        TopPanel.gameObject.SetActive(true);

        NavPanel.DOMoveY(-200, 0).SetRelative();
        TopPanel.DOMoveY(200, 0).SetRelative();

        NavPanel.DOMoveY(200, 0.2f).SetRelative();
        TopPanel.DOMoveY(-200, 0.2f).SetRelative();

    }

    /// <summary>
    /// Swaps the rewards panel for the level-up panel and fills it from the current level; its
    /// button calls ChangeToScene again with the same target, and the cleared flag lets that second
    /// call proceed.
    /// </summary>
    void ShowPlayerLevelUp(string s)
    {
        playerLevelUps = false;
        RewardsPanel.SetActive(false);
        PlayerLevelUpPanel.SetActive(true);
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_LEVEL_UP, this, null);

        var data = DALVIVAN_PersistentDataManager.Instance.GetData();
        var gv = data.GlobalVariablesCollection;
        PlayerLevelUpPanel.transform.RecursiveFindChild("Level Up Icon").GetComponentInChildren<TextMeshProUGUI>().text = data.Player.Level.ToString();
        // The cut table is indexed by level minus one, so level 1 reads entry 0; the level must
        // lie within the table.
        PlayerLevelUpPanel.transform.RecursiveFindChild("1Soft").GetComponentInChildren<TextMeshProUGUI>().text = gv.PlayerLevelUpCutsTable[data.Player.Level - 1].SoftCoin.ToString();
        PlayerLevelUpPanel.transform.RecursiveFindChild("2Hard").GetComponentInChildren<TextMeshProUGUI>().text = gv.PlayerLevelUpCutsTable[data.Player.Level - 1].HardCoin.ToString();
        PlayerLevelUpPanel.transform.RecursiveFindChild("4Fuel").GetComponentInChildren<TextMeshProUGUI>().text = gv.PlayerLevelUpCutsTable[data.Player.Level - 1].Energy.ToString();

        // The listener is added on each call.
        PlayerLevelUpPanel.GetComponentInChildren<Button>().onClick.AddListener(() => { ChangeToScene(s); });

        TopPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Reveals the panel pieces in sequence: panel, soft coins, hard coins, up to four object
    /// slots, fragment, then the level bar. Waits of 0.2s or 0.1s between them stagger the pops.
    /// </summary>
    IEnumerator ShowPanelRoutine(int soft, int hard, List<ObjectData> objs, FragmentData fragment)
    {
        Sequence s = DOTween.Sequence();
        // Snaps the scale to 1.2, shrinks to 0.95 over 0.2s, then settles at 1 over 0.1s,
        // producing a pop; the same pattern repeats for the other widgets.
        s.Append(DataPanel.DOScale(new Vector3(1.2f, 1.2f), 0));
        s.Append(DataPanel.DOScale(new Vector3(.95f, .95f), .2f));
        s.Append(DataPanel.DOScale(new Vector3(1f, 1f), .1f));

        StartCoroutine(FadeIn(DataPanel.GetComponent<CanvasGroup>(), 0.2f));

        yield return new WaitForSeconds(0.2f);
        // Coin widgets with a zero amount stay hidden, and their 0.2s wait is skipped.
        if (soft > 0)
        {
            s = DOTween.Sequence();
            s.Append(SoftCoin.DOScale(new Vector3(1.2f, 1.2f), 0));
            s.Append(SoftCoin.DOScale(new Vector3(.95f, .95f), .2f));
            s.Append(SoftCoin.DOScale(new Vector3(1f, 1f), .1f));
            StartCoroutine(FadeIn(SoftCoin.GetComponent<CanvasGroup>(), 0.2f));
            StartCoroutine(AnimateNumber(SoftCoin.GetComponentInChildren<TextMeshProUGUI>(), soft, string.Empty, false, 0));
            yield return new WaitForSeconds(0.2f);
        }
        if (hard > 0)
        {
            s = DOTween.Sequence();
            s.Append(HardCoin.DOScale(new Vector3(1.2f, 1.2f), 0));
            s.Append(HardCoin.DOScale(new Vector3(.95f, .95f), .2f));
            s.Append(HardCoin.DOScale(new Vector3(1f, 1f), .1f));
            StartCoroutine(FadeIn(HardCoin.GetComponent<CanvasGroup>(), 0.2f));
            StartCoroutine(AnimateNumber(HardCoin.GetComponentInChildren<TextMeshProUGUI>(), hard, string.Empty, false, 1));
            yield return new WaitForSeconds(0.2f);
        }

        // Slots past the number of reward objects are deactivated; only the first four objects can
        // be shown.
        for (int i = 0; i < 4; i++)
        {
            Objects[i].gameObject.SetActive(i < objs.Count);
        }

        // The 0.1s wait happens for every slot, filled or not, so this loop always takes about
        // 0.4s.
        for (int i = 0; i < 4; i++)
        {
            if (i < objs.Count)
            {
                Objects[i].transform.RecursiveFindChild("Object").GetComponent<Image>().sprite = objs[i].Icon;
                Objects[i].transform.RecursiveFindChild("Holder").GetComponent<Image>().sprite = GetFrameForObject(objs[i].Name, DALVIVAN_PersistentDataManager.Instance.GetData().Player);
                // Counts to the player's total quantity of that object, not the amount just won,
                // shown against a /99 cap.
                StartCoroutine(AnimateNumber(Objects[i].transform.RecursiveFindChild("Number").GetComponent<TextMeshProUGUI>(), DALVIVAN_PersistentDataManager.Instance.GetData().Player.Objects.QuantityOf(objs[i].Name), "/99", true, 2));
                s = DOTween.Sequence();
                s.Append(Objects[i].DOScale(new Vector3(1.1f, 1.1f), 0));
                s.Append(Objects[i].DOScale(new Vector3(.98f, .98f), .2f));
                s.Append(Objects[i].DOScale(new Vector3(1f, 1f), .1f));
                StartCoroutine(FadeIn(Objects[i].GetComponent<CanvasGroup>(), 0.2f));
            }
            yield return new WaitForSeconds(0.1f);
        }

        if (fragment != null)
        {
            s = DOTween.Sequence();
            s.Append(Fragment.DOScale(new Vector3(1.2f, 1.2f), 0));
            s.Append(Fragment.DOScale(new Vector3(.95f, .95f), .2f));
            s.Append(Fragment.DOScale(new Vector3(1f, 1f), .1f));
            StartCoroutine(FadeIn(Fragment.GetComponent<CanvasGroup>(), 0.2f));

            var heldFragments = DALVIVAN_PersistentDataManager.Instance.GetData().Player.Fragments.QuantityOf(fragment.Name);
            var neededFragments = DALVIVAN_PersistentDataManager.Instance.GetData().Player.FragmentsToUpgradeCharacter(fragment.Name);
            // A negative count from the player data falls back to the manager's own requirement
            // for that character.
            if (neededFragments < 0)
            {
                neededFragments = DALVIVAN_PersistentDataManager.Instance.FragmentsToUpgradeCharacter(fragment.Name);
            }

            Fragment.RecursiveFindChild("Piece").GetComponent<Image>().sprite = fragment.Icon;
            StartCoroutine(AnimateFill(Fragment.RecursiveFindChild("Fill").GetComponent<Image>(), Fragment.RecursiveFindChild("Text").GetComponent<TextMeshProUGUI>(), heldFragments, neededFragments, string.Empty, 0));

            // Clears the fragment video flag each time the fragment reward is shown.
            DALVIVAN_PersistentDataManager.Instance.SetFragmentVideoEvent(false);
            yield return new WaitForSeconds(0.2f);
        }

        s = DOTween.Sequence();
        s.Append(PlayerLevel.DOScale(new Vector3(1.2f, 1.2f), 0));
        s.Append(PlayerLevel.DOScale(new Vector3(.95f, .95f), .2f));
        s.Append(PlayerLevel.DOScale(new Vector3(1f, 1f), .1f));
        StartCoroutine(FadeIn(PlayerLevel.GetComponent<CanvasGroup>(), 0.2f));
        // Fills toward current experience out of ExpToLevelUp, posting ON_COUNTER_EXP while it
        // runs.
        StartCoroutine(AnimateFill(PlayerLevel.RecursiveFindChild("Fill").GetComponent<Image>(), PlayerLevel.RecursiveFindChild("Text").GetComponent<TextMeshProUGUI>(), DALVIVAN_PersistentDataManager.Instance.GetData().Player.Experience, DALVIVAN_PersistentDataManager.Instance.GetData().Player.ExpToLevelUp, " EXP", 1));
        PlayerLevel.RecursiveFindChild("Level").GetComponent<TextMeshProUGUI>().text = DALVIVAN_PersistentDataManager.Instance.GetData().Player.Level.ToString();
        yield return new WaitForSeconds(0.2f);
    }

    /// <summary>
    /// All three stars fade in 0.2s apart, but only the first quantity are interactable; e.g.
    /// quantity 2 enables stars 0 and 1 and leaves star 2 disabled.
    /// </summary>
    IEnumerator ShowStarsRoutine(int quantity)
    {
        StartCoroutine(FadeIn(StarFX.GetComponent<CanvasGroup>(), 0.2f));
        yield return new WaitForSeconds(0.2f);

        for (int i = 0; i < 3; i++)
        {
            Stars[i].GetComponent<Button>().interactable = i < quantity;
            Sequence s = DOTween.Sequence();
            s.Append(Stars[i].DOScale(new Vector3(1.2f, 1.2f), 0));
            s.Append(Stars[i].DOScale(new Vector3(.95f, .95f), .2f));
            s.Append(Stars[i].DOScale(new Vector3(1f, 1f), .1f));
            StartCoroutine(FadeIn(Stars[i].GetComponent<CanvasGroup>(), 0.2f));
            yield return new WaitForSeconds(0.2f);
        }
    }

    /// <summary>
    /// Uses the same four-slot pattern as the object rewards; each filled slot is set up from its
    /// character and starts its own experience animation.
    /// </summary>
    IEnumerator ShowCharacters(List<Character> squad)
    {
        for (int i = 0; i < 4; i++)
        {
            Characters[i].gameObject.SetActive(i < squad.Count);
        }

        for (int i = 0; i < 4; i++)
        {
            if (i < squad.Count)
            {
                Characters[i].GetComponent<DALVIVAN_CharacterFrame>().SetUpFromCharacter(squad[i], false);
                Characters[i].GetComponent<DALVIVAN_CharacterFrame>().AnimateExp();
                Sequence s = DOTween.Sequence();
                s.Append(Characters[i].DOScale(new Vector3(1.1f, 1.1f), 0));
                s.Append(Characters[i].DOScale(new Vector3(.98f, .98f), .2f));
                s.Append(Characters[i].DOScale(new Vector3(1f, 1f), .1f));
                StartCoroutine(FadeIn(Characters[i].GetComponent<CanvasGroup>(), 0.2f));
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Alpha is reset to 0 first, so calling this again restarts the fade. The final assignment
    /// pins the alpha to exactly 1 after the last frame.
    /// </summary>
    IEnumerator FadeIn(CanvasGroup c, float duration)
    {
        c.alpha = 0;
        float timeLeft = duration;
        while (timeLeft > 0)
        {
            timeLeft -= Time.deltaTime;
            // Alpha rises linearly from 0 to 1 over duration seconds.
            c.alpha = (duration - timeLeft) / duration;
            yield return null;
        }
        c.alpha = 1;
    }

    /// <summary>
    /// Animates a bar and its text toward a out of b. The animation starts a third of b below a,
    /// clamped at 0, and adds b/100 per frame. E.g. a=30, b=60 starts at 10 and steps 0.6, so it
    /// takes about 34 frames. Code 0 posts the fragment counter notification, code 1 the experience
    /// notification, and any other code posts nothing.
    /// </summary>
    IEnumerator AnimateFill(Image img, TextMeshProUGUI txt, float a, float b, string sufix = "", int code = -1)
    {
        float shown = Mathf.Max(0, a - (b / 3));
        while (shown < a)
        {
            // The text truncates the running value to an int while b prints as a float, e.g. 22/60
            // EXP.
            shown += (b / 100);
            img.fillAmount = shown / b;
            txt.text = (int)shown + "/" + b + sufix;

            switch (code)
            {
                case 0:
                    DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_COUNTER_FRAGMENT, this, null);
                    break;
                case 1:
                    DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_COUNTER_EXP, this, null);
                    break;
                default:
                    break;
            }
            yield return null;
        }

        // The exact final values are written after the loop, because the last step can overshoot
        // a.
        img.fillAmount = a / b;
        txt.text = a + "/" + b + sufix;
    }

    /// <summary>
    /// Counts the text up to a. It starts a quarter below a and adds a/100 per frame, so about 25
    /// frames. E.g. a=200 runs 150, 152 and so on up to 200. With a=0 the loop is skipped and 0 is
    /// shown at once.
    /// </summary>
    IEnumerator AnimateNumber(TextMeshProUGUI txt, float a, string sufix = "", bool isObject = false, int code = -1)
    {
        float shown = a - (a / 4);
        while (shown < a)
        {
            shown += (a / 100);
            txt.text = ((int)shown).ToString() + sufix;

            // Code 0 posts the soft-coin notification, 1 hard-coin, 2 object, and any other code
            // posts nothing; the notification is posted on each frame of the count.
            switch (code)
            {
                case 0:
                    DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_COUNTER_SOFTCOIN, this, null);
                    break;
                case 1:
                    DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_COUNTER_HARDCOIN, this, null);
                    break;
                case 2:
                    DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_COUNTER_OBJECT, this, null);
                    break;
                default:
                    break;
            }
            yield return null;
        }

        txt.text = ((int)a).ToString() + sufix;
        // Object slots also pass the final text to the DALVIVAN_ItemRewardController on the text's
        // parent.
        if (isObject)
        {
            txt.transform.parent.GetComponent<DALVIVAN_ItemRewardController>().SetQuantity(1, ((int)a).ToString() + sufix);
        }
    }

    /// <summary>
    /// Retrying spends an attempt and reloads the Fight scene only when energy is available;
    /// otherwise it opens the fuel popup.
    /// </summary>
    public void ReStart()
    {
        if (DALVIVAN_PersistentDataManager.Instance.CheckHasEnergy())
        {
            DALVIVAN_PersistentDataManager.Instance.SetAttempt();

            var sender = new DALVIVAN_ChangeSceneSender
            {
                sceneName = "Fight"
            };
            DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.CHANGE_SCENE, this, sender);
            DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_CLICK_BUTTON_GENERIC, this, null);
        }
        else
        {
            PopUpFuel.SetActive(true);
        }
    }

    /// <summary>
    /// Linear search of the object catalog by name. The first match's Category indexes the player's
    /// ObjectFrames, and null is returned when no name matches.
    /// </summary>
    Sprite GetFrameForObject(string key, PlayerData player)
    {
        foreach (var item in DALVIVAN_PersistentDataManager.Instance.GetData().Objects)
        {
            if (key == item.Name)
            {
                return player.ObjectFrames[item.Category];
            }
        }
        return null;
    }

    /// <summary>
    /// On a rewarded-video failure nothing happens. On success, a second fragment is granted, the
    /// fill is re-animated from the fresh held and needed counts, and the button is disabled.
    /// </summary>
    public void ClickFragmentX2()
    {
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_CLICK_BUTTON_GENERIC, this, null);
        AdMobManager.Instance.ShowRewardedVideo(
            () => { }, //Falha
            () =>
            {
                DALVIVAN_PersistentDataManager.Instance.SetFragmentVideoEvent(true);
                //Sucesso
                DALVIVAN_PersistentDataManager.Instance.GiveAnotherFragment();
                var fragment = DALVIVAN_PersistentDataManager.Instance.GetFragment(DALVIVAN_PersistentDataManager.Instance.Fight.Prize.Fragment);
                var heldFragments = DALVIVAN_PersistentDataManager.Instance.GetData().Player.Fragments.QuantityOf(fragment.Name);
                var neededFragments = DALVIVAN_PersistentDataManager.Instance.GetData().Player.FragmentsToUpgradeCharacter(fragment.Name);
                if (neededFragments < 0)
                {
                    neededFragments = DALVIVAN_PersistentDataManager.Instance.FragmentsToUpgradeCharacter(fragment.Name);
                }
                // No code is passed here, so this fill posts no counter notifications.
                StartCoroutine(AnimateFill(Fragment.RecursiveFindChild("Fill").GetComponent<Image>(), Fragment.RecursiveFindChild("Text").GetComponent<TextMeshProUGUI>(), heldFragments, neededFragments, string.Empty));
                UsedButton();

                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Ads:Fragment:Clicked");
                // DailyFragment stores a day of the month. The ER event is sent only when the
                // stored day differs from today's, e.g. stored 14 and today 14 skips it.
                if (PlayerPrefs.GetInt("DailyFragment", -1) != DateTime.Today.Day)
                {
                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Ads:Fragment:ER");
                    PlayerPrefs.SetInt("DailyFragment", DateTime.Today.Day);
                }
            });
    }

    /// <summary>
    /// Dims the button to 60% alpha and blocks further clicks.
    /// </summary>
    public void UsedButton()
    {
        FragmentX2Button.GetComponent<CanvasGroup>().alpha = 0.6f;
        FragmentX2Button.GetComponentInChildren<Button>().interactable = false;
    }

    /// <summary>
    /// A pending level-up diverts to the level-up panel first. Otherwise an empty target picks
    /// SearchItems when the level was started from search and Map when it was not, and the scene
    /// change is posted.
    /// </summary>
    public void ChangeToScene(string s = "")
    {
        if (playerLevelUps)
        {
            ShowPlayerLevelUp(s);
            return;
        }

        var data = DALVIVAN_PersistentDataManager.Instance.GetData();
        int index = data.Chapters.IndexOf(DALVIVAN_PersistentDataManager.Instance.Chapter);

        if (s == string.Empty)
        {
            if (DALVIVAN_PersistentDataManager.Instance.levelStartedFromSearch)
            {
                s = "SearchItems";
            }
            else
            {
                s = "Map";
            }
        }

        var sender = new DALVIVAN_ChangeSceneSender
        {
            sceneName = s
        };
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_CLICK_BUTTON_GENERIC, this, null);
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.CHANGE_SCENE, this, sender);
    }

    /// <summary>
    /// Only PLAYER_LEVEL_UP is handled; it just sets the flag, and ChangeToScene acts on it later.
    /// </summary>
    public void OnEvent(EVENT_TYPE Event_Type, Component Sender, UnityEngine.Object Param = null)
    {
        switch (Event_Type)
        {
            case EVENT_TYPE.PLAYER_LEVEL_UP:
                playerLevelUps = true;
                break;
            default:
                break;
        }
    }
}
