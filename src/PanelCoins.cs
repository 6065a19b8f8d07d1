/*
 * Coin counter panel that reads PlayerData.coins and tracks every enabled instance in a static
 * list, so Instance returns the most recently enabled one still enabled, or null.
 */
using System.Collections.Generic;

public class PanelCoins : PanelCurrency
{
    private static List<PanelCoins> s_ActivePanelCoins = new List<PanelCoins>();

    public static PanelCoins Instance
    {
        get
        {
            return s_ActivePanelCoins.Count == 0 ? null : s_ActivePanelCoins[s_ActivePanelCoins.Count - 1];
        }
    }

    protected override int GetCurrentValue()
    {
        return PlayerData.Instance.coins;
    }

    private void OnEnable()
    {
        s_ActivePanelCoins.Add( this );
    }

    private void OnDisable()
    {
        s_ActivePanelCoins.Remove( this );
    }
}
