/*
 * Wraps the Google Mobile Ads banner, interstitial and rewarded-video ads behind a singleton.
 * Awake picks the ad unit ids, preloads a hidden banner, subscribes to the rewarded-video events
 * and requests the first video and interstitial. ShowVideo stores the caller's success and fail
 * callbacks, and the reward event sets a flag. The close event uses that flag to choose which
 * callback to run, clears both and requests the next video. RemoveAd suppresses the banner and
 * interstitials but not videos.
 */
using System;
using GoogleMobileAds;
using GoogleMobileAds.Api;
using UnityEngine;

public class GAdManager : MonoSingleton<GAdManager>
{
    [Serializable]
    public class Info
    {
        [SerializeField] protected string m_Banner;
        [SerializeField] protected string m_Interstitial;
        [SerializeField] protected string m_Video;

        public string banner { get { return m_Banner; } }
        public string interstitial { get { return m_Interstitial; } }
        public string video { get { return m_Video; } }
    }

    [SerializeField] private Info m_Android;
    [SerializeField] private Info m_iOS;

    /// <summary>
    /// Set by RemoveAd; while it is true, ShowBanner does nothing and ShowInterstitial reports
    /// success without showing anything.
    /// </summary>
    private bool m_IsRemoveAd;
    private Info m_CurrentInfo;
    /// <summary>
    /// Each ShowVideo resets this and the reward event sets it; it is read when the video closes to
    /// decide between success and fail.
    /// </summary>
    private bool m_RewardReceived;

    private BannerView m_BannerView;
    private InterstitialAd m_InterstitialView;
    private RewardBasedVideoAd m_RewardBasedVideo;

    private Action m_VideoFail;
    private Action m_VideoSuccess;

    protected void Awake()
    {
        // The ad unit ids are taken from m_Android.
        m_CurrentInfo = m_Android;

        InitializeBanner();
        InitializeVideo();
        RequestInterstitial();
    }

    private void InitializeBanner()
    {
        m_BannerView = new BannerView(m_CurrentInfo.banner, AdSize.Banner, AdPosition.Bottom);
        var request = new AdRequest.Builder().Build();
        m_BannerView.LoadAd(request);
        // The banner loads now but stays hidden until ShowBanner.
        m_BannerView.Hide();
    }

    private void RequestInterstitial()
    {
        // A new InterstitialAd is built for each request. ShowInterstitial calls this again right
        // after showing, so another one is loading for next time.
        m_InterstitialView = new InterstitialAd(m_CurrentInfo.interstitial);
        var request = new AdRequest.Builder().Build();
        m_InterstitialView.LoadAd(request);
    }

    private void InitializeVideo()
    {
        // The rewarded video object is a shared instance, so handlers are attached once here.
        m_RewardBasedVideo = RewardBasedVideoAd.Instance;

        // Called when an ad request has successfully loaded.
        m_RewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
        // Called when an ad request failed to load.
        m_RewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        // Called when an ad is shown.
        m_RewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
        // Called when the ad starts to play.
        m_RewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
        // Called when the user should be rewarded for watching a video.
        m_RewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        // Called when the ad is closed.
        m_RewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        // Called when the ad click caused the user to leave the application.
        m_RewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;

        RequestRewardedVideo();
    }

    private void RequestRewardedVideo()
    {
        var request = new AdRequest.Builder().Build();
        m_RewardBasedVideo.LoadAd(request, m_CurrentInfo.video);
    }

    private void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
    }

    private void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        // Runs the fail callback of a ShowVideo whose video has not closed yet, or nothing if none is.
        if (m_VideoFail != null)
        {
            m_VideoFail();
        }
    }

    private void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
    }

    private void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
    }

    private void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        // Starts loading the next video as soon as one closes, so IsVideoReady can turn true
        // again.
        RequestRewardedVideo();
        // A video that closed before the reward event fired counts as failed.
        if (m_RewardReceived)
        {
            if (m_VideoSuccess != null)
            {
                m_VideoSuccess();
            }
        }
        else
        {
            if (m_VideoFail!= null)
            {
                m_VideoFail();
            }
        }
        // A show's callbacks run once; a reload that fails later belongs to no caller.
        m_VideoSuccess = null;
        m_VideoFail = null;
    }

    private void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        m_RewardReceived = true;
    }

    private void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
    }

    public void RemoveAd()
    {
        m_IsRemoveAd = true;
        if (m_BannerView != null)
        {
            m_BannerView.Hide();
        }     
    }

    public void ShowBanner()
    {
        if (m_IsRemoveAd)
        {
            return;
        }

        m_BannerView.Show();
    }

    public void HideBanner()
    {
        m_BannerView.Hide();
    }

    public bool ShowInterstitial()
    {
        // Returns true when ads are removed, so callers proceed as if the interstitial had run.
        // False means nothing was loaded and nothing was shown.
        if (m_IsRemoveAd)
            return true;

        if (m_InterstitialView.IsLoaded())
        {
            m_InterstitialView.Show();
            RequestInterstitial();
            return true;
        }

        return false;
    }

    public bool IsVideoReady()
    {
        return m_RewardBasedVideo.IsLoaded();
    }

    /// <summary>
    /// If no video is loaded, nothing happens and neither callback ever runs for this call.
    /// </summary>
    public void ShowVideo(Action success = null, Action fail = null)
    {
        if (IsVideoReady())
        {
            m_RewardReceived = false;

            m_VideoFail = fail;
            m_VideoSuccess = success;
            m_RewardBasedVideo.Show();
        }
    }
}
