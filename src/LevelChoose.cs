/*
 * Level-selection screen for one chapter. On Enter it works out the chapter's level range,
 * instantiates a LevelsItem per level, and totals stars and completed levels for the header text
 * and progress bar. It then scrolls toward where progress lies. Clicking an unlocked item sets the
 * Game state's mode and level and loads it, and Exit destroys the items.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class LevelChoose : GState
{
    #region Constant

    public const string LEVEL_TEXT_FORMAT = "LEVEL {0}-{1}";
    
    public const string STAR_TEXT_FORMAT = "{0}/{1}";
    
    public const string COMPLETE_TEXT_FORMAT = "{0}/{1}";

    #endregion

    #region Private Serialized
    
    [SerializeField] private TMPro.TextMeshProUGUI m_LevelText;
    [SerializeField] private TMPro.TextMeshProUGUI m_LevelStarText;
    [SerializeField] private Slider m_LevelCompletedBar;
    [SerializeField] private TMPro.TextMeshProUGUI m_LevelCompletedText;
    [SerializeField] private ScrollRect m_ScrollRect;
    [SerializeField] private RectTransform m_Content;
    [SerializeField] private LevelsItem m_Prefab;
    [SerializeField] private TMPro.TextMeshProUGUI m_StarText;
    [SerializeField] private Game m_Game;
    
    #endregion

    #region Private

    /// <summary>
    /// Set through the write-only chapter property before entering, or recomputed from the Game
    /// state's level when Enter receives "Game".
    /// </summary>
    private int m_Chapter;

    #endregion
    
    #region Public

    public int chapter
    {
        set
        {
            m_Chapter = value;
        }
    }
    
    #endregion
    
    #region Unity Lifecycle

    public override void Enter(string stateName)
    {
        base.Enter(stateName);

        if (stateName == "Game")
        {
            m_Chapter = MonoSingleton<LevelController>.Instance.GetLevelChapter(m_Game.level);
        }

        // For example, chapter 2 with 10 levels per chapter gives levels 11 to 20.
        int startLevel = (m_Chapter - 1) * LevelController.LEVELS_PER_CHAPTER + 1;
        int endLevel = m_Chapter * LevelController.LEVELS_PER_CHAPTER;
        int sumStars = 0;
        int levelCompleted = 0;

        for (int i = 0; i < LevelController.LEVELS_PER_CHAPTER; i++)
        {
            
            // startLevel doubles as the loop cursor and is advanced by AddLevel(startLevel++), so
            // after the loop it is one past endLevel. Completed levels are those with at least one
            // star.
            int levelStars = MonoSingleton<LevelController>.Instance.GetLevelStars(startLevel);

            if (levelStars > 0)
            {
                levelCompleted++;
            }
            
            sumStars += levelStars;
            AddLevel(startLevel++);
        }

        // Subtracting LEVELS_PER_CHAPTER undoes the loop's increments and gives back the first
        // level; for example, 21 - 10 = 11 yields "LEVEL 11-20".
        m_LevelText.text = string.Format(LEVEL_TEXT_FORMAT, startLevel - LevelController.LEVELS_PER_CHAPTER, endLevel);
        // The chapter star total is shown against a fixed 30.
        m_LevelStarText.text = string.Format(STAR_TEXT_FORMAT, sumStars, 30);
        m_LevelCompletedBar.maxValue = LevelController.LEVELS_PER_CHAPTER;
        m_LevelCompletedBar.value = levelCompleted;
        m_LevelCompletedText.text = string.Format(COMPLETE_TEXT_FORMAT, levelCompleted, LevelController.LEVELS_PER_CHAPTER);
        // The overall star count is shown against three times the total level count.
        m_StarText.text = string.Format(STAR_TEXT_FORMAT, PlayerData.Instance.stars, MonoSingleton<LevelController>.Instance.LevelCount * 3);
        StartCoroutine(SnapLevel(levelCompleted));
    }

    public override void Exit(string stateName)
    {
        base.Exit(stateName);
        
        // Items are rebuilt on every Enter, so they are removed here to avoid duplicates on the
        // next visit.
        TransformExtension.RemoveChildren(m_Content);
        Resources.UnloadUnusedAssets();
    }

    #endregion

    #region Private

    private void AddLevel(int level)
    {
        bool isUnlocked = MonoSingleton<LevelController>.Instance.IsLevelUnlocked(level);
        
        LevelsItem item = Instantiate(m_Prefab, m_Content);
        item.gameObject.SetActive(true);
        item.level = level;
        item.previewImage.texture = Assets.LevelPreview(level, "thumbs_");
        item.SetStar(MonoSingleton<LevelController>.Instance.GetLevelStars(level));
        item.SetUnlocked(isUnlocked);
        
        // Each item reports its level through onClick, and the lock state is checked again at
        // click time.
        item.onClick += OnLevelSelect;
    }

    private IEnumerator SnapLevel(int levelCompleted)
    {
        // Waits one frame so the scroll position is set after the newly instantiated items have
        // been through a frame.
        yield return null;

        // Fewer than 4 completed levels keeps the list at the top, 4 or 5 centers it, and 6 or
        // more scrolls to the bottom.
        if (levelCompleted < 4)
        {
            m_ScrollRect.verticalNormalizedPosition = 1f;
        }
        else if (levelCompleted < 6)
        {
            m_ScrollRect.verticalNormalizedPosition = 0.5f;
        }
        else
        {
            m_ScrollRect.verticalNormalizedPosition = 0f;
        }
    }

    private void OnLevelSelect(int level)
    {
        bool isUnlocked = MonoSingleton<LevelController>.Instance.IsLevelUnlocked(level);

        if (isUnlocked)
        {
            m_Game.gameName = "Main";
            m_Game.level = level;
            PlayerData.Instance.ChooseLevel(level);
            m_Manager.Load("Game");
        }
        else
        {
            Popup.OpenAlertDialog("Locked", "Complete previous levels to unlock.", "OK", null);
        }
    }

    #endregion
    
    #region Public

    public void OnButtonBack()
    {
        m_Manager.Load("Chapter Choose");
    }
    
    #endregion
}
