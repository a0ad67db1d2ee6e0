/*
 * Keeps one persistent audio controller that picks background music by scene build index, plays
 * effects on two sources plus a running loop, and stores music and effect volumes in PlayerPrefs
 * with 8 as the first-run default. After each scene load it fills the settings sliders when scene
 * 1 is active, reapplies both stored volumes and enables the matching music source. Stored volume
 * values are divided by 10 when assigned, so a stored 8 becomes 0.8.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Sources whose volume and pause state are set together by AdjustMusic, PauseMusic and
    /// UnPauseMusic; the five named music sources are switched separately through their enabled
    /// flag.
    /// </summary>
    public AudioSource[] music;
    public AudioSource sfxSource;
    public AudioSource sfxSource2;
    public AudioSource mainMenuMusic;
    public AudioSource springMusic;
    public AudioSource summerMusic;
    public AudioSource autumnMusic;
    public AudioSource winterMusic;
    public AudioClip buttonClickClip;
    public AudioSource runningSfx;
    /// <summary>
    /// When true, AdjustSound plays a click as feedback; it is reset to false on every scene load
    /// so applying stored volumes there stays silent.
    /// </summary>
    public bool playSound;
    public Slider musicSlider, sfxSlider;

    private int sceneNumber;
    /// <summary>
    /// Pitch spread for random playback: 0.2 gives pitches between 0.8 and 1.2.
    /// </summary>
    private float soundEffectPitchRandomness = 0.2f;

    public static AudioManager instance = null;
    void Awake()
    {
        // Singelton
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);

        if (!PlayerPrefs.HasKey("Music Volume"))
        {
            PlayerPrefs.SetFloat("Music Volume", 8f);
        }
        if (!PlayerPrefs.HasKey("SFX Volume"))
        {
            PlayerPrefs.SetFloat("SFX Volume", 8f);
        }
    }

    void OnEnable()
    {
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }
    void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        playSound = false;
        sceneNumber = SceneManager.GetActiveScene().buildIndex;

        if (sceneNumber == 1)
        {
            // Scene 1 holds the volume sliders, found by object name, and they are set to the
            // stored values.
            musicSlider = GameObject.Find("Slider_Music").GetComponent<Slider>();
            sfxSlider = GameObject.Find("Slider_Sound").GetComponent<Slider>();

            musicSlider.value = PlayerPrefs.GetFloat("Music Volume");
            sfxSlider.value = PlayerPrefs.GetFloat("SFX Volume");
        }
        // Applied on every scene so each source starts at the saved level.
        AdjustMusic(PlayerPrefs.GetFloat("Music Volume"));
        AdjustSound(PlayerPrefs.GetFloat("SFX Volume"));

        // Build index picks the music: 0 and 1 menu, 2 and 27 to 34 winter, 3 to 10 spring, 11 to
        // 18 summer, 19 to 26 autumn; any other index leaves the current music as it was.
        if (sceneNumber <= 1)
        {
            PlayMenuMusic();
        }
        else if (sceneNumber == 2 || (sceneNumber >= 27 && sceneNumber <= 34))
        {
            PlayWinterMusic();
        }
        else if (sceneNumber >= 3 && sceneNumber <= 10)
        {
            PlaySpringMusic();
        }
        else if (sceneNumber >= 11 && sceneNumber <= 18)
        {
            PlaySummerMusic();
        }
        else if (sceneNumber >= 19 && sceneNumber <= 26)
        {
            PlayAutumnMusic();
        }


    }

    void PlayMenuMusic()
    {
        StopAllMusic();

        mainMenuMusic.enabled = true;
    }

    void PlaySpringMusic()
    {
        StopAllMusic();

        springMusic.enabled = true;
    }

    void PlaySummerMusic()
    {
        StopAllMusic();

        summerMusic.enabled = true;
    }

    void PlayAutumnMusic()
    {
        StopAllMusic();

        autumnMusic.enabled = true;
    }

    void PlayWinterMusic()
    {
        StopAllMusic();

        winterMusic.enabled = true;
    }

    /// <summary>
    /// Music is switched by toggling the AudioSource components rather than calling Play or Stop;
    /// each Play method above disables all five before enabling one.
    /// </summary>
    public void StopAllMusic()
    {
        mainMenuMusic.enabled = false;
        springMusic.enabled = false;
        summerMusic.enabled = false;
        autumnMusic.enabled = false;
        winterMusic.enabled = false;
    }

    public void PauseMusic()
    {
        // Pause keeps each source's playback position, so UnPauseMusic resumes where it stopped.
        for (int a = 0; a < music.Length; a++)
        {
            instance.music[a].Pause();
        }
    }

    public void UnPauseMusic()
    {
        for (int a = 0; a < music.Length; a++)
        {
            instance.music[a].UnPause();
        }
    }

    public void PlaySingle(AudioClip clip, bool random)
    {
        instance.sfxSource.clip = clip;

        if (random)
        {
            instance.sfxSource.pitch = Random.Range(1f - soundEffectPitchRandomness, 1f + soundEffectPitchRandomness);
        }
        else
        {
            instance.sfxSource.pitch = 1f;
        }

        instance.sfxSource.Play();
    }

    /// <summary>
    /// Second source lets a clip play without cutting off one on sfxSource; its pitch is not
    /// changed here.
    /// </summary>
    public void PlaySingle2(AudioClip clip)
    {
        instance.sfxSource2.clip = clip;

        instance.sfxSource2.Play();
    }

    public void PlayRunning(float speed)
    {
        runningSfx.enabled = true;

        runningSfx.pitch = Random.Range(1f - soundEffectPitchRandomness, 1f + soundEffectPitchRandomness);
        // Volume scales with speed: a stored 8 and a speed of 0.5 give 0.8 × 0.5 = 0.4.
        runningSfx.volume = (PlayerPrefs.GetFloat("SFX Volume") / 10) * speed;
    }

    public void StopRunning()
    {
        runningSfx.enabled = false;
    }

    public void AdjustMusic(float sliderValue)
    {
        // Saves first, then reads back from PlayerPrefs to set every music source to the value
        // divided by 10.
        PlayerPrefs.SetFloat("Music Volume", sliderValue);

        for (int a = 0; a < music.Length; a++)
        {
            instance.music[a].volume = (PlayerPrefs.GetFloat("Music Volume") / 10);
        }
    }

    public void AdjustSound(float sliderValue)
    {
        PlayerPrefs.SetFloat("SFX Volume", sliderValue);

        instance.sfxSource.volume = (PlayerPrefs.GetFloat("SFX Volume") / 10);
        instance.sfxSource2.volume = (PlayerPrefs.GetFloat("SFX Volume") / 10);
        // Sets running volume without the speed factor; PlayRunning applies that factor again on
        // its next call.
        instance.runningSfx.volume = (PlayerPrefs.GetFloat("SFX Volume") / 10);

        if (playSound)
        {
            instance.PlaySingle(buttonClickClip, false);
        }
    }
}
