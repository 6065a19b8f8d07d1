/*
 * Checks the main mode's result screen after a level is won with its hint line: where Next leads
 * and when an interstitial comes first, the chapter and level lists with their stars and locks,
 * how often the rate button shows and which free prize the cycle offers. Several tests call
 * Result.Enter("Game") again to show the result anew without replaying a level.
 */
using UnityEngine;
using Xunit;

public class ResultTests
{
    [Fact]
    public void TheResultLeadsToTheNextLevelWithAnAdFromLevelThreeAndStopsAtALockedChapter()
    {
        using var play = new Play();
        var screen = play.Win(1);
        // A hint win gives 3 stars out of 60 in all, 20 levels of 3.
        Assert.Contains("StarText: 3/60", screen);
        Assert.Contains("buttons: ButtonRetry ButtonNoAd ButtonLevel(LEVELS) ButtonShopCoin(COINS) ButtonShopCosmetic(SKINS)", screen);
        screen = play.Tap("ButtonNext");
        Assert.DoesNotContain("[ad] interstitial", screen);
        Assert.Contains("TextLevel: Level 2", screen);

        play.Tap("ButtonHome");
        play.Win(3);
        // From level 3 on, Next plays an interstitial first, which it did not do after level 1.
        Assert.Contains("[ad] interstitial", play.Tap("ButtonNext"));
        Assert.Equal(4, PlayerData.Instance.CurrentLevel("Main"));
        play.Tap("ButtonHome");
        Assert.Contains("TextLevel: Level 4", play.Tap("ButtonStart"));

        play.Tap("ButtonHome");
        // Levels 1 and 3 keep their 3 stars, since only a gain counts, and levels 2 and 4 to 9 get
        // 1 each. With 3 more for level 10 that makes 16, under the 20 that chapter 2 needs, so
        // Next stops and the current level stays 10.
        for (var level = 1; level < 10; level++) PlayerData.Instance.CompleteLevel(level, 1);
        play.Win(10);
        Assert.Equal(10, PlayerData.Instance.CurrentLevel("Main"));
        screen = play.Tap("ButtonNext");
        Assert.Contains("Message: Collect 20 stars to unlock more levels.", screen);
        screen = play.Tap("ButtonOk");
        Assert.StartsWith("[Level Choose]", screen);
        Assert.Contains("LevelText: LEVEL 1-10", screen);
    }

    [Fact]
    public void AfterTheLastLevelChapterChooseOpens()
    {
        using var play = new Play();
        // With levels 1 to 19 done, winning level 20 sends Next to chapter choice, while the
        // current level stays 20.
        for (var level = 1; level < 20; level++) PlayerData.Instance.CompleteLevel(level, 3);
        PlayerData.Instance.isRated = true;
        play.Win(20);
        Assert.Contains("[Chapter Choose]", play.Tap("ButtonNext"));
        Assert.Equal(20, PlayerData.Instance.CurrentLevel("Main"));
    }

    [Fact]
    public void TheListsShowStarsLocksAndTheSavedPreview()
    {
        using var play = new Play();
        play.Win(1);
        var screen = play.Tap("ButtonLevel");
        // Chapter 2 shows 0 of 30 stars and stays locked until the player has 20 stars.
        Assert.Contains("Preview <saved preview>\n  TitleText: 1-10\n  StarText: 3/30\n  TitleText: 11-20\n  StarText: 0/30\n  Label: LOCKED", screen);
        Assert.Contains("Message: Collect 20 stars to unlock more levels.", play.Tap("Chapter2"));
        play.Tap("ButtonOk");

        screen = play.Tap("Chapter1");
        // Level 2 is open because level 1 is won, and level 3 stays locked until level 2 is.
        Assert.Contains("LevelText: 1\n  PreviewImage <saved preview>\n  Stars1 <star>\n  Stars2 <star>\n  Stars3 <star>\n  LevelText: 2\n  LevelText: 3\n  Label: LOCKED", screen);
        Assert.Contains("LevelCompletedText: 1/10", screen);
        Assert.Contains("Message: Complete previous levels to unlock.", play.Tap("Level3"));
        play.Tap("ButtonOk");
        Assert.Contains("TextLevel: Level 2", play.Tap("Level2"));
    }

