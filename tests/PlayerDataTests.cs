/*
 * Main level 3 completed with 1, 3, then 2 stars totals 3, as each completion adds only its gain
 * over the best (1, +2, 0); DontDrop stars leave the total alone.
 */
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
}
