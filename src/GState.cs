using UnityEngine;

/// <summary>
/// A screen or popup run by a GStateManager, which enters, ticks and exits it by name.
/// </summary>
public class GState : MonoBehaviour
{
    [SerializeField] private Color m_ShieldColor = new Color(0, 0, 0, 0.7f);

    protected GStateManager m_Manager;

    public GStateManager manager
    {
        get { return m_Manager; }
        set { m_Manager = value; }
    }

    public Color shieldColor { get { return m_ShieldColor; } }

    public virtual void Enter(string from) { }

    public virtual void Exit(string to) { }

    public virtual void Tick() { }

    /// <summary>
    /// While true the manager waits before entering the next state.
    /// </summary>
    public virtual bool IsLock() { return false; }

    public virtual void OnShowAsPopup(object data) { }
}
