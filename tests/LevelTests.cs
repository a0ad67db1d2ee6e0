/*
 * Plays levels end to end: the tutorial from its story text to the exit, and a level's intro and
 * joystick movement. It also covers winning with its saved unlock, leaderboard score and
 * achievements, best-time records with the record-breaker tiers, and the losing endings. Each test
 * loads a scene, teleports the player to named positions and advances time in fixed slices, so the
 * waits encode the game's timings. Results are read both from the game manager's fields and from
 * the stored preferences, so in-memory and persisted progress are checked together.
 */
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The tutorial, playing a level, winning and losing.
/// </summary>
public class LevelTests : GameTest
{
    /// <summary>
    /// Reads the first Text under the game-over canvas, which carries the win or loss heading; if
    /// no Text is found the property access throws.
    /// </summary>
    static string Heading { get { return Game.gameOverCanvas.GetComponentInChildren<Text>().text; } }

    [Fact]
    public void TutorialRunsFromStoryToEscape()
    {
        Engine.Start();
        // Six seconds passes the logo and lands in the tutorial while both story lines are still
        // fully opaque and before any player exists.
        Engine.Run(6f);
        Assert.Equal("Scene_Level0_Winter", ActiveScene);
        Assert.Equal(1f, Find("StoryTextTop").GetComponent<Text>().canvasRenderer.GetAlpha(), 2);
        Assert.Equal(1f, Find("StoryTextBottom").GetComponent<Text>().canvasRenderer.GetAlpha(), 2);
        Assert.Null(Player);

        // The egg's hatch clip starts the level; the character lands and the move panel shows.
        Engine.Run(3f);
        Assert.True(Player.GetComponent<PlayerController>().grounded);
        Assert.NotNull(Find("PanelMoveTo"));
        Find("ControlsCanvas");

        // A drag dismisses the move panel, and quitting is enabled from then on.
        Drag(new Vector2(0, 100));
        Assert.Null(GameObject.Find("PanelMoveTo"));
        Assert.True(Game.quitEnabled);

        // The instruction zone freezes the character and shows the exit panel until closed.
        MovePlayer(Scenes.InstructionPosition);
        // Inside the instruction zone the controller is disabled and the joystick swipe is cleared
        // until the close button gives control back.
        Engine.Run(0.1f);
        GameObject exitPanel = Find("PanelInstructionExit");
        Assert.False(Player.GetComponent<PlayerController>().enabled);
        Assert.False(Joystick.swipe);
        Click(exitPanel, "Button_CloseExitInstructions");
        Assert.True(Player.GetComponent<PlayerController>().enabled);
        Assert.Null(GameObject.Find("PanelInstructionExit"));

        MovePlayer(Scenes.ExitPosition);
        // Four seconds in the gate is more than the two unbroken seconds a win needs.
        Engine.Run(4f);
        Assert.Equal("YOU ESCAPED!", Heading);
        // The tutorial win hides the time text and the coin total, and it unlocks index 1 both in
        // memory and under the stored key.
        Assert.False(Game.totalTimeText.gameObject.activeSelf);
        Assert.False(Game.totalCoinsText.transform.parent.gameObject.activeSelf);
        Assert.True(Game.levelUnlocked[1]);
        Assert.Equal(1, ZPlayerPrefs.GetInt("level1"));
    }

