/*
 * Wins level 2 with a prize cycle that picks the wheel or the capsule, then plays that prize
 * screen through its rewarded video, payout, doubling video and repeat or skip. Each prize is
 * measured as the rise in coins plus hints, so a payout of either kind counts.
 */
using Xunit;

public class PrizeTests
{
    [Fact]
    public void TheWheelPaysWhereItStopsAndOnceMoreAfterTheDoubleUpVideo()
    {
        using var play = new Play();
        play.Win(2, "0");
        var screen = play.Tap("ButtonGacha");
        Assert.Contains("[ad] rewarded video", screen);
        Assert.Contains("[Gacha]", screen);
        Assert.Contains("buttons: ButtonSpin", screen);

        var before = PlayerData.Instance.coins + PlayerData.Instance.hints;
        play.Tap("ButtonSpin");
        screen = play.Wait(10);
        var prize = PlayerData.Instance.coins + PlayerData.Instance.hints - before;
        Assert.Contains(prize, new[] { 1, 3, 25, 50, 100, 150, 250 });
        Assert.Contains("ButtonDoubleUp", screen);
        Assert.DoesNotContain("ButtonSpinAgain", screen);

        Assert.Contains("[ad] rewarded video", play.Tap("ButtonDoubleUp"));
        // The double-up video pays the same prize once more, so the total rise is twice it; a
        // prize of 50 becomes 100.
        Assert.Equal(2 * prize, PlayerData.Instance.coins + PlayerData.Instance.hints - before);
        screen = play.Wait(1);
        Assert.DoesNotContain("ButtonDoubleUp", screen);
        // A second after doubling, Double Up gives way to Spin Again.
        Assert.Contains("ButtonSpinAgain", screen);
        play.Tap("ButtonSpinAgain");
        Assert.Contains("ButtonSpin", play.Wait(1));
        play.Tap("ButtonSpin");
        play.Wait(10);
        Assert.DoesNotContain("[Gacha]", play.Tap("ButtonSkip"));
    }

    [Fact]
    public void TheCapsulePaysThePrizeDrawnAndOnceMoreAfterTheDoubleUpVideo()
    {
        using var play = new Play();
        play.Win(2, "1");
        // Cycle "1" offers the capsule rather than the wheel.
        Assert.Contains("[GachaBall]", play.Tap("ButtonGachaBall"));
        play.Wait(1);
        var before = PlayerData.Instance.coins + PlayerData.Instance.hints;
        play.Tap("ButtonGet");
        var screen = play.Wait(6);
        var prize = PlayerData.Instance.coins + PlayerData.Instance.hints - before;
        Assert.Contains(prize, new[] { 1, 3, 25, 50, 100, 150, 250 });
        play.Tap("ButtonDoubleUp");
        Assert.Equal(2 * prize, PlayerData.Instance.coins + PlayerData.Instance.hints - before);
        Assert.Contains("ButtonRollAgain", play.Wait(1));
        Assert.DoesNotContain("[GachaBall]", play.Tap("ButtonSkip"));
    }
}
