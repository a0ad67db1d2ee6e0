/*
 * Runs a cold start through the logo into the tutorial, then checks that the singleton managers
 * survive a scene load without duplicates. A fresh process then launches again and must land on
 * the main menu instead.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The launch and the start command's scenes.
/// </summary>
public class LaunchTests : GameTest
{
    [Fact]
    public void FirstLaunchGoesToTheTutorialAndLaterOnesToTheMainMenu()
    {
        Engine.Start();
        Assert.Equal("Scene_Logo", ActiveScene);
        // The logo still shows at 2.5 s, and the tutorial is up by 4 s in total, so the switch
        // falls between the two.
        Engine.Run(2.5f);
        Assert.Equal("Scene_Logo", ActiveScene);
        Engine.Run(1.5f);
        Assert.Equal("Scene_Level0_Winter", ActiveScene);
        GameManager first = Game;
        Assert.NotNull(first);
        Assert.NotNull(AudioManager.instance);
        Assert.NotNull(AdsManager.instance);

        // The managers are made once and survive the next load.
        SceneManager.LoadScene("Scene_MainMenu");
        Engine.Run(0.1f);
        Assert.Same(first, Game);
        Assert.Single(Object.FindObjectsOfType<GameManager>());
        Assert.Single(Object.FindObjectsOfType<AudioManager>());
        Assert.Single(Object.FindObjectsOfType<AdsManager>());
        Application.Quit();

        // The second launch relies on state saved by the first, so it skips the tutorial.
        NewProcess();
        Engine.Start();
        Engine.Run(4f);
        Assert.Equal("Scene_MainMenu", ActiveScene);
    }
}
