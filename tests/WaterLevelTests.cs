/*
 * Checks drawing, ink use, stars, failing, hints and the video offer for a third star, using Play
 * to start levels, drag lines, tap buttons and advance time. Screen text gives the ink percentage,
 * the star images and the line's endpoints and length. PlayerData confirms saved stars, hints and
 * coins.
 */
using UnityEngine;
using Xunit;

public class WaterLevelTests
{
    [Fact]
    public void ALevelIsWonWithALineAndItsStarsAreSaved()
    {
        using var play = new Play();
        var screen = play.Tap("ButtonStart");
        Assert.Contains("TextLevel: Level 1", screen);
        Assert.Contains("TextPercentInk: 100%", screen);
        Assert.Contains("StarImages3 <StarActive>", screen);
        Assert.Contains("Hint path from", screen);
        // On level 1 the hint path is already shown and the hint button is greyed.
        Assert.Contains("ButtonHint01(greyed)", screen);

        screen = play.DrawHint();
        // The hint line, about 2.5 long, uses 29% of the ink, leaving 71%.
        Assert.Contains("TextPercentInk: 71%", screen);
        Assert.Contains("Line from (-2.80, 1.80) to (-0.40, 1.01), 2.5 long, ink #000000", screen);

        screen = play.Wait(4);
        Assert.Contains("100% full, smiling", screen);
        Assert.True(GameController.Instance.isCompleted);
        screen = play.Wait(8);
        Assert.Contains("[Result]", screen);
        Assert.Contains("StarText: 3/60", screen);
        Assert.Contains("RetryText: REPLAY", screen);
        Assert.Equal(3, PlayerData.Instance.LevelStars("Main", 1));
        Assert.Equal(2, PlayerData.Instance.CurrentLevel("Main"));
    }

    [Fact]
    public void InkRunsOutAndTheStarsFallAsTheLineGrows()
    {
        using var play = new Play();
        play.Level(2);
        var screen = play.Do("drag -4,9 -4,7 -1.45,7");
        // The line is 2 + 2.55 = 4.55 long, about 45.5% of level 2's ink, so 54% remains. At that
        // ink the third star is lost.
        Assert.Contains("TextPercentInk: 54%", screen);
        Assert.Contains("StarImages3 <StarDeactive>", screen);
        Assert.Contains("StarImages2 <StarActive>", screen);

        play.Tap("ButtonRetry");
        // The 17-unit drag stops at 10 units: 5 down to (-4,4) and 5 right to (1,4). That is where
        // the ink reaches 0% and the second star is lost.
        screen = play.Do("drag -4,9 -4,4 4,4 4,8");
        Assert.Contains("TextPercentInk: 0%", screen);
        Assert.Contains("StarImages2 <StarDeactive>", screen);
        Assert.Contains("Line from (-4.00, 9.00) to (1.00, 4.00), 10.0 long", screen);
    }

    [Fact]
    public void AMissFailsFiveSecondsAfterTheWaterStopsAndTheLevelRestarts()
    {
        using var play = new Play();
        play.Level(3);
        play.Do("drag -2.5,3 -1.5,2 -0.5,3");
        // The water misses the glass, and the level does not fail at once.
        var screen = play.Wait(1.5f);
        Assert.Contains("0% full", screen);
        Assert.False(GameController.Instance.isFinished);
        screen = play.Wait(3);
        Assert.Contains("TextTimer:", screen);
        screen = play.Wait(3);
        // About five seconds after the water stops, a timer shows and then the level restarts with
        // 30 drops and no line. The level saves no stars.
        Assert.Contains("30 drops to pour", screen);
        Assert.DoesNotContain("Line", screen);
        Assert.Equal(0, PlayerData.Instance.LevelStars("Main", 3));
    }

    [Fact]
    public void HintsAreSpentFirstThenCoinsThenTheShopOpens()
    {
        using var play = new Play();
        play.Level(2);
        Assert.DoesNotContain("Hint path", play.Screen);
        var screen = play.Tap("ButtonHint01");
        Assert.Contains("Hint path from", screen);
        // The first hint uses one of the five starting hints, greys the button and shows the path.
        Assert.Contains("Hints: 4", screen);
        Assert.Equal("ButtonHint01 is greyed out", play.Do("tap ButtonHint01"));
        // A tap on the greyed hint button does nothing, so the hint count stays at 4.
        Assert.Equal(4, PlayerData.Instance.hints);

        play.Tap("ButtonHome");
        PlayerData.Instance.hints = 0;
        play.Tap("ButtonStart");
        screen = play.Tap("ButtonHint01");
        Assert.Contains("Hint path from", screen);
        // With no hints left, the hint costs coins, taking the starting 100 down to 0.
        Assert.Equal(0, PlayerData.Instance.coins);

        play.Tap("ButtonHome");
        play.Tap("ButtonStart");
        Assert.StartsWith("[Shop Coin]", play.Tap("ButtonHint01"));
        // With neither hints nor coins, the coin shop opens and pauses the game. Back resumes it,
        // and the level is shown without a hint path.
        Assert.Equal(0f, Time.timeScale);
        screen = play.Tap("ButtonBack");
        Assert.Contains("TextLevel: Level 2", screen);
        Assert.Contains("Pipe at", screen);
        Assert.Equal(1f, Time.timeScale);
        Assert.DoesNotContain("Hint path", screen);
    }

    [Fact]
    public void ThePourGoesOnAfterTheCoinShop()
    {
        using var play = new Play();
        play.Level(1);
        play.DrawHint();
        play.Wait(0.5f);
        // The pour, paused by the coin shop, continues after Back until the result appears.
        play.Tap("PanelCoins");
        play.Tap("ButtonBack");
        Assert.Contains("[Result]", play.Wait(20));
    }

    [Fact]
    public void ATwoStarFinishOffersAVideoForTheThirdStar()
    {
        using var play = new Play();
        play.Level(1);
        // Starting the hint line further left makes it longer, so the finish gives only two stars.
        play.DrawHint(new Vector2(-4.8f, 1.8f));
        var screen = play.Wait(5.5f);
        Assert.Contains("[CompleteStar]", screen);
        Assert.Equal(2, PlayerData.Instance.LevelStars("Main", 1));
        screen = play.Tap("ButtonWatchVideo");
        Assert.Contains("[ad] rewarded video", screen);
        // The video raises the saved stars for the level from 2 to 3.
        Assert.Equal(3, PlayerData.Instance.LevelStars("Main", 1));
        screen = play.Wait(6);
        Assert.Contains("Star3 <star>", screen);
        Assert.Contains("StarText: 3/60", screen);

        play.Tap("ButtonRetry");
        play.DrawHint(new Vector2(-4.8f, 1.8f));
        screen = play.Wait(5.5f);
        // A replay of a level that already has 3 stars does not make the third-star offer.
        Assert.DoesNotContain("[CompleteStar]", screen);
    }

    [Fact]
    public void SkippingTheVideoKeepsTwoStars()
    {
        using var play = new Play();
        play.Level(1);
        play.DrawHint(new Vector2(-4.8f, 1.8f));
        play.Wait(6.5f);
        play.Tap("ButtonSkip");
        var screen = play.Wait(6);
        // Skipping keeps two stars, and the result offers RETRY instead of REPLAY.
        Assert.Contains("RetryText: RETRY", screen);
        Assert.Equal(2, PlayerData.Instance.stars);
    }
}
