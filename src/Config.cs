/*
 * Holds the program's tuning values as compile-time constants, grouped by nested static classes
 * into game modes, starting resources, free prizes, interstitial ads, the rating prompt, in-app
 * purchase products, the shop and outside links. The classes keep no state and have no methods.
 * Because every member is const, the compiler inlines each value wherever it is read.
 */
using UnityEngine;

public static class Config
{
    public static class Mode
    {
        public static class Main
        {
            public const int Hint = 100;
        }
        public static class DontDrop
        {
            public const int Reward = 5;
            public const int Hint = 100;
            public const int RewardVideo = 15;
        }
        public static class Flip
        {
            public const int Revive = 100;
        }
    }

    public static class Resource
    {
        public const int Coins = 100;
        public const int Hints = 5;
    }

    public static class FreePrize
    {
        public const int Water = 0;
        public const int Glass = 2000;
        public const int Pencil = 1000;
        /// <summary>
        /// The only long in this class, although the value would also fit in an int.
        /// </summary>
        public const long Duration = 311040000;
        public const int MinStar = 3;
    }

    public static class Ads
    {
        public static class Interstitial
        {
            public const int Enable = 3;
            public const int Repeat = 4;
        }
    }

    public static class Rate
    {
        public const string AppleAppId = "xxxxxxxxxx";
        public const string AppleDeveloperName = "developerName";
        public const int Level = 20;
        public const int Repeat = 20;
    }

    public static class IAP
    {
        /// <summary>
        /// Unlike the single-coin products below, this product grants both coins and hints.
        /// </summary>
        public static class Bundle
        {
            public const int Coins = 3000;
            public const int Hints = 15;
        }

        public static class Coin1
        {
            public const int Coins = 900;
        }

        public static class Coin2
        {
            public const int Coins = 5000;
        }

        public static class Coin3
        {
            public const int Coins = 11000;
        }

        public static class Coin4
        {
            public const int Coins = 24000;
        }
    }

    public static class Shop
    {
        public const int ButtonWatchOrder = 2;
        public const int RewardedVideo = 100;
    }

    public static class Link
    {
        /// <summary>
        /// These are full URLs with a scheme, unlike the plain identifier strings under Rate.
        /// </summary>
        public const string Facebook = "https://www.facebook.com";
        public const string Instagram = "https://www.instagram.com";
    }
}
