/*
 * Shows the coins earned from a rewarded video and credits them when closed, then either returns
 * to an open store or loads the main menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIVideoReward : MonoBehaviour
{
    public Text coinsAddedText;
    private int coinsAdded = 10;

    public GameObject uiStore;

    // Use this for initialization
    void Start()
    {
        coinsAddedText.text = coinsAdded.ToString();
    }

    private void Update()
    {
        // Escape goes through ClosePopup, so it grants the coins too.
        if (Input.GetKeyUp(KeyCode.Escape))
            ClosePopup();
    }

    public void ClosePopup()
    {
        // If called from Refill Hearts popup
        if (uiStore != null)
        {
            // Uses the store registered in GameManager, while the uiStore field only picks the
            // branch. This call unfreezes the store that StartRewardedAd froze.
            GameManager.instance.uiStore.StoreCanvasState(true, 1);
            GameManager.instance.AddTotalCoins(coinsAdded);
            Destroy(this.gameObject);
        }
        // If called from Play popup
        else
        {
            GameManager.instance.AddTotalCoins(coinsAdded);
            GameObject.FindGameObjectWithTag("MainCamera").GetComponent<GameLoader>().LoadMainMenu();
        }
    }


}
