// Stand-in for the GameAnalytics SDK, the analytics service. It is not rebuilt: src/AdsManager.cs only names the
// namespace in a using and calls nothing in it, so the namespace is left empty.
// Left out: everything the SDK does (events, sessions, settings).
namespace GameAnalyticsSDK
{
}
