using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game in a fresh save folder, as a new player would, and drives it through the host's
/// commands; Restart starts it again on the same save, as quitting and starting again does.
/// </summary>
public sealed class Play : IDisposable
{
    readonly StringWriter m_Output = new StringWriter();
    readonly TextWriter m_Console = Console.Out;
    readonly string m_Folder = Path.Combine(Path.GetTempPath(), "water-tests", Guid.NewGuid().ToString("N"));

    /// <summary>What the game printed as it last started.</summary>
    public string Started { get; private set; }

    public Play()
    {
        Directory.CreateDirectory(m_Folder);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", m_Folder);
        Console.SetOut(m_Output);
        Host.Start();
        Started = m_Output.ToString();
    }

    public void Restart()
    {
        PlayerPrefs.Save();
        m_Output.GetStringBuilder().Clear();
        Host.Start();
        Started = m_Output.ToString();
    }

    /// <summary>Runs a command; returns what the game printed and the screen after it.</summary>
    public string Do(string command)
    {
        m_Output.GetStringBuilder().Clear();
        var screen = Host.Execute(command);
        Assert.Empty(Engine.Exceptions);
        return m_Output + screen;
    }

    public string Tap(string button)
    {
        var screen = Do("tap " + button);
        Assert.DoesNotContain("no button", screen);
        return screen;
    }

    public string Wait(float seconds) => Do("wait " + seconds.ToString(CultureInfo.InvariantCulture));

    public string Screen => Host.Describe();

    public bool CanTap(string button) => Host.Tappable().Exists(b => b.name == button && b.interactable);

    /// <summary>Plays a water level from the Menu.</summary>
    public void Level(int level)
    {
        PlayerData.Instance.ChooseLevel(level);
        Tap("ButtonStart");
    }

    /// <summary>Draws the level's hint path, with the points given drawn first.</summary>
    public string DrawHint(params Vector2[] before)
    {
        var path = before.Concat(LevelController.Instance.metadata.data.hint);
        return Do("drag " + string.Join(" ", path.Select(p => FormattableString.Invariant($"{p.x},{p.y}"))));
    }

    /// <summary>Wins a water level with its hint line and waits for the result's buttons; the free
    /// prizes come in the cycle given, if any.</summary>
    public string Win(int level, string prizeCycle = null)
    {
        Level(level);
        if (prizeCycle != null) FreePrizeManager.Instance.CycleFromString(prizeCycle);
        DrawHint();
        return Wait(12);
    }

    public T State<T>(string name) where T : GState
    {
        foreach (var root in UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects())
            foreach (var state in root.GetComponentsInChildren<T>(true))
                if (state.name == name) return state;
        return null;
    }

    public void Dispose()
    {
        Console.SetOut(m_Console);
        Engine.Reset();
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", null);
        try { Directory.Delete(m_Folder, true); } catch (IOException) { }
    }
}
