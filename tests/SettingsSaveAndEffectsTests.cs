/*
 * Checks that settings, progress and equipped cosmetics survive a restart, and that reward and
 * fade effects play over time. Taps go through Play, which returns the screen text. Restart
 * reloads the singletons so the saved PlayerData and audio state can be checked. Timed waits
 * advance the frame loop so animated counters and fades can be sampled part way through.
 */
using UnityEngine;
using Xunit;

public class SettingsSaveAndEffectsTests
{
    [Fact]
    public void SettingsMuteTheSourcesAndHoldAfterARestart()
    {
        using var play = new Play();
        play.Tap("ButtonSetting");
        play.Tap("ButtonMusic");
        var screen = play.Tap("ButtonSFX");
        // Tapping Music and then SFX turns both off, and the settings screen shows both labels as
        // OFF.
        Assert.Contains("MusicText: MUSIC OFF\n  SFXText: SFX OFF", screen);
        Assert.True(AudioManager.Instance.IsMusicMuted());
        Assert.True(AudioManager.Instance.IsSFXMuted());

        play.Restart();
        Assert.True(AudioManager.Instance.IsMusicMuted());
        Assert.True(AudioManager.Instance.IsSFXMuted());
        // After the restart the settings screen reads the saved muted state, and a further tap
        // turns music back on.
        Assert.Contains("MusicText: MUSIC OFF\n  SFXText: SFX OFF", play.Tap("ButtonSetting"));
        Assert.Contains("MusicText: MUSIC ON", play.Tap("ButtonMusic"));
        Assert.False(AudioManager.Instance.IsMusicMuted());

        // Tapping Rate Us marks the player as rated, besides opening its store address.
        Assert.Contains("open URL https://apps.apple.com/app/idxxxxxxxxxx", play.Tap("ButtonRateUs"));
        Assert.True(PlayerData.Instance.isRated);
        // The More, Like Us and Follow Us buttons each report opening their own address.
        Assert.Contains("open URL https://apps.apple.com/developer/developerName", play.Tap("ButtonMore"));
        Assert.Contains("open URL https://www.facebook.com", play.Tap("ButtonLikeUs"));
        Assert.Contains("open URL https://www.instagram.com", play.Tap("ButtonFollowUs"));
    }

    [Fact]
    public void ProgressAndTheCosmeticsInUseAreKeptAfterARestart()
    {
        using var play = new Play();
        play.Win(1);
        // ChooseLevel and bestScore set the challenge progress that the challenge screen shows as
        // 1/3 and a score of 4.
        PlayerData.Instance.ChooseLevel("DontDrop", 2);
        PlayerData.Instance.bestScore = 4;
        CosmeticDatabase.Instance.UnlockWater("water_gold");
        PlayerData.Instance.usedWater = "water_gold";
        CosmeticDatabase.Instance.UnlockGlass("glass_frog");
        PlayerData.Instance.usedGlass = "glass_frog";
        // Save writes these later changes before Restart reloads them.
        PlayerData.Instance.Save();

        play.Restart();
        var data = PlayerData.Instance;
        // Winning level 1 gave 3 stars and moved the main line to level 2.
        Assert.Equal(3, data.stars);
        Assert.Equal(2, data.CurrentLevel("Main"));
        Assert.Equal("water_gold", data.usedWater);
        Assert.Equal("glass_frog", data.usedGlass);
        // The menu draws the equipped glass straight after the restart.
        Assert.Contains("Glass <glass_frog>", play.Screen);
        Assert.Contains("DontDropText: 1/3\n  FlipText: 4", play.Tap("ButtonChallenge"));
    }

    [Fact]
    public void RewardsFlyToTheCountersWhichCountUpAsTheyLand()
    {
        using var play = new Play();
        play.Tap("ButtonShopCoin");
        play.Tap("ButtonWatchVideo");
        // The reward is credited at once, 100 to 200, while the menu counter still shows 100 until
        // the fly-in lands.
        Assert.Equal(200, PlayerData.Instance.coins);
        Assert.Contains("Coins: 100", play.Screen);
        // A "+100" label is spawned under CurrencyEffector as the flying reward.
        Assert.Equal("+100", Build.Find(CurrencyEffector.Instance, "PlusCoins(Clone)").GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
        play.Wait(0.7f);
        // Part way through the count-up the counter shows a value strictly between the old and new
        // totals.
        var shown = int.Parse(PanelCoins.Instance.GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
        Assert.InRange(shown, 101, 199);
        Assert.Contains("Coins: 200", play.Wait(1));
    }

    [Fact]
    public void ScreensFadeInAndOutAndTheViewFitsTheScreen()
    {
        using var play = new Play();
        // The orthographic size is half the view height for a view 10 world units wide. For
        // example, at 1080×1920 that is 10 / 1080 × 1920 / 2 ≈ 8.89.
        Assert.Equal(10f / Screen.width * Screen.height / 2, Camera.main.orthographicSize, 3);

        // Invoking the click directly and advancing one frame lets the fade be seen while it is
        // still active.
        Host.Tappable().Find(b => b.name == "ButtonSetting").onClick.Invoke();
        Engine.Frame(Host.FRAME);
        Assert.True(Build.Find(GFadeEffect.Instance, "Fade").gameObject.activeSelf);
        play.Wait(1);
        Assert.False(Build.Find(GFadeEffect.Instance, "Fade").gameObject.activeSelf);
    }
}
