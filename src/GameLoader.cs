using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Handles level loading
/// </summary>
public class GameLoader : MonoBehaviour
{
    /// <summary>
    /// Reference to the Game Manager.
    /// </summary>
    [SerializeField]
    public GameObject gameManager;

    /// <summary>
    /// Reference to the Audio Manager.
    /// </summary>
    [SerializeField]
    public GameObject audioManager;

    /// <summary>
    /// Reference to the Adverts Manager.
    /// </summary>
    [SerializeField]
    public GameObject adsManager;

    /// <summary>
    /// Reference to the minus heart prefab.
    /// </summary>
    public GameObject minusHeartPrefab;

    /// <summary>
    /// Reference to Main Menu Script
    /// </summary>
    public UIMainMenu uiMainMenu;

    /// <summary>
    /// Initialises the Game Manager, Audio Manager, Adverts Manager if not already initialised.
    /// </summary>
    void Awake()
    {
        // Each manager prefab is created only if missing, so a loader in every scene does not
        // duplicate them. This requires each prefab to set its instance when instantiated.
        if (GameManager.instance == null)
        {
            Instantiate(gameManager); 
        }

        if (AudioManager.instance == null)
        {
            Instantiate(audioManager);
        }

        if (AdsManager.instance == null)
        {
            Instantiate(adsManager);
        }
    }

    /// <summary>
    /// Loads the level.
    /// If the heart can be consumed, then continue with the loading.
    /// 
    /// Else:
    /// Instantiate the Store.
    /// </summary>
    /// <param name="level">Level to load.</param>
    public void LoadLevel(int level)
    {
        // ConsumeHeart decides whether the level may load at all.
        if (GameManager.instance.ConsumeHeart(level))
        {
            // Levels above 2 show the minus-heart prefab and close level selection. Levels 0 to 2
            // skip both.
            if (level > 2)
            {
                Instantiate(minusHeartPrefab);
                uiMainMenu.LevelSelectionCanvasState(false, 1);
            }

            // Loading is delayed 0.5 s so the minus-heart prefab is on screen before the scene
            // changes.
            StartCoroutine(LoadLevelAfterSeconds(level));
        }

        else
        {
            // If no heart is available, the store opens and nothing loads.
            uiMainMenu.InstantiateStore(true, false);
        }
    }

    /// <summary>
    /// Loads the Main Menu.
    /// Unfreezes time.
    /// Hides banner ad.
    /// </summary>
    public void LoadMainMenu()
    {
        // LoadScene completes on the next frame, so the lines below still run in this scene.
        SceneManager.LoadScene("Scene_MainMenu");
        GameManager.instance.UnfreezeTime();
        GameManager.instance.loadLevelSelect = true;
        AdsManager.instance.HideBanner();
    }

    /// <summary>
    /// Loads the next level after the current one.
    /// If heart is not consumable, don't load.
    /// Unfreezes time.
    /// Hides banner ad.
    /// </summary>
    public void LoadNextLevel()
    {
        // The heart is charged for the level being loaded. If refused, nothing happens here and no
        // store is shown, unlike LoadLevel.
        if (GameManager.instance.ConsumeHeart(GameManager.instance.buildIndex + 1))
        {
            SceneManager.LoadScene(GameManager.instance.buildIndex + 1);
            GameManager.instance.UnfreezeTime();
            AdsManager.instance.HideBanner();

        }
    }

    /// <summary>
    /// Restarts the level.
    /// If heart is not consumable, don't load.
    /// Unfreezes time.
    /// Hides banner ad.
    /// </summary>
    public void RestartLevel()
    {
        // A restart is charged a heart just like a new load.
        if (GameManager.instance.ConsumeHeart(GameManager.instance.buildIndex))
        {
            SceneManager.LoadScene(GameManager.instance.buildIndex);
            GameManager.instance.UnfreezeTime();
            AdsManager.instance.HideBanner();
        }
    }

    /// <summary>
    /// Wait for some time, then load the level.
    /// </summary>
    /// <param name="level">Level to load.</param>
    /// <returns>Null value continue.</returns>
    IEnumerator LoadLevelAfterSeconds(int level)
    {
        // WaitForSeconds uses scaled time, so this wait needs a non-zero Time.timeScale to finish.
        yield return new WaitForSeconds(0.5f);
        SceneManager.LoadScene(level);
        GameManager.instance.UnfreezeTime();
        yield return null;
    }
}
