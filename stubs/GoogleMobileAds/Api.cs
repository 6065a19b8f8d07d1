// Stand-in for the Google Mobile Ads SDK: no ad network is reached. Every load succeeds at once, a
// shown ad prints one line ("[ad] ..."), and a rewarded video plays to its end (opening, started,
// rewarded, closed).
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public class Reward : EventArgs { }

    public class AdFailedToLoadEventArgs : EventArgs { }

    public class CustomNativeEventArgs : EventArgs { }

    public class BannerView
    {
        bool m_Shown;

        /// <summary>
        /// This constructor ignores the ad unit id, size and position, which the real SDK uses to
        /// create and place a banner.
        /// </summary>
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

        public void LoadAd(AdRequest request) { }

        public void Show()
        {
            if (!m_Shown) Console.WriteLine("[ad] banner");
            m_Shown = true;
        }

        public void Hide() { m_Shown = false; }
    }

    public class InterstitialAd
    {
        bool m_Loaded;

        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request) { m_Loaded = true; }

        public bool IsLoaded() => m_Loaded;

        public void Show()
        {
            if (!m_Loaded) return;
            m_Loaded = false;
            Console.WriteLine("[ad] interstitial");
        }
    }

    public class RewardBasedVideoAd
    {
        static RewardBasedVideoAd s_Instance;
        bool m_Loaded;

        public static RewardBasedVideoAd Instance => s_Instance ?? (s_Instance = new RewardBasedVideoAd());

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        /// <summary>
        /// Nothing in this stub raises OnAdFailedToLoad or OnAdLeavingApplication.
        /// </summary>
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            m_Loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded() => m_Loaded;

        public void Show()
        {
            if (!m_Loaded) return;
            m_Loaded = false;
            Console.WriteLine("[ad] rewarded video");
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            OnAdRewarded?.Invoke(this, new Reward());
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
