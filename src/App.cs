using System;
using UnityEngine;

/// <summary>
/// Start-up and the app-wide services: ads through GAdManager, the store page and the developer
/// page.
/// </summary>
public class App : MonoBehaviour
{
    private const string STORE_URL_FORMAT = "https://apps.apple.com/app/id{0}";
    private const string DEVELOPER_URL_FORMAT = "https://apps.apple.com/developer/{0}";

    private void Awake()
    {
        // Runs before any screen enters, since every Awake of the scene comes before the first Start.
        PlayerData.Load();
        PlayerData.Instance.CheckTimeoutData();
    }

    private void Start()
    {
        MonoSingleton<GAdManager>.Instance.ShowBanner();
    }

    public static void ShowVideo(MonoBehaviour caller, Action onRewarded)
    {
        MonoSingleton<GAdManager>.Instance.ShowVideo(onRewarded);
    }

    public static void ShowInterstitialAd(MonoBehaviour caller)
    {
        MonoSingleton<GAdManager>.Instance.ShowInterstitial();
    }

    public static void RateUs(MonoBehaviour caller)
    {
        PlayerData.Instance.isRated = true;
        PlayerData.Instance.Save();
        Application.OpenURL(string.Format(STORE_URL_FORMAT, Config.Rate.AppleAppId));
    }

    public static void VisitDeveloperPage(MonoBehaviour caller)
    {
        Application.OpenURL(string.Format(DEVELOPER_URL_FORMAT, Config.Rate.AppleDeveloperName));
    }
}
