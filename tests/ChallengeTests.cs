/*
 * Plays the two challenge modes through the host's taps, drags and waits, checking the screen and
 * what PlayerData keeps. DontDrop levels are won by drawing the level's hint line and restart when
 * drops leave the screen. Flip scores a glass that lands upright after a swipe. Each test starts a
 * fresh Play, so coins begin at 100 and progress at level one.
 */
using UnityEngine;
using Xunit;

public class ChallengeTests
{
    [Fact]
    public void DontDropLevelsAreKeptOnScreenForCoins()
    {
        using var play = new Play();
        var screen = play.Tap("ButtonChallenge");
        Assert.Contains("DontDropText: 0/3", screen);
        Assert.Contains("FlipText: 0", screen);
        screen = play.Tap("ButtonDontDrop");
        Assert.Contains("Label: Draw a line to keep every drop on the screen", screen);
        Assert.Contains("LevelText: 1/3", screen);

        // Drawing the hint path clears the tutorial label and starts the level's timer panel at 6.
        screen = play.DrawHint();
        Assert.DoesNotContain("Draw a line", screen);
        Assert.Contains("PanelTimerText: 6", screen);
        screen = play.Wait(7);
        Assert.Contains("RewardText: 5", screen);
        Assert.DoesNotContain("ButtonWatchVideo", screen);
        screen = play.Tap("ButtonNextLevel");
        // The level's reward of 5 on the starting 100 coins gives 105.
        Assert.Equal(105, PlayerData.Instance.coins);
        screen = play.Wait(3);
        Assert.Contains("LevelText: 2/3", screen);
        Assert.Equal(1, PlayerData.Instance.LevelStars("DontDrop", 1));

        // The hint costs 100 coins here, so 105 - 100 leaves 5.
        screen = play.Tap("ButtonHint01");
        Assert.Contains("Hint path from", screen);
        Assert.Equal(5, PlayerData.Instance.coins);
        play.DrawHint();
        screen = play.Wait(9);
        Assert.Contains("BonusRewardText: +15 COINS", screen);
        // The video adds the +15 bonus to the base 5, so RewardText reads 20 and coins go from 5
        // to 25.
        screen = play.Tap("ButtonWatchVideo");
        Assert.Contains("[ad] rewarded video", screen);
        Assert.Contains("RewardText: 20", screen);
        Assert.Equal(25, PlayerData.Instance.coins);
    }

    [Fact]
    public void ADropLeavingTheScreenFailsAndRestartsTheLevel()
    {
        using var play = new Play();
        play.Tap("ButtonChallenge");
        play.Tap("ButtonDontDrop");
        // A line far from the pour lets the drops leave the screen, so the level restarts and its
        // intro text comes back.
        play.Do("drag -4,9 -3,9");
        Assert.Contains("20 drops to pour", play.Wait(4));
        Assert.False(GameController.Instance.isCompleted);

        play.Do("drag -1,1.5 5,1.0");
        Assert.Contains("20 drops to pour", play.Wait(8));
        Assert.Equal(100, PlayerData.Instance.coins);
        Assert.Equal(1, PlayerData.Instance.CurrentLevel("DontDrop"));
    }

    [Fact]
    public void TheLastDontDropLevelCompletesTheChallengeAndPlayStartsAgainAtOne()
    {
        using var play = new Play();
        // Level 2 is done but level 3 is not, so the challenge is still open; ChooseLevel then
        // jumps straight to the last level.
        PlayerData.Instance.CompleteLevel("DontDrop", 2, 1);
        Assert.False(PlayerData.Instance.IsChallengeCompleted("DontDrop"));
        PlayerData.Instance.ChooseLevel("DontDrop", 3);
        play.Tap("ButtonChallenge");
        play.Tap("ButtonDontDrop");
        play.DrawHint();
        play.Wait(8);
        Assert.True(PlayerData.Instance.IsChallengeCompleted("DontDrop"));
        // Finishing level 3 of 3 moves the current level one past the end, to 4, yet reopening the
        // mode starts at 1/3 with no tutorial label.
        Assert.Equal(4, PlayerData.Instance.CurrentLevel("DontDrop"));
        play.Tap("ButtonHome");
        var screen = play.Tap("ButtonChallenge");
        Assert.Contains("DontDropText: 3/3", screen);
        Assert.Contains("Label: COMPLETED", screen);
        screen = play.Tap("ButtonDontDrop");
        Assert.Contains("LevelText: 1/3", screen);
        Assert.DoesNotContain("Draw a line", screen);
    }

    [Fact]
    public void FlipScoresAnUprightLandingAndReviveKeepsTheScore()
    {
        using var play = new Play();
        play.Tap("ButtonChallenge");
        var screen = play.Tap("ButtonFlip");
        Assert.Contains("Label: Swipe up to flip the glass", screen);
        Assert.Contains("lid <lid>", screen);
        // Flip lowers Physics2D.maxTranslationSpeed to 5 while it runs; going Home puts back 100,
        // as checked at the end.
        Assert.Equal(5f, Physics2D.maxTranslationSpeed);
        play.Wait(1);

        // A short swipe, from y -3 to -2, lands the glass upright: score 1, best 1 and 2 coins,
        // 100 to 102.
        screen = play.Do("drag 0,-3 0.2,-2");
        Assert.DoesNotContain("Swipe up", screen);
        screen = play.Wait(2);
        Assert.Contains("ScoreText: 1", screen);
        Assert.Contains("BestScoreText: 1", screen);
        Assert.Equal(102, PlayerData.Instance.coins);

        // A longer swipe, to y 0, loses; because there is a score to keep, Revive and Skip are
        // offered.
        play.Do("drag 0,-3 0.2,0");
        screen = play.Wait(4);
        Assert.Contains("buttons: ButtonRevive(REVIVE) ButtonSkip(SKIP)", screen);
        Assert.Equal(1, PlayerData.Instance.bestScore);
        screen = play.Tap("ButtonRevive");
        Assert.Contains("ScoreText: 1", screen);
        // Revive keeps the score of 1 and costs 100 coins, 102 to 2.
        Assert.Equal(2, PlayerData.Instance.coins);

        play.Do("drag 0,-3 0.2,0");
        play.Wait(4);
        // With only 2 coins, a second revive opens the coin shop instead; Skip then drops the
        // score to 0, and the menu still shows the best of 1.
        Assert.StartsWith("[Shop Coin]", play.Tap("ButtonRevive"));
        play.Tap("ButtonBack");
        screen = play.Tap("ButtonSkip");
        Assert.Contains("ScoreText: 0", screen);
        play.Tap("ButtonHome");
        Assert.Equal(100f, Physics2D.maxTranslationSpeed);
        Assert.Contains("FlipText: 1", play.Tap("ButtonChallenge"));
    }

    [Fact]
    public void ALossWithNoScoreRetriesAtOnce()
    {
        using var play = new Play();
        play.Tap("ButtonChallenge");
        play.Tap("ButtonFlip");
        play.Wait(1);
        play.Do("drag 0,-3 0.2,0");
        var screen = play.Wait(4);
        // With no score to keep, no revive is offered and the swipe tutorial comes back at once.
        Assert.DoesNotContain("ButtonRevive", screen);
        Assert.Contains("Swipe up to flip the glass", screen);
    }
}
