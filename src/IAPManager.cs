/*
 * Connects the game to Unity IAP. It registers one non-consumable remove-ads product and three
 * consumable coin packs, starts purchases, and turns store callbacks into game effects and
 * feedback popups. A buy shows a loading prefab and hides the current background canvas, then
 * waits for ProcessPurchase, which grants the product and restores the background, or for
 * OnPurchaseFailed. The store controller and extension provider are static, so one instance's
 * initialization is reused by later ones, and instance is reassigned in each Awake.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPManager : MonoBehaviour, IStoreListener
{
    public static string PRODUCT_REMOVEADS = "com.draberel.oilyman.removeads";
    public static string PRODUCT_COINSPURCHASE1 = "com.draberel.oilyman.coinspurchase1";
    public static string PRODUCT_COINSPURCHASE2 = "com.draberel.oilyman.coinspurchase2";
    public static string PRODUCT_COINSPURCHASE3 = "com.draberel.oilyman.coinspurchase3";

    public GameObject uiStoreInstance;
    public UIStore uiStoreScript;

    public GameObject feedbackPrefab;

    public GameObject loadingPrefab;
    public GameObject loadingInstance;

    /// <summary>
    /// Static so they outlive this component. They are set only in OnInitialized, and IsInitialized
    /// needs both to be non-null.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    public static IAPManager instance { get; set; }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Skips setup when an earlier instance already stored a controller, and
        // InitializePurchasing checks again through IsInitialized.
        if (m_StoreController == null)
            InitializePurchasing();
    }

    public void InitializePurchasing()
    {
        if (IsInitialized())
            return;

        // Consumables can be bought again and again, while the non-consumable remove-ads product
        // is owned once.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Add In-App Purchases
        builder.AddProduct(PRODUCT_REMOVEADS, ProductType.NonConsumable);
        builder.AddProduct(PRODUCT_COINSPURCHASE1, ProductType.Consumable);
        builder.AddProduct(PRODUCT_COINSPURCHASE2, ProductType.Consumable);
        builder.AddProduct(PRODUCT_COINSPURCHASE3, ProductType.Consumable);

        // Asynchronous: the result arrives later in OnInitialized or OnInitializeFailed, and buys
        // made before then take the not-initialized path.
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyRemoveBannerAds()
    {
        BuyProductID(PRODUCT_REMOVEADS);
    }

    public void BuyCoinsPurchase1()
    {
        BuyProductID(PRODUCT_COINSPURCHASE1);
    }

    public void BuyCoinsPurchase2()
    {
        BuyProductID(PRODUCT_COINSPURCHASE2);
    }

    public void BuyCoinsPurchase3()
    {
        BuyProductID(PRODUCT_COINSPURCHASE3);
    }

    void BuyProductID(string productId)
    {
        // Three outcomes: a store that is not ready gives not-initialized feedback, an unknown or
        // unavailable product gives not-available feedback, and otherwise the purchase starts.
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);

            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // Kept on the shared instance so the asynchronous callbacks can destroy it.
                IAPManager.instance.loadingInstance = Instantiate(loadingPrefab);

                PurchasesBgCanvasStates(false);

                // Returns at once; the outcome arrives through ProcessPurchase or
                // OnPurchaseFailed.
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                if (IAPManager.instance.loadingInstance != null)
                    Destroy(IAPManager.instance.loadingInstance);

                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                InstantiateCoinPurchaseFeedback(true, false, false, null);
            }
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
            InstantiateCoinPurchaseFeedback(false, true, false, null);
        }
    }

    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            InstantiateRestorePurchaseFeedback(true, false, false, false);
            return;
        }

        // Restoring goes through the Apple extension only on iOS and macOS players, and other
        // platforms get wrong-platform feedback.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");
            GameObject loadingObj = Instantiate(loadingPrefab);
            GameManager.instance.uiMainMenu.OptionsCanvasState(false, 1);

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // A true result shows success feedback and false shows no-restore feedback. Any
            // restored products themselves arrive through ProcessPurchase.
            apple.RestoreTransactions((result) =>
            {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                Destroy(loadingObj);
                if (result)
                {
                    InstantiateRestorePurchaseFeedback(false, true, false, false);
                }
                else
                {
                    InstantiateRestorePurchaseFeedback(false, false, true, false);
                }
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            InstantiateRestorePurchaseFeedback(false, false, false, true);
        }
    }

    /// <summary>
    /// Storing both references is what makes IsInitialized return true.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");

        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    /// <summary>
    /// Only logs. The references stay null, so later buys report not-initialized.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Runs for every delivered purchase, so the loading object is removed first.
        if (IAPManager.instance.loadingInstance != null)
            Destroy(IAPManager.instance.loadingInstance);

        // Product IDs are compared ordinally, so case and every character must match the constants
        // exactly.
        if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_REMOVEADS, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            // Turns ads off and hides the remove-ads and restore buttons on the main menu.
            AdsManager.instance.RemoveAdsPurchased();

            GameManager.instance.uiMainMenu.removeAdsButton.SetActive(false);
            GameManager.instance.uiMainMenu.restorePurchaseButton.SetActive(false);

            PurchasesBgCanvasStates(true);
        }
        else
        if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_COINSPURCHASE1, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            // Coin packs 1, 2 and 3 grant 100, 250 and 500 coins through the UIStore on
            // uiStoreInstance.
            uiStoreInstance.GetComponent<UIStore>().BuyCoins(100);
            PurchasesBgCanvasStates(true);
        }
        else
        if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_COINSPURCHASE2, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            uiStoreInstance.GetComponent<UIStore>().BuyCoins(250);
            PurchasesBgCanvasStates(true);
        }
        else
        if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_COINSPURCHASE3, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            uiStoreInstance.GetComponent<UIStore>().BuyCoins(500);
            PurchasesBgCanvasStates(true);
        }
        else
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
            InstantiateCoinPurchaseFeedback(true, false, false, null);
        }

        // Complete tells Unity IAP the transaction is finished, so it is not delivered again on a
        // later launch.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Destroy(IAPManager.instance.loadingInstance);

        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        // Passes the failure reason's text into the popup.
        InstantiateCoinPurchaseFeedback(false, false, true, failureReason.ToString());
    }

    /// <summary>
    /// Each call creates a new feedback popup and sets the four restore flags exactly as the caller
    /// passed them.
    /// </summary>
    void InstantiateRestorePurchaseFeedback(bool restorePurchaseFail, bool restorePurchaseSuccess, bool restorePurchaseNoRestore, bool restorePurchaseWrongPlatform)
    {
        UIFeedback uiFeedback = Instantiate(feedbackPrefab).GetComponent<UIFeedback>();
        uiFeedback.restorePurchaseFail = restorePurchaseFail;
        uiFeedback.restorePurchaseSuccess = restorePurchaseSuccess;
        uiFeedback.restorePurchaseNoRestore = restorePurchaseNoRestore;
        uiFeedback.restorePurchaseWrongPlatform = restorePurchaseWrongPlatform;
    }

    /// <summary>
    /// Same pattern for purchases. failureReason is copied only when purchaseFail is true, and
    /// otherwise the popup keeps its own value.
    /// </summary>
    void InstantiateCoinPurchaseFeedback(bool purchaseNotAvailable, bool purchaseNotInitialised, bool purchaseFail, string failureReason)
    {
        UIFeedback uiFeedback = Instantiate(feedbackPrefab).GetComponent<UIFeedback>();
        uiFeedback.purchaseNotAvailable = purchaseNotAvailable;
        uiFeedback.purchaseNotInitialised = purchaseNotInitialised;
        uiFeedback.purchaseFail = purchaseFail;

        if (purchaseFail)
            uiFeedback.failureReason = failureReason;
    }

    /// <summary>
    /// Picks the background to toggle: the store canvas when uiStoreScript is assigned, otherwise
    /// the level selection canvas through GameManager's main menu. Purchases pass false when they
    /// start and true when they succeed.
    /// </summary>
    public void PurchasesBgCanvasStates(bool bgActive)
    {
        if(IAPManager.instance.uiStoreScript != null)
        {
            instance.uiStoreScript.StoreCanvasState(bgActive, 1);
        }
        else
        {
            GameManager.instance.uiMainMenu.LevelSelectionCanvasState(bgActive, 1);
        }
        
    }
}
