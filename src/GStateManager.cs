/*
 * Switches between screen states by name, with a fade that covers the change, and keeps a stack of
 * states shown as popups above a shield. Names are matched first against the states assigned in
 * the inspector. Next comes a static cache shared by every manager, and last a Resources prefab
 * under "States/", which is instantiated once and then cached. Load runs one transition at a time:
 * fade out, Exit the old state, wait for its lock, Enter the new one, fade back in. Each state is
 * told the other's name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[ExecuteInEditMode]
public class GStateManager : MonoBehaviour
{
    public bool isBusy { get { return m_IsBusy; } }

    private const string GLOBAL_STATE_PATH_FORMAT = "States/{0}";
    [SerializeField] protected string m_FirstState;
    [SerializeField] private Canvas m_Shield;
    [SerializeField] private Image m_ShieldImage;
    [SerializeField] private GState[] m_States;
    private bool m_IsBusy;

    private GState m_CurrentState;
    /// <summary>
    /// The last pushed popup is the one ClosePopup removes. Update never ticks popups.
    /// </summary>
    private Stack<GState> m_Popup = new Stack<GState>();

    protected virtual void Start()
    {
        m_Shield.enabled = false;
        ResetState();
        EnterFirstState();
    }

    protected virtual void EnterFirstState()
    {
        m_CurrentState = FindStateByName(m_FirstState);
        m_CurrentState.gameObject.SetActive(true);
        m_CurrentState.Enter(string.Empty);
    }

    protected virtual void Update()
    {
        if (m_CurrentState != null) m_CurrentState.Tick();
    }

    public void ShowPopup(string name, object data = null)
    {
        GState state = FindStateByName(name);
        // The shield takes the colour of the newest popup.
        m_ShieldImage.color = state.shieldColor;
        m_Shield.enabled = true;
        state.gameObject.SetActive(true);
        state.OnShowAsPopup(data);
        m_Popup.Push(state);
    }

    public void CloseAllPopup()
    {
        foreach (var item in m_Popup) item.gameObject.SetActive(false);
        m_Shield.enabled = false;
        m_Popup.Clear();
    }

    public void ClosePopup()
    {
        GState state = m_Popup.Pop();
        state.gameObject.SetActive(false);
        // The shield stays up while any popup remains below the one just closed.
        m_Shield.enabled = m_Popup.Count > 0;
    }

    public void Load(string name)
    {
        // A request made during a transition is dropped, not queued.
        if (m_IsBusy) 
            return;

        StartCoroutine(IELoad(name));
    }

    private IEnumerator IELoad(string name)
    {
        m_IsBusy = true;

        var effector = GFadeEffect.Instance;
        var current = m_CurrentState;
        var currentName = current.gameObject.name;
        // Progress per second. A 0.5 second duration gives 2 per second, so each fade half takes
        // about 0.5 seconds of real time.
        var progressAmount = 1f / effector.duration;

        effector.StartProgress();

        var progress = 0f;
        while(true)
        {
            effector.SetProgress(progress);
            if (progress >= 1f) break;
            // Unscaled time keeps the fade running even when the game's time scale is zero. The
            // last value passed may go a little past 1.
            progress += progressAmount * Time.unscaledDeltaTime;
            yield return null;
        }
        
        GState next = FindStateByName(name);
        var nextName = next.gameObject.name;
        
        current.Exit(nextName);

        current.gameObject.SetActive(false);

        while (current.IsLock()) yield return null;
        
        next.gameObject.SetActive(true);
        next.Enter(currentName);
        m_CurrentState = next;

        yield return new WaitForSecondsRealtime(0.1f);
        
        progress = 1f;
        while(true)
        {
            effector.SetProgress(progress);
            if(progress <= 0) break;
            progress -= progressAmount * Time.unscaledDeltaTime;
            yield return null;
        }
        
        effector.EndProgress();
        
        m_IsBusy = false;
    }

    protected GState FindStateByName(string name)
    {
        foreach (var item in m_States)
        {
            if (item.gameObject.name != name) continue;
            return item;
        }

        foreach (var item in s_GlobalState)
        {
            if (item.gameObject.name != name) continue;
            // Cached states are shared across managers, so the one asking takes ownership again.
            item.manager = this;
            return item;
        }

        var state = LoadGlobalState(name);
        if (state != null)
        {
            state = Instantiate(state);
            state.gameObject.name = name;
            InitState(state);
            s_GlobalState.Add(state);
        }

        return state;
    }

    protected GState LoadGlobalState(string name)
    {
        return Resources.Load<GState>(string.Format(GLOBAL_STATE_PATH_FORMAT, name));
    }

    private void ResetState()
    {
        m_CurrentState = null;
        foreach (var item in m_States) InitState(item);
    }

    private void InitState(GState state)
    {
        state.manager = this;
        // The inspector may leave a state's canvas disabled. It is enabled here, and the object is
        // deactivated until it is entered or shown.
        var canvas = state.GetComponentInChildren<Canvas>(true);
        canvas.enabled = true;
        state.gameObject.SetActive(false);
    }

    static List<GState> s_GlobalState = new List<GState>();
}
