using UnityEngine;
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
        Assert.Equal(2 * prize, PlayerData.Instance.coins + PlayerData.Instance.hints - before);
        screen = play.Wait(1);
        Assert.DoesNotContain("ButtonDoubleUp", screen);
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

    [Fact]
    public void SettingsMuteTheSourcesAndHoldAfterARestart()
    {
        using var play = new Play();
        play.Tap("ButtonSetting");
        play.Tap("ButtonMusic");
        var screen = play.Tap("ButtonSFX");
        Assert.Contains("MusicText: MUSIC OFF\n  SFXText: SFX OFF", screen);
        Assert.True(AudioManager.Instance.IsMusicMuted());
        Assert.True(AudioManager.Instance.IsSFXMuted());

        play.Restart();
        Assert.True(AudioManager.Instance.IsMusicMuted());
        Assert.True(AudioManager.Instance.IsSFXMuted());
        Assert.Contains("MusicText: MUSIC OFF\n  SFXText: SFX OFF", play.Tap("ButtonSetting"));
        Assert.Contains("MusicText: MUSIC ON", play.Tap("ButtonMusic"));
        Assert.False(AudioManager.Instance.IsMusicMuted());

        Assert.Contains("open URL https://apps.apple.com/app/idxxxxxxxxxx", play.Tap("ButtonRateUs"));
        Assert.True(PlayerData.Instance.isRated);
        Assert.Contains("open URL https://apps.apple.com/developer/developerName", play.Tap("ButtonMore"));
        Assert.Contains("open URL https://www.facebook.com", play.Tap("ButtonLikeUs"));
        Assert.Contains("open URL https://www.instagram.com", play.Tap("ButtonFollowUs"));
    }

    [Fact]
    public void ProgressIsKeptAfterARestartAndAnExpiredCosmeticReverts()
    {
        using var play = new Play();
        play.Win(1);
        PlayerData.Instance.ChooseLevel("DontDrop", 2);
        PlayerData.Instance.bestScore = 4;
        CosmeticDatabase.Instance.UnlockWater("water_gold");
        PlayerData.Instance.usedWater = "water_gold";
        CosmeticDatabase.Instance.UnlockGlass("glass_frog", 86400);
        PlayerData.Instance.usedGlass = "glass_frog";
        PlayerData.Instance.Save();

        play.Restart();
        var data = PlayerData.Instance;
        Assert.Equal(3, data.stars);
        Assert.Equal(2, data.CurrentLevel("Main"));
        Assert.Equal("water_gold", data.usedWater);
        Assert.Equal("glass_frog", data.usedGlass);
        Assert.Contains("Glass <glass_frog>", play.Screen);
        Assert.Contains("DontDropText: 1/3\n  FlipText: 4", play.Tap("ButtonChallenge"));

        PlayerPrefsX.SetLong("Cosmetic.LimitStart.Glass.glass_frog", System.DateTime.UtcNow.Ticks / 10000000 - 86401);
        play.Restart();
        Assert.Equal("glass_classic", PlayerData.Instance.usedGlass);
        Assert.Equal("water_gold", PlayerData.Instance.usedWater);
        Assert.Contains("Glass <glass_classic>", play.Screen);
    }

    [Fact]
    public void RewardsFlyToTheCountersWhichCountUpAsTheyLand()
    {
        using var play = new Play();
        play.Tap("ButtonShopCoin");
        play.Tap("ButtonWatchVideo");
        Assert.Equal(200, PlayerData.Instance.coins);
        Assert.Contains("Coins: 100", play.Screen);
        Assert.Equal("+100", Build.Find(CurrencyEffector.Instance, "PlusCoins(Clone)").GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
        play.Wait(0.7f);
        var shown = int.Parse(PanelCoins.Instance.GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
        Assert.InRange(shown, 101, 199);
        Assert.Contains("Coins: 200", play.Wait(1));
    }

    [Fact]
    public void ButtonsClickAndPunchScreensFadePopupsRaiseTheShieldAndTheViewFits()
    {
        using var play = new Play();
        Assert.Equal(10f / Screen.width * Screen.height / 2, Camera.main.orthographicSize, 3);
        var sfx = Build.Find(AudioManager.Instance, "Sfx").GetComponent<AudioSource>();
        var button = Build.Find(play.State<Menu>("Menu"), "ButtonSetting");

        Host.Tappable().Find(b => b.name == "ButtonSetting").onClick.Invoke();
        Engine.Frame(Host.FRAME);
        Assert.Equal(1, sfx.playCount);
        Assert.True(DG.Tweening.DOTween.IsTweening(button.transform));
        Assert.True(Build.Find(GFadeEffect.Instance, "Fade").gameObject.activeSelf);
        play.Wait(1);
        Assert.Equal(Vector3.one, button.localScale);
        Assert.False(Build.Find(GFadeEffect.Instance, "Fade").gameObject.activeSelf);

        play.Tap("ButtonBack");
        play.Level(1);
        play.DrawHint(new Vector2(-4.8f, 1.8f));
        play.Wait(5.5f);
        Assert.True(GameController.Instance.mode.transform.Find("Shield").GetComponent<Canvas>().enabled);
    }
}
