/*
 * Covers the menus and the shared systems around play. These include music per scene and saved
 * volumes, the Escape key and the quit dialog, pause, the one-off rating and end-game panels, and
 * Google Play Games sign-in. They also include the camera zoom, the level zones and scenery, and
 * the record of the last played level. Helpers wrap the common moves: Escape presses the key and
 * runs one frame, and Win teleports to the exit and waits past the two-second gate hold.
 * AssertMusic requires exactly the expected track to play. The final tests pin down rules the
 * walkthroughs rest on.
 */
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Audio, Escape, pause, rating and end game, Google Play Games, camera zoom, the
/// level mechanics and the last played level; then the rules they rest on.
/// </summary>
public class MenuAndLevelTests : GameTest
{
    /// <summary>
    /// One frame at 60 frames a second, used wherever a single update step is enough.
    /// </summary>
    const float Frame = 1f / 60f;

    static AudioManager Audio { get { return AudioManager.instance; } }

    /// <summary>
    /// Each music source must be enabled and playing exactly when it is the expected one, so a
    /// second track left on fails as surely as silence.
    /// </summary>
    static void AssertMusic(AudioSource playing)
    {
        foreach (AudioSource s in Audio.music)
            Assert.True((s == playing) == (s.enabled && s.isPlaying),
                s.name + (s == playing ? " should" : " should not") + " play in " + ActiveScene);
    }

    static CanvasGroup LevelSelection { get { return Find("LevelSelectionCanvas").GetComponent<CanvasGroup>(); } }

    static void Escape()
    {
        Press(KeyCode.Escape);
        Engine.Run(Frame);
    }

    /// <summary>
    /// True while no UIQuit exists in the scene; that absence is how a closed quit dialog is
    /// detected.
    /// </summary>
    static bool NoQuitDialog { get { return Object.FindObjectOfType<UIQuit>() == null; } }

    static void Win()
    {
        MovePlayer(Scenes.ExitPosition);
        Engine.Run(4f);
    }

    [Fact]
    public void MusicFollowsTheSceneAndTheSlidersSetAndSaveTheVolumes()
    {
        LaunchToMainMenu();
        AssertMusic(Audio.mainMenuMusic);
        Slider music = Find("Slider_Music").GetComponent<Slider>();
        Slider sound = Find("Slider_Sound").GetComponent<Slider>();
        // A fresh install starts the music slider at 8.
        Assert.Equal(8f, music.value);

        music.value = 5;
        sound.value = 3;
        Assert.Equal(5f, PlayerPrefs.GetFloat("Music Volume"));
        Assert.Equal(3f, PlayerPrefs.GetFloat("SFX Volume"));
        // Slider steps become volumes by dividing by ten: 5 gives 0.5 on every music source and 3
        // gives 0.3 on the effects source. The raw slider values are what get saved.
        Assert.All(Audio.music, s => Assert.Equal(0.5f, s.volume, 4));
        Assert.Equal(0.3f, Audio.sfxSource.volume, 4);
        Assert.False(Audio.sfxSource.isPlaying, "no click before the options are open");

        Click("Button_Options");
        // A button plays its own clip on the effects source. Moving the sound slider afterwards
        // swaps in the generic click clip.
        Assert.Same(Find("Button_Options").GetComponent<AudioButton>().sound, Audio.sfxSource.clip);
        Assert.True(Audio.sfxSource.isPlaying);
        sound.value = 6;
        Assert.Same(Audio.buttonClickClip, Audio.sfxSource.clip);

        PlayLevel(3);
        AssertMusic(Audio.springMusic);
        Application.Quit();
        NewProcess();
        // After a restart the saved values return: music at 5, and effects at 0.6 from the later
        // change to 6.
        LaunchToMainMenu();
        AssertMusic(Audio.mainMenuMusic);
        Assert.Equal(5f, Find("Slider_Music").GetComponent<Slider>().value);
        Assert.Equal(0.6f, Audio.sfxSource.volume, 4);
        Assert.All(Audio.music, s => Assert.Equal(0.5f, s.volume, 4));
    }

