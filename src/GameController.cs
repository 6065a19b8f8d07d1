/*
 * Builds and runs one level at a time. StartGame clears the flags, makes the mode, loads the level
 * file and spawns every listed item into it. Tick then polls the mode, once the simulation has
 * started, until the mode reports Completed or Failed. Home, Retry, Next and Level only raise
 * UnityEvents, so any screen change is left to their listeners. TearDown destroys the mode, clears
 * drawn lines and poured water, and resets the flags for the next StartGame.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Runs one level: builds the mode and its items from the level file, asks the mode each frame
/// whether it ended, and tears it all down again.
/// </summary>
public class GameController : MonoSingleton<GameController>
{
    [SerializeField] private GameObject m_Background;

    /// <summary>
    /// These are wired in the inspector, and the methods below only raise them, so an event with no
    /// listener does nothing.
    /// </summary>
    [SerializeField] private UnityEvent m_Retry = new UnityEvent();
    [SerializeField] private UnityEvent m_Home = new UnityEvent();
    [SerializeField] private UnityEvent m_Next = new UnityEvent();
    [SerializeField] private UnityEvent m_GoToLevel = new UnityEvent();

    /// <summary>
    /// This is null before the first StartGame and after TearDown. StartSimulation, ShowHint and
    /// Capture use it without a check, so they belong between those two calls.
    /// </summary>
    private Mode m_Mode;
    private int m_Level;
    private bool m_IsFinished;
    private bool m_IsCompleted;
    private bool m_IsSimulated;
    private bool m_IsHintShown;
    private bool m_IsRetrying;

    public UnityEvent retry { get { return m_Retry; } }
    public UnityEvent home { get { return m_Home; } }
    public UnityEvent next { get { return m_Next; } }
    public UnityEvent goToLevel { get { return m_GoToLevel; } }

    public Mode mode { get { return m_Mode; } }
    public int level { get { return m_Level; } }

    public bool isFinished { get { return m_IsFinished; } }
    public bool isCompleted { get { return m_IsCompleted; } }
    public bool isSimulated { get { return m_IsSimulated; } }
    public bool isHintShown { get { return m_IsHintShown; } }
    public bool isRetrying { get { return m_IsRetrying; } }

    public void StartGame(string name, int level, bool showHint)
    {
        m_Level = level;
        // Clears flags left from the last level, such as finished or retrying, before anything is
        // built.
        ResetFlags();
        MonoSingleton<DrawController>.Instance.ResetState();

        m_Mode = Assets.GameMode(name);
        MonoSingleton<LevelController>.Instance.LoadLevel(name, level);

        foreach (var data in MonoSingleton<LevelController>.Instance.metadata.items)
        {
            var item = Assets.Item(data.name, m_Mode.levelTransform);
            item.Deserialize(data);
            m_Mode.OnItemSpawned(item);
        }

        // These three run in this order, and only after every item has been spawned and
        // deserialized.
        m_Mode.OnInitialized();
        m_Mode.OnDeserialized();
        m_Mode.Ready(showHint);
    }

    /// <summary>
    /// The mode is asked only once the simulation runs, and no more once it has ended.
    /// </summary>
    public void Tick()
    {
        if (m_Mode == null || !isSimulated || isFinished)
        {
            return;
        }

        // Any other result leaves the flags as they are, so the mode is asked again on the next
        // Tick.
        switch (m_Mode.OnUpdate())
        {
            case eModeResult.Completed:
                m_IsFinished = true;
                m_IsCompleted = true;
                m_Mode.OnCompleted();
                break;
            case eModeResult.Failed:
                // The level is marked finished before Retry so that Tick stops asking. isCompleted
                // stays false, which tells a failure apart from a win.
                m_IsFinished = true;
                Retry();
                break;
        }
    }

    public void StartSimulation()
    {
        m_IsSimulated = true;
        m_Mode.OnSimulationStarted();
    }

    public void ShowHint()
    {
        m_IsHintShown = true;
        m_Mode.ShowHint();
    }

    public void Home()
    {
        m_Home.Invoke();
    }

    public void Retry()
    {
        m_IsRetrying = true;
        m_Retry.Invoke();
    }

    public void Next()
    {
        m_Next.Invoke();
    }

    public void Level()
    {
        m_GoToLevel.Invoke();
    }

    public void TearDown()
    {
        if (m_Mode != null)
        {
            m_Mode.OnTearDown();
            Destroy(m_Mode.gameObject);
            m_Mode = null;
        }

        MonoSingleton<DrawController>.Instance.ClearLines();
        // Pours from every pipe are tracked in one static list, and this call empties it.
        Pipe.ClearWaters();
        ResetFlags();
    }

    public void SetLevelActive(bool active)
    {
        if (m_Mode != null)
        {
            m_Mode.levelTransform.gameObject.SetActive(active);
        }
    }

    public void SetBackgroundActive(bool active)
    {
        m_Background.SetActive(active);
    }

    /// <summary>
    /// Saves a shot of the finished board as the level's preview, then calls onDone.
    /// </summary>
    public void Capture(Action onDone)
    {
        // Level and prefix are read now, before the capture calls back, so a TearDown or a new
        // StartGame in the meantime cannot change which preview is saved.
        var level = m_Level;
        var prefix = m_Mode.GetThumbnailPrefix();

        ThumbnailCapturer.Instance.Capture(texture =>
        {
            Assets.SaveLevelPreview(level, texture, prefix);
            onDone();
        });
    }

    private void ResetFlags()
    {
        m_IsFinished = false;
        m_IsCompleted = false;
        m_IsSimulated = false;
        m_IsHintShown = false;
        m_IsRetrying = false;
    }
}
