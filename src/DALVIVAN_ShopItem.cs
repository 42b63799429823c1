using UnityEngine;
using UnityEngine.UI;

public class DALVIVAN_ShopItem : MonoBehaviour
{
    [SerializeField] ShopItemType type;
    /// <summary>
    /// id selects the price and, for vault items, which button behaviour applies.
    /// </summary>
    [SerializeField] int id; //Es para determinar el precio del item ya que en vez de hacerlo con un array se hacen "if"
    private bool notificationActivated = false;
    [SerializeField] GameObject NotificationFlag;

    #region INIT

    private void Awake()
    {
        // NotificationFlag is optional here, yet ActivateNotification called later requires it to
        // be set.
        if (NotificationFlag)
            ActivateNotification(false);
        SetUpButtons();
    }

    private void SetUpButtons()
    {
        //Se asigna el boton que muestra la información del item
        Button button = TransformUtils.RecursiveFindChild(this.transform, "Advisor Button").GetComponentInChildren<Button>();
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() =>
        {
            ShowInfo();
            // The design event is sent only on the first info view ever, tracked by a PlayerPrefs
            // flag.
            if(PlayerPrefs.GetInt("AdvisorUsed", 0) == 0)
            {
                PlayerPrefs.SetInt("AdvisorUsed", 1);
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Shop:Info");
            }
        });

        //Se asignan los botones principales del item del shop
        if (type == ShopItemType.ITEM_VAULT)
        {
            button = TransformUtils.RecursiveFindChild(this.transform, "Button Video").GetComponent<Button>();
            button.onClick.RemoveAllListeners();
            // Vault item 0 takes its reward straight from the assistant with no video; other vault
            // ids go through a rewarded video.
            if (id == 0)
            {
                button.onClick.AddListener(() =>
                {
                    DALVIVAN_ShopMenu.Instance.GetAssistant().GetReward(new DALVIVAN_ShopItemSender(type, id));
                });
            }
            else
            {
                button.onClick.AddListener(ShowRewardedVideo);
            }
        }
        else
        {
            // Non-vault items have their main button show item info only.
            button = TransformUtils.RecursiveFindChild(this.transform, "Button").GetComponent<Button>();
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(ShowInfo);
        }
    }
    #endregion

    //Envía la señal para mostrar el panel con la información del item
    public void ShowInfo()
    {
        DALVIVAN_ShopItemSender shopSender = new DALVIVAN_ShopItemSender(type, id);
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.SHOW_INFO_SHOP_ITEM, this, shopSender);
    }

    //Envía la señal para mostrar un vídeo recompensado
    public void ShowRewardedVideo()
    {
        DALVIVAN_ShopItemSender shopSender = new DALVIVAN_ShopItemSender(type, id);
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.SHOW_REWARDED_VIDEO, this, shopSender);
    }

    //Activa o desactiva la notificación que le indica al usuario que tiene la posibilidad de conseguir una ventaja temporal gratis
    public void ActivateNotification(bool activate)
    {
        notificationActivated = activate;
        NotificationFlag.SetActive(activate);
    }

    //Indica si la notificación está activada o no
    public bool IsNotificationActivated()
    {
        return notificationActivated;
    }

    //Enumerado para indicar el tipo de item que se está seleccionando
    public enum ShopItemType
    {
        ITEM_VAULT,
        CHARACTER_VAULT,
        SOFT_COIN,
        HARD_COIN,
        ENERGY
    }
}
