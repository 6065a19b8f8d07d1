/*
 * Checks the level, chapter, cosmetic and free-prize rules through the singletons that a fresh
 * Play session sets up. Each fact opens its own Play in a using block and reads the rules from
 * LevelController, CosmeticDatabase and FreePrizeManager after changing PlayerData. The expected
 * values show that star totals gate chapters and that the free-prize position persists across a
 * restart.
 */
using System.Linq;
using Xunit;

public class RuleTests
{
    [Fact]
    public void ChaptersHoldTenLevelsAndOpenWithTwentyStarsEach()
    {
        using var play = new Play();
        var levels = LevelController.Instance;
        // Twenty levels in two chapters puts levels 1–10 in chapter 1 and 11–20 in chapter 2. The
        // required stars grow by 20 per chapter: chapter 1 needs 0 and chapter 3 would need 40.
        Assert.Equal(20, levels.LevelCount);
        Assert.Equal(2, levels.ChapterCount);
        Assert.Equal(1, levels.GetLevelChapter(10));
        Assert.Equal(2, levels.GetLevelChapter(11));
        Assert.Equal(0, levels.GetStarsNeededInChapter(1));
        Assert.Equal(40, levels.GetStarsNeededInChapter(3));

        Assert.True(levels.IsLevelUnlocked(1));
        Assert.False(levels.IsLevelUnlocked(2));
        // Finishing level 1 with any star count unlocks level 2, but chapter 2 stays locked.
        PlayerData.Instance.CompleteLevel(1, 1);
        Assert.True(levels.IsLevelUnlocked(2));
        Assert.False(levels.IsChapterUnlocked(2));

        for (var level = 2; level <= 10; level++) PlayerData.Instance.CompleteLevel(level, 2);
        // Level 1 gives 1 star and levels 2–10 give 2 each, so 1 + 9×2 = 19, one short of the 20
        // needed for chapter 2.
        Assert.Equal(19, PlayerData.Instance.stars);
        Assert.False(levels.IsLevelUnlocked(11));
        // Replaying level 1 with 2 stars raises the total from 19 to 20. The level's stars are
        // therefore replaced by the better result, not added again, and chapter 2 opens.
        PlayerData.Instance.CompleteLevel(1, 2);
        Assert.True(levels.IsChapterUnlocked(2));
        Assert.True(levels.IsLevelUnlocked(11));
        // Level 11 opens with its chapter, but level 12 still waits for level 11 to be completed.
        Assert.False(levels.IsLevelUnlocked(12));

        for (var level = 11; level <= 20; level++) PlayerData.Instance.CompleteLevel(level, 3);
        // Numbers outside 1–20 report as locked, even after every level is complete.
        Assert.False(levels.IsLevelUnlocked(21));
        Assert.False(levels.IsLevelUnlocked(0));
    }

    [Fact]
    public void TheFirstCosmeticOfEachKindIsOwnedAndAnUnlockWithoutDurationIsKept()
    {
        using var play = new Play();
        var db = CosmeticDatabase.Instance;
        // The first entry of each kind is owned without any unlock call.
        Assert.True(db.HasWater("water_blue") && db.HasGlass("glass_classic") && db.HasPencil("pencil_black"));
        Assert.False(db.HasWater("water_pink") || db.HasGlass("glass_cat") || db.HasPencil("pencil_red"));

        db.UnlockWater("water_gold");
        Assert.True(db.HasWater("water_gold"));
        // An unlock with no duration argument reports a limited duration of 0.
        Assert.Equal(0, db.GetWaterUnlockLimitedDuration("water_gold"));
    }

    [Fact]
    public void TheFreePrizeCycleHoldsEachPrizeOnceAndMovesOn()
    {
        using var play = new Play();
        var prizes = FreePrizeManager.Instance;
        var cycle = prizes.CreateFreePrizeCycle();
        // The cycle string is a comma-separated order of the five prize types. Sorting it must
        // give exactly 0–4, so each type appears once.
        var types = cycle.Split(',').Select(int.Parse).OrderBy(t => t).ToArray();
        Assert.Equal(new[] { 0, 1, 2, 3, 4 }, types);

        PlayerData.Instance.freePrizeCycle = "3,0,4,1,2";
        prizes.CycleFromString(PlayerData.Instance.freePrizeCycle);
        // Each GetCurrentFreePrizeType call returns the entry at the index and then advances it,
        // wrapping after 5. Index 3 gives type 1, index 4 gives type 2, and index 0 gives type 3,
        // leaving the index at 1.
        PlayerData.Instance.freePrizeCycleIndex = 3;
        Assert.Equal(eFreePrizeType.GachaBall, prizes.GetCurrentFreePrizeType());
        Assert.Equal(eFreePrizeType.CosmeticWater, prizes.GetCurrentFreePrizeType());
        Assert.Equal(eFreePrizeType.CosmeticGlass, prizes.GetCurrentFreePrizeType());
        Assert.Equal(1, PlayerData.Instance.freePrizeCycleIndex);

        play.Restart();
        Assert.Equal(1, PlayerData.Instance.freePrizeCycleIndex);
        // The cycle and its index survive the restart, so index 1 now yields type 0.
        Assert.Equal(eFreePrizeType.Gacha, FreePrizeManager.Instance.GetCurrentFreePrizeType());
    }
}
