/*
 * Game-play state that wires GameController's retry, home, next and level-select events to
 * navigation. It starts the controller with the chosen game name, level and hint flag on Enter,
 * tears it down on Exit, and forwards Tick each frame. Next picks the following level per game
 * mode: "Main" walks the chapter-based level list with interstitial ads and chapter locks, while
 * "DontDrop" follows the saved level and wraps to 1 past the end.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class Game : GState
{

    [SerializeField] private GameController m_GameController;

    protected void Awake()
    {
        // Subscribed in Awake, so the listeners are in place before any Enter starts a game.
        m_GameController.retry.AddListener(Retry);
        m_GameController.home.AddListener(Home);
        m_GameController.next.AddListener(Next);
        m_GameController.goToLevel.AddListener(Level);
    }

    public override void Enter(string stateName)
    {
        base.Enter(stateName);
        
        m_GameController.StartGame(m_GameName, m_Level, showHintOnRetry);
    }

    public override void Exit(string stateName)
    {
        base.Exit(stateName);
        
        m_GameController.TearDown();
        Resources.UnloadUnusedAssets();
    }

    public override void Tick()
    {
        base.Tick();
        
        m_GameController.Tick();
    }

    private int m_InterstitialAdCounter = -1;
    
    private string m_GameName;
    public string gameName
    {
        get { return m_GameName; }
        set { m_GameName = value; }
    }

    private int m_Level;
    /// <summary>
    /// Carries whether a hint was shown into the next StartGame; only Retry sets it from the
    /// controller, and every other navigation clears it.
    /// </summary>
    private bool showHintOnRetry;
    public int level
    {
        get { return m_Level; }
        set { m_Level = value; }
    }

    public void Retry()
    {
        Time.timeScale = 1f;

        // Read from the GameController singleton instance, not from m_GameController.
        showHintOnRetry = MonoSingleton<GameController>.Instance.isHintShown;
        m_Manager.Load("Game");
    }

    public void Next()
    {
        showHintOnRetry = false;
        
        // Game names other than "Main" and "DontDrop" load nothing.
        switch (gameName)
        {
            case "Main":
                // Show ads
                if (level >= Config.Ads.Interstitial.Enable)
                {
                    App.ShowInterstitialAd(this);
                }

                // Last level
                if (level >= MonoSingleton<LevelController>.Instance.LevelCount)
                {
                    // At or past the final level, the player goes to chapter selection instead of
                    // loading another level.
                    PlayerData.Instance.ChooseLevel(level);
                    m_Manager.Load("Chapter Choose");
                }
                else
                {
                    // Check if chapter is still not unlocked
                    int chapter = MonoSingleton<LevelController>.Instance.GetLevelChapter(level + 1);
                    bool isUnlocked = MonoSingleton<LevelController>.Instance.IsChapterUnlocked(chapter);

                    if (!isUnlocked)
                    {
                        Popup.OpenAlertDialog("Locked", "Collect " + MonoSingleton<LevelController>.Instance.GetStarsNeededInChapter(chapter) + " stars to unlock more levels.", "Ok", () =>
                        {
                            m_Manager.Load("Level Choose");
                        });
                        return;
                    }
                
                    // The next level comes from LevelController.CurrentLevel rather than from
                    // level + 1.
                    level = MonoSingleton<LevelController>.Instance.CurrentLevel;
                    m_Manager.Load("Game");
                }
                break;
            case "DontDrop":
                level = PlayerData.Instance.CurrentLevel(m_GameName);

                // For example, with 20 DontDrop levels a saved level of 21 wraps to 1, and that
                // choice is recorded through ChooseLevel.
                if (level > MonoSingleton<LevelController>.Instance.GetLevelCount(m_GameName))
                {
                    level = 1;
                    PlayerData.Instance.ChooseLevel(m_GameName, level);
                }
                
                m_Manager.Load("Game");
                break;
        }
    }

    public void Home()
    {
        Time.timeScale = 1f;
        showHintOnRetry = false;
        m_Manager.Load("Menu");
    }

    public void Level()
    {
        showHintOnRetry = false;
        m_Manager.Load("Chapter Choose");
    }

}
