/*
 * Opens the Google Play Games achievements or leaderboard screen from two buttons, signing the
 * user in first when needed. Without authentication, the request is remembered in fromAchievement
 * or fromLeaderboard and resumed in SignInCallback once sign-in succeeds. A failed sign-in clears
 * both flags.
 */
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;

public class SocialAchievementLeaderboard : MonoBehaviour
{
    public Button achievementBtn;
    public Button leaderboardBtn;

    public UILevelSelectSwatches uiLevelSelectSwatches;

    private bool fromAchievement;
    private bool fromLeaderboard;

    private void Awake()
    {
        achievementBtn.onClick.AddListener(() => { DisplayGoogleAchievement(); });
        leaderboardBtn.onClick.AddListener(() => { DisplayGoogleLeaderboard(); });
    }

    /// <summary>
    /// Every path ends by disabling and re-enabling uiLevelSelectSwatches, which runs its OnDisable
    /// and then its OnEnable.
    /// </summary>
    void SignInCallback(bool success)
    {
        if (success)
        {
            if (fromAchievement)
            {
                PlayGamesPlatform.Instance.ShowAchievementsUI();

                fromAchievement = false;

                uiLevelSelectSwatches.enabled = false;
                uiLevelSelectSwatches.enabled = true;
            }

            if (fromLeaderboard)
            {
                PlayGamesPlatform.Instance.ShowLeaderboardUI();

                fromLeaderboard = false;

                uiLevelSelectSwatches.enabled = false;
                uiLevelSelectSwatches.enabled = true;
            }
        }
        else
        {
            uiLevelSelectSwatches.enabled = false;
            uiLevelSelectSwatches.enabled = true;

            fromAchievement = false;
            fromLeaderboard = false;
        }
    }

    public void DisplayGoogleAchievement()
    {
        if (PlayGamesPlatform.Instance.localUser.authenticated)
        {

            PlayGamesPlatform.Instance.ShowAchievementsUI();

            uiLevelSelectSwatches.enabled = false;
            uiLevelSelectSwatches.enabled = true;
        }
        else
        {
            fromAchievement = true;
            // false requests an interactive sign-in rather than a silent one.
            PlayGamesPlatform.Instance.Authenticate(SignInCallback, false);
        }
    }

    public void DisplayGoogleLeaderboard()
    {
        if (PlayGamesPlatform.Instance.localUser.authenticated)
        {
            PlayGamesPlatform.Instance.ShowLeaderboardUI();

            uiLevelSelectSwatches.enabled = false;
            uiLevelSelectSwatches.enabled = true;
        }
        else
        {
            fromLeaderboard = true;
            PlayGamesPlatform.Instance.Authenticate(SignInCallback, false);
        }
    }
}