    [Fact]
    public void LevelIntroZoomsInAndTheJoystickDrivesThePlayer()
    {
        // Build index 11 shows as Level 9, so level numbers trail build indices by two. The intro
        // starts at the wide size stored for entry 11 and hides the controls.
        SceneManager.LoadScene(11);
        Engine.Run(0.5f);
        Text number = Find("LevelNumber").GetComponent<Text>();
        Assert.Equal("Level 9", number.text);
        Assert.Equal("Balance", Find("LevelName").GetComponent<Text>().text);
        Assert.Equal((Color)DataLevels.TextColor[1], number.color);
        Assert.Null(GameObject.Find("ControlsCanvas"));
        Camera cam = Camera.main;
        Assert.Equal(DataLevels.OrthoSize[11], cam.orthographicSize);

        // The intro fades after 2 s, then the camera zooms to the close-up and the controls show.
        Engine.Run(4f);
        Assert.Equal(0f, Find("LevelIntroCanvas").GetComponent<CanvasGroup>().alpha);
        // Entry 0 is the close-up size used in play, reached after the intro fades at 2 s and the
        // camera zooms.
        Assert.Equal(DataLevels.OrthoSize[0], cam.orthographicSize);
        Assert.NotNull(Find("ControlsCanvas"));
        Assert.NotNull(Find("GUICanvas"));
        Assert.True(Game.quitEnabled);
        // Two more seconds bring the start prompt while the player's animator is still in its
        // waiting state.
        Engine.Run(2f);
        Assert.NotNull(Find("StartPrompt"));
        Animator anim = Player.GetComponentInChildren<Animator>();
        Assert.True(anim.GetBool("waiting"));

        // The first touch starts the timer; the drag moves and turns the player, the camera and
        // the shadow follow.
        Vector3 camOffset = cam.transform.position - Player.transform.position;
        Vector3 shadowOffset = GameObject.FindGameObjectWithTag("PlayerShadow").transform.position - Player.transform.position;
        // The first touch clears the prompt, ends waiting and starts the timer, so half a second
        // later it reads 00:00 plus hundredths.
        Drag(new Vector2(100, 0));
        Assert.Null(GameObject.Find("StartPrompt"));
        Assert.False(anim.GetBool("waiting"));
        Vector3 start = Player.transform.position;
        Engine.Run(0.5f);
        Vector3 moved = Player.transform.position - start;
        // This is the drag's world direction: (1,0,1) normalised and turned 90 degrees about y
        // becomes (1,0,-1)/√2. The player must move more than 0.5 units along it and face it.
        Vector3 right = Quaternion.Euler(0, 90, 0) * new Vector3(1, 0, 1).normalized;
        Assert.True(Vector3.Dot(moved, right) > 0.5f);
        Assert.True(Vector3.Dot(Player.transform.forward, right) > 0.99f);
        Assert.Equal(1f, anim.GetFloat("speed"), 3);
        Assert.True(AudioManager.instance.runningSfx.enabled);
        Assert.Matches(@"^00:00\.\d\d$", Find("Timer").GetComponent<Text>().text);
        // Exact equality means the camera and the shadow keep their offsets rigidly, with no lag.
        Assert.Equal(camOffset, cam.transform.position - Player.transform.position);
        Assert.Equal(shadowOffset, GameObject.FindGameObjectWithTag("PlayerShadow").transform.position - Player.transform.position);

        // Releasing the joystick zeroes the animation speed and turns off the running sound within
        // a tenth of a second.
        Joystick.OnPointerUp(null);
        Engine.Run(0.1f);
        Assert.Equal(0f, anim.GetFloat("speed"));
        Assert.False(AudioManager.instance.runningSfx.enabled);
    }

    [Fact]
    public void WinningLevel8UnlocksLevel9AndReportsItsScoreAndAchievements()
    {
        LaunchToMainMenu();
        // A loss first: the first win still reports the level's achievement.
        PlayLevel(10);
        MovePlayer(Scenes.KillZonePosition);
        Engine.Run(0.1f);
        PlayLevel(10);
        // A tiny drag and release starts the timer without moving the player.
        Drag(new Vector2(0, 1));
        Joystick.OnPointerUp(null);
        MovePlayer(Scenes.ExitPosition);
        Engine.Run(1f);
        // One second in the gate and then leaving must not win: the status text goes away.
        MovePlayer(Scenes.PlayerStart);
        Engine.Run(1f);
        Assert.Null(GameObject.Find("LevelStatusText"));

        // Only an unbroken 2 s in the gate counts.
        MovePlayer(Scenes.ExitPosition);
        Engine.Run(4f);
        Assert.Equal("YOU ESCAPED!", Heading);
        // "00:0" means the best time is under ten seconds.
        Assert.StartsWith("Best Time 00:0", Game.totalTimeText.text);
        Assert.True(Game.levelUnlocked[9]);
        Assert.Equal(1, ZPlayerPrefs.GetInt("level9"));

        PlayGamesPlatform games = PlayGamesPlatform.Instance;
        Assert.Equal(Game.gameTimer.totalMillisec, games.scores[GPGSIds.leaderboard_level_8]);
        // The timer stops on the win. One second in the gate, one out and the two unbroken seconds
        // make 4000 ms from the drag, with up to 200 ms allowed for frame steps.
        Assert.InRange(Game.gameTimer.totalMillisec, 4000, 4200);
        // A progress of 100 completes an achievement. Level 8 is the last of the spring block
        // (levels 1 to 8), so the season achievement completes too.
        Assert.Equal(100, games.achievements[GPGSIds.achievement_in_control_level_8]);
        Assert.Equal(100, games.achievements[GPGSIds.achievement_spring_is_over]);
        Assert.NotNull(Find("Button_Next"));
    }

