/*
 * Keeps one game-wide controller that lasts across scene loads and owns the player's hearts, coin
 * balance, level unlock flags and the end-of-level panel, and reports results to Play Games
 * achievements and leaderboards. Awake keeps the first instance, restores saved values and starts
 * InitHeartsTimer once per second. That tick rebuilds heart regeneration and the free-coins
 * cooldown from Unix-second timestamps saved in PlayerPrefs, so time spent with the app closed
 * still counts; hearts, coins and level flags go to ZPlayerPrefs instead. Each scene load
 * refreshes buildIndex and mainMenuScreen, which decide how coins are shown, what Escape does,
 * whether a level costs a heart and which panel rows GameOverPanel shows. Going to the background
 * or quitting saves hearts and schedules a local notification for when they would be full.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System;
using GooglePlayGames;

public class GameManager : MonoBehaviour {
    /// <summary>
    /// Static handle for other scripts; the methods here read and write state through it, so the
    /// surviving copy's fields are the ones that change.
    /// </summary>
    public static GameManager instance = null;

    /// <summary>
    /// Inspector defaults only; Awake replaces current and maximum hearts with saved values when
    /// their keys exist.
    /// </summary>
    public int currentHearts = 20;
    public int maximumHearts = 20;
	/// <summary>
	/// Length of one regeneration block in seconds; each heart, the catch-up arithmetic and the
	/// notification delay are built from multiples of it.
	/// </summary>
	public int heartRegenSeconds = 180;


    public GameObject countdownTimer;
    public Text levelSelectionCoinText;
    public GameObject gameOverCanvas;
	public GameObject nextLevelButton;
	public GameObject restartButton;
	public GameObject levelStatusText;
	public GameObject getMoreCoinsButton;
    public GameObject guiCanvas;
    public GameObject controller;
    public CameraController camController;
    public UIMainMenu uiMainMenu;
    public GameObject optionsCanvas;
    public UIStore uiStore;
    public GameObject ratingCanvas;
    public GameObject videoRewardPrefab;
    public GameObject endGameCanvas;
    public GameObject quitCanvas;
    public AudioClip multipleCoinsAudioClip;

    public Text heartNumberText;

    /// <summary>
    /// Receives the mm:ss text built by UpdateHeartTickDisplay; nothing in this class copies it
    /// into a Text.
    /// </summary>
    public string countdownTimerText;


    public Text totalCoinsText;
    public int totalCoins;
    public Text totalTimeText;
    public GameTimer gameTimer;

    public string curLevelName;
    public string curLevelNumber;

    public bool loadLevelSelect;
    public bool mainMenuScreen;

    public bool quitCanvasActive;
    public bool gamePaused = false;

    public bool quitEnabled = false;
    public bool closeOptionsEnabled = false;

    /// <summary>
    /// True while the free-coins cooldown runs; GameOverPanel hides the get-more-coins button on a
    /// win while it is set.
    /// </summary>
    public bool getMoreCoinsTimer;
    /// <summary>
    /// Request flag set by ActivateGetMoreCoinsTimer; the next timer tick that finds no saved
    /// cooldown turns it into a 600 second cooldown.
    /// </summary>
    public bool activateGetMoreCoinsTimer;

    /// <summary>
    /// Build index of the active scene, cached on each scene load; achievement and leaderboard
    /// calls use this minus 2 as the level number.
    /// </summary>
    public int buildIndex;
    /// <summary>
    /// Indexed by level; Awake writes slot 0 and CheckUnlockedLevels walks every slot, so its
    /// length has to cover both.
    /// </summary>
    public bool[] levelUnlocked;

	/// <summary>
	/// Hearts earned during the current tick; reset to 0 after being added so nothing carries into
	/// the next tick.
	/// </summary>
	int heartToGive = 0;

    //heart regeneration timestamp in secs
    int? nextHeartRegenTimestamp = null;
    /// <summary>
    /// Seconds until the next heart; zero or negative means at least one whole block has already
    /// elapsed, for example while the app was closed.
    /// </summary>
    int? timeLeftToNextRegen = null;
	/// <summary>
	/// Whole blocks elapsed beyond the first one during catch-up.
	/// </summary>
	int timeBlockPassed = 0;

    /// <summary>
    /// Unix epoch in UTC, the base every saved timestamp is measured from.
    /// </summary>
    static DateTime epochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// Seconds until hearts are full, recomputed on each tick and used as the notification delay.
    /// </summary>
    int secondsNeededToFullHealth = 0;

    //getMoreCoins or earn coins
	public int? nextGetMoreCoinsTimestamp = null;
	/// <summary>
	/// Seconds left on the free-coins cooldown, refreshed on each tick while it runs.
	/// </summary>
	public int? timeLeftToNextGetMoreCoins = null;

    void Awake()
    {
        //If instance does not yet have value
        if (instance == null)
        {
            //assign to this
            instance = this;
        }
        else if (instance != this)
        {
            // Only the first GameManager survives; later copies from reloaded scenes are destroyed
            // so there is one timer and one balance; the copy runs none of the setup below.
            Destroy(gameObject);
            return;
        }

        // Keeps this object across scene changes so hearts, coins and the timer survive level
        // loads.
        DontDestroyOnLoad(gameObject);
		// Runs the heart and cooldown tick at once and then every second for as long as this
		// object lives.
		InvokeRepeating("InitHeartsTimer", 0f, 1f);
        // Level 0 is unlocked again on every launch, before the saved flags are read in Start.
        UnlockLevel(0);

        // Saved values win over the defaults only when their key exists, so a first launch keeps
        // 20 of 20 hearts and the default coin total.
        if (ZPlayerPrefs.HasKey("lastSavedHearts"))
            instance.currentHearts = ZPlayerPrefs.GetInt("lastSavedHearts");

        if (ZPlayerPrefs.HasKey("lastSavedMaximumHearts"))
            instance.maximumHearts = ZPlayerPrefs.GetInt("lastSavedMaximumHearts");

        if (ZPlayerPrefs.HasKey("lastSavedTotalCoins"))
            instance.totalCoins = ZPlayerPrefs.GetInt("lastSavedTotalCoins");
    }


    /// <summary>
    /// Start runs after Awake; cancelling notification 1 drops any full-hearts reminder while the
    /// player is in the app.
    /// </summary>
    void Start () { 
        CheckUnlockedLevels();
        LocalNotification.CancelNotification(1);
    }

    /// <summary>
    /// Subscribing in OnEnable and unsubscribing in OnDisable ties the scene callback to this
    /// object's lifetime, so a destroyed duplicate stops receiving it.
    /// </summary>
    void OnEnable() {
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }

    void OnDisable() {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode) {
        // The cached index has to be set before MainMenuScreenCheck reads it.
        instance.buildIndex = SceneManager.GetActiveScene().buildIndex;
        MainMenuScreenCheck();
    }

    void Update () {

        // One Escape press can both open the quit dialog and close the options panel when both
        // flags are set.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // quitCanvasActive keeps a second dialog from stacking on an open one.
            if (instance.quitEnabled && !instance.quitCanvasActive)
            {
                UIQuit quitObject = Instantiate(quitCanvas).GetComponent<UIQuit>();
                // On the main menu the dialog gets the menu; inside an unpaused level the joystick
                // controller is hidden and handed to the dialog; in a paused level it gets
                // neither.
                if (instance.mainMenuScreen)
                {
                    quitObject.uiMainMenu = uiMainMenu;
                }
                else if (!instance.gamePaused)
                {
                    quitObject.uiJoystickController = controller.GetComponentInChildren<UIJoystickController>();
                    instance.controller.SetActive(false);

                    quitObject.controller = controller;
                }
            }
            
            if (instance.closeOptionsEnabled)
            {
                instance.uiMainMenu.CloseOptionsPanel();
            }
            
        }
    }


    /// <summary>
    /// Rebuilds levelUnlocked from saved flags: a missing key is created as 0 and counts as locked,
    /// 0 is locked and any other value unlocked. Keys come from DataLevels.LevelNumber at the same
    /// index, so that table needs at least as many entries as the array.
    /// </summary>
    void CheckUnlockedLevels()
    {
        for (int i = 0; i < instance.levelUnlocked.Length; i++)
        {
			if (!ZPlayerPrefs.HasKey(DataLevels.LevelNumber [i]))
            {
				ZPlayerPrefs.SetInt(DataLevels.LevelNumber [i], 0);
                instance.levelUnlocked[i] = false;
            }
			else if (ZPlayerPrefs.GetInt(DataLevels.LevelNumber [i]) == 0)
            {
                instance.levelUnlocked[i] = false;
            }
            else
            {
                instance.levelUnlocked[i] = true;
            }
        }
    }

    /// <summary>
    /// The new total is saved at once, before the display catches up. On the main menu the
    /// in-memory balance climbs over about half a second in CoinCounter with a sound; in other
    /// scenes it changes in one step.
    /// </summary>
    public void AddTotalCoins(int coinsAdded)
    {
        ZPlayerPrefs.SetInt("lastSavedTotalCoins", instance.totalCoins + coinsAdded);
        if (instance.mainMenuScreen)
        {
            AudioManager.instance.PlaySingle2(multipleCoinsAudioClip);
            StartCoroutine(CoinCounter(coinsAdded));
        }
        else
        {
            instance.totalCoins += coinsAdded;
        }
    }

    /// <summary>
    /// Adds a tenth of the amount in each of ten steps, 0.05 s apart, about half a second overall.
    /// With integer division 55 coins gives 5 per step, and the first step also adds the 5 left over.
    /// </summary>
    IEnumerator CoinCounter(int coinsAdded)
    {
        int counter = 0;
        while (counter < 10)
        {
            // Only the first step adds the remainder, so the ten steps always sum to exactly
            // coinsAdded.
            instance.totalCoins += coinsAdded / 10 + (counter == 0 ? coinsAdded % 10 : 0);
            levelSelectionCoinText.text = instance.totalCoins.ToString();
            // The store is optional; when present its coin text and buy buttons are refreshed at
            // every step.
            if (uiStore != null)
            {
                uiStore.curCoinsText.text = instance.totalCoins.ToString();
                uiStore.ActivateBuyButtonsTrigger();
            }
            counter++;
            // WaitForSeconds uses scaled time, so while Time.timeScale is 0 the remaining steps
            // wait until time is unfrozen.
            yield return new WaitForSeconds(0.05f);
        }

        yield return null;
    }

    /// <summary>
    /// Shows the end-of-level panel with the given heading: "OH NO!" is a loss and "YOU ESCAPED!" a
    /// win, and any other text gets only the shared steps. Camera, controls, GUI and the first
    /// object tagged Effects are switched off before hearts and coins are filled in.
    /// </summary>
    public void GameOverPanel(string canvasText)
    {
        instance.quitEnabled = false;
        instance.camController.enabled = false;
        gameOverCanvas.SetActive(true);
        gameOverCanvas.GetComponentInChildren<Text>().text = canvasText;
        // Shown as current over maximum, for example 17 / 20.
        heartNumberText.text = instance.currentHearts + " / " + instance.maximumHearts;

        controller.SetActive(false);
        guiCanvas.SetActive(false);
        if (GameObject.FindGameObjectWithTag("Effects"))
            GameObject.FindGameObjectWithTag("Effects").SetActive(false);
        
        totalCoinsText.text = instance.totalCoins.ToString();

        // A loss hides the next-level, time and get-more-coins rows, and the status text moves 282
        // units down into the freed space.
        if (canvasText == "OH NO!")
        {
            RectTransform rect = levelStatusText.GetComponent<RectTransform>();
            rect.localPosition = new Vector3(rect.localPosition.x, rect.localPosition.y - 282f, 0);

			nextLevelButton.SetActive (false);
            totalTimeText.gameObject.SetActive(false);
            getMoreCoinsButton.SetActive(false);
			// Marks the scene as played even on a loss, with 1; a win marks it 2 below.
			string levelStatusString = SceneManager.GetActiveScene ().name + "_PlayStatus";
			if (!ZPlayerPrefs.HasKey (levelStatusString)) {
				ZPlayerPrefs.SetInt (levelStatusString, 1);
            }
		}

        if (canvasText == "YOU ESCAPED!")
        {

            // The season check runs on every win, build index 2 included; levels 8, 16, 24 and 32
            // each close a season.
            UnlockSeasonAchievement(instance.buildIndex - 2);

            // Build index 2 gets a short panel with no time or coins, and no best time,
            // leaderboard or per-level achievement.
            if (instance.buildIndex == 2)
            {
                RectTransform rect = levelStatusText.GetComponent<RectTransform>();
                rect.localPosition = new Vector3(rect.localPosition.x, rect.localPosition.y - 282f, 0);
                totalTimeText.gameObject.SetActive(false);
                totalCoinsText.transform.parent.gameObject.SetActive(false);
                getMoreCoinsButton.SetActive(false);
            }
            else
            {
                if (instance.getMoreCoinsTimer)
                {
                    getMoreCoinsButton.SetActive(false);
                }

                // Build index 34 is level 32, the highest level with an achievement or
                // leaderboard, and it gets no next-level button; the end-game prompt appears once,
                // gated by its own PlayerPrefs flag.
                if (instance.buildIndex == 34)
                {
                    nextLevelButton.SetActive(false);
                    if (!PlayerPrefs.HasKey("RateEndGame"))
                    {
                        Instantiate(endGameCanvas);
                        gameOverCanvas.SetActive(false);
                        PlayerPrefs.SetInt("RateEndGame", 1);
                    }
                }

                // The best time is stored first, then the run's totalMillisec is reported for
                // level buildIndex - 2.
                gameTimer.StoreBestTime();
                UpdateLeaderboard(instance.buildIndex - 2, gameTimer.totalMillisec);

                //Display time stuff
                if (gameTimer.firstTime) 
                {
                    totalTimeText.text = "Best Time " + gameTimer.curTimeDisplay.text;
                }
                else if (gameTimer.bestTime)
                {
                    totalTimeText.text = "NEW Best Time " + gameTimer.curTimeDisplay.text;
                    UnlockBestTimeAchievement();
                }
                else
                {
                    totalTimeText.text = gameTimer.curTimeDisplay.text;
                }

                //Level Status - just counts the 1st time you complete the stage - counter for unlocking all achievement
                string levelStatusString = SceneManager.GetActiveScene().name + "_PlayStatus";
                // The per-level achievement is reported only on the first win of the scene.
                if (ZPlayerPrefs.GetInt(levelStatusString) != 2)
                {
                    UnlockInControlAchievement(instance.buildIndex - 2);
                    ZPlayerPrefs.SetInt(levelStatusString, 2);
                }


            }

        }

        // With no hearts left, restart and next are hidden whatever the outcome and the heading
        // gains an out-of-hearts note; the comparison reads back the text set at the top.
        if (instance.currentHearts == 0)
        {
			restartButton.SetActive (false);
			nextLevelButton.SetActive (false);

            if (gameOverCanvas.GetComponentInChildren<Text>().text == "YOU ESCAPED!")
            {
                gameOverCanvas.GetComponentInChildren<Text>().text = "YOU ESCAPED! \n YOU RAN OUT OF HEARTS";
            }
            else
            {
                gameOverCanvas.GetComponentInChildren<Text>().text = "YOU RAN OUT OF HEARTS!";
            }
        }

        // The banner shows only when the ad purchase check returns false.
        if (!AdsManager.instance.AdsPurchaseCheck())
        {
            AdsManager.instance.ShowBanner();
        }

        // Build index 7 shows a rating prompt once, on a win or a loss, hiding the panel behind
        // it; its PlayerPrefs flag stops it returning.
        if (instance.buildIndex == 7)
        {
            if (!PlayerPrefs.HasKey("RateGame"))
            {
                Instantiate(ratingCanvas);
                gameOverCanvas.SetActive(false);
                PlayerPrefs.SetInt("RateGame", 1);
            }
        }
    }


    /// <summary>
    /// Sets the flag the Escape handler reads, pauses music and stops scaled time.
    /// </summary>
    public void PauseGame()
    {
        instance.gamePaused = true;
        AudioManager.instance.PauseMusic();
        FreezeTime();
    }

    public void ResumeGame()
    {
        instance.gamePaused = false;
        // Music resumes only for build indices above 2, while time is unfrozen in every case.
        if (instance.buildIndex > 2)
        {
            AudioManager.instance.UnPauseMusic();
        }
        UnfreezeTime();
    }

    /// <summary>
    /// A timeScale of 0 halts scaled time, such as physics steps and WaitForSeconds, while Update
    /// keeps running.
    /// </summary>
    public void FreezeTime()
    {
        Time.timeScale = 0f;
    }

    public void UnfreezeTime()
    {
        Time.timeScale = 1;
    }

    /// <summary>
    /// Returns whether the player may start the level. Only build indices above 2 cost a heart, and
    /// the count is saved at once. Example: with 1 heart, a level at index 5 leaves 0 and returns
    /// true; the next call returns false.
    /// </summary>
    public bool ConsumeHeart(int levelindex)
    {
        if (instance.currentHearts > 0)
        {
            if (levelindex > 2)
            {
                instance.currentHearts--;
            }
            ZPlayerPrefs.SetInt("lastSavedHearts", instance.currentHearts);
            return true;
        }

        // Also pulls a negative count back to 0.
        instance.currentHearts = 0;
        return false;
    }


    /// <summary>
    /// Saves the flag under "level" plus the number and marks it in memory; the number has to be a
    /// valid index into levelUnlocked.
    /// </summary>
    public void UnlockLevel(int levelNumber)
    {
        ZPlayerPrefs.SetInt("level" + levelNumber.ToString(), 1);
        instance.levelUnlocked[levelNumber] = true;
    }

	/// <summary>
	/// Runs every second. Below maximum hearts it reloads the next-heart timestamp, grants each
	/// block that has passed, saves the moved timestamp and updates the countdown and time-to-full;
	/// at maximum it clears the timestamp. It then runs the free-coins cooldown from its own saved
	/// timestamp. Both compare against wall-clock Unix seconds, so time spent closed counts.
	/// </summary>
	void InitHeartsTimer()
	{
        int ts = CurrentTimestamp();

        //get next heart timestamp from saved prefs; 
        // if not found create new and save
        if (instance.currentHearts < instance.maximumHearts) //skip heart logic if fully filled
        {
            // The saved timestamp is reloaded on each tick; a new one, one block ahead, is created
            // only when none is saved or held.
            if (PlayerPrefs.HasKey("nextHeartTimestamp"))
            {
                nextHeartRegenTimestamp = PlayerPrefs.GetInt("nextHeartTimestamp");
            }
            else if (nextHeartRegenTimestamp == null)
            {
                nextHeartRegenTimestamp = ts + instance.heartRegenSeconds;
                PlayerPrefs.SetInt("nextHeartTimestamp", nextHeartRegenTimestamp.Value);
            }

            timeLeftToNextRegen = nextHeartRegenTimestamp - ts;

            if (timeLeftToNextRegen <= 0) //account for virtual time
            {
                // Example with 180 second blocks: 400 seconds overdue gives 400 / 180 = 2 extra
                // blocks, so 3 hearts.
                timeBlockPassed = (timeLeftToNextRegen.Value * -1) / instance.heartRegenSeconds;
                heartToGive = timeBlockPassed + 1;

                //Add heart only if current heart + virtual heart < maximum
                if (instance.currentHearts + heartToGive < instance.maximumHearts)
                {
                    // Moves the timestamp past every granted block while keeping partial progress:
                    // in the example it advances 540 seconds, so -400 becomes 140 seconds left.
                    nextHeartRegenTimestamp = nextHeartRegenTimestamp.Value + timeBlockPassed * instance.heartRegenSeconds + instance.heartRegenSeconds;
                    timeLeftToNextRegen = nextHeartRegenTimestamp - ts;
                    PlayerPrefs.SetInt("nextHeartTimestamp", nextHeartRegenTimestamp.Value);
                }
            }

            // Capped so overdue blocks never push hearts past the maximum.
            int newHearts = instance.currentHearts + heartToGive;
            if (newHearts > instance.maximumHearts) newHearts = instance.maximumHearts;
            instance.currentHearts = newHearts;
            heartToGive = 0;

            if (instance.mainMenuScreen)
            {
                instance.countdownTimer.GetComponent<Text>().enabled = true;
                //update display
                // Passes the countdown already adjusted by any catch-up above.
                UpdateHeartTickDisplay(timeLeftToNextRegen.Value);
            }

            // Example: maximum 20, 17 hearts and 100 seconds left gives 3 × 180 = 540, minus the
            // 80 seconds already spent, so 460 seconds.
            secondsNeededToFullHealth = (instance.maximumHearts - instance.currentHearts) * heartRegenSeconds;
            if (timeLeftToNextRegen.Value > 0)
            {
                secondsNeededToFullHealth = secondsNeededToFullHealth - (heartRegenSeconds - timeLeftToNextRegen.Value);
            }

        } else
        {
            //clear values
            nextHeartRegenTimestamp = null;
            // With the key gone, the next drop below maximum starts a fresh full block.
            PlayerPrefs.DeleteKey("nextHeartTimestamp");
            if (countdownTimer != null)
            {
                countdownTimer.GetComponent<Text>().enabled = false;
            }

        }

        //earn free coins (previously known as get more coins)
        if (PlayerPrefs.HasKey("nextGetMoreCoinsTimestamp"))
        {
            // A saved key means the cooldown is still running, so the store button stays disabled
            // and its timer text visible.
            nextGetMoreCoinsTimestamp = PlayerPrefs.GetInt("nextGetMoreCoinsTimestamp");
            instance.getMoreCoinsTimer = true;

            if (uiStore != null)
            {
                uiStore.getMoreCoinsTimerText.enabled = true;
                uiStore.getMoreCoinsButton.interactable = false;
            }
        }
        else if (!PlayerPrefs.HasKey("nextGetMoreCoinsTimestamp"))
        {
            instance.getMoreCoinsTimer = false;
            if (uiStore != null)
            {
                uiStore.getMoreCoinsTimerText.enabled = false;
                uiStore.getMoreCoinsButton.interactable = true;
            }
			// A pending request starts a 600 second cooldown from now and saves it so it survives
			// restarts.
			if (instance.activateGetMoreCoinsTimer)
			{
                //600 is time in seconds

                nextGetMoreCoinsTimestamp = ts + 600;
                PlayerPrefs.SetInt("nextGetMoreCoinsTimestamp", nextGetMoreCoinsTimestamp.Value);
                instance.getMoreCoinsTimer = true;
			}
        }

        if (instance.getMoreCoinsTimer)
        {
            timeLeftToNextGetMoreCoins = nextGetMoreCoinsTimestamp - ts;

            // Once due, both flags and the key are cleared and the store button re-enabled; the
            // null check covers a running flag with no timestamp held.
            if (timeLeftToNextGetMoreCoins != null && timeLeftToNextGetMoreCoins <= 0)
            {
                instance.getMoreCoinsTimer = false;
				instance.activateGetMoreCoinsTimer = false;

                if (uiStore != null)
                {
                    uiStore.getMoreCoinsTimerText.enabled = false;
                    uiStore.getMoreCoinsButton.interactable = true;
                }
                PlayerPrefs.DeleteKey("nextGetMoreCoinsTimestamp");
            }
        }
    }

    /// <summary>
    /// Only queues the request; the cooldown itself starts on the next timer tick, within about a
    /// second.
    /// </summary>
    public void ActivateGetMoreCoinsTimer()
    {
        instance.activateGetMoreCoinsTimer = true;
    }

	/// <summary>
	/// Builds mm:ss from the Minutes and Seconds parts of the span, so 140 gives "02:20"; a
	/// negative value leaves both the text and the timer's visibility as they were.
	/// </summary>
	void UpdateHeartTickDisplay(int seconds) 
	{
        if (seconds >= 0)
        {
            countdownTimer.SetActive(true);
            TimeSpan t = TimeSpan.FromSeconds(seconds);
            countdownTimerText = string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds);
        }
        
	}

    /// <summary>
    /// Build index 1 is the main menu; any other scene clears the flag.
    /// </summary>
    void MainMenuScreenCheck()
    {
        if (instance.buildIndex == 1)
        {
            instance.mainMenuScreen = true;
        }
        else
        {
            instance.mainMenuScreen = false;
        }
    }

    //When app is terminated or go to background
    void OnApplicationPause(bool isPaused)
    {
        // Going to the background saves hearts and, if they are not full, replaces notification 1
        // with one due after secondsNeededToFullHealth, the value from the last timer tick.
        if (isPaused)
        {
            ZPlayerPrefs.SetInt("lastSavedHearts", instance.currentHearts);
            if (instance.currentHearts < instance.maximumHearts)
            {
                LocalNotification.CancelNotification(1);
                NotifyFullHeartsTimer();
            }
        }
        else //When go to foreground
        {
            // Coming back reloads the saved count and drops the notification; the next tick then
            // grants hearts earned while away.
            instance.currentHearts = ZPlayerPrefs.GetInt("lastSavedHearts");
            LocalNotification.CancelNotification(1);
        }
    }  

    void OnApplicationQuit()
    {
        // Same save and notification as going to the background, for a normal quit.
        ZPlayerPrefs.SetInt("lastSavedHearts", instance.currentHearts);
        if (instance.currentHearts < instance.maximumHearts)
        {
            LocalNotification.CancelNotification(1);
            NotifyFullHeartsTimer();
        }
    }

    public static int CurrentTimestamp()
    {
        // Whole seconds since the Unix epoch in UTC, truncated to int; all saved timestamps use
        // this scale.
        return (int)(DateTime.UtcNow - epochStart).TotalSeconds;
    }

    public void InstantiateVideoRewardCanvas()
    {
        // Inside the store the reward popup is given the store object; anywhere else the game over
        // panel is hidden.
        UIVideoReward uiVideoReward = Instantiate(videoRewardPrefab).GetComponent<UIVideoReward>();

        if (uiStore != null)
        {
            uiVideoReward.uiStore = uiStore.gameObject;
        }
        else
        {
            gameOverCanvas.SetActive(false);
        }
    }


    //Notification code 
    //Get total seconds to wait for local notification
    void NotifyFullHeartsTimer()
    {
        // Uses id 1, the id every cancel in this class targets, so each cancel reaches this
        // notification.
        LocalNotification.SendNotification(1, secondsNeededToFullHealth, "Oily Man", "Your hearts are full!", Color.white, true, true, true, string.Empty, LocalNotification.NotificationExecuteMode.Inexact);
    }

    /// <summary>
    /// Counts new best times in ZPlayerPrefs. The first only creates the counter at 1 without
    /// reporting; counts 2 to 5 report apprentice progress at 20 per count, 6 to 15 journeyman at
    /// 10 per count beyond 5, and 16 to 30 master at about 6.67 per count beyond 15, so each tier
    /// reaches 100 at its top count. Above 30 nothing is reported.
    /// </summary>
    void UnlockBestTimeAchievement()
    {
        if (ZPlayerPrefs.HasKey("BestTimeCounter"))
        {
            int numberOfBestTimes = ZPlayerPrefs.GetInt("BestTimeCounter") + 1;
            ZPlayerPrefs.SetInt("BestTimeCounter", numberOfBestTimes);
            if (numberOfBestTimes <= 5)
            {
                PlayGamesPlatform.Instance.ReportProgress(GPGSIds.achievement_record_breaker_apprentice, 20f * numberOfBestTimes, (bool success) => { });
            }
            else if (numberOfBestTimes > 5 && numberOfBestTimes <= 15)
            {
                PlayGamesPlatform.Instance.ReportProgress(GPGSIds.achievement_record_breaker_journeyman, 10f * (numberOfBestTimes - 5), (bool success) => { });
            }
            else if (numberOfBestTimes > 15 && numberOfBestTimes <= 30)
            {
                PlayGamesPlatform.Instance.ReportProgress(GPGSIds.achievement_record_breaker_master, 6.666666666666666f * (numberOfBestTimes - 15), (bool success) => { });
            }
        }
        else {
            ZPlayerPrefs.SetInt("BestTimeCounter", 1);
        }
    }

    /// <summary>
    /// Takes the level number, build index minus 2; any other value reports nothing. Progress goes
    /// out as 100 and the result callback is ignored.
    /// </summary>
    void UnlockSeasonAchievement(int curScene)
    {
        switch (curScene)
        {
            case 8:
                PlayGamesPlatform.Instance.ReportProgress(GPGSIds.achievement_spring_is_over, 100, (bool success) => { });
                break;
            case 16:
                PlayGamesPlatform.Instance.ReportProgress(GPGSIds.achievement_summer_is_over, 100, (bool success) => { });
                break;
            case 24:
                PlayGamesPlatform.Instance.ReportProgress(GPGSIds.achievement_autumn_is_over, 100, (bool success) => { });
                break;
            case 32:
                PlayGamesPlatform.Instance.ReportProgress(GPGSIds.achievement_winter_is_over, 100, (bool success) => { });
                break;
        }
    }

    /// <summary>
    /// Maps levels 1 to 32 one to one onto the per-level achievements; any other number, such as 0
    /// from build index 2, reports nothing.
    /// </summary>
    void UnlockInControlAchievement(int curScene)
    {
        switch (curScene)
        {
            case 1://Level 1
                PlayGamesPlatform.Instance.ReportProgress(GPGSIds.achievement_in_control_level_1, 100, (bool success) => { });
                break;
            case 2:
                PlayGamesPlatform.Instance.ReportProgress(GPGSIds.achievement_in_control_level_2, 100, (bool success) => { });
                break;
            case 3:
                PlayGamesPlatform.Instance.ReportProgress(GPGSIds.achievement_in_control_level_3, 100, (bool success) => { });
                break;
            case 4:
                PlayGamesPlatform.Instance.ReportProgress(GPGSIds.achievement_in_control_level_4, 100, (bool success) => { });
                break;
            case 5:
                PlayGamesPlatform.Instance.ReportProgress(GPGSIds.achievement_in_control_level_5, 100, (bool success) => { });
                break;
            case 6:
                PlayGamesPlatform.Instance.ReportProgress(GPGSIds.achievement_in_control_level_6, 100, (bool success) => { });
                break;
            case 7://Level 2
                PlayGamesPlatform.Instance.ReportProgress(GPGSIds.achievement_in_control_level_7, 100, (bool success) => { });
                break;
            case 8:
                PlayGamesPlatform.Instance.ReportProgress(GPGSIds.achievement_in_control_level_8, 100, (bool success) => { });
                break;
            case 9:
                PlayGamesPlatform.Instance.ReportProgress(GPGSIds.achievement_in_control_level_9, 100, (bool success) => { });
                break;
            case 10:
                PlayGamesPlatform.Instance.ReportProgress(GPGSIds.achievement_in_control_level_10, 100, (bool success) => { });
                break;
            case 11:
                PlayGamesPlatform.Instance.ReportProgress(GPGSIds.achievement_in_control_level_11, 100, (bool success) => { });
                break;
            case 12:
                PlayGamesPlatform.Instance.ReportProgress(GPGSIds.achievement_in_control_level_12, 100, (bool success) => { });
                break;
            case 13://Level 3
                PlayGamesPlatform.Instance.ReportProgress(GPGSIds.achievement_in_control_level_13, 100, (bool success) => { });
                break;
            case 14:
                PlayGamesPlatform.Instance.ReportProgress(GPGSIds.achievement_in_control_level_14, 100, (bool success) => { });
                break;
            case 15:
                PlayGamesPlatform.Instance.ReportProgress(GPGSIds.achievement_in_control_level_15, 100, (bool success) => { });
                break;
            case 16:
                PlayGamesPlatform.Instance.ReportProgress(GPGSIds.achievement_in_control_level_16, 100, (bool success) => { });
                break;
            case 17:
                PlayGamesPlatform.Instance.ReportProgress(GPGSIds.achievement_in_control_level_17, 100, (bool success) => { });
                break;
            case 18:
                PlayGamesPlatform.Instance.ReportProgress(GPGSIds.achievement_in_control_level_18, 100, (bool success) => { });
                break;
            case 19://Level 4
                PlayGamesPlatform.Instance.ReportProgress(GPGSIds.achievement_in_control_level_19, 100, (bool success) => { });
                break;
            case 20:
                PlayGamesPlatform.Instance.ReportProgress(GPGSIds.achievement_in_control_level_20, 100, (bool success) => { });
                break;
            case 21:
                PlayGamesPlatform.Instance.ReportProgress(GPGSIds.achievement_in_control_level_21, 100, (bool success) => { });
                break;
            case 22:
                PlayGamesPlatform.Instance.ReportProgress(GPGSIds.achievement_in_control_level_22, 100, (bool success) => { });
                break;
            case 23:
                PlayGamesPlatform.Instance.ReportProgress(GPGSIds.achievement_in_control_level_23, 100, (bool success) => { });
                break;
            case 24:
                PlayGamesPlatform.Instance.ReportProgress(GPGSIds.achievement_in_control_level_24, 100, (bool success) => { });
                break;
            case 25://Level 5
                PlayGamesPlatform.Instance.ReportProgress(GPGSIds.achievement_in_control_level_25, 100, (bool success) => { });
                break;
            case 26:
                PlayGamesPlatform.Instance.ReportProgress(GPGSIds.achievement_in_control_level_26, 100, (bool success) => { });
                break;
            case 27:
                PlayGamesPlatform.Instance.ReportProgress(GPGSIds.achievement_in_control_level_27, 100, (bool success) => { });
                break;
            case 28:
                PlayGamesPlatform.Instance.ReportProgress(GPGSIds.achievement_in_control_level_28, 100, (bool success) => { });
                break;
            case 29:
                PlayGamesPlatform.Instance.ReportProgress(GPGSIds.achievement_in_control_level_29, 100, (bool success) => { });
                break;
            case 30:
                PlayGamesPlatform.Instance.ReportProgress(GPGSIds.achievement_in_control_level_30, 100, (bool success) => { });
                break;
            case 31:
                PlayGamesPlatform.Instance.ReportProgress(GPGSIds.achievement_in_control_level_31, 100, (bool success) => { });
                break;
            case 32:
                PlayGamesPlatform.Instance.ReportProgress(GPGSIds.achievement_in_control_level_32, 100, (bool success) => { });
                break;
        }
    }

    /// <summary>
    /// Sends the run time in milliseconds to the leaderboard for levels 1 to 32; any other number,
    /// 0 included, sends nothing, and the result callback is ignored.
    /// </summary>
    void UpdateLeaderboard(int curScene, int millisecond)
    {
        switch (curScene)
        {
            case 1: //Temple 1
                PlayGamesPlatform.Instance.ReportScore(millisecond, GPGSIds.leaderboard_level_1, (bool success) => { });
                break;
            case 2:
                PlayGamesPlatform.Instance.ReportScore(millisecond, GPGSIds.leaderboard_level_2, (bool success) => { });
                break;
            case 3:
                PlayGamesPlatform.Instance.ReportScore(millisecond, GPGSIds.leaderboard_level_3, (bool success) => { });
                break;
            case 4:
                PlayGamesPlatform.Instance.ReportScore(millisecond, GPGSIds.leaderboard_level_4, (bool success) => { });
                break;
            case 5:
                PlayGamesPlatform.Instance.ReportScore(millisecond, GPGSIds.leaderboard_level_5, (bool success) => { });
                break;
            case 6:
                PlayGamesPlatform.Instance.ReportScore(millisecond, GPGSIds.leaderboard_level_6, (bool success) => { });
                break;
            case 7: //Temple 2
                PlayGamesPlatform.Instance.ReportScore(millisecond, GPGSIds.leaderboard_level_7, (bool success) => { });
                break;
            case 8:
                PlayGamesPlatform.Instance.ReportScore(millisecond, GPGSIds.leaderboard_level_8, (bool success) => { });
                break;
            case 9:
                PlayGamesPlatform.Instance.ReportScore(millisecond, GPGSIds.leaderboard_level_9, (bool success) => { });
                break;
            case 10:
                PlayGamesPlatform.Instance.ReportScore(millisecond, GPGSIds.leaderboard_level_10, (bool success) => { });
                break;
            case 11:
                PlayGamesPlatform.Instance.ReportScore(millisecond, GPGSIds.leaderboard_level_11, (bool success) => { });
                break;
            case 12:
                PlayGamesPlatform.Instance.ReportScore(millisecond, GPGSIds.leaderboard_level_12, (bool success) => { });
                break;
            case 13://Temple 3
                PlayGamesPlatform.Instance.ReportScore(millisecond, GPGSIds.leaderboard_level_13, (bool success) => { });
                break;
            case 14:
                PlayGamesPlatform.Instance.ReportScore(millisecond, GPGSIds.leaderboard_level_14, (bool success) => { });
                break;
            case 15:
                PlayGamesPlatform.Instance.ReportScore(millisecond, GPGSIds.leaderboard_level_15, (bool success) => { });
                break;
            case 16:
                PlayGamesPlatform.Instance.ReportScore(millisecond, GPGSIds.leaderboard_level_16, (bool success) => { });
                break;
            case 17:
                PlayGamesPlatform.Instance.ReportScore(millisecond, GPGSIds.leaderboard_level_17, (bool success) => { });
                break;
            case 18:
                PlayGamesPlatform.Instance.ReportScore(millisecond, GPGSIds.leaderboard_level_18, (bool success) => { });
                break;
            case 19://Temple 4
                PlayGamesPlatform.Instance.ReportScore(millisecond, GPGSIds.leaderboard_level_19, (bool success) => { });
                break;
            case 20:
                PlayGamesPlatform.Instance.ReportScore(millisecond, GPGSIds.leaderboard_level_20, (bool success) => { });
                break;
            case 21:
                PlayGamesPlatform.Instance.ReportScore(millisecond, GPGSIds.leaderboard_level_21, (bool success) => { });
                break;
            case 22:
                PlayGamesPlatform.Instance.ReportScore(millisecond, GPGSIds.leaderboard_level_22, (bool success) => { });
                break;
            case 23:
                PlayGamesPlatform.Instance.ReportScore(millisecond, GPGSIds.leaderboard_level_23, (bool success) => { });
                break;
            case 24:
                PlayGamesPlatform.Instance.ReportScore(millisecond, GPGSIds.leaderboard_level_24, (bool success) => { });
                break;
            case 25://Temple 5
                PlayGamesPlatform.Instance.ReportScore(millisecond, GPGSIds.leaderboard_level_25, (bool success) => { });
                break;
            case 26:
                PlayGamesPlatform.Instance.ReportScore(millisecond, GPGSIds.leaderboard_level_26, (bool success) => { });
                break;
            case 27:
                PlayGamesPlatform.Instance.ReportScore(millisecond, GPGSIds.leaderboard_level_27, (bool success) => { });
                break;
            case 28:
                PlayGamesPlatform.Instance.ReportScore(millisecond, GPGSIds.leaderboard_level_28, (bool success) => { });
                break;
            case 29:
                PlayGamesPlatform.Instance.ReportScore(millisecond, GPGSIds.leaderboard_level_29, (bool success) => { });
                break;
            case 30:
                PlayGamesPlatform.Instance.ReportScore(millisecond, GPGSIds.leaderboard_level_30, (bool success) => { });
                break;
            case 31:
                PlayGamesPlatform.Instance.ReportScore(millisecond, GPGSIds.leaderboard_level_31, (bool success) => { });
                break;
            case 32:
                PlayGamesPlatform.Instance.ReportScore(millisecond, GPGSIds.leaderboard_level_32, (bool success) => { });
                break;
        }
    }
}
