/*
 * Hint counter panel reading PlayerData.hints; enabled instances join a static list in OnEnable
 * and leave it in OnDisable, and Instance returns the last one enabled, or null when none is.
 */
using System.Collections.Generic;

public class PanelHints : PanelCurrency
{
    private static List<PanelHints> s_ActivePanelHints = new List<PanelHints>();

    public static PanelHints Instance
    {
        get
        {
            return s_ActivePanelHints.Count == 0 ? null : s_ActivePanelHints[s_ActivePanelHints.Count - 1];
        }
    }

    protected override int GetCurrentValue()
    {
        return PlayerData.Instance.hints;
    }

    private void OnEnable()
    {
        s_ActivePanelHints.Add( this );
    }

    private void OnDisable()
    {
        s_ActivePanelHints.Remove( this );
    }
}