    [Fact]
    public void EscapeOnTheMainMenuOpensTheQuitDialogClosesOptionsAndYesQuits()
    {
        LaunchToMainMenu();
        Click("Button_Play");
        // With the level list open, Escape opens the quit dialog and blocks the list's input. A
        // second Escape closes the dialog and gives input back.
        Escape();
        Assert.False(NoQuitDialog);
        Assert.False(LevelSelection.blocksRaycasts);
        Escape();
        Assert.True(NoQuitDialog);
        Assert.True(LevelSelection.blocksRaycasts);

        Click("Button_Options");
        CanvasGroup options = Find("OptionsCanvas").GetComponent<CanvasGroup>();
        Assert.Equal(1f, options.alpha);
        // With options open, Escape fades the options canvas out and stops it taking input, and
        // the quit dialog is still found for the Yes below.
        Escape();
        Assert.Equal(0f, options.alpha);
        Assert.False(options.blocksRaycasts);

        Click(Find<UIQuit>().gameObject, "Button_Yes");
        // Yes saves the heart count (20 on a first launch) before quitting; no frame advances
        // afterwards.
        Assert.Equal(20, ZPlayerPrefs.GetInt("lastSavedHearts"));
        int frames = Time.frameCount;
        Engine.Run(1f);
        Assert.Equal(frames, Time.frameCount);
    }

