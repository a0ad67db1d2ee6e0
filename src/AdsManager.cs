/*
 * Keeps one ads controller alive across scenes that asks for user consent through AdinCube,
 * fetches a rewarded ad and shows or hides a bottom banner. The "Remove Ads" flag is read from
 * ZPlayerPrefs into removeAds in Awake, set to 1 by RemoveAdsPurchased, and checked again after
 * every scene load so the banner is hidden whenever the flag is 1. A completed rewarded ad hands
 * control to GameManager.instance to show the reward canvas.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using GameAnalyticsSDK;

public class AdsManager : MonoBehaviour
{
    /// <summary>
    /// Cached copy of the stored "Remove Ads" flag, where 1 means purchased; AdsPurchaseCheck
    /// treats 0 and any other value as not purchased.
    /// </summary>
    private int removeAds;
    public static AdsManager instance = null;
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

        AdinCube.UserConsent.Ask();
        AdinCube.SetAndroidAppKey("YOUR_ADINCUBE_APP_KEY");
        AdinCube.Rewarded.Fetch();

        // Seeds the flag with 0 on first launch so the read below always finds a stored value.
        if (!ZPlayerPrefs.HasKey("Remove Ads"))
        {
            ZPlayerPrefs.SetInt("Remove Ads", 0);
        }

        removeAds = ZPlayerPrefs.GetInt("Remove Ads");
        // Hides the banner at startup if the purchase was already stored.
        AdsPurchaseCheck();
    }

    void OnEnable()
    {
        // Each subscription here is removed in OnDisable, so handlers do not pile up if the object
        // is re-enabled.
        AdinCubeRewardedEventManager.OnAdCompleted += OnRewardedAdsCompleted;
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }

    void OnDisable()
    {
        AdinCubeRewardedEventManager.OnAdCompleted -= OnRewardedAdsCompleted;
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }
    void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        // Runs after every scene load, so a purchase keeps hiding the banner in each new scene.
        if (AdsPurchaseCheck())
        {
            DestroyAds();
        }
    }

    public void ShowBanner()
    {
        AdinCube.Banner.Show(AdinCube.Banner.Size.LEADERBOARD_728X90, AdinCube.Banner.Position.BOTTOM_CENTER);
    }

    public void HideBanner()
    {
        AdinCube.Banner.Hide();
    }

    public void ShowRewardedAd()
    {
        // Shows only a fetched, ready ad; when none is ready the call does nothing.
        if (AdinCube.Rewarded.IsReady())
        {
            AdinCube.Rewarded.Show();
        }
    }

    public void OnRewardedAdsCompleted()
    {
        GameManager.instance.InstantiateVideoRewardCanvas();
    }

    public void RemoveAdsPurchased()
    {
        // Persists the purchase before updating the cache so later launches also skip ads.
        ZPlayerPrefs.SetInt("Remove Ads", 1);
        removeAds = 1;

        DestroyAds();
    }

    public void DestroyAds()
    {
        HideBanner();
    }

    /// <summary>
    /// Returns true only when removeAds is 1, and in that case also hides the banner as a side
    /// effect.
    /// </summary>
    public bool AdsPurchaseCheck()
    {
        if (removeAds == 0)
        {
            return false;
        }
        else if (removeAds == 1)
        {
            DestroyAds();
            return true;
        }
        return false;
    }
}