    /// <summary>
    /// A new best (with the record-breaker tiers), and a slower run.
    /// </summary>
    [Theory]
    [InlineData(4, "NEW Best Time ", "apprentice", 100)]
    [InlineData(9, "NEW Best Time ", "journeyman", 50)]
    [InlineData(29, "NEW Best Time ", "master", 100)]
    [InlineData(-1, "00:0", null, 0)]
    public void BestTimeAndRecordBreakerTiers(int bestTimesBefore, string timePrefix, string tier, double progress)
    {
        LaunchToMainMenu();
        // A stored best of 999999 is beaten by any run and gives a NEW best. A stored 1 cannot be
        // beaten, so the -1 row shows a plain time and leaves the counter unset.
        ZPlayerPrefs.SetInt("Scene_Level1_Spring_BestTime", bestTimesBefore > 0 ? 999999 : 1);
        if (bestTimesBefore > 0)
            ZPlayerPrefs.SetInt("BestTimeCounter", bestTimesBefore);

        // Build index 3 is level 1, whose best-time key is the one seeded above.
        PlayLevel(3);
        Drag(new Vector2(0, 1));
        Joystick.OnPointerUp(null);
        MovePlayer(Scenes.ExitPosition);
        Engine.Run(4f);

        Assert.StartsWith(timePrefix, Game.totalTimeText.text);
        // Besides the win's own achievement, only a new best adds one more entry, the
        // record-breaker tier.
        Assert.Equal(bestTimesBefore > 0 ? 1 : 0, PlayGamesPlatform.Instance.achievements.Count - 1);
        if (tier != null)
        {
            Assert.Equal(bestTimesBefore + 1, ZPlayerPrefs.GetInt("BestTimeCounter"));
            // After this win the counter is 5, 10 or 30: 5 completes apprentice, 10 is half-way
            // through journeyman, and 30 completes master.
            Assert.Equal(progress, PlayGamesPlatform.Instance.achievements["YOUR_ACHIEVEMENT_RECORD_BREAKER_" + tier.ToUpper() + "_ID"], 3);
        }
    }

    [Fact]
    public void KillZoneAndFallingOffGiveOhNo()
    {
        // A kill-zone death is immediate. It removes the player and the controls, offers restart
        // but not next, and stores a play status of 1 under the level's scene name.
        PlayLevel(3);
        MovePlayer(Scenes.KillZonePosition);
        Engine.Run(0.1f);
        Assert.Equal("OH NO!", Heading);
        Assert.Null(Player);
        Assert.Null(GameObject.Find("ControlsCanvas"));
        Assert.False(Game.nextLevelButton.activeSelf);
        Assert.True(Game.restartButton.activeSelf);
        Assert.Equal(1, ZPlayerPrefs.GetInt("Scene_Level1_Spring_PlayStatus"));

        PlayLevel(3);
        MovePlayer(Scenes.OffGroundPosition);
        // Falling off takes about one and a half seconds: there is no panel at 1.4 s, and the
        // panel is up by 1.6 s.
        Engine.Run(1.4f);
        Assert.Null(GameObject.Find("GameOverCanvas"));
        Engine.Run(0.2f);
        Assert.Equal("OH NO!", Heading);
    }

    [Fact]
    public void OutOfHeartsOffersNoRestartOrNext()
    {
        PlayLevel(3);
        // With no hearts left, a loss changes the heading and hides both buttons, and the count
        // reads 0 of the maximum 20.
        Game.currentHearts = 0;
        MovePlayer(Scenes.KillZonePosition);
        Engine.Run(0.1f);
        Assert.Equal("YOU RAN OUT OF HEARTS!", Heading);
        Assert.False(Game.restartButton.activeSelf);
        Assert.False(Game.nextLevelButton.activeSelf);
        Assert.Equal("0 / 20", Game.heartNumberText.text);
    }
}
