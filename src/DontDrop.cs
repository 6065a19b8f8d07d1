using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Challenge mode: draw one line so that no drop leaves the screen until the countdown ends.
/// </summary>
public class DontDrop : Mode
{
    /// <summary>
    /// The countdown starts with the water and lasts this long.
    /// </summary>
    public const float SIM_DURATION = 6;

    [SerializeField] private DontDropMode.Game m_GameState;

    private List<Pipe> m_Pipes = new List<Pipe>();
    private int m_TotalWater;
    private float m_SimulationStartTime;

    public override void OnItemSpawned(Item item)
    {
        var pipe = item as Pipe;
        if (pipe != null)
        {
            m_Pipes.Add(pipe);
            m_TotalWater += pipe.waterCounter;
        }
    }

    public override void Ready(bool isShowHint)
    {
        base.Ready(isShowHint);

        if (isShowHint)
        {
            MonoSingleton<GameController>.Instance.ShowHint();
            m_GameState.OnHintShow();
        }
    }

    public override void OnPreSimulationStarted()
    {
        m_GameState.HideTutorial();
    }

    public override void OnSimulationStarted()
    {
        m_GameState.OnHintShow();
        m_SimulationStartTime = Time.time;
        foreach (var pipe in m_Pipes) pipe.Open();
    }

    /// <summary>
    /// Fails as soon as fewer drops are alive than were poured; completes when the countdown ends.
    /// </summary>
    public override eModeResult OnUpdate()
    {
        var poured = m_TotalWater;
        foreach (var pipe in m_Pipes) poured -= pipe.waterCounter;

        if (WaterDrop.Count < poured)
        {
            return eModeResult.Failed;
        }

        var remaining = SIM_DURATION - (Time.time - m_SimulationStartTime);
        m_GameState.UpdateTimer(Mathf.Max(0, remaining));

        return remaining <= 0 ? eModeResult.Completed : eModeResult.Progress;
    }

    public override void OnCompleted()
    {
        base.OnCompleted();

        var level = MonoSingleton<GameController>.Instance.level;
        PlayerData.Instance.CompleteLevel("DontDrop", level, 1);
        PlayerData.Instance.ChooseLevel("DontDrop", level + 1);
        PlayerData.Instance.Save();
        m_GameState.ShowResult();
    }

    public override void ShowHint()
    {
        base.ShowHint();
        MonoSingleton<DrawController>.Instance.Hint();
    }
}
