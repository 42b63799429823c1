/*
 * Shows a timed, limited offer popup once the in-app purchase manager is ready, and hides it after
 * a matching purchase. The first-shown time, the last-shown time and the bought flag are kept in
 * PlayerPrefs. Start waits for the store, then decides visibility from the tutorial state, the
 * bought flag, the expiry window and the gap since the popup was last shown. Update counts the
 * remaining time down on screen. A purchase event for offerID plays effects for 1.1 seconds and
 * then hides the popup.
 */
using UnityEngine;
using System; //Convert int to bool
using System.Collections;
using System.Collections.Generic;
using TMPro;
using DG.Tweening;
using UnityEngine.UI;

public class DALVIVAN_OfferPopup : MonoBehaviour
{

    [SerializeField]
    private Transform offerHolder;
    [SerializeField]
    private TextMeshProUGUI timer;
    [SerializeField]
    private TextMeshProUGUI descriptionPrice;
    [SerializeField]
    private TextMeshProUGUI price;
    [SerializeField]
    private Button buyButton;

    //TIMER-----------------
    //First popup time----Tiempo del primer pop up
    public static string OFFER_FIRST_TIME_KEY = "OFFER_FIRST_TIME_SHOWN";
    //Last popup time----Tiempo del ultimo pop up
    public static string OFFER_LAST_TIME_KEY = "OFFER_LAST_TIME_SHOWN";
    //If the offer is bought, your never get it again----Si el paquete esta comprado, nunca vuelte a mostrarlo
    public static string OFFER_BOUGHT_KEY = "OFFER_BOUGHT";

    private bool OfferBought
    {
        // The flag is stored as an int, and a missing key defaults to 0, so it reads as not
        // bought.
        get { return (Convert.ToBoolean(PlayerPrefs.GetInt(OFFER_BOUGHT_KEY, 0))); }
    }
    private bool OfferExpired
    {
        // Reading this property has a side effect: on the first read it stamps the current time
        // into PlayerPrefs and sets firstTimeShown, which Initialize later uses to compute
        // timeLeft.
        get
        {
            if (PlayerPrefs.HasKey(OFFER_FIRST_TIME_KEY))
            {
                // Times are stored as the string form of DateTime.ToBinary, so they are parsed
                // back as a long.
                var tmpTime = Convert.ToInt64(PlayerPrefs.GetString(OFFER_FIRST_TIME_KEY));
                firstTimeShown = System.DateTime.FromBinary(tmpTime);
            }                
            else
            {
                firstTimeShown = System.DateTime.Now;
                PlayerPrefs.SetString(OFFER_FIRST_TIME_KEY, firstTimeShown.ToBinary().ToString());
            }                

            System.TimeSpan elapsedTime = System.DateTime.Now - firstTimeShown;

            return elapsedTime.TotalHours > offerDurationHours;
        }
    }

    private DateTime firstTimeShown;
    private DateTime lastTimeShown;
    private TimeSpan timeLeft;

    //offer id
    [SerializeField]
    private string offerID = "conqueror_pack";
    //total duration of offer
    [SerializeField]
    private float offerDurationHours = 48f;
    //hours before pop up appears again
    [SerializeField]
    private float hoursBetweenPopup = 2f;

    private void OnEnable()
    {
        IAPManager.OnPurchase += Claim;
    }

    private void OnDisable()
    {
        IAPManager.OnPurchase -= Claim;
    }

    // Use this for initialization
    void Start()
    {
        StartCoroutine(Initialize());
    }

    private IEnumerator Initialize()
    {
        while (!IAPManager.instance.IsInitialized())
            yield return null;

        // The else branch runs only when all three checks are false, so OfferExpired has already
        // been evaluated there and firstTimeShown is set.
        if (!DALVIVAN_PersistentDataManager.Instance.TutorialCompleted() || OfferBought || OfferExpired)
        {
            ShowOffer(false);
            enabled = false;
        }
        else
        {
            //get last time from prefs...
            long tmpTime = PlayerPrefs.HasKey(OFFER_LAST_TIME_KEY) ? (Convert.ToInt64(PlayerPrefs.GetString(OFFER_LAST_TIME_KEY))) : 0;
            // With no stored time, the last show is treated as offerDurationHours ago (48h by
            // default), which is more than hoursBetweenPopup (2h), so the first eligible run shows
            // the popup.
            lastTimeShown = tmpTime != 0 ? System.DateTime.FromBinary(tmpTime) : System.DateTime.Now - System.TimeSpan.FromHours(offerDurationHours);
            timeLeft = firstTimeShown.AddHours(offerDurationHours) - System.DateTime.Now;

            ShowOffer(((System.DateTime.Now - lastTimeShown).TotalHours > hoursBetweenPopup));
        }
    }
    private void Update()
    {
        // Counts down by frame time rather than rereading the clock.
        timeLeft -= TimeSpan.FromSeconds(Time.deltaTime);
        // For example, 47h 5m 9s left renders as "47:05:09".
        timer.text = (((int)timeLeft.TotalHours) + ":" + timeLeft.Minutes.ToString("D2") ) + ":" + timeLeft.Seconds.ToString("D2");
    }

    public void ShowOffer(bool value)
    {
        if (value)
        {
            // Stamping the show time means that a restart within hoursBetweenPopup hides the popup
            // again.
            PlayerPrefs.SetString(OFFER_LAST_TIME_KEY, System.DateTime.Now.ToBinary().ToString());
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent ("Welcome Pack:Showed");
            SetUpPopUp ();
        }

        offerHolder.gameObject.SetActive(value);
    }

    private void SetUpPopUp ()
    {
        float floatPrice = float.Parse(IAPManager.instance.GetLocalizedPrice(offerID));
        // The struck-through price is the real price divided by 0.24, so a price of 2.40 shows
        // 10.00.
        descriptionPrice.text = string.Format("<s>{0} {2}</s> > {1} {2}", (floatPrice/0.24f).ToString("0.00"), floatPrice, IAPManager.instance.GetLocalizedCurrency(offerID));
        price.text = IAPManager.instance.GetLocalizedPriceString(offerID);

        // A listener is added each time the popup is set up.
        buyButton.onClick.AddListener(() => { IAPManager.instance.BuyProductID(offerID); });
    }

    [Header("Animations")]
    [SerializeField]
    private GameObject softcoinFX;

    [SerializeField]
    private GameObject FXClaimButton;

    [SerializeField]
    private GameObject[] FXFragment;

    private void Claim(string productID)
    {
        // Purchase events for other products are ignored.
        if (productID == offerID)
        {
            StartCoroutine(ClaimAnimation());
        }
    }

    private IEnumerator ClaimAnimation()
    {
        // The button stays non-interactable while the effects play.
        buyButton.interactable = false;
        ActivateFX(true);

        //wait for fx to finish...
        yield return new WaitForSeconds(1.1f);

        ActivateFX(false);
        buyButton.interactable = true;
        ShowOffer(false);
    }

    private void ActivateFX(bool value)
    {
        softcoinFX.SetActive(value);
        FXClaimButton.SetActive(value);
        for (int i = 0; i < FXFragment.Length; i++)
        {
            FXFragment[i].SetActive(value);
        }
    }
}
