using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Handles the game logo loading the scene.
/// </summary>
public class GameLogoAuto : MonoBehaviour
{
    /// <summary>
    /// Scene to be loaded
    /// </summary>
    public string sceneName;

    /// <summary>
    /// Reference to black canvas, used for the beginning and end of the scene.
    /// </summary>
    public GameObject blackCanvas;

    /// <summary>
    /// Delay for loading scene
    /// </summary>
    private float loadTime;

    /// <summary>
    /// Delay for fading
    /// </summary>
    private float fadeTime;

    /// <summary>
    /// First load check.
    /// </summary>
    private int firstLoad = 1;

    /// <summary>
    /// Initialises values and prefs.
    /// Depending on the prefs, it will call the respective scenes.
    /// </summary>
    private void Start()
    {
        loadTime = 2f;
        fadeTime = 1f;

        ZPlayerPrefs.Initialize("YOUR_PREFS_PASSWORD", "YOUR_PREFS_SALT");
        // A missing key returns the default 1, so a fresh install counts as a first load. Writing
        // it back creates the key.
        firstLoad = PlayerPrefs.GetInt("First Load", firstLoad);
        PlayerPrefs.SetInt("First Load", firstLoad);

        // A first launch goes to the winter level 0 scene; later launches go to the main menu.
        if (PlayerPrefs.GetInt("First Load") == 1)
        {
            sceneName = "Scene_Level0_Winter";
            LoadNextScene();
        }

        else
        {
            sceneName = "Scene_MainMenu";
            LoadNextScene();
            PlayerPrefs.SetInt("First Load", 0);
        }
    }

    /// <summary>
    /// Prepares to switch scene.
    /// </summary>
    private void LoadNextScene()
    {
        StartCoroutine(Loading());
    }

    /// <summary>
    /// Switches scene.
    /// Wait for some time, fades out, then switch to another scene.
    /// </summary>
    IEnumerator Loading()
    {
        // The total delay is loadTime 2 s plus fadeTime 1 s, about 3 s on scaled time before the
        // switch.
        yield return new WaitForSeconds(loadTime);

        blackCanvas.GetComponent<UIFadingCanvas>().Fade(0f, 1f, 1f, 0f);
        yield return new WaitForSeconds(fadeTime);

        // sceneName is overwritten in Start, so any value set in the Inspector never reaches this
        // line. The first-load flag is cleared only now that the scene switches.
        PlayerPrefs.SetInt("First Load", 0);
        SceneManager.LoadScene(sceneName);
    }
}
