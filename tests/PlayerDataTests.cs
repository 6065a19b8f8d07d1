using Xunit;

public class PlayerDataTests
{
    [Fact]
    public void StarsAddOnlyTheImprovementAndOnlyMainCounts()
    {
        using var play = new Play();
        var data = PlayerData.Instance;

        data.CompleteLevel(3, 1);
        data.CompleteLevel(3, 3);
        data.CompleteLevel(3, 2);
        Assert.Equal(3, data.stars);
        Assert.Equal(3, data.LevelStars("Main", 3));

        data.CompleteLevel("DontDrop", 1, 1);
        Assert.Equal(3, data.stars);
        Assert.Equal(1, data.LevelStars("DontDrop", 1));
    }

    [Fact]
    public void ChallengeIsCompletedAtItsLastLevel()
    {
        using var play = new Play();
        var data = PlayerData.Instance;

        data.CompleteLevel("DontDrop", 2, 1);
        Assert.False(data.IsChallengeCompleted("DontDrop"));
        data.CompleteLevel("DontDrop", 3, 1);
        Assert.True(data.IsChallengeCompleted("DontDrop"));
    }

    [Fact]
    public void SaveAndLoadKeepTheValues()
    {
        using var play = new Play();
        var data = PlayerData.Instance;
        Assert.Equal(100, data.coins);
        Assert.Equal(5, data.hints);

        data.coins = 321;
        data.hints = 7;
        data.bestScore = 9;
        data.ChooseLevel(4);
        data.Save();
        play.Restart();

        data = PlayerData.Instance;
        Assert.Equal(321, data.coins);
        Assert.Equal(7, data.hints);
        Assert.Equal(9, data.bestScore);
        Assert.Equal(4, data.CurrentLevel("Main"));
    }
}
