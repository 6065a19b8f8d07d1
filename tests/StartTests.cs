/*
 * Checks the menu's starting state, its navigation, and the Prototype retry, each from a fresh
 * Play session.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void MenuOpensWithTheStartingPurseAndEachButtonReachesItsScreenAndBack()
    {
        using var play = new Play();
        // Carriage returns are removed so the expected text matches on any line-ending style.
        Assert.StartsWith("[Menu]\n  Coins: 100\n  Hints: 5", play.Screen.Replace("\r", ""));

        // Each tuple gives a menu button, the screen it must open and the button that returns to
        // the menu. The chapter screen returns through Home rather than Back.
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
    public void TheEditorRetryClearsTheLineAndReloadsTheSceneOnTheMenu()
    {
        using var play = new Play();
        // Prototype is attached to a new GameObject so its OnButtonRetry can be called by hand.
        var prototype = new UnityEngine.GameObject("Prototype", typeof(Prototype)).GetComponent<Prototype>();
        play.Tap("ButtonStart");
        Assert.Contains("Line from", play.DrawHint());

        prototype.OnButtonRetry();
        // Retry lands on the menu, and starting the level again shows no line left from before.
        Assert.Contains("[Menu]", play.Wait(0.1f));
        Assert.DoesNotContain("Line from", play.Tap("ButtonStart"));
    }
}
