/*
 * At startup, configures and activates Google Play Games with a default client configuration, then
 * asks for sign-in. The request is silent when a user is already authenticated and interactive
 * otherwise, and the callback ignores the result.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class SocialLogin : MonoBehaviour
{  
    void Start()
    {
        PlayGamesClientConfiguration config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder().Build();
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();

        if (PlayGamesPlatform.Instance.localUser.authenticated)
        {
            PlayGamesPlatform.Instance.Authenticate(SignInCallback, true);
        }
        else
        {
            PlayGamesPlatform.Instance.Authenticate(SignInCallback, false);
        }
    }

    void SignInCallback(bool success)
    {
    }
}