    [Fact]
    public void EscapeInALevelFreezesAndHidesTheControlsAndNoGivesThemBack()
    {
        PlayLevel(3);
        // The drag leaves the joystick active, so the No below can be checked to clear it.
        Drag(new Vector2(100, 0));
        Escape();
        Assert.Equal(0f, Time.timeScale);
        Assert.False(Game.controller.activeSelf);

        Click(Find<UIQuit>().gameObject, "Button_No");
        Assert.True(NoQuitDialog);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Game.controller.activeSelf);
        // Closing the dialog resets the joystick, so a drag held across the dialog cannot keep
        // steering.
        Assert.False(Joystick.swipe);
        Assert.Equal(Vector2.zero, Joystick.joystickInput);
    }

    [Fact]
    public void PauseStopsMusicAndTimeAndResumeGivesThemBack()
    {
        PlayLevel(3);
        Click("Button_Pause");
        Assert.False(Audio.springMusic.isPlaying);
        Assert.Equal(0f, Time.timeScale);
        // At a time scale of 0, a second of engine time leaves Time.time unchanged.
        float time = Time.time;
        Engine.Run(1f);
        Assert.Equal(time, Time.time);

        Click("Button_Resume");
        AssertMusic(Audio.springMusic);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(GameObject.Find("PausePanel") == null);
    }

    [Fact]
    public void RatingPromptShowsOnceAfterBuildIndex7AndRateOpensTheStorePage()
    {
        // A loss at build index 7 shows the rating panel in place of the game-over panel.
        PlayLevel(7);
        MovePlayer(Scenes.KillZonePosition);
        Engine.Run(0.5f);
        GameObject rating = Find<UIRating>().gameObject;
        Assert.False(Game.gameOverCanvas.activeSelf);

        Click(rating, "Button_Rate");
        Assert.Equal(new[] { "market://details?id=" + Application.identifier }, Engine.OpenedURLs);
        Click(rating, "Button_CloseRating");
        // Unity overloads == so a destroyed object compares equal to null; the panel's closing is
        // checked this way.
        Assert.True(rating == null);
        Assert.True(Game.gameOverCanvas.activeSelf);

        Click("Button_Restart");
        // The restart replays the level intro, which 4.5 s clears. A second win then shows no
        // rating panel, so the prompt appears only once.
        Engine.Run(4.5f);
        Win();
        Assert.True(Shows("YOU ESCAPED!"));
        Assert.True(Object.FindObjectOfType<UIRating>() == null);
    }

    [Fact]
    public void LastLevelWinShowsTheEndGameOnceAndClosingShowsTheGameOverPanel()
    {
        // Build index 34 holds the last level; its win shows the end-game panel before the
        // game-over one.
        PlayLevel(34);
        Win();
        GameObject endGame = Find<EffectsWaves>().gameObject;
        Assert.False(Game.gameOverCanvas.activeSelf);
        Click(endGame, "Button_CloseEndGame");
        Assert.True(endGame == null);
        Assert.True(Game.gameOverCanvas.activeSelf);

        Click("Button_Restart");
        Engine.Run(4.5f);
        // The replayed win skips the end-game panel.
        Win();
        Assert.True(Object.FindObjectOfType<EffectsWaves>() == null);
        Assert.True(Shows("YOU ESCAPED!"));
    }

    // The ending's effects switch elements on over time; each spawn needs a free (inactive)
    // element or it re-rolls without end, so one must always be free.
    [Fact]
    public void EndGameWavesWaterAndWindKeepSwitchingElementsOn()
    {
        PlayLevel(34);
        Win();
        GameObject endGame = Find<EffectsWaves>().gameObject;
        GameObject[][] sets =
        {
            endGame.GetComponent<EffectsWaves>().waveArray,
            endGame.GetComponent<EffectsStylizedWaterFX>().effectArray,
            endGame.GetComponent<EffectsWind>().windArray,
        };
        int[] switchedOn = new int[3];
        // Twelve seconds of single frames. Each set's active flags are copied before a frame so
        // that only off-to-on switches are counted.
        for (int f = 0; f < 12 * 60; f++)
        {
            bool[][] before = sets.Select(s => s.Select(e => e.activeSelf).ToArray()).ToArray();
            Engine.Run(Frame);
            for (int i = 0; i < 3; i++)
                switchedOn[i] += sets[i].Where((e, j) => e.activeSelf && !before[i][j]).Count();
            // Only the wave and water sets must always keep a free element. The wind set is just
            // required to switch something on at least once.
            Assert.True(sets[0].Any(e => !e.activeSelf) && sets[1].Any(e => !e.activeSelf),
                "every wave or water element is on at " + f + " frames: its next spawn re-rolls without end");
        }
        Assert.All(switchedOn, n => Assert.True(n > 0));
    }

    [Fact]
    public void MainMenuSignsInAndTheButtonsShowAchievementsAndLeaderboards()
    {
        LaunchToMainMenu();
        PlayGamesPlatform games = PlayGamesPlatform.Instance;
        // Sign-in happens on reaching the main menu, and each button opens its UI exactly once.
        Assert.True(games.localUser.authenticated);
        Click("Button_Play");
        Click("Button_Achievements");
        Click("Button_Leaderboards");
        Assert.Equal(1, games.achievementsUIShown);
        Assert.Equal(1, games.leaderboardUIShown);
    }

    [Fact]
    public void RefusedSignInLeavesTheLevelSelectionUsableAndTheNextButtonSignsInFirst()
    {
        PlayGamesPlatform games = PlayGamesPlatform.Instance;
        // Sign-in refused at launch leaves the achievements button doing nothing. The leaderboards
        // button signs in before showing, so allowing sign-in first makes that click succeed.
        games.refuseSignIn = true;
        LaunchToMainMenu();
        Assert.False(games.localUser.authenticated);
        Click("Button_Play");
        Click("Button_Achievements");
        Assert.Equal(0, games.achievementsUIShown);

        games.refuseSignIn = false;
        Click("Button_Leaderboards");
        Assert.True(games.localUser.authenticated);
        Assert.Equal(1, games.leaderboardUIShown);

        // The level list stays usable after the refusal.
        Click("Level_Button_0");
        Engine.Run(1f);
        Assert.Equal("Scene_Level0_Winter", ActiveScene);
    }

    [Fact]
    public void HoldingZoomShowsTheLevelOverviewAndReleasingRestoresTheCloseUp()
    {
        PlayLevel(5);
        GameObject cam = Camera.main.gameObject;
        CameraZoom zoom = Find<CameraZoom>();
        // Holding zoom hides the pause button and moves the camera only part-way on the first
        // frame. The distance lies strictly between the close-up and overview entry 5, so the move
        // is gradual, and it arrives within a second.
        zoom.OnPointerDown(new PointerEventData());
        Engine.Run(Frame);
        Assert.True(GameObject.Find("Button_Pause") == null);
        float firstStep = Vector3.Distance(cam.transform.position, DataLevels.CamPos[5]);
        Assert.InRange(firstStep, 0.1f, Vector3.Distance(DataLevels.CamPos[0], DataLevels.CamPos[5]) - 0.1f);

        Engine.Run(1f);
        Assert.Equal(DataLevels.CamPos[5], cam.transform.position);
        Assert.Equal(DataLevels.OrthoSize[5], Camera.main.orthographicSize);

        zoom.OnPointerUp(new PointerEventData());
        Engine.Run(0.5f);
        // Releasing returns within half a second to within a millimetre of the close-up position
        // and size.
        Assert.True(Vector3.Distance(DataLevels.CamPos[0], cam.transform.position) < 0.001f);
        Assert.Equal(DataLevels.OrthoSize[0], Camera.main.orthographicSize);
        Find("Button_Pause");
    }

    [Fact]
    public void ZonesPushFlipAndTurnThePlayer()
    {
        PlayLevel(3);
        Rigidbody body = Player.GetComponent<Rigidbody>();
        // The force zone pushes the player more than 0.2 units along +x in 0.3 s without drift in
        // z.
        MovePlayer(Scenes.AddForcePosition);
        Engine.Run(0.3f);
        Assert.True(Player.transform.position.x > 0.2f, "pushed along +x");
        Assert.Equal(Scenes.AddForcePosition.z, Player.transform.position.z, 3);

        // The relative force (0, 0, 10) pushes along the player's own facing.
        Player.transform.rotation = Quaternion.Euler(0, -90, 0);
        MovePlayer(Scenes.AddRelativeForcePosition);
        Engine.Run(0.3f);
        // Facing -90 degrees about y puts the player's forward along -x, so the velocity must
        // point there.
        Assert.True(Vector3.Dot(body.velocity.normalized, Player.transform.forward) > 0.99f);

        PlayerController controller = Player.GetComponent<PlayerController>();
        // The flip zone sets the opposite-controls flag only while the player is inside; back at
        // the start it clears.
        MovePlayer(Scenes.ControlsFlipPosition);
        Engine.Run(0.1f);
        Assert.True(controller.activateOppositeControls);
        MovePlayer(Scenes.PlayerStart);
        Engine.Run(0.1f);
        Assert.False(controller.activateOppositeControls);

        // 90 degrees a second about the zone's centre.
        MovePlayer(Scenes.RotateAroundPosition + new Vector3(1, 0, 0));
        Engine.Run(0.5f);
        Vector3 offset = Player.transform.position - Scenes.RotateAroundPosition;
        Assert.Equal(1f, offset.magnitude, 2);
        Assert.InRange((float)System.Math.Abs(System.Math.Atan2(offset.z, offset.x) * 180 / System.Math.PI), 40f, 46f);
    }

    [Fact]
    public void FallingRockCyclesAndDelayedObjectsAppear()
    {
        // Build index 3 is loaded directly, so the delayed objects and the rock's cycle count from
        // scene load.
        SceneManager.LoadScene(3);
        Engine.Run(0.5f);
        GameObject rock = Find("FallingRock");
        GameObject[] delayed = Find<GameObjectActivateDelay>().targetGameObjects;
        Assert.True(rock.GetComponent<BoxCollider>().enabled && rock.GetComponent<TriggerKillPlayer>().enabled);
        Assert.False(rock.GetComponent<Rigidbody>().isKinematic);
        Assert.All(delayed, d => Assert.False(d.activeSelf));
        rock.transform.position += new Vector3(0, -5, 0); // it fell (the stand-in has no gravity)

        // After three seconds the delayed objects are on, and the fallen rock's collider and kill
        // trigger are off, so a player at its spot survives.
        Engine.Run(3f);
        Assert.All(delayed, d => Assert.True(d.activeSelf));
        Assert.False(rock.GetComponent<BoxCollider>().enabled || rock.GetComponent<TriggerKillPlayer>().enabled);
        MovePlayer(Scenes.FallingRocksPosition);
        Engine.Run(1f);
        Assert.False(Game.gameOverCanvas.activeSelf);

        // Back at its spot with its kill trigger on: the player standing there dies.
        Engine.Run(1.5f);
        Assert.Equal(Scenes.FallingRocksPosition, rock.transform.position);
        Assert.True(Shows("OH NO!"));
    }

    [Fact]
    public void TriggersActivateAndAnimateAndTheSceneryMoves()
    {
        PlayLevel(3);
        GameObject target = Find<TriggerActivateGameObject>().targetGameObject;
        Animator animated = Find<AnimationActivate>().anim;
        Assert.False(target.activeSelf || animated.GetBool("open"));
        Transform background = Find("ParallaxBackground").transform;
        Vector3 backgroundAt = background.position;
        Vector3 spinForward = Find("SpinningPath").transform.forward;
        Vector3 iconUp = Find("RotatingIcon").transform.rotation * Vector3.up;

        MovePlayer(Scenes.ActivateZonePosition); // the camera follows 12 units towards -x
        Engine.Run(0.5f);
        Assert.True(target.activeSelf);
        // The background shifts more than a unit towards +x while the camera follows the player
        // towards -x.
        Assert.True(background.position.x > backgroundAt.x + 1f, "the background shifts against the camera");
        MovePlayer(Scenes.AnimationZonePosition);
        Engine.Run(0.5f);
        Assert.True(animated.GetBool("open"));

        // A quarter turn after a second: path about y, icon about the screen axis.
        Assert.Equal(0f, Vector3.Dot(spinForward, Find("SpinningPath").transform.forward), 2);
        Assert.Equal(0f, Vector3.Dot(iconUp, Find("RotatingIcon").transform.rotation * Vector3.up), 2);

        // Animation events, called by the host.
        Find<GameObjectDeactivate>().DeactivateGameObject();
        Find<GameObjectDeactivateParent>().DeactivateParentGameObject();
        Assert.True(GameObject.Find("Deactivatable") == null && GameObject.Find("DeactivateParentHolder") == null);
        Animation_RunActivation runner = Find<Animation_RunActivation>();
        runner.ActivateRun();
        Assert.Equal(1f, runner.anim.GetFloat("speed"));
        runner.DeactivateRun();
        Assert.Equal(0f, runner.anim.GetFloat("speed"));
    }

    [Fact]
    public void ExitGateIsCreamInWinterAndWhiteElsewhere()
    {
        // Build index 27 is a winter level (it plays winter music below), and 26 belongs to the
        // autumn block. All four particle systems of the gate take the matching colour.
        Color cream = new Color32(255, 228, 153, 255);
        foreach ((int index, Color colour) in new[] { (27, cream), (26, Color.white) })
        {
            SceneManager.LoadScene(index);
            Engine.Run(0.1f);
            EffectsLevelExitStartColor gate = Find<EffectsLevelExitStartColor>();
            Assert.All(new[] { gate.v1, gate.v2, gate.h1, gate.h2 }, p => Assert.Equal(colour, p.main.startColor.color));
        }
    }

    [Fact]
    public void ALevelStartRecordsItsBuildIndexAndTheTutorialCostsNoHeart()
    {
        // Starting the tutorial from the list keeps the launch heart count of 20 and records build
        // index 2. A later level records its own index.
        LaunchToMainMenu();
        Click("Button_Play");
        Click("Level_Button_0");
        Engine.Run(1f);
        Assert.Equal("Scene_Level0_Winter", ActiveScene);
        Assert.Equal(20, Game.currentHearts);
        Assert.Equal(2, PlayerPrefs.GetInt("LevelLastPlayed"));
        PlayLevel(5);
        Assert.Equal(5, PlayerPrefs.GetInt("LevelLastPlayed"));
    }

    // Rules
    [Fact]
    public void SummerAutumnAndWinterLevelsPlayTheirSeasonsMusic()
    {
        // Indices 11, 19 and 27 are levels 9, 17 and 25, the first of summer, autumn and winter.
        LaunchToMainMenu();
        AudioManager a = Audio;
        foreach ((int index, AudioSource music) in new[] { (11, a.summerMusic), (19, a.autumnMusic), (27, a.winterMusic) })
        {
            SceneManager.LoadScene(index);
            Engine.Run(0.1f);
            AssertMusic(music);
        }
    }

    [Fact]
    public void QuitDialogWhilePausedLeavesTheGamePaused()
    {
        // While paused, Escape leaves the controls showing and No keeps the time scale at 0; only
        // Resume restarts time.
        PlayLevel(3);
        Click("Button_Pause");
        Escape();
        Assert.True(Game.controller.activeSelf);
        Click(Find<UIQuit>().gameObject, "Button_No");
        Assert.True(NoQuitDialog);
        Assert.Equal(0f, Time.timeScale);
        Click("Button_Resume");
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void EscapeOpensNothingDuringTheIntroOrAfterGameOver()
    {
        LaunchToMainMenu();
        // After one second of a directly loaded level the intro is still running, so Escape opens
        // nothing.
        SceneManager.LoadScene(3);
        Engine.Run(1f);
        Escape();
        Assert.True(NoQuitDialog);
        Assert.Equal(1f, Time.timeScale);

        // A further 3.5 s ends the intro. After the loss, Escape again opens nothing and time
        // keeps running.
        Engine.Run(3.5f);
        MovePlayer(Scenes.KillZonePosition);
        Engine.Run(0.5f);
        Assert.True(Shows("OH NO!"));
        Escape();
        Assert.True(NoQuitDialog);
        Assert.Equal(1f, Time.timeScale);
    }
}
