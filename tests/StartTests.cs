using Xunit;

public class StartTests
{
    [Fact]
    public void MenuOpensWithTheStartingPurseAndEachButtonReachesItsScreenAndBack()
    {
        using var play = new Play();
        Assert.StartsWith("[Menu]\n  Coins: 100\n  Hints: 5", play.Screen.Replace("\r", ""));

        foreach (var (button, screen, back) in new[]
        {
            ("ButtonLevel", "[Chapter Choose]", "ButtonHome"), ("ButtonChallenge", "[Challenge Choose]", "ButtonBack"),
            ("ButtonSetting", "[Setting]", "ButtonBack"), ("ButtonShopCoin", "[Shop Coin]", "ButtonBack"),
            ("ButtonShopCosmetic", "[Shop Cosmetic]", "ButtonBack")
        })
        {
            Assert.StartsWith(screen, play.Tap(button));
            Assert.StartsWith("[Menu]", play.Tap(back));
        }
    }

    [Fact]
    public void AWrongCommandOrAButtonNotOnScreenChangesNothing()
    {
        using var play = new Play();
        var before = play.Screen;
        Assert.StartsWith("unknown command", play.Do("jump"));
        Assert.Equal("no button ButtonNext on screen", play.Do("tap ButtonNext"));
        Assert.StartsWith("not a point", play.Do("drag 1;2"));
        Assert.Equal(before, play.Screen);
    }
}
