using System;
using System.IO;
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

    public string Folder { get; } = Path.Combine(Path.GetTempPath(), "water-tests", Guid.NewGuid().ToString("N"));

    public Play()
    {
        Directory.CreateDirectory(Folder);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Folder);
        Console.SetOut(m_Output);
        Host.Start();
    }

    public void Restart()
    {
        PlayerPrefs.Save();
        Host.Start();
    }

    /// <summary>Runs a command and returns the screen printed after it, with any lines the game printed.</summary>
    public string Do(string command)
    {
        m_Output.GetStringBuilder().Clear();
        var screen = Host.Execute(command);
        Assert.Empty(Engine.Exceptions);
        return m_Output + screen;
    }

    public void Tap(string button)
    {
        var error = Host.Tap(button);
        Assert.Null(error);
        Assert.Empty(Engine.Exceptions);
    }

    public string Screen => Host.Describe();

    public void Dispose()
    {
        Console.SetOut(m_Console);
        Engine.Reset();
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", null);
        try { Directory.Delete(Folder, true); } catch (IOException) { }
    }
}
