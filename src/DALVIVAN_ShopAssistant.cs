using ElveviaGames.AdMobManager;
using UnityEngine;

/// <summary>
/// Opens the shop's item vaults. A vault is paid for by watching a rewarded video (vault 0 is opened
/// straight away by its item); then its prize is given, its timer starts and the opening plays.
/// </summary>
public class DALVIVAN_ShopAssistant : MonoBehaviour, IListener
{
    void Start()
    {
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.SHOW_REWARDED_VIDEO, this);
    }

    public void OnEvent(EVENT_TYPE Event_Type, Component Sender, Object Param = null)
    {
        switch (Event_Type)
        {
            case EVENT_TYPE.SHOW_REWARDED_VIDEO:
                DALVIVAN_ShopItemSender sender = (DALVIVAN_ShopItemSender)Param;
                // Nothing is given unless the video is watched to the end.
                AdMobManager.Instance.ShowRewardedVideo(() => { }, () =>
                {
                    GetReward(sender);
                });
                break;
        }
    }

    /// <summary>
    /// Opens the item vault sender.Id (0-2 Bronze/Silver/Gold).
    /// </summary>
    public void GetReward(DALVIVAN_ShopItemSender sender)
    {
        switch (sender.Id)
        {
            case 0:
                DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_BUY_VAULT_BRONZE, this);
                break;

            case 1:
                DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_BUY_VAULT_SILVER, this);
                break;

            case 2:
                DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_BUY_VAULT_GOLD, this);
                break;
        }

        // The timer starts before the prize is given; DoFXItemVault reads what GetShopReward drew.
        DALVIVAN_TimeManager.Instance.SeeVideoVault(sender.Id);
        DALVIVAN_PersistentDataManager.Instance.GetShopReward(sender);
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_OPEN_VAULT, this);

        DALVIVAN_ShopMenu shopMenu = GetComponent<DALVIVAN_ShopMenu>();
        shopMenu.DoFXItemVault(sender);
        // Shows the vault as locked, with its countdown.
        shopMenu.SetUpVaultItem();
    }
}
