/*
 * Popup the store shows when a heart refill can't go ahead as asked. It closes on Escape or
 * through a button, and it destroys itself either way.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHeartsRefillWarning : MonoBehaviour {

    public UIStore uiStore;
    public Text warningText;
    public GameObject sureButton;
    public GameObject noThanksButton;

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
            ClosePopup();
    }

    public void FullHearts()
    {
        warningText.text = "Your hearts are already full.";
        sureButton.SetActive(false);
        noThanksButton.GetComponentInChildren<Text>().text = "CLOSE";
    }

    public void ExceedFullHearts(int addedHearts, int price)
    {
        warningText.text = "You can only refill " + addedHearts.ToString() + " hearts.";
        // The listener refills to GameManager.instance.maximumHearts rather than adding
        // addedHearts, which appears only in the message.
        sureButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            ConfirmPurchase(GameManager.instance.maximumHearts, price);
        });
    }

    void ConfirmPurchase(int newTotalHearts, int price)
    {
        uiStore.BuyRefillHeartsConfirmed(newTotalHearts, price);
        Destroy(this.gameObject);
    }

    public void ClosePopup()
    {
        // Hands control back to the store before the popup destroys itself.
        uiStore.StoreCanvasState(true,1);
        Destroy(this.gameObject);
    }
}
