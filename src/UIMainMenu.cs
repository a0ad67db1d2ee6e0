using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Main menu screen: level selection, options, store and unlock popups. Registers itself and its
/// texts with GameManager in Awake.
/// </summary>
public class UIMainMenu : MonoBehaviour
{
    public GameObject countdownTimer;
    public Text levelSelectionCoinText;

    /// <summary>
    /// Inactive until opened; needs a CanvasGroup.
    /// </summary>
    public GameObject levelSelectionCanvas;

    /// <summary>
    /// Stays active so AudioManager finds its sliders; shown and hidden through its CanvasGroup.
    /// </summary>
    public GameObject optionsCanvas;
    public Slider musicSlider;
    public Slider soundSlider;

    public GameObject removeAdsButton;
    public GameObject restorePurchaseButton;

    public GameObject storePrefab;
    public GameObject unlockLevelPrefab;

    void Awake()
    {
        GameManager.instance.uiMainMenu = this;
        GameManager.instance.countdownTimer = countdownTimer;
        GameManager.instance.levelSelectionCoinText = levelSelectionCoinText;
        // The game over panel turns quitting off; the main menu turns it back on.
        GameManager.instance.quitEnabled = true;

        musicSlider.onValueChanged.AddListener(AudioManager.instance.AdjustMusic);
        soundSlider.onValueChanged.AddListener(AudioManager.instance.AdjustSound);
    }

    void Start()
    {
        levelSelectionCoinText.text = GameManager.instance.totalCoins.ToString();

        // Coming back from a level (GameLoader.LoadMainMenu) goes straight to level selection.
        if (GameManager.instance.loadLevelSelect)
        {
            OpenLevelSelection();
            GameManager.instance.loadLevelSelect = false;
        }
    }

    void Update()
    {
        countdownTimer.GetComponent<Text>().text = GameManager.instance.countdownTimerText;
    }

    public void OpenLevelSelection()
    {
        levelSelectionCanvas.SetActive(true);
        LevelSelectionCanvasState(true, 1);
    }

    public void LevelSelectionCanvasState(bool blockRaycasts, int alpha)
    {
        CanvasGroup canvasGroup = levelSelectionCanvas.GetComponent<CanvasGroup>();
        canvasGroup.blocksRaycasts = blockRaycasts;
        canvasGroup.alpha = alpha;
    }

    public void OptionsCanvasState(bool blockRaycasts, int alpha)
    {
        CanvasGroup canvasGroup = optionsCanvas.GetComponent<CanvasGroup>();
        canvasGroup.blocksRaycasts = blockRaycasts;
        canvasGroup.alpha = alpha;
    }

    /// <summary>
    /// While the options are open, Escape closes them and the volume sliders click.
    /// </summary>
    public void OpenOptionsPanel()
    {
        OptionsCanvasState(true, 1);
        GameManager.instance.closeOptionsEnabled = true;
        AudioManager.instance.playSound = true;
    }

    public void CloseOptionsPanel()
    {
        OptionsCanvasState(false, 0);
        GameManager.instance.closeOptionsEnabled = false;
        AudioManager.instance.playSound = false;
    }

    public void OpenStore()
    {
        InstantiateStore(false, false);
    }

    /// <summary>
    /// The flags are set before the store's Start, which picks the opening tab from them.
    /// </summary>
    public void InstantiateStore(bool noHearts, bool fromUnlockLevel)
    {
        UIStore uiStore = Instantiate(storePrefab).GetComponent<UIStore>();
        uiStore.uiMainMenu = this;
        uiStore.noHearts = noHearts;
        uiStore.fromUnlockLevel = fromUnlockLevel;

        LevelSelectionCanvasState(false, 1);
    }

    /// <summary>
    /// Called by a locked level's overlay with itself; the popup reads the season from its tag.
    /// </summary>
    public void InstantiateUnlockLevel(GameObject lockedOverlay)
    {
        UIUnlockLevel uiUnlockLevel = Instantiate(unlockLevelPrefab).GetComponent<UIUnlockLevel>();
        uiUnlockLevel.selectedLockedLevelOverlay = lockedOverlay;
        uiUnlockLevel.uiMainMenu = this;

        LevelSelectionCanvasState(false, 1);
    }

    /// <summary>
    /// Opens the game's store page.
    /// </summary>
    public static void RateGameLink()
    {
        Application.OpenURL("market://details?id=" + Application.identifier);
    }
}
