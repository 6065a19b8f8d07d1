/*
 * Checks the coin shop, the cosmetic shop, timed unlocks and ad removal through the Play driver.
 * Purchases tapped in the shop are reported as not paid and change nothing. The rewards are given
 * only when StandInStore.Complete finishes the purchase on a button's IAPButton. Coins, hints,
 * cosmetics and the remove-ads flag are then read back from PlayerData and CosmeticDatabase, some
 * after a restart.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using Xunit;

public class ShopTests
{
    /// <summary>
    /// Finds a pack's IAPButton under the "Shop Coin" state so a purchase can be completed on it
    /// directly.
    /// </summary>
    static IAPButton Pack(Play play, string name) => Build.Find(play.State<ShopCoin>("Shop Coin"), name).GetComponent<IAPButton>();

    [Fact]
    public void TheCoinShopPaysForVideosAndOnlyForCompletedPurchases()
    {
        using var play = new Play();
        var screen = play.Tap("ButtonShopCoin");
        // Each pack shows its coin amount, and the first pack also shows the 15 hints it grants.
        foreach (var amount in new[] { "TextCoin: 3000\n  TextHint: 15", "TextCoin: 900", "TextCoin: 5000", "TextCoin: 11000", "TextCoin: 24000" })
            Assert.Contains(amount, screen);

        Assert.Contains("[ad] rewarded video", play.Tap("ButtonWatchVideo"));
        // The rewarded video adds 100 coins, which the counter shows after the fly-in has landed.
        Assert.Contains("Coins: 200", play.Wait(2));
        // A plain tap on a pack only starts a purchase that fails unpaid, so coins and the
        // remove-ads flag stay the same.
        Assert.Contains("[store] coin1: purchase failed, not paid", play.Tap("ButtonCoin1"));
        play.Tap("ButtonBundle");
        Assert.Equal(200, PlayerData.Instance.coins);
        Assert.False(PlayerData.Instance.isRemoveAd);

        StandInStore.Complete(Pack(play, "ButtonCoin2"));
        // The completed ButtonCoin2 purchase adds 5000: 200 + 5000 = 5200.
        Assert.Equal(5200, PlayerData.Instance.coins);
        StandInStore.Complete(Pack(play, "ButtonBundle"));
        // The bundle adds 3000 coins and 15 hints (5 + 15 = 20) and removes ads.
        Assert.Equal(8200, PlayerData.Instance.coins);
        Assert.Equal(20, PlayerData.Instance.hints);
        Assert.True(PlayerData.Instance.isRemoveAd);
        // Once ads are removed, the bundle button is gone from the shop.
        Assert.DoesNotContain("ButtonBundle", play.Wait(0.1f));
        StandInStore.Complete(Pack(play, "ButtonBundle"));
        // Completing the bundle a second time adds no coins.
        Assert.Equal(8200, PlayerData.Instance.coins);
        Assert.StartsWith("[Menu]", play.Tap("ButtonBack"));
    }

    [Fact]
    public void BackReturnsToTheResultThatOpenedTheShop()
    {
        using var play = new Play();
        play.Win(2);
        play.Tap("ButtonShopCoin");
        var screen = play.Tap("ButtonBack");
        Assert.StartsWith("[Result]", screen);
        // 60 is the total available: 20 levels × 3 stars.
        Assert.Contains("StarText: 3/60", screen);
        play.Tap("ButtonShopCosmetic");
        // The cosmetic shop also returns to the result screen that opened it.
        Assert.StartsWith("[Result]", play.Tap("ButtonBack"));
    }

    [Fact]
    public void CosmeticsAreBoughtAfterAYesEquippedAtATapAndShownInPlay()
    {
        using var play = new Play();
        PlayerData.Instance.coins = 2200;
        var screen = play.Tap("ButtonShopCosmetic");
        // The owned default shows price 0 and Equipped. The next water shows 500 and Locked.
        Assert.Contains("TextPrice: 0\n  Label: Equipped\n  CandyImg <water_blue>\n  TextPrice: 500\n  Label: Locked", screen);

        Assert.Contains("Message: Are you sure want to buy this?", play.Tap("water_pink"));
        play.Tap("ButtonNo");
        // Answering No leaves both the coins and the ownership unchanged.
        Assert.Equal(2200, PlayerData.Instance.coins);
        Assert.False(CosmeticDatabase.Instance.HasWater("water_pink"));
        play.Tap("water_pink");
        screen = play.Tap("ButtonYes");
        // Answering Yes charges 500 (2200 − 500 = 1700) and equips the new water at once.
        Assert.Equal(1700, PlayerData.Instance.coins);
        Assert.Contains("TextPrice: 0\n  Label: Unlocked\n  CandyImg <water_blue>\n  TextPrice: 500\n  Label: Equipped", screen);
        // Tapping an owned item equips it without a charge.
        play.Tap("water_blue");
        Assert.Equal("water_blue", PlayerData.Instance.usedWater);
        play.Tap("water_pink");
        Assert.Equal(1700, PlayerData.Instance.coins);

        play.Tap("TabPencil");
        play.Tap("pencil_red");
        play.Tap("ButtonYes");
        play.Tap("TabGlass");
        play.Tap("glass_cat");
        Assert.Contains("Message: Are you sure", play.Screen);
        play.Tap("ButtonYes");
        // The red pencil and the cat glass together cost 1500 (1700 − 1500 = 200).
        Assert.Equal(200, PlayerData.Instance.coins);
        // With too few coins, tapping an unowned item opens the coin shop instead of the buy
        // prompt.
        Assert.StartsWith("[Shop Coin]", play.Tap("glass_frog"));
        play.Tap("ButtonBack");
        screen = play.Tap("ButtonBack");
        // The glass is shown with its hat on the menu.
        Assert.Contains("Glass <glass_cat>\n  Hat <bow>", screen);

        play.Level(1);
        play.Do("drag -2.8,1.8 -0.4,1.01");
        screen = play.Wait(1);
        // The line is drawn in the equipped red pencil colour, with the pink water and the cat
        // glass with its hat.
        Assert.Contains("ink #E61A1A", screen);
        Assert.Contains("<water_pink>", screen);
        Assert.Contains("Glass <glass_cat> hat <bow>", screen);
    }

    [Fact]
    public void ATimedUnlockCountsDownAndRevertsToTheFirstWhenItEnds()
    {
        using var play = new Play();
        // A 3600-second unlock is equipped and saved before the shop reads it.
        CosmeticDatabase.Instance.UnlockPencil("pencil_rainbow", 3600);
        PlayerData.Instance.usedPencil = "pencil_rainbow";
        PlayerData.Instance.Save();
        play.Tap("ButtonShopCosmetic");
        var screen = play.Tap("TabPencil");
        // The timer starts at one hour, and the pattern allows a few seconds already elapsed.
        Assert.Matches("PanelTimerText: (01:00:00|00:59:5)", screen);
        Assert.Contains("Label: Equipped", screen);

        // The start key holds whole seconds (ticks / 10^7), so moving it back 3600 seconds makes
        // the unlock already expired at load.
        PlayerPrefsX.SetLong("Cosmetic.LimitStart.Pencil.pencil_rainbow", System.DateTime.UtcNow.Ticks / 10000000 - 3600);
        play.Restart();
        // On restart the expired pencil is taken away and the first pencil is equipped again.
        Assert.Equal("pencil_black", PlayerData.Instance.usedPencil);
        play.Tap("ButtonShopCosmetic");
        screen = play.Tap("TabPencil");
        Assert.DoesNotContain("PanelTimerText", screen);
        Assert.False(CosmeticDatabase.Instance.HasPencil("pencil_rainbow"));
    }

    [Fact]
    public void AdsShowUntilTheRemoveAdsPurchaseWhichIsKeptAfterARestart()
    {
        using var play = new Play();
        // A banner is requested at start-up while ads are still on.
        Assert.Contains("[ad] banner", play.Started);
        play.Win(3);
        // Moving on from a result shows an interstitial.
        Assert.Contains("[ad] interstitial", play.Tap("ButtonNext"));
        play.Tap("ButtonHome");
        Assert.Contains("[store] remove_ads: purchase failed", play.Tap("ButtonAds"));
        Assert.False(PlayerData.Instance.isRemoveAd);

        StandInStore.Complete(Build.Find(play.State<Menu>("Menu"), "ButtonAds").GetComponent<IAPButton>());
        Assert.True(PlayerData.Instance.isRemoveAd);
        // Completing the remove-ads purchase hides the menu's ad button.
        Assert.DoesNotContain("ButtonAds", play.Screen);
        play.Win(3);
        var screen = play.Tap("ButtonNext");
        Assert.DoesNotContain("[ad] interstitial", screen);
        play.Tap("ButtonHome");
        // Interstitials stop, but the rewarded video in the coin shop still plays.
        Assert.Contains("[ad] rewarded video", play.Tap("ButtonShopCoin") + play.Tap("ButtonWatchVideo"));

        play.Restart();
        Assert.True(PlayerData.Instance.isRemoveAd);
        // After the restart the saved flag stops the banner and keeps the ad button hidden.
        Assert.DoesNotContain("[ad] banner", play.Started);
        Assert.DoesNotContain("ButtonAds", play.Screen);
    }
}
