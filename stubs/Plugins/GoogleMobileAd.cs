// Stand-in for the Google Mobile Ads plug-in (GoogleMobileAd): remembers that it was started and prints the interstitial calls; no network.
public static class GoogleMobileAd
{
    public static bool IsInited { get; private set; }

    internal static void Reset()
    {
        IsInited = false;
    }

    public static void Init()
    {
        IsInited = true;
    }

    public static void LoadInterstitialAd()
    {
        UnityEngine.Debug.Log("GoogleMobileAd: interstitial loaded");
    }

    public static void ShowInterstitialAd()
    {
        UnityEngine.Debug.Log("GoogleMobileAd: interstitial shown");
    }
}
