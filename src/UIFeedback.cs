using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup telling the result of a purchase or a restore; IAPManager sets one flag after Instantiate.
/// </summary>
public class UIFeedback : MonoBehaviour
{
    public Text feedbackText;

    public bool restorePurchaseFail;
    public bool restorePurchaseSuccess;
    public bool restorePurchaseNoRestore;
    public bool restorePurchaseWrongPlatform;

    public bool purchaseNotAvailable;
    public bool purchaseNotInitialised;
    public bool purchaseFail;
    public string failureReason;

    void Start()
    {
        if (restorePurchaseFail)
            feedbackText.text = "Restore failed. The store is not available.";
        else if (restorePurchaseSuccess)
            feedbackText.text = "Your purchases have been restored.";
        else if (restorePurchaseNoRestore)
            feedbackText.text = "There are no purchases to restore.";
        else if (restorePurchaseWrongPlatform)
            feedbackText.text = "Restoring purchases is not supported on this device.";
        else if (purchaseNotAvailable)
            feedbackText.text = "This item is not available for purchase.";
        else if (purchaseNotInitialised)
            feedbackText.text = "The store is not available. Please try again later.";
        else if (purchaseFail)
            feedbackText.text = "Purchase failed: " + failureReason;
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
            ClosePopup();
    }

    /// <summary>
    /// Gives back what the flow blocked: the options after a restore, else the store or level
    /// selection.
    /// </summary>
    public void ClosePopup()
    {
        if (restorePurchaseFail || restorePurchaseSuccess || restorePurchaseNoRestore || restorePurchaseWrongPlatform)
            GameManager.instance.uiMainMenu.OptionsCanvasState(true, 1);
        else
            IAPManager.instance.PurchasesBgCanvasStates(true);

        Destroy(gameObject);
    }
}
