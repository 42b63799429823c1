/*
 * Drives the fuel refill popup: a full refill for hard coin, or, when the time manager allows it,
 * a fixed amount for a rewarded video, plus a countdown to the next free fuel. Both refills write
 * Energy into persistent data, save, post UPDATE_MAIN_BAR_DATA so the bar redraws, then hide the
 * popup. The full amount is level plus 59, the same cap the main bar shows.
 */
using GameAnalyticsSDK;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DALVIVAN_PopUpFuelController : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI timeToGetFuelText;
    [SerializeField] private TextMeshProUGUI hardCoinValueText;
    [SerializeField] private TextMeshProUGUI fuelWithHardCoinText;
    [SerializeField] private TextMeshProUGUI fuelWithVideoText;
    [SerializeField] private Button buttonHardCoin;
    [SerializeField] private Button buttonVideo;

    // Use this for initialization
    void Start()
    {
        hardCoinValueText.text = Constants.HARDCOIN_ENERGY_VALUE.ToString();
        fuelWithHardCoinText.text = (DALVIVAN_PersistentDataManager.Instance.GetData().Player.Level + 59).ToString();
        fuelWithVideoText.text = Constants.VIDEO_ENERGY_VALUE.ToString();

        // The countdown and the video refill are only offered when a time manager exists.
        if(DALVIVAN_TimeManager.Instance != null)
            StartCoroutine(Tick());

        buttonHardCoin.onClick.AddListener(ClickHardCoinButton);
        buttonVideo.onClick.AddListener(ClickVideoButton);

        // The video button's parent is hidden when no time manager exists or the video is not
        // allowed.
        buttonVideo.transform.parent.gameObject.SetActive(DALVIVAN_TimeManager.Instance != null && DALVIVAN_TimeManager.Instance.CanSeeVideoEnergy());

        if (DALVIVAN_TimeManager.Instance != null && DALVIVAN_TimeManager.Instance.CanSeeVideoEnergy())
        {
            // Reports that the video offer was shown in this scene; ClickVideoButton sends true
            // for the same id.
            DALVIVAN_PersistentDataManager.Instance.SetEnergyVideoEvent(GetID(), false);
        }

        CheckButtonHardCoinAlpha();
    }

    /// <summary>
    /// Too little hard coin dims the button to 0.7 alpha and disables it; its CanvasGroup is
    /// required.
    /// </summary>
    void CheckButtonHardCoinAlpha()
    {
        if(DALVIVAN_PersistentDataManager.Instance.GetData().Player.HardCoin < Constants.HARDCOIN_ENERGY_VALUE)
        {
            buttonHardCoin.interactable = false;
            buttonHardCoin.GetComponent<CanvasGroup>().alpha = 0.7f;
        }
        else
        {
            buttonHardCoin.interactable = true;
            buttonHardCoin.GetComponent<CanvasGroup>().alpha = 1f;
        }
    }

    IEnumerator Tick()
    {
        while (true)
        {
            System.TimeSpan ts = DALVIVAN_TimeManager.Instance.GetTimeToNextFuel();

            // Shows only the minutes and seconds of the span, each padded to two digits, e.g. 3
            // min 7 s becomes 03:07.
            timeToGetFuelText.text = ts.Minutes.ToString("D2") + ":" + ts.Seconds.ToString("D2");

            yield return new WaitForSeconds(1);
        }
    }

    void ClickHardCoinButton()
    {
        // Energy is set to the full amount whatever it was, e.g. 69 at level 10, before the cost
        // is removed.
        DALVIVAN_PersistentDataManager.Instance.GetData().Player.Energy = DALVIVAN_PersistentDataManager.Instance.GetData().Player.Level + 59;
        DALVIVAN_PersistentDataManager.Instance.RemoveCurrency(ShopItemBase.ShopCoin.HARDCOIN, Constants.HARDCOIN_ENERGY_VALUE);
        DALVIVAN_PersistentDataManager.Instance.SavePlayerData();
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.UPDATE_MAIN_BAR_DATA, this);

        CheckButtonHardCoinAlpha();
        gameObject.SetActive(false);

        GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Fuel", DALVIVAN_PersistentDataManager.Instance.GetData().Player.Level + 59, "HardCoin", "HardCoinRefill");
    }

    void ClickVideoButton()
    {
        int id = GetID();

        // The first callback does nothing; the second runs only after the reward is earned.
        ElveviaGames.AdMobManager.AdMobManager.Instance.ShowRewardedVideo(() => { }, () =>
        {
            DALVIVAN_TimeManager.Instance.SeeVideoEnergy();
            DALVIVAN_PersistentDataManager.Instance.SetEnergyVideoEvent(id, true);
            // The sum is capped at level plus 59, e.g. a level-1 player never goes above 60.
            DALVIVAN_PersistentDataManager.Instance.GetData().Player.Energy = Mathf.Clamp(DALVIVAN_PersistentDataManager.Instance.GetData().Player.Energy + Constants.VIDEO_ENERGY_VALUE, 0, DALVIVAN_PersistentDataManager.Instance.GetData().Player.Level + 59);
            DALVIVAN_PersistentDataManager.Instance.SavePlayerData();
            DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.UPDATE_MAIN_BAR_DATA, this);

            GameAnalytics.NewDesignEvent("Ads:Fuel:Clicked");

            // The date is stored, so the event is sent once a day.
            if (PlayerPrefs.GetString("DailyFuelRefill") != System.DateTime.Today.ToString("yyyyMMdd"))
            {
                GameAnalytics.NewDesignEvent("Ads:Fuel:ER");

                PlayerPrefs.SetString("DailyFuelRefill", System.DateTime.Today.ToString("yyyyMMdd"));
            }

            GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Fuel", Constants.VIDEO_ENERGY_VALUE, "Adv", "AdvRefill");
            gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Maps the active scene to the id used for the energy video event; other scenes give -1.
    /// </summary>
    int GetID()
    {
        switch (SceneManager.GetActiveScene().name)
        {
            case "Map": return 0;
            case "Rewards": return 1;
            case "LevelFailed": return 2;
            case "SearchItems": return 3;

            default: return -1;
        }
    }
}
