/*
 * Plays the game through the test helpers and checks coin and heart bookkeeping. Coins from a
 * level trigger or a reward must reach Game.totalCoins, the saved lastSavedTotalCoins and the
 * on-screen text, and the menu shows its count rising over time. Opening, restarting or moving on
 * to a level costs a heart, and with no hearts the refill store opens instead. Hearts owed for
 * time away are added up to 20, with a countdown to the next one. A hearts-full reminder is queued
 * on pause or quit and cleared on resume or a new launch.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Coins, and hearts with their regeneration and reminder.
/// </summary>
public class HeartsAndCoinsTests : GameTest
{
    [Fact]
    public void CoinTriggerAddsItsValueAndTheMenuCountsUpInTenSteps()
    {
        PlayLevel(3);
        MovePlayer(Scenes.CoinPosition);
        Engine.Run(0.1f);
        // The value is credited and saved as soon as the player touches the trigger; the shown
        // text and the animator flag follow in the same 0.1 s.
        Assert.Equal(5, Game.totalCoins);
        Assert.Equal(5, ZPlayerPrefs.GetInt("lastSavedTotalCoins"));
        Assert.Equal("5", Find("Coins").GetComponent<Text>().text);
        Assert.True(Find("CoinTrigger").GetComponent<Animator>().GetBool("collected"));

        // On the main menu, the reward's 10 coins count up one per step.
        SceneManager.LoadScene(1);
        Engine.Run(0.1f);
        Click("Button_Store");
        Click(Find("Store(Clone)"), "Button_GetMoreCoins");
        Click(Find("VideoRewardCanvas(Clone)"), "Button_CloseVideoReward");
        Text menuCoins = Game.levelSelectionCoinText;
        // The saved total is already the final 5 + 10 = 15 while the shown count is still partway,
        // so only a range is checked here.
        Assert.InRange(Game.totalCoins, 6, 8);
        Assert.Equal(Game.totalCoins.ToString(), menuCoins.text);
        Assert.Equal(15, ZPlayerPrefs.GetInt("lastSavedTotalCoins"));
        Engine.Run(1f);
        Assert.Equal(15, Game.totalCoins);
        Assert.Equal("15", menuCoins.text);
        Assert.Equal(Game.multipleCoinsAudioClip, AudioManager.instance.sfxSource2.clip);

        // An amount that ten steps do not divide still counts up to the saved total.
        Game.AddTotalCoins(5);
        Engine.Run(1f);
        Assert.Equal(20, Game.totalCoins);
        Assert.Equal(20, ZPlayerPrefs.GetInt("lastSavedTotalCoins"));
    }

    [Fact]
    public void LevelsNextAndRestartCostAHeartAndNoneLeftOpensTheRefills()
    {
        LaunchToMainMenu();
        Game.UnlockLevel(1);
        Click("Button_Play");
        Click("Level_Button_1");
        // Opening a level spends one heart at once, 20 → 19, before the 0.6 s scene change.
        Assert.Equal(19, Game.currentHearts);
        Assert.NotNull(Find("MinusHeart(Clone)"));
        Engine.Run(0.6f);
        Assert.Equal("Scene_Level1_Spring", ActiveScene);

        Engine.Run(4f);
        MovePlayer(Scenes.KillZonePosition);
        Engine.Run(0.1f);
        Click("Button_Restart");
        // Restarting after the kill zone spends another heart, and the saved value follows
        // immediately.
        Assert.Equal(18, Game.currentHearts);
        Assert.Equal(18, ZPlayerPrefs.GetInt("lastSavedHearts"));
        Engine.Run(4.5f);
        Assert.Equal("Scene_Level1_Spring", ActiveScene);

        Drag(new Vector2(0, 1));
        Joystick.OnPointerUp(null);
        MovePlayer(Scenes.ExitPosition);
        Engine.Run(4f);
        Click("Button_Next");
        Assert.Equal(17, Game.currentHearts);
        Assert.Equal("Scene_Level2_Spring", ActiveScene);

        // With no heart left the level does not load; the store opens on the refills.
        SceneManager.LoadScene(1);
        Engine.Run(0.1f);
        Game.currentHearts = 0;
        Click("Button_Play");
        Click("Level_Button_1");
        Engine.Run(1f);
        Assert.Equal("Scene_MainMenu", ActiveScene);
        Assert.Equal(0, Game.currentHearts);
        Assert.NotNull(Find("RefillHeartsStore"));
        Assert.True(Shows("YOU RAN OUT OF HEARTS!"));
        // While the refill store is open, the level selection's CanvasGroup stops raycasts, so its
        // buttons take no clicks.
        Assert.False(Find("LevelSelectionCanvas").GetComponent<CanvasGroup>().blocksRaycasts);
    }

    [Fact]
    public void HeartsComeBackForTimeAwayUpToTheMaximum()
    {
        LaunchToMainMenu();
        Game.currentHearts = 15;
        ZPlayerPrefs.SetInt("lastSavedHearts", 15);
        PlayerPrefs.SetInt("nextHeartTimestamp", GameManager.CurrentTimestamp() - 400);
        // Worked case: 15 + 1 for the due heart + 2 for 360 of the 400 s = 18, leaving 40 s toward
        // the next heart.
        Engine.Run(1f);

        // 400 s overdue: one heart for the due time and one per whole 180 s, 40 s kept.
        Assert.Equal(18, Game.currentHearts);
        // A manager copy that a scene brings is dropped without reloading the saved hearts.
        Object.Instantiate(Find<GameLoader>().gameManager);
        Engine.Run(0.1f);
        Assert.Equal(18, Game.currentHearts);
        Assert.Single(Object.FindObjectsOfType<GameManager>());
        Text countdown = Find("CountdownTimer").GetComponent<Text>();
        Assert.True(countdown.enabled);
        // 180 − 40 = 140 s is 02:20, and the second that Engine.Run ticks can turn it to 02:19.
        Assert.Matches("^02:(19|20)$", countdown.text);

        PlayerPrefs.SetInt("nextHeartTimestamp", GameManager.CurrentTimestamp() - 400);
        Engine.Run(1f);
        // Another 400 s would give three hearts, 18 + 3 = 21, but the count stops at the maximum
        // of 20.
        Assert.Equal(20, Game.currentHearts);
        Engine.Run(1f);
        Assert.False(countdown.enabled);
        // At the maximum, the countdown hides and the next-heart timestamp is deleted.
        Assert.False(PlayerPrefs.HasKey("nextHeartTimestamp"));
    }

    [Fact]
    public void HeartsFullReminderOnPauseAndQuitIsCancelledOnReturnAndStart()
    {
        LaunchToMainMenu();
        PlayLevel(3);
        Assert.Equal(20, Game.currentHearts);
        Engine.Pause(true);
        // With full hearts, pausing queues no reminder.
        Assert.Empty(LocalNotification.pending);
        Engine.Pause(false);

        Game.currentHearts = 19;
        Engine.Run(1f);
        Engine.Pause(true);
        // One heart missing means a reminder about 180 s away, less the time that has passed since
        // the heart was lost.
        Assert.InRange(LocalNotification.pending[1].delaySeconds, 178, 180);
        Assert.Equal("Your hearts are full!", LocalNotification.pending[1].message);
        Engine.Pause(false);
        Assert.Empty(LocalNotification.pending);
        Assert.Equal(19, Game.currentHearts);

        Game.currentHearts = 18;
        Engine.Run(1f);
        Application.Quit();
        // Quitting also queues the reminder; with two hearts missing it is about 2 × 180 = 360 s
        // away.
        Assert.InRange(LocalNotification.pending[1].delaySeconds, 358, 360);

        NewProcess();
        LaunchToMainMenu();
        // A fresh launch cancels the reminder queued at quit and restores the 18 saved hearts.
        Assert.Empty(LocalNotification.pending);
        Assert.Equal(18, Game.currentHearts);
    }
}
