// Stand-in for the ad plug-in (not the real plug-in): no ad network here; each call only logs
// that it was made.
using UnityEngine;

public class ZenvirixCMS
{
    public const string START_INTERSTITIAL_ID = "start_interstitial";

    public static bool startInterstitialReady;

    private static ZenvirixCMS instance;

    public static ZenvirixCMS Instance => instance ?? (instance = new ZenvirixCMS());

    public void ShowStartInterstitial(string id) => Debug.Log("ZenvirixCMS.ShowStartInterstitial");

    public void CMSLoadingHidden() => Debug.Log("ZenvirixCMS.CMSLoadingHidden");

    public void StartInterstitialBeforeSplashFinished() => Debug.Log("ZenvirixCMS.StartInterstitialBeforeSplashFinished");
}
