// Stand-in for AdinCube, the ad service of src/AdsManager.cs. The service is not rebuilt: consent and app key are
// accepted and dropped; Rewarded.Fetch makes an ad ready (it stays ready), Show raises OnAdCompleted; Banner keeps
// whether it shows. Left out: networking, ad content, loading time and no-fill, other ad events, banner size and position.
using System;

public static class AdinCube
{
    public static void SetAndroidAppKey(string key)
    {
    }

    public static class UserConsent
    {
        public static void Ask()
        {
        }
    }

    public static class Rewarded
    {
        internal static bool ready;

        public static void Fetch()
        {
            ready = true;
        }

        public static bool IsReady()
        {
            return ready;
        }

        public static void Show()
        {
            if (ready)
            {
                AdinCubeRewardedEventManager.RaiseAdCompleted();
            }
        }
    }

    public static class Banner
    {
        public enum Size { LEADERBOARD_728X90 }

        public enum Position { BOTTOM_CENTER }

        public static bool shown { get; internal set; }

        public static void Show(Size size, Position position)
        {
            shown = true;
        }

        public static void Hide()
        {
            shown = false;
        }
    }

    internal static void ResetStandIn()
    {
        Rewarded.ready = false;
        Banner.shown = false;
        AdinCubeRewardedEventManager.ClearHandlers();
    }
}

public static class AdinCubeRewardedEventManager
{
    public static event Action OnAdCompleted;

    internal static void RaiseAdCompleted()
    {
        OnAdCompleted?.Invoke();
    }

    internal static void ClearHandlers()
    {
        OnAdCompleted = null;
    }
}
