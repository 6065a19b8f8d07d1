using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A level file: the ink and hint path of the level, and the items it places.
/// </summary>
[Serializable]
public class LevelMetadata
{
    [Serializable]
    public class Data
    {
        public float ink;
        public Vector2[] hint;
    }

    public Data data;
    public List<LevelItemData> items;
}

[Serializable]
public class LevelItemData
{
    public string name;
    public float x;
    public float y;
    public float rotation;
    public int water;
}

/// <summary>
/// Level files, level progress and the chapter rules: 10 levels a chapter, a chapter opens once the
/// player holds 20 stars per chapter before it.
/// </summary>
public class LevelController : MonoSingleton<LevelController>
{
    public const int LEVELS_PER_CHAPTER = 10;
    public const int STARS_PER_CHAPTER_UNLOCK = 20;

    private LevelMetadata m_Metadata;

    public LevelMetadata metadata { get { return m_Metadata; } }

    public int LevelCount { get { return GetLevelCount("Main"); } }

    public int ChapterCount { get { return (LevelCount + LEVELS_PER_CHAPTER - 1) / LEVELS_PER_CHAPTER; } }

    public int CurrentLevel { get { return GetLevelCurrent("Main"); } }

    public void LoadLevel(string name, int level)
    {
        m_Metadata = JsonUtility.FromJson<LevelMetadata>(Assets.Level(name, level));
    }

    public int GetLevelCount(string name)
    {
        return Assets.LevelCount(name);
    }

    public int GetLevelCurrent(string name)
    {
        return PlayerData.Instance.CurrentLevel(name);
    }

    public int GetLevelStars(int level)
    {
        return PlayerData.Instance.LevelStars("Main", level);
    }

    public int GetLevelChapter(int level)
    {
        return (level - 1) / LEVELS_PER_CHAPTER + 1;
    }

    public int GetStarsNeededInChapter(int chapter)
    {
        return (chapter - 1) * STARS_PER_CHAPTER_UNLOCK;
    }

    public bool IsChapterUnlocked(int chapter)
    {
        return PlayerData.Instance.stars >= GetStarsNeededInChapter(chapter);
    }

    /// <summary>
    /// A level opens within the count, in an open chapter, when it is the first or the one before it
    /// has a star.
    /// </summary>
    public bool IsLevelUnlocked(int level)
    {
        if (level < 1 || level > LevelCount || !IsChapterUnlocked(GetLevelChapter(level)))
        {
            return false;
        }

        return level == 1 || GetLevelStars(level - 1) > 0;
    }
}
