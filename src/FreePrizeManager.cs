using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The order in which free prizes are offered: every eFreePrizeType once, shuffled, walked through
/// and saved as the player goes.
/// </summary>
public class FreePrizeManager : MonoSingleton<FreePrizeManager>
{
    private const char SEPARATOR = ',';

    private List<eFreePrizeType> m_Cycle = new List<eFreePrizeType>();

    /// <summary>
    /// A new cycle as text, e.g. "3,0,4,1,2".
    /// </summary>
    public string CreateFreePrizeCycle()
    {
        var types = new List<eFreePrizeType>((eFreePrizeType[])Enum.GetValues(typeof(eFreePrizeType)));
        for (var i = types.Count - 1; i > 0; i--)
        {
            var j = UnityEngine.Random.Range(0, i + 1);
            var swap = types[i];
            types[i] = types[j];
            types[j] = swap;
        }

        return string.Join(SEPARATOR, types.ConvertAll(type => (int)type));
    }

    public void CycleFromString(string cycle)
    {
        m_Cycle.Clear();
        foreach (var value in cycle.Split(SEPARATOR))
        {
            m_Cycle.Add((eFreePrizeType)int.Parse(value));
        }
    }

    /// <summary>
    /// The prize at the saved index; the index then moves on, back to the start after the last.
    /// </summary>
    public eFreePrizeType GetCurrentFreePrizeType()
    {
        var data = PlayerData.Instance;
        var type = m_Cycle[data.freePrizeCycleIndex % m_Cycle.Count];

        data.freePrizeCycleIndex = (data.freePrizeCycleIndex + 1) % m_Cycle.Count;
        data.Save();

        return type;
    }
}
