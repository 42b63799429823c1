/*
 * Drives a Unity shop screen: a row of pages that slide sideways in 4000-unit steps, pop-ups that
 * describe and buy items, and full-screen reveal sequences after a vault is opened. Start fills
 * every price, quantity and bonus label from the static ShopItems tables, places the pages, and
 * subscribes to SHOW_INFO_SHOP_ITEM. That event opens the matching pop-up, whose Buy button calls
 * BuyShopItem. BuyShopItem spends resources through the persistent data manager and plays an
 * effect, or starts a rewarded video or in-app purchase, or records a PlayerPrefs note and opens a
 * no-funds pop-up. The moving flag lets only one page slide run at a time, flagBlock lets only one
 * pop-up open at a time, and nearly every lookup goes by child index or child name, so the scene
 * hierarchy order is part of the contract.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

/// <summary>
/// Registered as the IListener for SHOW_INFO_SHOP_ITEM in Start; expects a DALVIVAN_ShopAssistant
/// on the same GameObject, which Start fetches and GetAssistant hands out.
/// </summary>
public class DALVIVAN_ShopMenu : MonoBehaviour, IListener
{
    DALVIVAN_ShopAssistant assist;

    /// <summary>
    /// Child 0 holds the two navigation arrows (back at child 0, forward at child 1); children 1
    /// onward are the shop pages, laid out 4000 units apart, so the page count is childCount - 1.
    /// SetUpPanels reads pages by fixed index: 1 for vaults, 2 for soft coin, 3 for hard coin, 4
    /// for energy.
    /// </summary>
    [SerializeField]
    private GameObject Panels = null;
    /// <summary>
    /// Child 0 is the item-vault reveal and child 1 the character-vault reveal; each keeps its
    /// vault visuals under its own child 0, indexed by vault Id, beside the sequences the FX
    /// methods switch on and the ReturnToNormal methods switch off.
    /// </summary>
    [SerializeField]
    private GameObject VaultAnimations = null;
    /// <summary>
    /// Only child 0 is used: a resource burst that DoFXResources shows for one second.
    /// </summary>
    [SerializeField]
    private GameObject UIAnimations = null;
    /// <summary>
    /// Children 0 to 4 are pop-up groups filled from item vaults, character vaults, soft coin, hard
    /// coin and fuel tables, each holding one pop-up per item Id; DeActivateAllPopUps treats the
    /// last two children as single pop-ups.
    /// </summary>
    [SerializeField]
    private GameObject PopUps = null;
    [SerializeField]
    private GameObject CharacterFrame = null;
    /// <summary>
    /// Indexed in step with actualPanelIndex; SelectItemBarElement highlights the entry at that
    /// index.
    /// </summary>
    [SerializeField]
    private DALVIVAN_ShopBarItem[] ShopBarItems = null;

    /// <summary>
    /// MainBar, ShopBar and Panels are hidden by PrepareFX while a vault reveal plays and shown
    /// again by ReturnToNormal.
    /// </summary>
    [SerializeField]
    private GameObject MainBar = null;
    [SerializeField]
    private GameObject ShopBar = null;
    /// <summary>
    /// Parent for the car instantiated by DoFXCharacterVault; ReturnToNormalCharacterVault destroys
    /// its first child, so one spawned car at a time is expected under it.
    /// </summary>
    [SerializeField]
    private GameObject Car = null;

    /// <summary>
    /// Set in Awake to the latest instance, with no duplicate check, so other objects can reach
    /// this menu.
    /// </summary>
    public static DALVIVAN_ShopMenu Instance { get; set; }

    /// <summary>
    /// Zero-based page currently centred; valid range is 0 to Panels.transform.childCount - 2,
    /// since child 0 of Panels is not a page.
    /// </summary>
    private int actualPanelIndex = 0;

    /// <summary>
    /// Sprites DoFXResources puts on the burst images for resource codes 0, 1 and 2, in that order.
    /// </summary>
    [SerializeField]
    private Sprite SoftCoinSprite;
    [SerializeField]
    private Sprite HardCoinSprite;
    [SerializeField]
    private Sprite EnergySprite;
    
    /// <summary>
    /// Awake runs before any Start in the scene, so Instance is already set when other components'
    /// Start methods look it up.
    /// </summary>
    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Fills and positions the UI first, then hides every pop-up, which also sets flagBlock to true
    /// so the first SHOW_INFO_SHOP_ITEM can open one.
    /// </summary>
    void Start() 
    {
        assist = GetComponent<DALVIVAN_ShopAssistant>();

        SetUpInfo();
        DeActivateAllPopUps();
        // This is the only event type OnEvent reacts to.
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.SHOW_INFO_SHOP_ITEM, this);

        // The counters collect arrow and bar navigations for the whole stay in the shop; OnDestroy
        // reports them once.
        counterMovArrow = counterMovBar = 0;

        //GA
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Shop:Enter");
    }

    /// <summary>
    /// Sends the navigation counts as design event values when the shop object is destroyed,
    /// skipping any counter that stayed at zero.
    /// </summary>
    void OnDestroy()
    {
        if (counterMovArrow > 0)
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Shop:Movement:Arrow", counterMovArrow);
        }
        if (counterMovBar > 0)
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Shop:Movement:Bar", counterMovBar);
        }
    }

    /// <summary>
    /// Sender is ignored; any event type other than SHOW_INFO_SHOP_ITEM falls through and does
    /// nothing.
    /// </summary>
    public void OnEvent(EVENT_TYPE Event_Type, Component Sender, Object Param = null)
    {
        switch (Event_Type)
        {
            case EVENT_TYPE.SHOW_INFO_SHOP_ITEM:
                // Param must be a DALVIVAN_ShopItemSender for this event; any other type throws an
                // invalid cast.
                DALVIVAN_ShopItemSender sender = (DALVIVAN_ShopItemSender)Param;
                ShowInfo(sender);
                break;
        }
    }

    #region Public Methods
    /// <summary>
    /// True while a slide tween runs; every navigation method returns early while it is set. Each
    /// tween's OnComplete clears it, and since all tweens share the 0.3 s duration, the first to
    /// finish ends the lock.
    /// </summary>
    private bool moving = false;
    /// <summary>
    /// Arrow moves and bar jumps are counted separately and reported in OnDestroy.
    /// </summary>
    private int counterMovArrow;
    private int counterMovBar;

    /// <summary>
    /// Slides every page 4000 units left so the next page is centred. Example with 5 children in
    /// Panels (4 pages, indices 0 to 3): at index 3 the test 3 + 1 == 4 holds and the call returns.
    /// </summary>
    public void AdvancePanelForward()
    {
        if (actualPanelIndex + 1 == Panels.transform.childCount - 1 || moving)
            return;

        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_CLICK_ARROW, this, null);

        //GA
        counterMovArrow++;

        // Set before the tweens start so a second click in the same frame is refused too.
        moving = true;

        // The index changes before CheckNavArrows and SelectItemBarElement run, so the arrows and
        // the bar show the target page at once, not when the slide ends.
        actualPanelIndex++;
        // Starts at 1 to skip the arrow holder; pages are re-activated in case something hid them,
        // and SetRelative makes each move an offset from the page's current position.
        for (int i = 1; i < Panels.transform.childCount; i++)
        {

            Transform child = Panels.transform.GetChild(i);
            child.gameObject.SetActive(true);

            child.GetComponent<RectTransform>().DOLocalMoveX(-4000, 0.3f).SetRelative().OnComplete(() => { moving = false; });
        }

        CheckNavArrows();
        SelectItemBarElement();
    }

    /// <summary>
    /// Mirror of AdvancePanelForward: slides the pages 4000 units right and refuses to go below
    /// index 0.
    /// </summary>
    public void AdvancePanelBackward()
    {
        if (actualPanelIndex - 1 < 0 || moving)
            return;

        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_CLICK_ARROW, this, null);

        //GA
        counterMovArrow++;

        moving = true;

        actualPanelIndex--;
        for (int i = 1; i < Panels.transform.childCount; i++)
        {

            Transform child = Panels.transform.GetChild(i);
            child.gameObject.SetActive(true);

            child.GetComponent<RectTransform>().DOLocalMoveX(4000, 0.3f).SetRelative().OnComplete(() => { moving = false; });
        }

        CheckNavArrows();
        SelectItemBarElement();
    }

    /// <summary>
    /// Jumps from the current page to index in one 0.3 s slide by offsetting every page by 4000
    /// times the difference. Example: from page 3 to page 1 the difference is 2, so each page moves
    /// +8000 and page 1 lands where page 3 was. index is not range-checked here; the caller must
    /// pass 0 to childCount - 2.
    /// </summary>
    public void GoToPanel(int index)
    {
        if (moving)
            return;

        // Posts the same ON_CLICK_ARROW notification as the arrows, but counts toward the bar
        // counter.
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_CLICK_ARROW, this, null);

        //GA
        counterMovBar++;

        moving = true;

        int goToMoveIndex = actualPanelIndex - index;

        for (int i = 1; i < Panels.transform.childCount; i++)
        {
            Transform child = Panels.transform.GetChild(i);
            child.gameObject.SetActive(true);

            child.GetComponent<RectTransform>().DOLocalMoveX(4000 * goToMoveIndex, 0.3f).SetRelative().OnComplete(() => { moving = false; });
        }
        // Assigned after the loop because goToMoveIndex already holds the difference from the old
        // index.
        actualPanelIndex = index;

        CheckNavArrows();
        SelectItemBarElement();
    }
    #endregion

    #region Set Up Info
    /// <summary>
    /// SetUpPanelPositions sets actualPanelIndex, so it must run before CheckNavArrows and
    /// SelectItemBarElement read it.
    /// </summary>
    void SetUpInfo()
    {
        SetUpPanels();
        SetUpPanelPositions();

        CheckNavArrows();
        SelectItemBarElement();
        SetUpPopUps();
        SetUpVaultItem();
    }

    /// <summary>
    /// Item vault cards sit under page 1's first child, one per ITEM_VAULTS entry in the same
    /// order. A vault whose video cannot be seen yet shows its Locked Button with a live countdown
    /// and hides its alert; an available vault shows its alert only if GetVaultBlock reports it.
    /// Each call starts a new Tick coroutine for every locked vault.
    /// </summary>
    public void SetUpVaultItem()
    {
        Transform scrollview = Panels.transform.GetChild(1).GetChild(0);
        for (int j = 0; j < ShopItems.ITEM_VAULTS.Length; j++)
        {
            TransformUtils.RecursiveFindChild(scrollview.GetChild(j), "Locked Button").gameObject.SetActive(!DALVIVAN_TimeManager.Instance.CanSeeVideoVault(j));
            if (!DALVIVAN_TimeManager.Instance.CanSeeVideoVault(j))
            {
                // The countdown text is the first child of the Locked Button.
                StartCoroutine(Tick(TransformUtils.RecursiveFindChild(scrollview.GetChild(j), "Locked Button").GetChild(0).GetComponent<TMPro.TextMeshProUGUI>(), j));
                TransformUtils.RecursiveFindChild(scrollview.GetChild(j), "Alert Button").gameObject.SetActive(false);
            }
            else
            {
                TransformUtils.RecursiveFindChild(scrollview.GetChild(j), "Alert Button").gameObject.SetActive(DALVIVAN_TimeManager.Instance.GetVaultBlock(j));
                // SetVaultBlock is called after GetVaultBlock has been read, so the alert shows
                // the state from before this call.
                DALVIVAN_TimeManager.Instance.SetVaultBlock(j);
            }
        }

        // Pop-up group 0 holds one detail pop-up per item vault; the loop fixes the count at
        // three, the same three indices Tick handles.
        Transform popups = PopUps.transform.GetChild(0);
        for (int i = 0; i < 3; i++)
        {
            TransformUtils.RecursiveFindChild(popups.GetChild(i), "Grid").GetChild(0).GetComponentInChildren<TMPro.TextMeshProUGUI>().text = ShopItems.ITEM_VAULTS[i].SoftCoin.ToString();
            TransformUtils.RecursiveFindChild(popups.GetChild(i), "Grid").GetChild(1).GetComponentInChildren<TMPro.TextMeshProUGUI>().text = ShopItems.ITEM_VAULTS[i].HardCoin.ToString();
            TransformUtils.RecursiveFindChild(popups.GetChild(i), "Grid").GetChild(2).GetComponentInChildren<TMPro.TextMeshProUGUI>().text = ShopItems.ITEM_VAULTS[i].Energy.ToString();
            TransformUtils.RecursiveFindChild(popups.GetChild(i), "Grid").GetChild(3).GetComponentInChildren<TMPro.TextMeshProUGUI>().text = ShopItems.ITEM_VAULTS[i].Tickets.ToString();
            TransformUtils.RecursiveFindChild(popups.GetChild(i), "Bottom Resources").GetChild(0).GetComponentInChildren<TMPro.TextMeshProUGUI>().text = ShopItems.ITEM_VAULTS[i].MinFragmentQuantity.ToString() + "-" + ShopItems.ITEM_VAULTS[i].MaxFragmentQuantity.ToString();
            TransformUtils.RecursiveFindChild(popups.GetChild(i), "Bottom Resources").GetChild(1).GetComponentInChildren<TMPro.TextMeshProUGUI>().text = ShopItems.ITEM_VAULTS[i].ObjectQuantity.ToString();
            // The pop-up's Buy Button is offered only when the vault's video is available; Tick
            // turns it on when the wait ends.
            TransformUtils.RecursiveFindChild(popups.GetChild(i), "Buy Button").gameObject.SetActive(DALVIVAN_TimeManager.Instance.CanSeeVideoVault(i));
        }
    }

    /// <summary>
    /// Countdown coroutine for one locked vault. It re-reads the remaining time each second instead
    /// of subtracting, so it follows DALVIVAN_TimeManager. Hours are not wrapped at 24: 1 day, 2 h,
    /// 5 min, 3 s shows as 26:05:03. If the time is already zero or less, the loop is skipped and
    /// the vault unlocks at once.
    /// </summary>
    IEnumerator Tick(TMPro.TextMeshProUGUI text, int index)
    {
        var timeSpan = DALVIVAN_TimeManager.Instance.GetTimeToVault(index);
        while (timeSpan.TotalSeconds > 0)
        {
            text.text = ((int)timeSpan.TotalHours) + ":" + timeSpan.Minutes.ToString("D2") + ":" + timeSpan.Seconds.ToString("D2");

            // WaitForSeconds uses scaled time, so the display stops updating while Time.timeScale
            // is zero.
            yield return new WaitForSeconds(1);

            timeSpan = DALVIVAN_TimeManager.Instance.GetTimeToVault(index);
        }

        // When the wait ends, the card's lock hides and both its alert and its pop-up Buy Button
        // appear.
        TransformUtils.RecursiveFindChild(Panels.transform.GetChild(1).GetChild(0).GetChild(index), "Locked Button").gameObject.SetActive(false);
        TransformUtils.RecursiveFindChild(PopUps.transform.GetChild(0).GetChild(index), "Buy Button").gameObject.SetActive(true);

        TransformUtils.RecursiveFindChild(Panels.transform.GetChild(1).GetChild(0).GetChild(index), "Alert Button").gameObject.SetActive(true);

        // Clears the stored blocked flag for the vault just unlocked; indices other than 0 to 2
        // write nothing.
        switch (index)
        {
            case 0:
                PlayerPrefs.SetInt("vaultBronzeWasBlocked", 0);
                break;

            case 1:
                PlayerPrefs.SetInt("vaultSilverWasBlocked", 0);
                break;

            case 2:
                PlayerPrefs.SetInt("vaultGoldWasBlocked", 0);
                break;
        }
    }

    /// <summary>
    /// Writes costs and quantities onto the page cards. Page 1's second child holds character vault
    /// cards; pages 2 and 4 hold soft coin and energy packs; page 3 splits the five hard coin packs
    /// into a row of three (packs 0 to 2) and a row of two (packs 3 and 4).
    /// </summary>
    void SetUpPanels()
    {
        Transform scrollview = Panels.transform.GetChild(1).GetChild(1);
        for (int i = 0; i < ShopItems.CHARACTER_VAULTS.Length; i++)
        {
            TransformUtils.RecursiveFindChild(scrollview.GetChild(i), "Button").GetComponentInChildren<TMPro.TextMeshProUGUI>().text = ShopItems.CHARACTER_VAULTS[i].Cost.ToString();
        }
        scrollview = Panels.transform.GetChild(2);
        for (int i = 0; i < ShopItems.SOFTCOIN_PACKS.Length; i++)
        {
            TransformUtils.RecursiveFindChild(scrollview.GetChild(i), "Button").GetComponentInChildren<TMPro.TextMeshProUGUI>().text = ShopItems.SOFTCOIN_PACKS[i].Cost.ToString();
            TransformUtils.RecursiveFindChild(scrollview.GetChild(i), "Coins Text").GetComponentInChildren<TMPro.TextMeshProUGUI>().text = ShopItems.SOFTCOIN_PACKS[i].Quantity.ToString();
            // The first pack is the baseline for GetExtraPercentage, so its bonus label is hidden
            // and every other pack shows its bonus relative to pack 0.
            if (i == 0)
            {
                TransformUtils.RecursiveFindChild(scrollview.GetChild(i), "Advisor").gameObject.SetActive(false);
            }
            else
            {
                TransformUtils.RecursiveFindChild(scrollview.GetChild(i), "Advisor").GetComponentInChildren<TMPro.TextMeshProUGUI>().text = ShopItems.SOFTCOIN_PACKS[i].GetExtraPercentage(ShopItems.SOFTCOIN_PACKS[0]).ToString() + "% EXTRA";
            }
        }
        scrollview = Panels.transform.GetChild(3).GetChild(0);
        for (int i = 0; i < 3; i++)
        {
            // With no internet, the stored Cost is shown with a euro sign; otherwise the store's
            // localised price string for the pack Id is used. Reachability is checked only here at
            // setup, not again later.
            TransformUtils.RecursiveFindChild(scrollview.GetChild(i), "Button").GetComponentInChildren<TMPro.TextMeshProUGUI>().text = Application.internetReachability == NetworkReachability.NotReachable ? ShopItems.HARDCOIN_PACKS[i].Cost.ToString() + " €" : IAPManager.instance.GetLocalizedPriceString(ShopItems.HARDCOIN_PACKS[i].Id);
            TransformUtils.RecursiveFindChild(scrollview.GetChild(i), "Amount").GetComponent<TMPro.TextMeshProUGUI>().text = ShopItems.HARDCOIN_PACKS[i].Quantity.ToString();
        }
        scrollview = Panels.transform.GetChild(3).GetChild(1);
        for (int i = 0; i < 2; i++)
        {
            // i + 3 maps the second row's two cards onto packs 3 and 4; only these hard coin cards
            // get a bonus label.
            TransformUtils.RecursiveFindChild(scrollview.GetChild(i), "Button").GetComponentInChildren<TMPro.TextMeshProUGUI>().text = Application.internetReachability == NetworkReachability.NotReachable ? ShopItems.HARDCOIN_PACKS[i + 3].Cost.ToString() + " €" : IAPManager.instance.GetLocalizedPriceString(ShopItems.HARDCOIN_PACKS[i + 3].Id);
            TransformUtils.RecursiveFindChild(scrollview.GetChild(i), "Amount").GetComponent<TMPro.TextMeshProUGUI>().text = ShopItems.HARDCOIN_PACKS[i + 3].Quantity.ToString();
            TransformUtils.RecursiveFindChild(scrollview.GetChild(i), "Advisor").GetComponentInChildren<TMPro.TextMeshProUGUI>().text = ShopItems.HARDCOIN_PACKS[i + 3].GetExtraPercentage(ShopItems.HARDCOIN_PACKS[0]).ToString() + "% EXTRA";
        }
        scrollview = Panels.transform.GetChild(4);
        for (int i = 0; i < ShopItems.ENERGY_PACKS.Length; i++)
        {
            TransformUtils.RecursiveFindChild(scrollview.GetChild(i), "Button").GetComponentInChildren<TMPro.TextMeshProUGUI>().text = ShopItems.ENERGY_PACKS[i].Cost.ToString();
            TransformUtils.RecursiveFindChild(scrollview.GetChild(i), "Energy Text").GetComponentInChildren<TMPro.TextMeshProUGUI>().text = ShopItems.ENERGY_PACKS[i].Quantity.ToString();
            if (i == 0)
            {
                TransformUtils.RecursiveFindChild(scrollview.GetChild(i), "Advisor").gameObject.SetActive(false);
            }
            else
            {
                TransformUtils.RecursiveFindChild(scrollview.GetChild(i), "Advisor").GetComponentInChildren<TMPro.TextMeshProUGUI>().text = ShopItems.ENERGY_PACKS[i].GetExtraPercentage(ShopItems.ENERGY_PACKS[0]).ToString() + "% EXTRA";
            }
        }
    }



    /// <summary>
    /// Places page i at x = (i - 1) * 4000, so page 1 is centred and the rest wait to the right. If
    /// the previous scene set FromMainBar to 1, MainBarKey picks the starting page: 0 gives index
    /// 3, 1 gives 2, 2 gives 1, anything else 0.
    /// </summary>
    void SetUpPanelPositions()
    {
        for (int i = 1; i < Panels.transform.childCount; i++)
        {
            Transform child = Panels.transform.GetChild(i);
            child.gameObject.SetActive(true);

            child.GetComponent<RectTransform>().anchoredPosition = new Vector2((i - 1) * 4000, 0);
        }


        if (PlayerPrefs.GetInt("FromMainBar", 0) == 1)
        {
            switch (PlayerPrefs.GetInt("MainBarKey", -1))
            {
                case 0:
                    actualPanelIndex = 3;
                    break;

                case 1:
                    actualPanelIndex = 2;
                    break;

                case 2:
                    actualPanelIndex = 1;
                    break;

                default:
                    actualPanelIndex = 0;
                    break;
            }

            
            for (int i = 1; i < Panels.transform.childCount; i++)
            {
                Transform child = Panels.transform.GetChild(i);
                child.gameObject.SetActive(true);

                // A zero-duration relative tween jumps straight to the chosen page. Example:
                // actualPanelIndex 2 shifts every page by -8000, which puts Panels child 3 (first
                // placed at 8000) at x = 0.
                child.GetComponent<RectTransform>().DOLocalMoveX(-4000 * actualPanelIndex, 0).SetRelative();
            }
            

            // Writing -1, or any value but 1, makes the redirect one-shot; the next visit without
            // a fresh FromMainBar of 1 opens on page 0.
            PlayerPrefs.SetInt("FromMainBar", -1);
        }
        else
        {
            actualPanelIndex = 0;
        }

    }

    /// <summary>
    /// Fills pop-up groups 1 to 4 with the same figures as the page cards, so a detail pop-up
    /// matches the card that opened it.
    /// </summary>
    void SetUpPopUps()
    {
        Transform popUps_CharacterVault = PopUps.transform.GetChild(1);
        for (int i = 0; i < 3; i++)
        {
            // Each character vault pop-up shows the fragment count it grants and its cost.
            TransformUtils.RecursiveFindChild(popUps_CharacterVault.GetChild(i), "Amount").GetComponent<TMPro.TextMeshProUGUI>().text = ShopItems.CHARACTER_VAULTS[i].Fragments.ToString();
            TransformUtils.RecursiveFindChild(popUps_CharacterVault.GetChild(i), "Buy Button").GetComponentInChildren<TMPro.TextMeshProUGUI>().text = ShopItems.CHARACTER_VAULTS[i].Cost.ToString();
        }

        Transform popUps_SoftCoin = PopUps.transform.GetChild(2);
        for (int i = 0; i < 3; i++)
        {
            TransformUtils.RecursiveFindChild(popUps_SoftCoin.GetChild(i), "Buy Button").GetComponentInChildren<TMPro.TextMeshProUGUI>().text = ShopItems.SOFTCOIN_PACKS[i].Cost.ToString();
            TransformUtils.RecursiveFindChild(popUps_SoftCoin.GetChild(i), "Amount").GetComponentInChildren<TMPro.TextMeshProUGUI>().text = ShopItems.SOFTCOIN_PACKS[i].Quantity.ToString();
            if (i == 0)
            {
                TransformUtils.RecursiveFindChild(popUps_SoftCoin.GetChild(i), "Advisor").gameObject.SetActive(false);
            }
            else
            {
                TransformUtils.RecursiveFindChild(popUps_SoftCoin.GetChild(i), "Advisor").GetComponentInChildren<TMPro.TextMeshProUGUI>().text = ShopItems.SOFTCOIN_PACKS[i].GetExtraPercentage(ShopItems.SOFTCOIN_PACKS[0]).ToString() + "% EXTRA";
            }
        }

        Transform popUps_HardCoin = PopUps.transform.GetChild(3);
        for (int i = 0; i < 5; i++)
        {
            TransformUtils.RecursiveFindChild(popUps_HardCoin.GetChild(i), "Buy Button").GetComponentInChildren<TMPro.TextMeshProUGUI>().text = Application.internetReachability == NetworkReachability.NotReachable ? ShopItems.HARDCOIN_PACKS[i].Cost.ToString() + " €" : IAPManager.instance.GetLocalizedPriceString(ShopItems.HARDCOIN_PACKS[i].Id);
            TransformUtils.RecursiveFindChild(popUps_HardCoin.GetChild(i), "Amount").GetComponent<TMPro.TextMeshProUGUI>().text = ShopItems.HARDCOIN_PACKS[i].Quantity.ToString();

            // Bonus labels show only for hard coin packs 3 and 4, as on the page; the text is
            // still written for packs 0 to 2 but stays hidden.
            TransformUtils.RecursiveFindChild(popUps_HardCoin.GetChild(i), "Advisor").gameObject.SetActive(i > 2);
            TransformUtils.RecursiveFindChild(popUps_HardCoin.GetChild(i), "Advisor").GetComponentInChildren<TMPro.TextMeshProUGUI>().text = ShopItems.HARDCOIN_PACKS[i].GetExtraPercentage(ShopItems.HARDCOIN_PACKS[0]).ToString() + "% EXTRA";
        }
        Transform popUps_Fuel = PopUps.transform.GetChild(4);
        for (int i = 0; i < ShopItems.ENERGY_PACKS.Length; i++)
        {
            TransformUtils.RecursiveFindChild(popUps_Fuel.GetChild(i), "Buy Button").GetComponentInChildren<TMPro.TextMeshProUGUI>().text = ShopItems.ENERGY_PACKS[i].Cost.ToString();
            TransformUtils.RecursiveFindChild(popUps_Fuel.GetChild(i), "Amount").GetComponentInChildren<TMPro.TextMeshProUGUI>().text = ShopItems.ENERGY_PACKS[i].Quantity.ToString();

            // Fuel pack 0 is the baseline, so its bonus label is hidden as with the other first
            // packs.
            TransformUtils.RecursiveFindChild(popUps_Fuel.GetChild(i), "Advisor").gameObject.SetActive(i > 0);
            TransformUtils.RecursiveFindChild(popUps_Fuel.GetChild(i), "Advisor").GetComponentInChildren<TMPro.TextMeshProUGUI>().text = ShopItems.ENERGY_PACKS[i].GetExtraPercentage(ShopItems.ENERGY_PACKS[0]).ToString() + "% EXTRA";
        }
    }
    #endregion

    #region Show Info
    /// <summary>
    /// Opens the detail pop-up for the item that raised SHOW_INFO_SHOP_ITEM. The group is found by
    /// name from the item type, and the pop-up by child index equal to sender.Id. flagBlock refuses
    /// a second pop-up until one of the buttons closes the current one.
    /// </summary>
    private void ShowInfo(DALVIVAN_ShopItemSender sender)
    {
        
        if (!flagBlock)
            return;

        // Clears old listeners and hides everything before wiring, so the Buy and Exit buttons
        // carry only this sender's handlers.
        DeActivateAllPopUps();
        GameObject mainPopUp = null;
        GameObject infoPopUp = null;

        switch (sender.Type)
        {
            case DALVIVAN_ShopItem.ShopItemType.ITEM_VAULT:
                mainPopUp = TransformUtils.RecursiveFindChild(PopUps.transform, "PopUp Shop Vaults").gameObject;
                break;
            case DALVIVAN_ShopItem.ShopItemType.CHARACTER_VAULT:
                mainPopUp = TransformUtils.RecursiveFindChild(PopUps.transform, "PopUp Shop Vaults Character").gameObject;
                break;
            case DALVIVAN_ShopItem.ShopItemType.SOFT_COIN:
                mainPopUp = TransformUtils.RecursiveFindChild(PopUps.transform, "PopUp Shop SoftCoin").gameObject;
                break;
            case DALVIVAN_ShopItem.ShopItemType.HARD_COIN:
                mainPopUp = TransformUtils.RecursiveFindChild(PopUps.transform, "PopUp Shop HardCoin").gameObject;
                break;
            case DALVIVAN_ShopItem.ShopItemType.ENERGY:
                mainPopUp = TransformUtils.RecursiveFindChild(PopUps.transform, "PopUp Shop Fuel").gameObject;
                break;
        }

        infoPopUp = mainPopUp.transform.GetChild(sender.Id).gameObject;
        mainPopUp.SetActive(true);

        infoPopUp.gameObject.SetActive(true);
        // The lambda captures sender; closing first sets flagBlock back to true, which lets
        // BuyShopItem open a no-funds pop-up if one is needed.
        TransformUtils.RecursiveFindChild(infoPopUp.transform, "Buy Button").GetComponent<Button>().onClick.AddListener(() => { DeActivateAllPopUps(); BuyShopItem(sender); });
        TransformUtils.RecursiveFindChild(infoPopUp.transform, "Exit Button").GetComponent<Button>().onClick.AddListener(() => { DeActivateAllPopUps(); });

        // Set after wiring; it stays false until DeActivateAllPopUps runs from either button.
        flagBlock = false;
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_CLICK_BUTTON_GENERIC, this);
    }
    
    /// <summary>
    /// Picks the no-funds pop-up by the currency the item is paid in; coin types other than
    /// SOFTCOIN and HARDCOIN show nothing.
    /// </summary>
    private void NoResourcePopUp(ShopItemBase.ShopCoin type)
    {
        switch (type)
        {
            case ShopItemBase.ShopCoin.SOFTCOIN:
                ShowNoSoftCoinPopUp();
                break;

            case ShopItemBase.ShopCoin.HARDCOIN:
                Debug.Log("No hardcoin popup");
                ShowNoHardCoinPopUp();

                break;
        }
    }
    
    /// <summary>
    /// Offers the first soft coin pack as a quick top-up; its Button buys pack 0 through
    /// BuyShopItem, which repeats the funds check for that pack.
    /// </summary>
    private void ShowNoSoftCoinPopUp()
    {
        if (!flagBlock)
            return;

        DeActivateAllPopUps();
        GameObject popUp = TransformUtils.RecursiveFindChild(PopUps.transform, "PopUp No Softcoin").gameObject;
        popUp.SetActive(true);

        TransformUtils.RecursiveFindChild(popUp.transform, "Number").GetComponent<TMPro.TextMeshProUGUI>().text = ShopItems.SOFTCOIN_PACKS[0].Cost.ToString();
        TransformUtils.RecursiveFindChild(popUp.transform, "Text Buy").GetComponent<TMPro.TextMeshProUGUI>().text = "Do you want to buy " + ShopItems.SOFTCOIN_PACKS[0].Quantity.ToString();

        DALVIVAN_ShopItemSender packSender = new DALVIVAN_ShopItemSender(DALVIVAN_ShopItem.ShopItemType.SOFT_COIN, 0);
        TransformUtils.RecursiveFindChild(popUp.transform, "Button").GetComponent<Button>().onClick.AddListener(() => { DeActivateAllPopUps(); BuyShopItem(packSender); });
        TransformUtils.RecursiveFindChild(popUp.transform, "Button Exit").GetComponent<Button>().onClick.AddListener(() => { DeActivateAllPopUps(); });

        flagBlock = false;
    }

    /// <summary>
    /// Same pattern, offering hard coin pack 1 at its store price (or its stored cost with a euro
    /// sign when offline); buying goes through the HARD_COIN branch of BuyShopItem.
    /// </summary>
    private void ShowNoHardCoinPopUp()
    {
        if (!flagBlock)
            return;

        DeActivateAllPopUps();
        GameObject popUp = TransformUtils.RecursiveFindChild(PopUps.transform, "PopUp No Hardcoin").gameObject;
        popUp.SetActive(true);

        TransformUtils.RecursiveFindChild(popUp.transform, "Number").GetComponent<TMPro.TextMeshProUGUI>().text = Application.internetReachability == NetworkReachability.NotReachable ? ShopItems.HARDCOIN_PACKS[1].Cost.ToString() + " €" : IAPManager.instance.GetLocalizedPriceString(ShopItems.HARDCOIN_PACKS[1].Id);

        TransformUtils.RecursiveFindChild(popUp.transform, "Text Buy").GetComponent<TMPro.TextMeshProUGUI>().text = "Do you want to buy " + ShopItems.HARDCOIN_PACKS[1].Quantity.ToString();

        DALVIVAN_ShopItemSender packSender = new DALVIVAN_ShopItemSender(DALVIVAN_ShopItem.ShopItemType.HARD_COIN, 1);
        TransformUtils.RecursiveFindChild(popUp.transform, "Button").GetComponent<Button>().onClick.AddListener(() => { DeActivateAllPopUps(); BuyShopItem(packSender); });
        TransformUtils.RecursiveFindChild(popUp.transform, "Button Exit").GetComponent<Button>().onClick.AddListener(() => { DeActivateAllPopUps(); });

        flagBlock = false;
    }

    /// <summary>
    /// True when no pop-up is open. ShowInfo and the no-funds pop-ups need it to be true and then
    /// clear it; only DeActivateAllPopUps sets it back.
    /// </summary>
    private bool flagBlock = true;
    
    /// <summary>
    /// Listeners are removed first, while the open pop-up's buttons are still active:
    /// GetComponentsInChildren without includeInactive skips inactive objects, so hiding first
    /// would leave old listeners that fire again alongside new ones on the next open.
    /// </summary>
    private void DeActivateAllPopUps()
    {
        foreach (Button b in PopUps.GetComponentsInChildren<Button>())
        {
            b.onClick.RemoveAllListeners();
        }

        // Every child but the last two is a group: the group and each pop-up in it are hidden, so
        // a later SetActive on one pop-up shows only that one.
        for (int i = 0; i < PopUps.transform.childCount - 2; i++)
        {
            PopUps.transform.GetChild(i).gameObject.SetActive(false);
            for (int j = 0; j < PopUps.transform.GetChild(i).childCount; j++)
            {
                PopUps.transform.GetChild(i).GetChild(j).gameObject.SetActive(false);
            }
        }

        // The last two children are hidden as a whole; their own children are left as they are.
        PopUps.transform.GetChild(PopUps.transform.childCount - 2).gameObject.SetActive(false);
        PopUps.transform.GetChild(PopUps.transform.childCount - 1).gameObject.SetActive(false);

        flagBlock = true;
    }
    #endregion

    /// <summary>
    /// The back arrow shows on any page after page 0, and the forward arrow on any page before the
    /// last. Example with 5 Panels children: forward is visible for indices 0 to 2 and hidden at 3.
    /// </summary>
    void CheckNavArrows()
    {
        Panels.transform.GetChild(0).GetChild(0).gameObject.SetActive(actualPanelIndex > 0);
        Panels.transform.GetChild(0).GetChild(1).gameObject.SetActive(actualPanelIndex < (Panels.transform.childCount - 2));
    }

    /// <summary>
    /// Marks exactly one bar entry selected, the one at actualPanelIndex; if the index is past the
    /// end of ShopBarItems, none is.
    /// </summary>
    void SelectItemBarElement()
    {
        for (int i = 0; i < ShopBarItems.Length; i++)
        {
            ShopBarItems[i].Select((i == actualPanelIndex), false);
        }
    }

    /// <summary>
    /// Dispatches on item type. Item vaults are paid with a rewarded video, so only a
    /// SHOW_REWARDED_VIDEO notification carrying the sender is posted. Hard coin packs go to the
    /// in-app purchase manager. Other types pay from the player's resources: PayShopReward, then
    /// GetShopReward, then an effect. When funds are short, HardCoinBuyID gets a per-type code (4
    /// character vault, 5 soft coin, 3 energy) and HardCoinBuyData the Id, before the no-funds
    /// pop-up opens.
    /// </summary>
    public void BuyShopItem(DALVIVAN_ShopItemSender sender)
    {
        switch (sender.Type)
        {
            case DALVIVAN_ShopItem.ShopItemType.ITEM_VAULT:
                DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.SHOW_REWARDED_VIDEO, this, sender);
                break;

            case DALVIVAN_ShopItem.ShopItemType.CHARACTER_VAULT:
                // Affordability is checked against the vault's Payment currency and Cost from the
                // static table.
                if (DALVIVAN_PersistentDataManager.Instance.HasResourceQuantityOf(ShopItems.CHARACTER_VAULTS[sender.Id].Payment, ShopItems.CHARACTER_VAULTS[sender.Id].Cost))
                {
                    switch (sender.Id)
                    {
                        case 0:
                            DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_BUY_CHARACTER_BRONZE, this);
                            break;

                        case 1:
                            DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_BUY_CHARACTER_SILVER, this);
                            break;

                        case 2:
                            DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_BUY_CHARACTER_GOLD, this);
                            break;
                    }
                    // Payment runs before the reward, and both run before DoFXCharacterVault,
                    // which reads the bought character back from the data manager.
                    DALVIVAN_PersistentDataManager.Instance.PayShopReward(sender);
                    DALVIVAN_PersistentDataManager.Instance.GetShopReward(sender);
                    DoFXCharacterVault(sender.Id);
                }
                else
                {
                    PlayerPrefs.SetInt("HardCoinBuyID", 4);
                    PlayerPrefs.SetString("HardCoinBuyData", sender.Id.ToString());
                    NoResourcePopUp(ShopItems.CHARACTER_VAULTS[sender.Id].Payment);
                }
                break;

            case DALVIVAN_ShopItem.ShopItemType.SOFT_COIN:
                if (DALVIVAN_PersistentDataManager.Instance.HasResourceQuantityOf(ShopItems.SOFTCOIN_PACKS[sender.Id].Payment, ShopItems.SOFTCOIN_PACKS[sender.Id].Cost))
                {
                    DALVIVAN_PersistentDataManager.Instance.PayShopReward(sender);
                    DALVIVAN_PersistentDataManager.Instance.GetShopReward(sender);
                    // Effect code 0 uses the soft coin sprite; the energy branch below uses code
                    // 2.
                    StartCoroutine(DoFXResources(0));
                    DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_BUY_SOFTCOIN, this);
                }
                else
                {
                    PlayerPrefs.SetInt("HardCoinBuyID", 5);
                    PlayerPrefs.SetString("HardCoinBuyData", sender.Id.ToString());
                    NoResourcePopUp(ShopItems.SOFTCOIN_PACKS[sender.Id].Payment);
                }
                break;

            case DALVIVAN_ShopItem.ShopItemType.HARD_COIN:
                // The hard coin branch also checks Payment and Cost; HardCoinBuyID is set to 0
                // before the store purchase starts, and the short-funds branch writes no
                // PlayerPrefs.
                if (DALVIVAN_PersistentDataManager.Instance.HasResourceQuantityOf(ShopItems.HARDCOIN_PACKS[sender.Id].Payment, ShopItems.HARDCOIN_PACKS[sender.Id].Cost))
                {
                    DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_BUY_HARDCOIN, this);
                    PlayerPrefs.SetInt("HardCoinBuyID", 0);
                    IAPManager.instance.BuyProductID(ShopItems.HARDCOIN_PACKS[sender.Id].Id);
                }
                else
                {
                    NoResourcePopUp(ShopItems.HARDCOIN_PACKS[sender.Id].Payment);
                }
                break;

            case DALVIVAN_ShopItem.ShopItemType.ENERGY:
                if (DALVIVAN_PersistentDataManager.Instance.HasResourceQuantityOf(ShopItems.ENERGY_PACKS[sender.Id].Payment, ShopItems.ENERGY_PACKS[sender.Id].Cost))
                {
                    DALVIVAN_PersistentDataManager.Instance.PayShopReward(sender);
                    DALVIVAN_PersistentDataManager.Instance.GetShopReward(sender);
                    StartCoroutine(DoFXResources(2));
                    DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_BUY_FUEL, this);
                }
                else
                {
                    PlayerPrefs.SetInt("HardCoinBuyID", 3);
                    PlayerPrefs.SetString("HardCoinBuyData", sender.Id.ToString());
                    NoResourcePopUp(ShopItems.ENERGY_PACKS[sender.Id].Payment);
                }
                break;
        }
    }

    #region FX
    /// <summary>
    /// Reverses PrepareFX; both vault cleanup methods end by calling it.
    /// </summary>
    void ReturnToNormal()
    {

        ShopBar.SetActive(true);
        MainBar.SetActive(true);
        Panels.SetActive(true);
    }

    void PrepareFX()
    {
        ShopBar.SetActive(false);
        MainBar.SetActive(false);
        Panels.SetActive(false);
    }

    /// <summary>
    /// Continue handler of the character vault reveal. Hides every vault visual, every variant and
    /// the profile card, then destroys the car spawned under Car, so DoFXCharacterVault must have
    /// run first.
    /// </summary>
    void ReturnToNormalCharacterVault()
    {

        Transform CharacterSequence = VaultAnimations.transform.GetChild(1);
        for (int i = 0; i < CharacterSequence.GetChild(0).childCount; i++)
        {
            CharacterSequence.GetChild(0).GetChild(i).gameObject.SetActive(false);
        }
        for (int i = 0; i < CharacterSequence.GetChild(1).childCount; i++)
        {
            CharacterSequence.GetChild(1).GetChild(i).gameObject.SetActive(false);
        }
        CharacterSequence.GetChild(2).gameObject.SetActive(false);

        Destroy(Car.transform.GetChild(0).gameObject);
        ReturnToNormal();
    }

    /// <summary>
    /// Continue handler of the item vault reveal. Variants under child 2 are hidden, but their own
    /// children are switched back on, undoing the 1.3 s hide DoFXItemVault applies when
    /// DontShowFragment is set, so the next reveal starts complete.
    /// </summary>
    void ReturnToNormalItemVault()
    {
        Transform ObjectSequence = VaultAnimations.transform.GetChild(0);
        for (int i = 0; i < ObjectSequence.GetChild(0).childCount; i++)
        {
            ObjectSequence.GetChild(0).GetChild(i).gameObject.SetActive(false);
        }

        for (int i = 0; i < ObjectSequence.GetChild(2).childCount; i++)
        {
            ObjectSequence.GetChild(2).GetChild(i).gameObject.SetActive(false);
            for (int j = 0; j < ObjectSequence.GetChild(2).GetChild(i).childCount; j++)
            {
                ObjectSequence.GetChild(2).GetChild(i).GetChild(j).gameObject.SetActive(true);
            }
        }

        ObjectSequence.GetChild(1).gameObject.SetActive(false);

        ReturnToNormal();
    }

    #region Do FX Methods
    /// <summary>
    /// Do FX for an opened Item Vault
    /// </summary>
    /// <param name="sender">Vault bought, its Id 0-2 Bronze/Silver/Gold</param>
    public void DoFXItemVault(DALVIVAN_ShopItemSender sender)
    {
        // Hides the shop UI, then shows the vault visual for sender.Id under the item reveal's
        // child 0.
        PrepareFX();
        VaultAnimations.transform.GetChild(0).GetChild(0).GetChild(sender.Id).gameObject.SetActive(true);

        Transform ObjectSequence = VaultAnimations.transform.GetChild(0).GetChild(1);
        ObjectSequence.gameObject.SetActive(true);
        // Reward amounts come from ITEM_VAULTS by Id; the object icon and frame come from whatever
        // the data manager currently holds in ObjectBought.
        TransformUtils.RecursiveFindChild(ObjectSequence, "1Soft").GetComponentInChildren<TMPro.TextMeshProUGUI>().text = ShopItems.ITEM_VAULTS[sender.Id].SoftCoin.ToString();
        TransformUtils.RecursiveFindChild(ObjectSequence, "2Hard").GetComponentInChildren<TMPro.TextMeshProUGUI>().text = ShopItems.ITEM_VAULTS[sender.Id].HardCoin.ToString();
        TransformUtils.RecursiveFindChild(ObjectSequence, "3Cards").GetComponentInChildren<TMPro.TextMeshProUGUI>().text = ShopItems.ITEM_VAULTS[sender.Id].Tickets.ToString();
        TransformUtils.RecursiveFindChild(ObjectSequence, "4Fuel").GetComponentInChildren<TMPro.TextMeshProUGUI>().text = ShopItems.ITEM_VAULTS[sender.Id].Energy.ToString();
        TransformUtils.RecursiveFindChild(ObjectSequence, "5ItemContainer").GetComponentInChildren<TMPro.TextMeshProUGUI>().text = ShopItems.ITEM_VAULTS[sender.Id].ObjectQuantity.ToString();
        TransformUtils.RecursiveFindChild(ObjectSequence, "5ItemContainer").GetChild(0).GetComponent<Image>().sprite = DALVIVAN_PersistentDataManager.Instance.ObjectBought.Icon;

        // The frame is looked up by object name; the sprite becomes null when no object data
        // matches.
        TransformUtils.RecursiveFindChild(ObjectSequence, "5ItemContainer").GetComponent<Image>().sprite = GetFrameForObject(DALVIVAN_PersistentDataManager.Instance.ObjectBought.Name, DALVIVAN_PersistentDataManager.Instance.GetData().Player);



        // One of three character variants under child 2 is chosen: child 3 when the character can
        // be upgraded or unlocked, child 0 for a known character that cannot upgrade yet, child 1
        // for a new one that cannot be unlocked yet.
        Transform CharacterSequence = null;
        Character c = DALVIVAN_PersistentDataManager.Instance.CharacterBought;

        if (!DALVIVAN_PersistentDataManager.Instance.IsCharacterBoughtNew())
        {
            if (DALVIVAN_PersistentDataManager.Instance.CanPlayerUpgradeCharacter(c))
            {
                CharacterSequence = VaultAnimations.transform.GetChild(0).GetChild(2).GetChild(3);
                Button buttonContinue = TransformUtils.RecursiveFindChild(TransformUtils.RecursiveFindChild(CharacterSequence, "FragmentBar_Upgrade"), "Button").GetComponent<Button>();
                buttonContinue.onClick.RemoveAllListeners();
                // The upgrade-ready variant's FragmentBar_Upgrade button upgrades the character
                // and changes scene; old listeners are cleared first because the object is reused
                // across reveals.
                buttonContinue.onClick.AddListener(UpgradeCharacter);
            }
            else
            {
                CharacterSequence = VaultAnimations.transform.GetChild(0).GetChild(2).GetChild(0);
                int quantity = DALVIVAN_PersistentDataManager.Instance.GetData().Player.Fragments.QuantityOf(c.Name);
                int frags = DALVIVAN_PersistentDataManager.Instance.GetData().Player.FragmentsToUpgradeCharacter(c.Name);

                // A negative requirement falls back to the rarity's first level-up cost.
                if (frags < 0)
                    frags = c.Rarity.FragmentsToLevelUp[0];

                // Fill ratio: 6 of 10 fragments gives 0.6 and the label 6/10; the float cast keeps
                // the division from truncating to 0. The fill is applied after 3 s.
                float endFill = quantity / (float)frags;
                StartCoroutine(SetFillAfterSeconds(TransformUtils.RecursiveFindChild(CharacterSequence, "Fill").GetComponent<Image>(), endFill, 3));
                TransformUtils.RecursiveFindChild(CharacterSequence, "Number").GetComponent<TMPro.TextMeshProUGUI>().text = quantity + "/" + frags;
            }

            TransformUtils.RecursiveFindChild(CharacterSequence, "Text Fragments").GetComponent<TMPro.TextMeshProUGUI>().text = "+" + DALVIVAN_PersistentDataManager.Instance.FragmentBoughtQuantity.ToString();
        }
        else if (DALVIVAN_PersistentDataManager.Instance.CanPlayerUpgradeCharacter(c))
        {
            CharacterSequence = VaultAnimations.transform.GetChild(0).GetChild(2).GetChild(3);
            Button buttonContinue = TransformUtils.RecursiveFindChild(TransformUtils.RecursiveFindChild(CharacterSequence, "FragmentBar_Upgrade"), "Button").GetComponent<Button>();
            buttonContinue.onClick.RemoveAllListeners();
            // A new character that can already be unlocked gets UnlockCharacter on the same button
            // instead.
            buttonContinue.onClick.AddListener(UnlockCharacter);
            TransformUtils.RecursiveFindChild(CharacterSequence, "Text Fragments").GetComponent<TMPro.TextMeshProUGUI>().text = "+" + DALVIVAN_PersistentDataManager.Instance.FragmentBoughtQuantity.ToString();
        }
        else
        {
            CharacterSequence = VaultAnimations.transform.GetChild(0).GetChild(2).GetChild(1);
            // The new, not-yet-unlockable variant clears the fragment gain label but still shows
            // the progress bar, filled after 3.5 s.
            TransformUtils.RecursiveFindChild(CharacterSequence, "Text Fragments").GetComponent<TMPro.TextMeshProUGUI>().text = "";
            int quantity = DALVIVAN_PersistentDataManager.Instance.GetData().Player.Fragments.QuantityOf(c.Name);
            int frags = DALVIVAN_PersistentDataManager.Instance.GetData().Player.FragmentsToUpgradeCharacter(c.Name);

            if (frags < 0)
                frags = c.Rarity.FragmentsToLevelUp[0];

            float endFill = quantity / (float)frags;

            StartCoroutine(SetFillAfterSeconds(TransformUtils.RecursiveFindChild(CharacterSequence, "Fill").GetComponent<Image>(), endFill, 3.5f));
            TransformUtils.RecursiveFindChild(CharacterSequence, "Number").GetComponent<TMPro.TextMeshProUGUI>().text = quantity + "/" + frags;
        }

        CharacterSequence.gameObject.SetActive(true);

        // When DontShowFragment is set, the variant's first two children are hidden 1.3 s in;
        // ReturnToNormalItemVault turns them back on.
        if (DALVIVAN_PersistentDataManager.Instance.DontShowFragment)
        {
            StartCoroutine(SetActiveAfterSeconds(CharacterSequence.GetChild(0).gameObject, 1.3f, false));


            StartCoroutine(SetActiveAfterSeconds(CharacterSequence.GetChild(1).gameObject, 1.3f, false));

        }

        TransformUtils.RecursiveFindChild(CharacterSequence, "Text Character Name").GetComponent<TMPro.TextMeshProUGUI>().text = c.Name;
        TransformUtils.RecursiveFindChild(CharacterSequence, "Piece").GetComponent<Image>().sprite = c.SmallIcon;
        // Continue listeners are cleared before adding because the button persists between
        // reveals; the button stays hidden for the first 2 s.
        TransformUtils.RecursiveFindChild(CharacterSequence, "Button Continue").GetComponent<Button>().onClick.RemoveAllListeners();
        TransformUtils.RecursiveFindChild(CharacterSequence, "Button Continue").GetComponent<Button>().onClick.AddListener(ReturnToNormalItemVault);
        TransformUtils.RecursiveFindChild(CharacterSequence, "Button Continue").gameObject.SetActive(false);
        StartCoroutine(SetActiveAfterSeconds(TransformUtils.RecursiveFindChild(CharacterSequence, "Button Continue").gameObject, 2f));
    }

    private void DoFXCharacterVault(int index)
    {
        // Same variant choice as DoFXItemVault but under the character reveal's child 1, with the
        // character taken from GetBoughtCharacter; here both upgrade-ready cases wire
        // UpgradeCharacter.
        PrepareFX();
        VaultAnimations.transform.GetChild(1).GetChild(0).GetChild(index).gameObject.SetActive(true);

        Transform CharacterSequence = null;

        Character c = DALVIVAN_PersistentDataManager.Instance.GetBoughtCharacter();

        if (!DALVIVAN_PersistentDataManager.Instance.IsCharacterBoughtNew())
        {
            if (DALVIVAN_PersistentDataManager.Instance.CanPlayerUpgradeCharacter(c))
            {
                CharacterSequence = VaultAnimations.transform.GetChild(1).GetChild(1).GetChild(3);
                Button buttonContinue = TransformUtils.RecursiveFindChild(TransformUtils.RecursiveFindChild(CharacterSequence, "FragmentBar_Upgrade"), "Button").GetComponent<Button>();
                buttonContinue.onClick.RemoveAllListeners();
                buttonContinue.onClick.AddListener(UpgradeCharacter);
            }
            else
            {
                CharacterSequence = VaultAnimations.transform.GetChild(1).GetChild(1).GetChild(0);
                int quantity = DALVIVAN_PersistentDataManager.Instance.GetData().Player.Fragments.QuantityOf(c.Name);
                int frags = DALVIVAN_PersistentDataManager.Instance.GetData().Player.FragmentsToUpgradeCharacter(c.Name);
                if (frags < 0)
                    frags = c.Rarity.FragmentsToLevelUp[0];
                float endFill = quantity / (float)frags;
                StartCoroutine(SetFillAfterSeconds(TransformUtils.RecursiveFindChild(CharacterSequence, "Fill").GetComponent<Image>(), endFill, 3));
                TransformUtils.RecursiveFindChild(CharacterSequence, "Number").GetComponent<TMPro.TextMeshProUGUI>().text = quantity + "/" + frags;
            }

            TransformUtils.RecursiveFindChild(CharacterSequence, "Text Fragments").GetComponent<TMPro.TextMeshProUGUI>().text = "+" + DALVIVAN_PersistentDataManager.Instance.FragmentBoughtQuantity.ToString();
        }
        else if (DALVIVAN_PersistentDataManager.Instance.CanPlayerUpgradeCharacter(c))
        {
            CharacterSequence = VaultAnimations.transform.GetChild(1).GetChild(1).GetChild(3);
            Button buttonContinue = TransformUtils.RecursiveFindChild(TransformUtils.RecursiveFindChild(CharacterSequence, "FragmentBar_Upgrade"), "Button").GetComponent<Button>();
            buttonContinue.onClick.RemoveAllListeners();
            buttonContinue.onClick.AddListener(UpgradeCharacter);
            TransformUtils.RecursiveFindChild(CharacterSequence, "Text Fragments").GetComponent<TMPro.TextMeshProUGUI>().text = "+" + DALVIVAN_PersistentDataManager.Instance.FragmentBoughtQuantity.ToString();
        }
        else
        {
            CharacterSequence = VaultAnimations.transform.GetChild(1).GetChild(1).GetChild(1);
            TransformUtils.RecursiveFindChild(CharacterSequence, "Text Fragments").GetComponent<TMPro.TextMeshProUGUI>().text = "";
            int quantity = DALVIVAN_PersistentDataManager.Instance.GetData().Player.Fragments.QuantityOf(c.Name);
            int frags = DALVIVAN_PersistentDataManager.Instance.GetData().Player.FragmentsToUpgradeCharacter(c.Name);

            if (frags < 0)
                frags = c.Rarity.FragmentsToLevelUp[0];


            float endFill = quantity / (float)frags;

            StartCoroutine(SetFillAfterSeconds(TransformUtils.RecursiveFindChild(CharacterSequence, "Fill").GetComponent<Image>(), endFill, 3.5f));
            TransformUtils.RecursiveFindChild(CharacterSequence, "Number").GetComponent<TMPro.TextMeshProUGUI>().text = quantity + "/" + frags;
        }

        CharacterSequence.gameObject.SetActive(true);

        TransformUtils.RecursiveFindChild(CharacterSequence, "Text Character Name").GetComponent<TMPro.TextMeshProUGUI>().text = c.Name;
        TransformUtils.RecursiveFindChild(CharacterSequence, "Piece").GetComponent<Image>().sprite = c.SmallIcon;
        TransformUtils.RecursiveFindChild(CharacterSequence, "Button Continue").GetComponent<Button>().onClick.RemoveAllListeners();
        TransformUtils.RecursiveFindChild(CharacterSequence, "Button Continue").GetComponent<Button>().onClick.AddListener(ReturnToNormalCharacterVault);
        TransformUtils.RecursiveFindChild(CharacterSequence, "Button Continue").gameObject.SetActive(false);
        // Continue appears after 2.5 s and returns to the shop through
        // ReturnToNormalCharacterVault.
        StartCoroutine(SetActiveAfterSeconds(TransformUtils.RecursiveFindChild(CharacterSequence, "Button Continue").gameObject, 2.5f));

        // CharacterSequence now points at the profile card, child 2, which appears 1.44 s in
        // together with the car.
        CharacterSequence = VaultAnimations.transform.GetChild(1).GetChild(2);
        StartCoroutine(SetActiveAfterSeconds(CharacterSequence.gameObject, 1.44f));

        // The car prefab's own position is reused as the local offset under Car.
        GameObject car = Instantiate(c.Car, Vector3.zero, Quaternion.identity, Car.transform);
        car.transform.localPosition = c.Car.transform.position;

        // The avatar is parented to the car's Avatar node, mirrored on x and placed at its origin;
        // destroying the car later destroys it as well.
        GameObject avatar = Instantiate(c.Avatar);
        avatar.transform.parent = TransformUtils.RecursiveFindChild(car.transform, "Avatar");
        avatar.transform.localScale = new Vector3(-1, 1, 1);
        avatar.transform.localPosition = new Vector3(0, 0, 0);

        car.SetActive(false);

        StartCoroutine(SetActiveAfterSeconds(car, 1.44f));



        // The lookup name ends in a space and must match the scene object exactly. Stars shown are
        // MinimumSubRarity + 3, and interactable ones SubRarity + MinimumSubRarity, both capped at
        // five by the loop. Example: MinimumSubRarity 1 and SubRarity 2 show 4 stars, the first 3
        // interactable.
        GameObject stars = TransformUtils.RecursiveFindChild(CharacterSequence, "Stars Subrarity Grid ").gameObject;
        for (int i = 0; i < 5; i++)
        {
            stars.transform.GetChild(i).gameObject.SetActive(i < c.Rarity.MinimumSubRarity + 3);
            stars.transform.GetChild(i).GetComponent<Button>().interactable = i < c.SubRarity + c.Rarity.MinimumSubRarity;


            stars.transform.GetChild(i).GetComponent<Image>().sprite = c.Rarity.Star;
        }
        TransformUtils.RecursiveFindChild(CharacterSequence, "Player Name Text").GetComponent<TMPro.TextMeshProUGUI>().text = c.Name;
        TransformUtils.RecursiveFindChild(CharacterSequence, "Badge").GetComponent<Image>().sprite = c.Class.Badge;
    }
    #endregion
    #region FX UI
    /// <summary>
    /// Public entry so buttons or other objects can start the resource burst; it takes the same
    /// codes as DoFXResources.
    /// </summary>
    public void FXResources(int resourceType)
    {
        StartCoroutine(DoFXResources(resourceType));
    }

    /// <summary>
    /// Shows the burst for one second, first swapping the sprite on every active Image under its
    /// child 0: 0 soft coin, 1 hard coin, 2 energy; any other code keeps the current sprites.
    /// Overlapping calls share one object, so the first to finish hides it.
    /// </summary>
    IEnumerator DoFXResources(int resourceType)
    {
        UIAnimations.transform.GetChild(0).gameObject.SetActive(true);

        foreach (Image img in UIAnimations.transform.GetChild(0).GetChild(0).GetComponentsInChildren<Image>())
        {
            switch (resourceType)
            {
                case 0:
                    img.sprite = SoftCoinSprite;
                    break;

                case 1:
                    img.sprite = HardCoinSprite;
                    break;

                case 2:
                    img.sprite = EnergySprite;
                    break;
            }
        }

        yield return new WaitForSeconds(1);
        UIAnimations.transform.GetChild(0).gameObject.SetActive(false);
    }
    #endregion


    #region Funtionality
    /// <summary>
    /// Switches g on or off after time seconds of scaled time; active defaults to true, and false
    /// is passed to hide.
    /// </summary>
    IEnumerator SetActiveAfterSeconds(GameObject g, float time, bool active = true)
    {
        yield return new WaitForSeconds(time);
        g.SetActive(active);
    }

    /// <summary>
    /// Sets the fill only after the delay, so the bar keeps its previous fill until then.
    /// </summary>
    IEnumerator SetFillAfterSeconds(Image img, float amount, float time)
    {
        yield return new WaitForSeconds(time);
        img.fillAmount = amount;
    }

    /// <summary>
    /// Upgrades the bought character, then loads CharacterProfile after
    /// Constants.TIME_TO_CHANGE_SCENE; the reveal stays on screen during the wait.
    /// </summary>
    void UpgradeCharacter()
    {

        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_CLICK_BUTTON_GENERIC, this);
        DALVIVAN_PersistentDataManager.Instance.UpgradeBoughtCharacter();
        StartCoroutine(ChangeScene("CharacterProfile"));
    }

    /// <summary>
    /// Unlocks the bought character, then loads UnlockedCharacter after the same delay.
    /// </summary>
    void UnlockCharacter()
    {
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_CLICK_BUTTON_GENERIC, this);
        DALVIVAN_PersistentDataManager.Instance.UnlockBoughtCharacter();
        StartCoroutine(ChangeScene("UnlockedCharacter"));
    }

    IEnumerator ChangeScene(string s)
    {
        yield return new WaitForSeconds(Constants.TIME_TO_CHANGE_SCENE);
        SceneManager.LoadScene(s);
    }

    /// <summary>
    /// Linear search of all object data by Name; the first match's Category indexes
    /// player.ObjectFrames. Returns null when no name matches.
    /// </summary>
    private Sprite GetFrameForObject(string key, PlayerData player)
    {
        foreach (ObjectData o in DALVIVAN_PersistentDataManager.Instance.GetData().Objects)
        {
            if (key == o.Name)
            {
                return player.ObjectFrames[o.Category];
            }
        }

        return null;
    }
    #endregion
    #endregion


    /// <summary>
    /// Returns the DALVIVAN_ShopAssistant cached in Start; it is null if called before Start has
    /// run.
    /// </summary>
    public DALVIVAN_ShopAssistant GetAssistant() { return assist; }
}
