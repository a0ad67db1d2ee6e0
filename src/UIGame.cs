/*
 * Runs the in-game HUD for a level. On each scene load it hands its panels, texts and timer to
 * GameManager so game logic can reach them. On Start it fills in the level number and name, fades
 * out the intro, hides the game-over canvas and colours the texts by the scene's theme. Every
 * frame it shows the coin total.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;//must include

public class UIGame : MonoBehaviour
{
    public GameObject heartNumber;
    public GameObject nextLevelButton;
    public GameObject restartButton;
    public GameObject levelStatusText;
    public GameObject gameOverCanvas;
    public GameObject getMoreCoinsButton;
    public GameObject guiCanvas;

    public GameObject controller;
    public Text textCoins;
    public Text totalCoinsText;

    public Text levelNumber;
    public Text levelName;
    public GameObject levelIntro;

    public GameTimer gameTimer;
    public Text totalTimeText;

    public GameObject miniMinusHeart1;

    int levelno;

    protected void OnEnable()
    {
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }
    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    /// <summary>
    /// Runs on every scene load while this component is enabled, replacing GameManager's references
    /// with this scene's objects.
    /// </summary>
    private void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        GameManager.instance.heartNumberText = heartNumber.GetComponent<Text>();
        GameManager.instance.nextLevelButton = nextLevelButton;
        GameManager.instance.restartButton = restartButton;
        GameManager.instance.levelStatusText = levelStatusText;
        GameManager.instance.gameOverCanvas = gameOverCanvas;
        GameManager.instance.guiCanvas = guiCanvas;
        GameManager.instance.controller = controller;
        GameManager.instance.totalCoinsText = totalCoinsText;
        GameManager.instance.gameTimer = gameTimer;
        GameManager.instance.totalTimeText = totalTimeText;
        GameManager.instance.getMoreCoinsButton = getMoreCoinsButton;
    }

    void Start()
    {
        // The level number is the build index minus two, so build index 3 gives Level 1.
        levelno = GameManager.instance.buildIndex - 2;

        levelNumber.text = "Level " + levelno.ToString();

        if (levelno == 0)//if this is the first level, remove the min
        {
            levelNumber.text = string.Empty;
            miniMinusHeart1.SetActive(false);
        }

        // The level number indexes DataLevels.LevelName, so that table needs an entry for every
        // level number in use, including 0.
        levelName.text = DataLevels.LevelName[levelno];

        // The intro starts fully visible, waits 2 seconds, then fades out over 1 second.
        levelIntro.GetComponent<UIFadingCanvas>().Fade(1, 0, 1, 2);

        gameOverCanvas.SetActive(false);

        Text timerText = gameTimer.gameObject.GetComponent<Text>();

        Color32 theme;
        // Scenes whose name contains Winter use the first text colour; all other scenes use the
        // second.
        if (SceneManager.GetActiveScene().name.Contains("Winter"))
            theme = DataLevels.TextColor[0];
        else
            theme = DataLevels.TextColor[1];

        levelNumber.color = theme;
        levelName.color = theme;

        timerText.color = theme;
        textCoins.color = theme;

        GameManager.instance.curLevelName = levelName.text;
        GameManager.instance.curLevelNumber = levelNumber.text;
    }

    void Update()
    {
        textCoins.text = GameManager.instance.totalCoins.ToString();
    }
}
