/*
 * Runs the main puzzle mode: pipes release water once simulation starts, and the level is won when
 * every glass smiles. OnItemSpawned collects pipes and glasses, and OnSimulationStarted opens the
 * pipes and starts a 5 s timer. OnUpdate judges each frame and pushes the timer back whenever a
 * glass changes volume or a pipe still holds water. The star count on completion comes from the
 * share of ink left unused.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Main : Mode
{
    public const float SIM_MAX_DURATION = 5;
    public const float SIM_MIN_RESET_DURATION = 3;

    public const float TWO_STAR_PERCENT_THRESHOLD = 2.0f / 3; // 2/3
    public const float ONE_STAR_PERCENT_THRESHOLD = 1.0f / 3; // 1/3

    private List<Pipe> pipes = new List<Pipe>();
    private List<Glass> glasses = new List<Glass>();
    /// <summary>
    /// Holds each glass's volume from the previous frame and is sized in OnSimulationStarted;
    /// OnUpdate indexes it whenever glasses exist, so that call must come first.
    /// </summary>
    private float[] lastGlassesVolume;


    [SerializeField] private MainMode.Game m_GameState;

    private bool isAllPipeEmpty;
    public bool IsAllPipeEmpty => isAllPipeEmpty;

    private bool isGlassVolumeChanged;
    public bool IsGlassVolumeChanged => isGlassVolumeChanged;

    private float m_SimulationStartTime;
    private float m_SimulationMinResetDuration;

    private bool m_IsSimulated;
    public bool isSimulated => m_IsSimulated;

    private float m_SimulationMaxDuration;

    public float SimulationTime => m_IsSimulated ? Time.time - m_SimulationStartTime : 0;
    /// <summary>
    /// Before simulation SimulationTime is 0, so TimeRemaining stays at the full maximum.
    /// </summary>
    public float TimeRemaining => m_SimulationMaxDuration - SimulationTime;

    /// <summary>
    /// Activity extends the timer only while more than 3 s remain. At 1.5 s elapsed (3.5 s left)
    /// the clock restarts; at 2.5 s elapsed (2.5 s left) it keeps running toward failure.
    /// </summary>
    public void TryToResetSimulationTimer()
    {
        if (TimeRemaining > m_SimulationMinResetDuration) ResetSimulationTimer();
    }

    public bool IsUnderSimulationMin()
    {
        return TimeRemaining <= m_SimulationMinResetDuration;
    }

    public void ResetSimulationTimer()
    {
        m_SimulationStartTime = Time.time;
    }

    protected override void Awake()
    {
        base.Awake();
    }

    public override void Ready(bool isShowHint)
    {
        base.Ready(isShowHint);
        m_SimulationMaxDuration = SIM_MAX_DURATION;
        m_SimulationMinResetDuration = SIM_MIN_RESET_DURATION;

        // The tutorial always starts with the hint shown, and m_GameState is notified as well.
        if (MonoSingleton<DrawController>.Instance.isTutorial || isShowHint)
        {
            MonoSingleton<GameController>.Instance.ShowHint();
            m_GameState.OnHintShow();
        }
    }

    public override void OnDeserialized()
    {
        var level = MonoSingleton<GameController>.Instance.level;

        if (level == 1)
        {
            MonoSingleton<DrawController>.Instance.ShowTutorial();
        }
    }

    public override void OnItemSpawned(Item item)
    {
        if (item is Pipe)
            pipes.Add(item as Pipe);
        else if (item is Glass)
            glasses.Add(item as Glass);
    }

    public override eModeResult OnUpdate()
    {
        if (glasses.Count > 0)
        {
            var number = 0;
            var all = true;

            isGlassVolumeChanged = false;
            for (var i = 0; i < glasses.Count; i++)
            {
                // A glass whose body is no longer simulated is left out of this count, and the
                // check below then fails the level.
                if (glasses[i].body.simulated)
                    number++;
                if (!glasses[i].isSmiling)
                    all = false;

                if (lastGlassesVolume[i] != glasses[i].Volume)
                {
                    isGlassVolumeChanged = true;
                    lastGlassesVolume[i] = glasses[i].Volume;
                    TryToResetSimulationTimer();
                }
            }

            isAllPipeEmpty = true;
            for (var i = 0; i < pipes.Count; i++)
            {
                if (pipes[i].waterCounter > 0)
                {
                    isAllPipeEmpty = false;
                    TryToResetSimulationTimer();
                }
            }

            // Outcome order: any unsimulated glass fails; all smiling completes; otherwise the
            // level fails only once no drops remain and every pipe is empty. In every remaining
            // case the timeout below decides.
            if (number == glasses.Count)
            {
                if (all)
                    return eModeResult.Completed;
                if (!all && WaterDrop.Count == 0 && isAllPipeEmpty)
                    return eModeResult.Failed;
            }
            else
            {
                return eModeResult.Failed;
            }
        }

        if (m_IsSimulated && TimeRemaining < 0) return eModeResult.Failed;

        return eModeResult.Progress;
    }

    public override void OnPreSimulationStarted()
    {
        foreach (var glass in glasses) glass.OnStartDrawing();
    }

    public override void OnSimulationStarted()
    {
        m_GameState.OnHintShow();

        m_IsSimulated = true;
        m_SimulationStartTime = Time.time;
        for (var i = 0; i < pipes.Count; i++) pipes[i].Open();
        lastGlassesVolume = new float[glasses.Count];
    }

    public override int GetStarReceived()
    {
        var maxInk = MonoSingleton<LevelController>.Instance.metadata.data.ink;
        var inkRemaining = Mathf.Max(0, maxInk - MonoSingleton<DrawController>.Instance.InkUsed);
        // The ratio is compared with strict thresholds. Above 2/3 left gives 3 stars and above 1/3
        // gives 2. A ratio of 1/3 or less gives 1, and this includes overspent ink clamped to 0.
        var inkPercent = inkRemaining / maxInk;

        if (inkPercent > TWO_STAR_PERCENT_THRESHOLD)
        {
            return 3;
        }
        else if (inkPercent > ONE_STAR_PERCENT_THRESHOLD)
        {
            return 2;
        }
        else
        {
            return 1;
        }
    }

    public override void OnCompleted()
    {
        base.OnCompleted();
        m_GameState.Complete(GetStarReceived());
    }

    public override void ShowHint()
    {
        base.ShowHint();
        MonoSingleton<DrawController>.Instance.Hint();
    }

    public void OnHome()
    {
        MonoSingleton<GameController>.Instance.Home();
    }

    public void OnRetry()
    {
        MonoSingleton<GameController>.Instance.Retry();
    }

    public void OnNext()
    {
        MonoSingleton<GameController>.Instance.Next();
    }
}
