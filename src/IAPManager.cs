/*
 * Registers each hardcoin pack id and the conqueror_pack id as consumable products with Unity IAP,
 * keeps the controller and extension provider from the init callback, and starts purchases by id.
 * When the store reports a purchase, ProcessPurchase grants hardcoin or the bundle through the
 * persistent data manager, saves, tells the main bar to refresh and sends GameAnalytics events.
 * The controller and provider are static, so a new instance after a scene load reuses an earlier
 * successful initialization; the price getters need that initialization to have finished.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class IAPManager : MonoBehaviour, IStoreListener {
    //Called when a purchase is succesful
	public delegate void PurchaseAction(string productID);

    /// <summary>
    /// Reassigned by every Awake, so it points to the latest instance.
    /// </summary>
    public static IAPManager instance;

    /// <summary>
    /// Both stay null until OnInitialized, and IsInitialized needs both.
    /// </summary>
    private static IStoreController storeController;
    private static IExtensionProvider storeExtensionProvider;

    /// <summary>
    /// Raised only for conqueror_pack, after its rewards are saved; it is null when nobody
    /// subscribed, hence the check before invoking.
    /// </summary>
    public static PurchaseAction OnPurchase;

    /// <summary>
    /// Refers to the same array as ShopItems.HARDCOIN_PACKS, so store registration and reward
    /// lookup use the same ids.
    /// </summary>
    ShopItemPackTemplate[] products = ShopItems.HARDCOIN_PACKS;


    void Awake()
    {
        instance = this;
        // Skips only once initialization has succeeded; while an earlier Initialize is still
        // pending, another Awake starts it again.
        if (storeController == null)
        {
            InitializePurchasing();
        }
    }

    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        foreach (ShopItemPackTemplate item in products)
        {
            builder.AddProduct(item.Id, ProductType.Consumable);
        }
        // Added here because it is not in the hardcoin table; ProcessPurchase handles it in its
        // own branch.
        builder.AddProduct("conqueror_pack", ProductType.Consumable);
        Debug.Log("Added Conqueror Pack");
        // Asynchronous: the result arrives in OnInitialized or OnInitializeFailed on this
        // instance.
        UnityPurchasing.Initialize(this, builder);
    }


    public bool IsInitialized()
    {
        return storeController != null && storeExtensionProvider != null;
    }


    /// <summary>
    /// Requests a purchase without waiting for it. Problems here are only logged, and the reward is
    /// granted later in ProcessPurchase.
    /// </summary>
    public void BuyProductID(string productId)
    {
        Debug.LogFormat("[IAP Manager] BuyProductID({0})", productId);

        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
            Product product = storeController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));

                // ... Buy the product. Expect an ASYNCHRONOUS RESPONSE:
                // - PurchaseProcessingResult.Complete: ProcessPurchase will be called 
                //     with the purchase Receipt.
                // - PurchaseProcessingResult.Pending: ProcessPurchase will be called 
                //     when the user's intent to Buy the item is remembered.
                // - OnPurchaseFailed: Called with Failure Reason.
                storeController.InitiatePurchase(product);
            }
            else {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        // Otherwise ...
        else {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    /// <summary>
    /// Throws if the store is not initialized or the id is unknown. The decimal price is formatted
    /// with the current culture, the same culture float.Parse uses in ProcessPurchase.
    /// </summary>
    public string GetLocalizedPrice(string productId)
    {
        return storeController.products.WithID(productId).metadata.localizedPrice.ToString();
    }

    public string GetLocalizedPriceString(string productId)
    {
        return storeController.products.WithID(productId).metadata.localizedPriceString;
    }

    public string GetLocalizedCurrency(string productId)
    {
        return storeController.products.WithID(productId).metadata.isoCurrencyCode;
    }

    public void RestorePurchases()
    {
        Debug.LogFormat("[IAP Manager] RestorePurchases()");

        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");
        }
        else {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");

        // From here on IsInitialized is true, and BuyProductID and the price getters work.
        storeController = controller;
        storeExtensionProvider = extensions;
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    /// <summary>
    /// Called by Unity IAP for each purchase to deliver. Hardcoin packs are matched through
    /// ShopItems.GetItemPackFromID, which searches only the hardcoin table; conqueror_pack has a
    /// fixed bundle; any other id is only logged. All three paths return Complete, so the store
    /// treats the purchase as finished.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        Debug.LogFormat("[IAP Manager] ProcessPurchase({0})", args);

        if (ShopItems.GetItemPackFromID(args.purchasedProduct.definition.id) != null)
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            // A consumable product has been purchased by this user.
            DALVIVAN_PersistentDataManager.Instance.GetShopRewardHardCoin(ShopItems.GetItemPackFromID(args.purchasedProduct.definition.id).Quantity);
            DALVIVAN_PersistentDataManager.Instance.SavePlayerData();
            // Data is saved before this notification; the shop effect runs only when a shop menu
            // instance exists.
            DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.UPDATE_MAIN_BAR_DATA, this, null);

            if (DALVIVAN_ShopMenu.Instance != null)
                DALVIVAN_ShopMenu.Instance.FXResources(1);


            ShopItemPackTemplate currentPurchaseInfo = ShopItems.GetItemPackFromID(args.purchasedProduct.definition.id);
            string reasonForExpense = string.Empty;
            string item = string.Empty;
            string itemType = string.Empty;

            // The analytics labels come from HardCoinBuyID in PlayerPrefs, 0 when the key is
            // missing; values outside 0 to 5 leave all three labels empty. Cases 3 to 5 append
            // HardCoinBuyData, e.g. ID 3 with data 2 gives PackFuel2, and -1 is appended when that
            // key is missing.
            switch (PlayerPrefs.GetInt("HardCoinBuyID", 0))
            {
                case 0: //Pack comprado.
                    reasonForExpense = "IAP";
                    item = "Pack" + currentPurchaseInfo.Id;
                    itemType = "PackHardCoin";
                    break;

                case 1: //LevelUp
                    reasonForExpense = "IAP";
                    item = "LevelUp";
                    itemType = "Continuity";
                    break;

                case 2: //Resetear misión.
                    reasonForExpense = "IAP";
                    item = "ResetMission";
                    itemType = "Mission";
                    break;

                case 3: //Pack de gasolina.
                    reasonForExpense = "IAP";
                    item = "PackFuel" + PlayerPrefs.GetString("HardCoinBuyData", "-1");
                    itemType = "PackFuel";
                    break;

                case 4: //Pack de fragmento.
                    reasonForExpense = "IAP";
                    item = "Fragment" + PlayerPrefs.GetString("HardCoinBuyData", "-1");
                    itemType = "Fragment";
                    break;
                case 5: //Pack de softcoin
                    reasonForExpense = "IAP";
                    item = "PackSoftCoin" + PlayerPrefs.GetString("HardCoinBuyData", "-1");
                    itemType = "PackSoftCoin";
                    break;
            }

            // The price is parsed back from its string and cast to int, which truncates, e.g. 4.99
            // is reported as 4.
            GameAnalyticsSDK.GameAnalytics.NewBusinessEvent(GetLocalizedCurrency(currentPurchaseInfo.Id),
                                                            (int)float.Parse(GetLocalizedPrice(currentPurchaseInfo.Id)), 
                                                                             itemType, item, reasonForExpense);

            // Uses the pack's Quantity, e.g. 1200 for hardcoin_1200, whatever labels were chosen
            // above.
            GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "Hardcoin", 
                                                            currentPurchaseInfo.Quantity, "IAP", "Pack" + currentPurchaseInfo.Id);

        }
        else if (args.purchasedProduct.definition.id == "conqueror_pack")
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            // The bundle is 3000 softcoin, 500 hardcoin and 70 fragments each for Mandy and
            // Nantai; each character goes through CheckIGNAfterFragment right after its fragments
            // are added.
            DALVIVAN_PersistentDataManager.Instance.AddCurrency(ShopItemBase.ShopCoin.SOFTCOIN, 3000);
            GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "Softcoin", 3000, "IAP", "WelcomePack");

            DALVIVAN_PersistentDataManager.Instance.AddCurrency(ShopItemBase.ShopCoin.HARDCOIN, 500);
            GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "Hardcoin", 500, "IAP", "WelcomePack");

            DALVIVAN_PersistentDataManager.Instance.GetData().Player.Fragments.AddObject("Mandy", 70);
            DALVIVAN_PersistentDataManager.Instance.CheckIGNAfterFragment(DALVIVAN_PersistentDataManager.Instance.GetGenericCharacterByName("Mandy"));
            DALVIVAN_PersistentDataManager.Instance.GetData().Player.Fragments.AddObject("Nantai", 70);
            DALVIVAN_PersistentDataManager.Instance.CheckIGNAfterFragment(DALVIVAN_PersistentDataManager.Instance.GetGenericCharacterByName("Nantai"));

            DALVIVAN_PersistentDataManager.Instance.SavePlayerData();
            DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.UPDATE_MAIN_BAR_DATA, this, null);

            PlayerPrefs.SetInt(DALVIVAN_OfferPopup.OFFER_BOUGHT_KEY, 1);

            if (DALVIVAN_ShopMenu.Instance != null)
                DALVIVAN_ShopMenu.Instance.FXResources(1);
            if (OnPurchase != null)
                OnPurchase(args.purchasedProduct.definition.id);

            // Passes the store receipt as the last argument and truncates the price the same way
            // as the hardcoin branch.
            GameAnalyticsSDK.GameAnalytics.NewBusinessEvent(GetLocalizedCurrency("conqueror_pack"),
                                                            (int)float.Parse(GetLocalizedPrice("conqueror_pack")),
                                                                             "IAP", "WelcomePack", args.purchasedProduct.receipt);
        }
        else
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // Logs the store-specific id rather than the generic product id.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }

}
