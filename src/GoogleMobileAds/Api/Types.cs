using System;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 0660, 0661, CS1591

/// <summary>
/// Values follow declaration order from 0 to 4. Unity serializes enums as integers, so reordering
/// or inserting members changes the meaning of stored values.
/// </summary>
public enum eProductType
{
    Bundle,
    Coin1,
    Coin2,
    Coin3,
    Coin4
}

/// <summary>
/// Declaration order fixes the integer values here too, so new members belong at the end.
/// </summary>
public enum eFreePrizeType
{
    Gacha,
    GachaBall,
    CosmeticWater,
    CosmeticGlass,
    CosmeticPen,
}

/// <summary>
/// Progress is 0, so the default value of an eModeResult is Progress.
/// </summary>
public enum eModeResult
{
    Progress,
    Completed,
    Failed,
}

public interface ICustomData
{
    string GetCustomData();
}

// Indicates the position on the screen to place an AdView.
namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Values are explicit, so reordering members does not change them.
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        /// Display at the top of the screen.
        /// </summary>
        Top = 0,

        /// <summary>
        /// Display centered at the bottom of the screen.
        /// </summary>
        Bottom = 1,

        /// <summary>
        /// Display in the top-left corner of the screen.
        /// </summary>
        TopLeft = 2,

        /// <summary>
        /// Display in the top-right corner of the screen.
        /// </summary>
        TopRight = 3,

        /// <summary>
        /// Display in the bottom-left corner of the screen.
        /// </summary>
        BottomLeft = 4,

        /// <summary>
        /// Display in the bottom-right corner of the screen.
        /// </summary>
        BottomRight = 5,

        /// <summary>
        /// Display vertically and horizontally centered on the screen.
        /// </summary>
        Center = 6,
    }
}

namespace GoogleMobileAds.Common
{
    using System.Collections.Generic;
    using GoogleMobileAds.Api;

    public interface IMobileAdsClient
    {
        void Initialize(string appId);
        void SetApplicationVolume(float volume);
        void SetApplicationMuted(bool muted);
        void SetiOSAppPauseOnBackground(bool pause);
    }
}

namespace GoogleMobileAds.Api
{
    // Indicates the gender.
    public enum Gender
    {
        /// <summary>Indicates the gender is unknown.</summary>
        Unknown = 0,

        /// <summary>Indicates that the user is male.</summary>
        Male = 1,

        /// <summary>Indicates that the user is female.</summary>
        Female = 2
    }

    // Describes the type of ad shown.
    public enum NativeAdType
    {
        /// <summary>
        /// Indicates that the ad used a custom Native ad template. 
        /// </summary>
        CustomTemplate = 0
    }
}

namespace GoogleMobileAds.Common
{
    using System.Collections.Generic;
    using GoogleMobileAds.Api;

    public interface IAdLoaderClient
    {
        event System.EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        event System.EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;
        void LoadAd(AdRequest request);
    }

    public interface ICustomNativeTemplateClient
    {
        string GetTemplateId();
        byte[] GetImageByteArray(string key);
        List<string> GetAvailableAssetNames();
        string GetText(string key);

        void PerformClick(string assetName);
        void RecordImpression();
    }
}