    [Fact]
    public void TheRateButtonShowsFromLevelTwentyOnceEveryTwentyResultsUntilRated()
    {
        using var play = new Play();
        var screen = play.Win(20);
        Assert.Contains("ButtonRateUs", screen);
        Assert.DoesNotContain("ButtonGacha", screen);

        var result = play.State<MainMode.Result>("Result");
        var button = Build.Find(result, "ButtonRateUs").gameObject;
        // Entries 2 to 20 hide the button and the 21st shows it again, so it appears once in every
        // 20 results.
        for (var i = 2; i <= 20; i++)
        {
            result.Enter("Game");
            Assert.False(button.activeSelf);
        }
        result.Enter("Game");
        Assert.True(button.activeSelf);

        play.Wait(5);
        Assert.Contains("open URL https://apps.apple.com/app/id", play.Tap("ButtonRateUs"));
        Assert.True(PlayerData.Instance.isRated);
        // Once the player has rated, the button stays hidden even with the counter reset.
        PlayerData.Instance.rateCounter = 0;
        result.Enter("Game");
        Assert.False(button.activeSelf);
    }

    [Fact]
    public void ThreeStarsOfferOnePrizeByTheCycle()
    {
        using var play = new Play();
        play.Win(2);
        var result = play.State<MainMode.Result>("Result");
        // Sets the prize cycle, re-enters the result and returns the first active button of the
        // five prizes, or null if none is active.
        GameObject Shown(string cycle)
        {
            FreePrizeManager.Instance.CycleFromString(cycle);
            result.Enter("Game");
            foreach (var name in new[] { "ButtonGacha", "ButtonGachaBall", "ButtonFreeWater", "ButtonFreeGlass", "ButtonFreePen" })
                if (Build.Find(result, name).gameObject.activeSelf) return Build.Find(result, name).gameObject;
            return null;
        }

        // Cycle values 0 to 4 pick the wheel, the capsule, free water, free glass and free pen in
        // turn.
        Assert.Equal("ButtonGacha", Shown("0").name);
        Assert.Equal("ButtonGachaBall", Shown("1").name);
        Assert.Equal("ButtonFreeWater", Shown("2").name);
        Assert.Equal("ButtonFreeGlass", Shown("3").name);
        Assert.Equal("2500", Build.Find(result, "ButtonFreeGlassPriceText").GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.Equal("ButtonFreePen", Shown("4").name);
        Assert.Equal("1500", Build.Find(result, "ButtonFreePencilPriceText").GetComponent<TMPro.TextMeshProUGUI>().text);

        CosmeticDatabase.Instance.UnlockGlass("glass_frog");
        // Once the frog glass is owned, slot 3 no longer offers it.
        Assert.NotEqual("ButtonFreeGlass", Shown("3").name);
        CosmeticDatabase.Instance.UnlockWater("water_pink");
        CosmeticDatabase.Instance.UnlockWater("water_gold");
        CosmeticDatabase.Instance.UnlockPencil("pencil_rainbow");
        // With those waters and the pencil owned, the free-water slot falls back to the wheel.
        Assert.Equal("ButtonGacha", Shown("2").name);
    }

    [Fact]
    public void AFreeCosmeticIsEquippedAndOwnedForADayAfterTheVideo()
    {
        using var play = new Play();
        var screen = play.Win(2, "3");
        Assert.Contains("ButtonFreeGlassPriceText: 2500", screen);
        screen = play.Tap("ButtonFreeGlass");
        Assert.Contains("[ad] rewarded video", screen);
        Assert.Contains("Message: You received a frog! within: 24 hours", screen);
        Assert.Equal("glass_frog", PlayerData.Instance.usedGlass);
        // 86400 seconds is the 24 hours named in the message.
        Assert.Equal(86400, CosmeticDatabase.Instance.GetGlassUnlockLimitedDuration("glass_frog"));
        Assert.True(CosmeticDatabase.Instance.HasGlass("glass_frog"));
        play.Tap("ButtonOk");
        Assert.DoesNotContain("ButtonFreeGlass", play.Screen);
    }
}
