/*
 * Shows the cost to unlock a locked level, chosen by the season tag on the selected level's
 * overlay, and offers either a confirm button or a not-enough-coins button. Confirming charges the
 * coins, enables the level's button, records the unlock in GameManager and removes the overlay,
 * while the other route swaps this popup for the store.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIUnlockLevel : MonoBehaviour
{ 
    public Text coinText; 
    public GameObject yesButton;
    public GameObject notEnoughCoinsButton;  
    public GameObject selectedLockedLevelOverlay;
    public UIMainMenu uiMainMenu;

    /// <summary>
    /// Stays 0 if the overlay has none of the four season tags, and then the yes button shows,
    /// since any coin total is at least 0.
    /// </summary>
    private int coinsRequired = 0;

    // Use this for initialization
    void Start()
    {
        // Check which season the unlock button belongs to
        if (selectedLockedLevelOverlay.CompareTag("Spring")) { coinsRequired = 20; }
        else if (selectedLockedLevelOverlay.CompareTag("Summer")) { coinsRequired = 40; }
        else if (selectedLockedLevelOverlay.CompareTag("Autumn")) { coinsRequired = 80; }
        else if (selectedLockedLevelOverlay.CompareTag("Winter")) { coinsRequired = 100; } ;

        coinText.text = coinsRequired.ToString();


        if (GameManager.instance.totalCoins >= coinsRequired)
        {
            yesButton.SetActive(true);
        }
        else
        {
            notEnoughCoinsButton.SetActive(true);
        }
    }

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
            ClosePopup();
    }

    public void UnlockLevel()
    {
        GameManager.instance.AddTotalCoins(-coinsRequired);
        // The overlay's parent is the level button. Its name needs at least three
        // underscore-separated parts with a number in the third, e.g. "A_B_12" gives 12; otherwise
        // int.Parse throws.
        selectedLockedLevelOverlay.transform.parent.gameObject.GetComponent<Button>().interactable = true;

        string[] nameParts = selectedLockedLevelOverlay.transform.parent.name.Split('_');
        int levelNum = int.Parse(nameParts[2]);

        GameManager.instance.UnlockLevel(levelNum);

        Destroy(selectedLockedLevelOverlay);

        ClosePopup();
    }
    
    public void NotEnoughCoins()
    {
        // Destroys this popup without restoring the level selection canvas, unlike ClosePopup; the
        // store restores it when it closes.
        uiMainMenu.InstantiateStore(false, true);
        Destroy(this.gameObject);
    }

    public void ClosePopup()
    {
        uiMainMenu.LevelSelectionCanvasState(true, 1);
        Destroy(this.gameObject);
    }


}
