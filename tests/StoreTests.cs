/*
 * Exercises the coin economy: in-app coin packs and ad removal, heart capacity and refills bought
 * with coins, level unlocks, the rewarded video and the game-over banner. Helpers read whether the
 * store takes input from its CanvasGroup, the feedback popup's text and the interactable flags of
 * named buttons. Each test can then check that a popup blocks the store and that closing it gives
 * input back. Purchases are declined unless the next one is approved, so both paths can be shown.
 * The last test reaches IAPManager's private static controller by reflection to force the error
 * messages.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Store, unlocking levels, ads and purchases, video reward; then the rules
/// and error paths they rest on.
/// </summary>
public class StoreTests : GameTest
{
    static GameObject Store { get { return Find<UIStore>().gameObject; } }

    /// <summary>
    /// A popup over the store turns blocksRaycasts off; seeing it true again shows the popup
    /// released the store.
    /// </summary>
    static bool StoreTakesInput { get { return Store.GetComponent<CanvasGroup>().blocksRaycasts; } }

    static string Feedback { get { return Find<UIFeedback>().feedbackText.text; } }

    static bool[] Interactable(params string[] buttons)
    {
        // Returns the flags in the order given, so a whole row of price tiers is compared at once.
        return System.Array.ConvertAll(buttons, b => Find(b).GetComponent<Button>().interactable);
    }

    /// <summary>
    /// On the main menu coins count up over half a second.
    /// </summary>
    static void GiveCoins(int coins)
    {
        Game.AddTotalCoins(coins);
        // Waits a full second so the count-up has finished before coins are read.
        Engine.Run(1f);
    }

    static void KillPlayer()
    {
        // Every caller relies on the loss panel being up half a second after the kill zone.
        MovePlayer(Scenes.KillZonePosition);
        Engine.Run(0.5f);
        Assert.True(Shows("OH NO!"));
    }

    [Fact]
    public void CoinPackIsDeclinedUntilThePurchaseIsApproved()
    {
        LaunchToMainMenu();
        Click("Button_Store");
        Assert.Equal("100", Find<UIStore>().coinsPurchaseText1.text);

        // Without approval the purchase fails as declined. The loading overlay is gone, the
        // feedback popup blocks the store until closed, and no coins are added.
        Click("Button_BuyPack1");
        Assert.Equal("Purchase failed: PaymentDeclined", Feedback);
        Assert.False(StoreTakesInput);
        Assert.Null(GameObject.Find("Loading(Clone)"));
        Click(Find<UIFeedback>().gameObject, "Button_CloseFeedback");
        Assert.Null(Object.FindObjectOfType<UIFeedback>());
        Assert.True(StoreTakesInput);
        Assert.Equal(0, Game.totalCoins);

        // The approval covers one purchase; pack 2 adds 250 coins, shown in the store after the
        // count-up, with no popup left.
        UnityPurchasing.ApproveNextPurchase();
        Click("Button_BuyPack2");
        Engine.Run(1f);
        Assert.Equal(250, Game.totalCoins);
        Assert.Equal("250", Find<UIStore>().curCoinsText.text);
        Assert.True(StoreTakesInput);
        Assert.Null(Object.FindObjectOfType<UIFeedback>());
    }

    [Fact]
    public void HeartCapacityAndRefillsAreBoughtWithCoins()
    {
        LaunchToMainMenu();
        // With 200 coins, capacity tier 1 costs 150, leaving 50. It raises both maximum and
        // current hearts to 25, closes the store and saves the new maximum.
        GiveCoins(200);
        Click("Button_Store");
        Click("Tab_HeartsCapacity");
        Click("Button_BuyCapacity1");
        Engine.Run(1f);
        Assert.Null(Object.FindObjectOfType<UIStore>());
        Assert.Equal(25, Game.maximumHearts);
        Assert.Equal(25, Game.currentHearts);
        Assert.Equal(50, Game.totalCoins);
        Assert.Equal(25, ZPlayerPrefs.GetInt("lastSavedMaximumHearts"));

        // Refill tier 1 at 10 of 25 hearts costs 30 coins (50 down to 20) for 5 hearts. That gives
        // 15, which is saved.
        Game.currentHearts = 10;
        Click("Button_Store");
        Click("Tab_RefillHearts");
        Click("Button_BuyRefill1");
        Engine.Run(1f);
        Assert.Null(Object.FindObjectOfType<UIStore>());
        Assert.Equal(15, Game.currentHearts);
        Assert.Equal(20, Game.totalCoins);
        Assert.Equal(15, ZPlayerPrefs.GetInt("lastSavedHearts"));
    }

    [Fact]
    public void RewardedAdInTheStoreGivesTenCoinsThenTheButtonCoolsDown()
    {
        LaunchToMainMenu();
        Click("Button_Store");
        // The rewarded video's popup offers 10 coins and blocks the store.
        Click("Button_GetMoreCoins");
        GameObject reward = Find<UIVideoReward>().gameObject;
        Assert.Equal("10", Find<UIVideoReward>().coinsAddedText.text);
        Assert.False(StoreTakesInput);

        // The cooldown starts on the next once-a-second tick; the tick after shows it.
        Engine.Run(2f);
        UIStore store = Find<UIStore>();
        Assert.False(store.getMoreCoinsButton.interactable);
        Assert.True(store.getMoreCoinsTimerText.enabled);
        // The countdown starts at ten minutes, so two seconds in it shows 10:00 or a few seconds
        // less.
        Assert.Matches("^(10:00|09:5[0-9])$", store.getMoreCoinsTimerText.text);

        // Closing the popup credits the 10 coins and releases the store, while the cooldown keeps
        // the button off.
        Click(reward, "Button_CloseVideoReward");
        Engine.Run(1f);
        Assert.Equal(10, Game.totalCoins);
        Assert.True(StoreTakesInput);
        Assert.False(store.getMoreCoinsButton.interactable);

        // The cooldown holds for a store opened again.
        Click("Button_CloseStore");
        Click("Button_Store");
        Assert.False(Find<UIStore>().getMoreCoinsButton.interactable);
        Assert.True(Find<UIStore>().getMoreCoinsTimerText.enabled);
    }

    [Fact]
    public void LevelUnlockedWithCoinsStaysUnlockedAfterARestart()
    {
        LaunchToMainMenu();
        // With 50 coins, level 9 costs 40 (its overlay is summer), leaving 10.
        GiveCoins(50);
        Click("Button_Play");
        GameObject button = Find("Level_Button_9");
        Assert.False(button.GetComponent<Button>().interactable);

        // Clicking the lock child opens the unlock popup showing the price.
        Click(button, "Lock");
        Assert.Equal("40", Find<UIUnlockLevel>().coinText.text);
        Click("Button_Unlock");
        Engine.Run(1f);
        Assert.Null(Object.FindObjectOfType<UIUnlockLevel>());
        // Unlocking removes the lock child, makes the button interactable and gives the level list
        // its input back.
        Assert.True(button.GetComponent<Button>().interactable);
        Assert.Null(Child(button, "Lock"));
        Assert.Equal(10, Game.totalCoins);
        Assert.True(Find("LevelSelectionCanvas").GetComponent<CanvasGroup>().blocksRaycasts);

        Application.Quit();
        // After a restart the unlock and the remaining coins persist, while the next level stays
        // locked.
        NewProcess();
        LaunchToMainMenu();
        Click("Button_Play");
        button = Find("Level_Button_9");
        Assert.True(button.GetComponent<Button>().interactable);
        Assert.Null(Child(button, "Lock"));
        Assert.False(Find("Level_Button_10").GetComponent<Button>().interactable);
        Assert.Equal(10, Game.totalCoins);
    }

    [Fact]
    public void ShortOfCoinsTheUnlockGoesToTheCoinStoreAndBack()
    {
        LaunchToMainMenu();
        Click("Button_Play");
        // The price by the overlay's season: levels 1, 9, 17, 25 are spring to winter.
        foreach (var (level, price) in new[] { (1, "20"), (9, "40"), (17, "80"), (25, "100") })
        {
            Click(Find("Level_Button_" + level), "Lock");
            Assert.Equal(price, Find<UIUnlockLevel>().coinText.text);
            // With no coins the unlock button is absent and the not-enough-coins button is offered
            // instead.
            Assert.Null(GameObject.Find("Button_Unlock"));
            Click("Button_CloseUnlock");
        }
        Click(Find("Level_Button_17"), "Lock");
        // That button closes the unlock popup and opens the store on its coin packs only, with
        // every tab hidden and the level list blocked.
        Click("Button_NotEnoughCoins");

        Assert.Null(Object.FindObjectOfType<UIUnlockLevel>());
        Assert.Null(GameObject.Find("Tab_Coins"));
        Assert.Null(GameObject.Find("Tab_HeartsCapacity"));
        Assert.Null(GameObject.Find("Tab_RefillHearts"));
        Assert.NotNull(Find("CoinsStore"));
        Assert.False(Find("LevelSelectionCanvas").GetComponent<CanvasGroup>().blocksRaycasts);

        // A bought pack closes the store and gives the level selection back.
        UnityPurchasing.ApproveNextPurchase();
        // Pack 1 gives 100 coins; the store closes itself and frees the level list.
        Click("Button_BuyPack1");
        Engine.Run(1f);
        Assert.Null(Object.FindObjectOfType<UIStore>());
        Assert.Equal(100, Game.totalCoins);
        Assert.True(Find("LevelSelectionCanvas").GetComponent<CanvasGroup>().blocksRaycasts);

        Click(Find("Level_Button_17"), "Lock");
        // Level 17 costs 80, leaving 20 of the 100.
        Click("Button_Unlock");
        Engine.Run(1f);
        Assert.Equal(20, Game.totalCoins);
        Assert.True(Game.levelUnlocked[17]);
    }

    [Fact]
    public void BannerShowsOnGameOverUntilAdsAreRemoved()
    {
        LaunchToMainMenu();
        PlayLevel(3);
        KillPlayer();
        // A loss shows the banner, and going back to the main menu hides it.
        Assert.True(AdinCube.Banner.shown);
        Click("Button_MainMenu");
        Engine.Run(0.5f);
        Assert.False(AdinCube.Banner.shown);

        Click("Button_Options");
        UnityPurchasing.ApproveNextPurchase();
        // Approved ad removal hides both the removal and restore buttons and stores the flag as 1.
        // Later losses, including after a restart, show no banner.
        Click("Button_RemoveAds");
        Assert.Null(GameObject.Find("Button_RemoveAds"));
        Assert.Null(GameObject.Find("Button_RestorePurchases"));
        Assert.Equal(1, ZPlayerPrefs.GetInt("Remove Ads"));

        PlayLevel(3);
        KillPlayer();
        Assert.False(AdinCube.Banner.shown);

        Application.Quit();
        NewProcess();
        LaunchToMainMenu();
        PlayLevel(3);
        KillPlayer();
        Assert.False(AdinCube.Banner.shown);
    }

    [Fact]
    public void RestorePurchasesIsNotSupportedOnAndroid()
    {
        LaunchToMainMenu();
        Click("Button_Options");
        Click("Button_RestorePurchases");
        // Restore only reports that it is not supported; closing the popup gives the options
        // canvas its input back.
        Assert.Contains("not supported", Feedback);
        Click(Find<UIFeedback>().gameObject, "Button_CloseFeedback");
        Assert.Null(Object.FindObjectOfType<UIFeedback>());
        Assert.True(Find("OptionsCanvas").GetComponent<CanvasGroup>().blocksRaycasts);
    }

    // The earn-coins button shows on a won level's panel.
    [Fact]
    public void VideoRewardFromTheGameOverPanelAddsTenCoinsAndGoesToTheMainMenu()
    {
        LaunchToMainMenu();
        PlayLevel(3);
        MovePlayer(Scenes.ExitPosition);
        Engine.Run(4f);
        Assert.True(Shows("YOU ESCAPED!"));

        // The reward popup replaces the game-over canvas. Closing it goes to the main menu, where
        // the coin text shows 10 and the level list is open.
        Click("Button_GetMoreCoins");
        Assert.Null(GameObject.Find("GameOverCanvas"));
        UIVideoReward reward = Find<UIVideoReward>();
        Assert.Equal("10", reward.coinsAddedText.text);

        Click(reward.gameObject, "Button_CloseVideoReward");
        Engine.Run(0.5f);
        Assert.Equal("Scene_MainMenu", ActiveScene);
        Assert.Equal(10, Game.totalCoins);
        Assert.Equal("10", Find("CoinText").GetComponent<Text>().text);
        Assert.NotNull(Find("LevelSelectionCanvas"));
    }

    // Rules: each tier's buy button is enabled once the coins reach its price, also in the
    // no-hearts store whose tabs are hidden.
    [Fact]
    public void BuyButtonsFollowThePriceTiers()
    {
        LaunchToMainMenu();
        GiveCoins(50);
        // With no hearts the tutorial button opens the store on the refill page, under the
        // out-of-hearts heading, with its tabs hidden.
        Game.currentHearts = 0;
        Click("Button_Play");
        Click("Level_Button_0");
        Assert.Equal("YOU RAN OUT OF HEARTS!", Find<UIStore>().refillHeartsHeader.text);
        Assert.Null(GameObject.Find("Tab_RefillHearts"));
        // With 50 coins, refill tiers 1 (30) and 2 (50, as charged below) are affordable and tier
        // 3 is not.
        Assert.Equal(new[] { true, true, false }, Interactable("Button_BuyRefill1", "Button_BuyRefill2", "Button_BuyRefill3"));
        Click("Button_CloseStore");

        Game.currentHearts = Game.maximumHearts;
        Click("Button_Store");
        Click("Tab_HeartsCapacity");
        // Fifty coins buy no capacity tier, since tier 1 alone costs 150.
        Assert.Equal(new[] { false, false, false }, Interactable("Button_BuyCapacity1", "Button_BuyCapacity2", "Button_BuyCapacity3"));
        Click("Button_CloseStore");

        GiveCoins(150);
        Click("Button_Store");
        Click("Tab_HeartsCapacity");
        // With 200 coins, capacity tiers 1 and 2 are affordable and tier 3 is not.
        Assert.Equal(new[] { true, true, false }, Interactable("Button_BuyCapacity1", "Button_BuyCapacity2", "Button_BuyCapacity3"));
    }

    // Rules: full hearts buy nothing; an overfill offers what fits at the tier's price.
    [Fact]
    public void RefillWarnsWhenHeartsAreFullOrWouldOverflow()
    {
        LaunchToMainMenu();
        GiveCoins(100);
        Click("Button_Store");
        Click("Tab_RefillHearts");
        // Refilling at the full 20 hearts warns, offers only a CLOSE button, blocks the store and
        // takes no coins.
        Click("Button_BuyRefill1");
        UIHeartsRefillWarning warning = Find<UIHeartsRefillWarning>();
        Assert.Equal("Your hearts are already full.", warning.warningText.text);
        Assert.Null(GameObject.Find("Button_Sure"));
        Assert.Equal("CLOSE", warning.noThanksButton.GetComponentInChildren<Text>().text);
        Assert.False(StoreTakesInput);
        Click(warning.gameObject, "Button_NoThanks");
        Assert.Null(Object.FindObjectOfType<UIHeartsRefillWarning>());
        Assert.True(StoreTakesInput);
        Assert.Equal(100, Game.totalCoins);

        // At 17 of 20 hearts, refill tier 2 would overflow. The warning offers the 3 that fit, and
        // Sure buys them at the tier's full 50, ending at 20 hearts and 50 coins.
        Game.currentHearts = 17;
        Click("Button_BuyRefill2");
        warning = Find<UIHeartsRefillWarning>();
        Assert.Equal("You can only refill 3 hearts.", warning.warningText.text);
        Click(warning.gameObject, "Button_Sure");
        Engine.Run(1f);
        Assert.Null(Object.FindObjectOfType<UIStore>());
        Assert.Equal(20, Game.currentHearts);
        Assert.Equal(50, Game.totalCoins);
        Assert.Equal(20, ZPlayerPrefs.GetInt("lastSavedHearts"));
    }

    // Error paths: the billing service not initialised (as after OnInitializeFailed), or a product
    // it does not offer.
    [Fact]
    public void BillingNotInitialisedOrProductUnavailableIsTold()
    {
        LaunchToMainMenu();
        // The controller is read by reflection from IAPManager's private static field.
        FieldInfo controllerField = typeof(IAPManager).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static);
        IStoreController controller = (IStoreController)controllerField.GetValue(null);

        // The stand-in has no switch for an unavailable product: the store would report it so.
        typeof(Product).GetField("availableToPurchase").SetValue(controller.products.WithID(IAPManager.PRODUCT_COINSPURCHASE3), false);
        // With pack 3 marked unavailable, buying it reports so, and closing the popup gives the
        // store back.
        Click("Button_Store");
        Click("Button_BuyPack3");
        Assert.Equal("This item is not available for purchase.", Feedback);
        Click(Find<UIFeedback>().gameObject, "Button_CloseFeedback");
        Assert.True(StoreTakesInput);
        Click("Button_CloseStore");

        // Clearing the controller makes both removal and restore report the store as unavailable.
        // The options canvas regains input and the ads flag stays 0.
        controllerField.SetValue(null, null);
        Click("Button_Options");
        Click("Button_RemoveAds");
        Assert.Equal("The store is not available. Please try again later.", Feedback);
        Click(Find<UIFeedback>().gameObject, "Button_CloseFeedback");
        Click("Button_RestorePurchases");
        Assert.Equal("Restore failed. The store is not available.", Feedback);
        Click(Find<UIFeedback>().gameObject, "Button_CloseFeedback");
        Assert.True(Find("OptionsCanvas").GetComponent<CanvasGroup>().blocksRaycasts);
        Assert.Equal(0, ZPlayerPrefs.GetInt("Remove Ads"));
    }
}
