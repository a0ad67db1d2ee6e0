/*
 * Runs the in-game store popup with three panels (coins, extra heart capacity and heart refills),
 * switched by the Initialize methods, which set the tab sprites, show one panel and fill its
 * labels from the private amount and price fields. Awake registers the popup with GameManager and
 * IAPManager and wires the buy buttons to BuyHeartCapacity or BuyRefillHeartsCheck, which spend
 * coins through GameManager. A refill that would overfill hearts opens a warning popup that holds
 * a reference to this store. StoreCanvasState freezes or unfreezes this popup while another
 * overlay sits on top, and heart purchases end in ClosePopup, which restores level selection and
 * destroys the store.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIStore : MonoBehaviour
{

    public UIMainMenu uiMainMenu;
    public GameObject coinsTab;
    public GameObject heartsCapacityTab;
    public GameObject refillHeartsTab;
    public GameObject coinsStore;
    public GameObject heartsCapacityStore;
    public GameObject refillHeartsStore;

    // Coins store items
    public Text coinsPurchaseText1;
    public Text coinsPurchaseText2;
    public Text coinsPurchaseText3;
    public Text coinsPriceText1;
    public Text coinsPriceText2;
    public Text coinsPriceText3;
    /// <summary>
    /// Gates the Escape key in Update. StoreCanvasState keeps it equal to blocksRaycasts, so Escape
    /// is ignored while an overlay has frozen the store.
    /// </summary>
    public bool closeStoreEnabled = true;
    /// <summary>
    /// Fetched in Awake from this object, so the object needs a CanvasGroup before StoreCanvasState
    /// can work.
    /// </summary>
    private CanvasGroup storeCanvasGroup;

    // Hearts capacity store items
    public Text heartsCapacityText1;
    public Text heartsCapacityText2;
    public Text heartsCapacityText3;
    public Text heartsCapacityPriceText1;
    public Text heartsCapacityPriceText2;
    public Text heartsCapacityPriceText3;

    // Refill hearts store items
    public Text refillHeartsText1;
    public Text refillHeartsText2;
    public Text refillHeartsText3;
    public Text refillHeartsPriceText1;
    public Text refillHeartsPriceText2;
    public Text refillHeartsPriceText3;
    public Text refillHeartsHeader;

    public Text curCoinsText;
    public Text curHeartsText;
    public Text getMoreCoinsTimerText;

    // Buttons
    // buyHeartsCapacityButton
    public Button buyHeartsCapacityButton1;
    public Button buyHeartsCapacityButton2;
    public Button buyHeartsCapacityButton3;
    // buyRefillHeartsButton
    public Button buyRefillHeartsButton1;
    public Button buyRefillHeartsButton2;
    public Button buyRefillHeartsButton3;
    public Button getMoreCoinsButton;

    public Sprite activeTabSprite;
    public Sprite inactiveTabSprite;
    public Sprite pinkGetCoinsBtnSprite;

    public GameObject videoRewardPrefab;
    public GameObject heartsRefillWarningPrefab;

    // Amount of coins
    private int coinsPurchase1 = 100;
    /// <summary>
    /// Coin pack sizes and their real-money prices are only shown here as labels, with a "$" prefix
    /// on the price. Awake wires no coin buttons.
    /// </summary>
    private int coinsPurchase2 = 250;
    private int coinsPurchase3 = 500;
    private float coinsPrice1 = 0.99f;
    private float coinsPrice2 = 1.99f;
    private float coinsPrice3 = 2.99f;

    // Amount of life capacity
    private int heartsCapacityPurchase1 = 5;
    /// <summary>
    /// Capacity packs cost coins. ActivateBuyButtons expects each tier's price to be no lower than
    /// the one before it.
    /// </summary>
    private int heartsCapacityPurchase2 = 10;
    private int heartsCapacityPurchase3 = 20;
    private int heartsCapacityPrice1 = 150;
    private int heartsCapacityPrice2 = 200;
    private int heartsCapacityPrice3 = 300;

    // Amount of refill hearts
    private int refillHeartsPurchase1 = 5;
    /// <summary>
    /// Refill tiers follow the same rule: prices must rise from tier 1 to tier 3 for the button
    /// enabling to work.
    /// </summary>
    private int refillHeartsPurchase2 = 10;
    private int refillHeartsPurchase3 = 20;
    private int refillHeartsPrice1 = 30;
    private int refillHeartsPrice2 = 50;
    private int refillHeartsPrice3 = 90;

    /// <summary>
    /// Both flags are read in Start and the Initialize methods, so whoever opens the store must set
    /// them before Start runs. noHearts hides the tabs and opens straight on refills;
    /// fromUnlockLevel hides the tabs and closes the store after a coin purchase.
    /// </summary>
    public bool noHearts = false;
    public bool fromUnlockLevel = false;

    void Awake()
    {
        // Registering here lets other popups, such as UIVideoReward, reach this store through
        // GameManager.instance.uiStore.
        GameManager.instance.uiStore = this;

        IAPManager.instance.uiStoreInstance = this.gameObject;
        IAPManager.instance.uiStoreScript = this;
        storeCanvasGroup = this.gameObject.GetComponent<CanvasGroup>();

        // Add onClick listeners for Get Hearts Capacity Buttons
        buyHeartsCapacityButton1.onClick.AddListener(() => BuyHeartCapacity(heartsCapacityPurchase1, heartsCapacityPrice1));
        // The lambdas read the amount and price fields at click time, so changing those fields
        // later changes what the buttons give and charge.
        buyHeartsCapacityButton2.onClick.AddListener(() => BuyHeartCapacity(heartsCapacityPurchase2, heartsCapacityPrice2));
        buyHeartsCapacityButton3.onClick.AddListener(() => BuyHeartCapacity(heartsCapacityPurchase3, heartsCapacityPrice3));

        // Add onClick listeners for Get Refill Hearts buttons
        buyRefillHeartsButton1.onClick.AddListener(() => BuyRefillHeartsCheck(refillHeartsPurchase1, refillHeartsPrice1));
        buyRefillHeartsButton2.onClick.AddListener(() => BuyRefillHeartsCheck(refillHeartsPurchase2, refillHeartsPrice2));
        buyRefillHeartsButton3.onClick.AddListener(() => BuyRefillHeartsCheck(refillHeartsPurchase3, refillHeartsPrice3));

        // Each click both starts a rewarded ad and starts the GameManager cooldown, in the order
        // these listeners were added.
        getMoreCoinsButton.onClick.AddListener(() => StartRewardedAd());

        getMoreCoinsButton.onClick.AddListener(() => GameManager.instance.ActivateGetMoreCoinsTimer());

        // Check if there is a running 'Get More Coins' timer
        if (GameManager.instance.getMoreCoinsTimer)
        {
            // A cooldown that is already running when the store opens keeps the button disabled
            // and its countdown label visible.
            getMoreCoinsTimerText.enabled = true;
            getMoreCoinsButton.interactable = false;
        }
        else
        {
            getMoreCoinsTimerText.enabled = false;
            getMoreCoinsButton.interactable = true;
        }

    }


    // Use this for initialization
    void Start()
    {
        // The coin total is written once here, while the heart count is redrawn every frame in
        // Update.
        curCoinsText.text = GameManager.instance.totalCoins.ToString();
        curHeartsText.text = GameManager.instance.currentHearts.ToString() + " / " + GameManager.instance.maximumHearts.ToString();

        // noHearts picks the opening panel; otherwise the store opens on coins.
        if (noHearts) { InitializeRefillHeartsStore();  }
        else { InitializeCoinsStore(); }
    }

    // Update is called once per frame
    void Update()
    {
        curHeartsText.text = GameManager.instance.currentHearts.ToString() + " / " + GameManager.instance.maximumHearts.ToString();

        // Display remaining time of 'Get More Coins' timer on game object
        if (GameManager.instance.getMoreCoinsTimer)
        {
            if (GameManager.instance.timeLeftToNextGetMoreCoins != null && GameManager.instance.timeLeftToNextGetMoreCoins > 0)
            {
                // Remaining seconds become mm:ss, so 125 seconds shows 02:05. The label is only
                // updated while time left is positive.
                System.TimeSpan time = System.TimeSpan.FromSeconds((double)GameManager.instance.timeLeftToNextGetMoreCoins);
                getMoreCoinsTimerText.text = string.Format("{0:D2}:{1:D2}", time.Minutes, time.Seconds);
            }
        }

        // Escape closes the store only when no overlay has frozen it through StoreCanvasState.
        if (Input.GetKeyUp(KeyCode.Escape) && closeStoreEnabled)
            ClosePopup();
    }

    public void InitializeCoinsStore()
    {
        // When the store was opened from unlocking a level, all tabs are hidden, so the coin panel
        // is the only one reachable.
        if (fromUnlockLevel)
        {
            coinsTab.SetActive(false);
            heartsCapacityTab.SetActive(false);
            refillHeartsTab.SetActive(false);
        }
        else
        {
            coinsTab.GetComponent<Image>().sprite = activeTabSprite;
            heartsCapacityTab.GetComponent<Image>().sprite = inactiveTabSprite;
            refillHeartsTab.GetComponent<Image>().sprite = inactiveTabSprite;
        }

        coinsStore.SetActive(true);
        heartsCapacityStore.SetActive(false);
        refillHeartsStore.SetActive(false);

        coinsPurchaseText1.text = coinsPurchase1.ToString();
        coinsPurchaseText2.text = coinsPurchase2.ToString();
        coinsPurchaseText3.text = coinsPurchase3.ToString();

        coinsPriceText1.text = "$" + coinsPrice1.ToString();
        coinsPriceText2.text = "$" + coinsPrice2.ToString();
        coinsPriceText3.text = "$" + coinsPrice3.ToString();
    }

    public void InitializeHeartsCapacityStore()
    {
        coinsTab.GetComponent<Image>().sprite = inactiveTabSprite;
        heartsCapacityTab.GetComponent<Image>().sprite = activeTabSprite;
        refillHeartsTab.GetComponent<Image>().sprite = inactiveTabSprite;

        coinsStore.SetActive(false);
        heartsCapacityStore.SetActive(true);
        refillHeartsStore.SetActive(false);

        heartsCapacityText1.text = "+" + heartsCapacityPurchase1.ToString();
        heartsCapacityText2.text = "+" + heartsCapacityPurchase2.ToString();
        heartsCapacityText3.text = "+" + heartsCapacityPurchase3.ToString();

        heartsCapacityPriceText1.text = heartsCapacityPrice1.ToString();
        heartsCapacityPriceText2.text = heartsCapacityPrice2.ToString();
        heartsCapacityPriceText3.text = heartsCapacityPrice3.ToString();
        // The buy buttons are checked against current coins each time this panel is shown.
        ActivateBuyButtonsTrigger();
    }

    public void InitializeRefillHeartsStore()
    {
        // When the player is out of hearts, the tabs are hidden and the header changes, which
        // leaves only refills and the get-coins button.
        if (noHearts)
        {
            coinsTab.SetActive(false);
            heartsCapacityTab.SetActive(false);
            refillHeartsTab.SetActive(false);
            refillHeartsHeader.text = "YOU RAN OUT OF HEARTS!";
        }
        else
        {
            coinsTab.GetComponent<Image>().sprite = inactiveTabSprite;
            heartsCapacityTab.GetComponent<Image>().sprite = inactiveTabSprite;
            refillHeartsTab.GetComponent<Image>().sprite = activeTabSprite;
        }

        coinsStore.SetActive(false);
        heartsCapacityStore.SetActive(false);
        refillHeartsStore.SetActive(true);
        // The get-coins button gets the pink sprite whenever the refill panel opens, and nothing
        // here sets it back.
        getMoreCoinsButton.GetComponent<Image>().sprite = pinkGetCoinsBtnSprite;

        refillHeartsText1.text = "+" + refillHeartsPurchase1.ToString();
        refillHeartsText2.text = "+" + refillHeartsPurchase2.ToString();
        refillHeartsText3.text = "+" + refillHeartsPurchase3.ToString();

        refillHeartsPriceText1.text = refillHeartsPrice1.ToString();
        refillHeartsPriceText2.text = refillHeartsPrice2.ToString();
        refillHeartsPriceText3.text = refillHeartsPrice3.ToString();
        ActivateBuyButtonsTrigger();
    }

    /// <summary>
    /// Credits the given coins through GameManager. The store closes afterwards only when it was
    /// opened from unlocking a level.
    /// </summary>
    public void BuyCoins(int value)
    {
        GameManager.instance.AddTotalCoins(value);

        // Close the Store screen after purchase if it's from Unlock Level process
        if (fromUnlockLevel) { ClosePopup(); }
    }

    /// <summary>
    /// No coin check happens here, because the button is only interactable if ActivateBuyButtons
    /// found enough coins. Example: with a maximum of 5 and an item of 10, the maximum becomes 15
    /// and current hearts become 15; both are saved, and then the price is deducted.
    /// </summary>
    private void BuyHeartCapacity(int item, int price)
    {
        // Increase hearts capacity
        GameManager.instance.maximumHearts += item;

        // Replenish current hearts to full hearts capacity
        GameManager.instance.currentHearts = GameManager.instance.maximumHearts;

        // Both values are saved under these keys right after the change.
        ZPlayerPrefs.SetInt("lastSavedMaximumHearts", GameManager.instance.maximumHearts);
        ZPlayerPrefs.SetInt("lastSavedHearts", GameManager.instance.currentHearts);

        GameManager.instance.AddTotalCoins(-price);

        ClosePopup();
    }

    /// <summary>
    /// There are three outcomes. If hearts are already full, the full-hearts warning opens. If the
    /// refill would overflow, the exceed warning opens. Otherwise the refill goes through. Example:
    /// current 3, maximum 5 and item 10 give 13, which exceeds 5.
    /// </summary>
    private void BuyRefillHeartsCheck(int item, int price)
    {
        int newTotalHearts = GameManager.instance.currentHearts + item;

        if(GameManager.instance.currentHearts == GameManager.instance.maximumHearts)
        {
            InstantiateHeartsRefillWarningCanvas(false, item, newTotalHearts, price);
        }

        // Exceed maximum hearts warning
        else if (newTotalHearts > GameManager.instance.maximumHearts)
        {
            InstantiateHeartsRefillWarningCanvas(true, item, newTotalHearts, price);
        }
        else
        {
            BuyRefillHeartsConfirmed(newTotalHearts, price);
        }
    }

    /// <summary>
    /// Sets hearts to the given total without clamping it to the maximum, saves it, charges the
    /// price and closes the store.
    /// </summary>
    public void BuyRefillHeartsConfirmed(int newTotalHearts, int price)
    {
        GameManager.instance.currentHearts = newTotalHearts;
        ZPlayerPrefs.SetInt("lastSavedHearts", newTotalHearts);

        GameManager.instance.AddTotalCoins(-price);

        ClosePopup();
    }

    private void StartRewardedAd()
    {
        AdsManager.instance.ShowRewardedAd();
        // The store stays visible but stops taking clicks and Escape until something calls
        // StoreCanvasState(true, 1).
        StoreCanvasState(false, 1);
    }

    private void InstantiateHeartsRefillWarningCanvas(bool exceedMaxHearts, int item, int newTotalHearts, int price)
    {
        // Freezes the store while the warning is on top. The warning receives this store through
        // its uiStore field.
        StoreCanvasState(false, 1);
        UIHeartsRefillWarning heartsRefillWarning = Instantiate(heartsRefillWarningPrefab).GetComponent<UIHeartsRefillWarning>();
        heartsRefillWarning.uiStore = this;

        if (exceedMaxHearts)
        {
            // Shrinks the offer to what fits: with item 10, total 13 and maximum 5, newItem is 10
            // - 8 = 2. The price passed on stays the full tier price.
            int newItem = item - (newTotalHearts - GameManager.instance.maximumHearts);
            heartsRefillWarning.ExceedFullHearts(newItem, price);
        }
        else
        {
            heartsRefillWarning.FullHearts();
        }
    }

    // Activate Buy buttons if user has enough coins
    public void ActivateBuyButtonsTrigger()
    {
        // Checks the tab objects, not the panels. Whenever the tabs are shown, both button sets
        // are updated; when noHearts has hidden the tabs, the noHearts flag alone updates the
        // refill set.
        if (heartsCapacityTab.activeSelf)
            ActivateBuyButtons(heartsCapacityPrice1, heartsCapacityPrice2, heartsCapacityPrice3,
                                            buyHeartsCapacityButton1, buyHeartsCapacityButton2, buyHeartsCapacityButton3);

        if (refillHeartsTab.activeSelf || noHearts)
            ActivateBuyButtons(refillHeartsPrice1, refillHeartsPrice2, refillHeartsPrice3,
                                            buyRefillHeartsButton1, buyRefillHeartsButton2, buyRefillHeartsButton3);
    }

    /// <summary>
    /// Assumes price1 &lt;= price2 &lt;= price3 and enables buttons up to the highest tier the
    /// player can afford. Example: with 60 coins and prices 30, 50 and 90, buttons 1 and 2 are
    /// enabled and button 3 is not.
    /// </summary>
    private void ActivateBuyButtons(int price1, int price2, int price3, Button button1, Button button2, Button button3)
    {
        if (GameManager.instance.totalCoins < price1)
        {
            button1.interactable = false;
            button2.interactable = false;
            button3.interactable = false;
        }
        else if (GameManager.instance.totalCoins >= price1 && GameManager.instance.totalCoins < price2)
        {
            button1.interactable = true;
            button2.interactable = false;
            button3.interactable = false;
        }
        else if (GameManager.instance.totalCoins >= price2 && GameManager.instance.totalCoins < price3)
        {
            button1.interactable = true;
            button2.interactable = true;
            button3.interactable = false;
        }
        else if (GameManager.instance.totalCoins >= price3)
        {
            button1.interactable = true;
            button2.interactable = true;
            button3.interactable = true;
        }
    }

    /// <summary>
    /// Alpha is an int, so the only possible states are fully hidden (0) or fully shown (1). Escape
    /// closing follows blockRaycasts.
    /// </summary>
    public void StoreCanvasState (bool blockRaycasts, int alpha)
    {
        storeCanvasGroup.blocksRaycasts = blockRaycasts;
        storeCanvasGroup.alpha = alpha;
        closeStoreEnabled = blockRaycasts;
    }

    public void ClosePopup()
    {
        // Restores the level selection canvas before destroying the store.
        uiMainMenu.LevelSelectionCanvasState(true, 1);
        Destroy(this.gameObject);
    }


}
