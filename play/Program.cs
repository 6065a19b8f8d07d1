using System;
using UnityEngine;

/// <summary>
/// The start: loads the scene, prints the screen, then reads one command a line until quit.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Host.Start();
        Console.WriteLine(Host.Describe());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line == "") continue;
            if (line == "quit") break;
            Console.WriteLine("> " + line);
            Console.WriteLine(Host.Execute(line));
        }
        PlayerPrefs.Save();
    }
}
