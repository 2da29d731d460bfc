// Stand-ins for the ad services (AddsCalling, AdmobScript, AdViewTest) and the analytics service
// (GoogleAnalyticsV4): each prints which call was made; they show nothing and grant nothing.
using UnityEngine;

public static class AddsCalling
{
    public static void BannerAtTop() => Debug.Log("Ad: banner at top");
    public static void Play() => Debug.Log("Ad: interstitial (play)");
    public static void Pause() => Debug.Log("Ad: interstitial (pause)");
    public static void LevelFailed() => Debug.Log("Ad: interstitial (level failed)");
    public static void LevelCompleted() => Debug.Log("Ad: interstitial (level completed)");
    public static void RewardedVideo() => Debug.Log("Ad: rewarded video (nothing granted)");
}

public static class AdmobScript
{
    public static void BannerTL() => Debug.Log("Ad: AdMob banner top left");
    public static void Hidee() => Debug.Log("Ad: AdMob banner hidden");
}

public class AdViewTest
{
    public static AdViewTest instance = new AdViewTest();

    public void Hidee() => Debug.Log("Ad: ad view hidden");
}

public class GoogleAnalyticsV4
{
    public static GoogleAnalyticsV4 instance = new GoogleAnalyticsV4();

    public void LogScreen(string title) => Debug.Log("Analytics: screen \"" + title + "\"");
}
