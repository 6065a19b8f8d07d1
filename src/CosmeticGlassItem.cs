/*
 * Drives one glass entry in the cosmetic shop. Init looks the id up in CosmeticDatabase, shows its
 * price and sprite, and picks Locked, Unlocked or Equipped from ownership and
 * PlayerData.usedGlass. OnClick equips an owned glass, offers to buy an affordable one, or reports
 * a failed purchase, and each finished path raises onClick so the owner can refresh every entry.
 * When the database gives a positive limited unlock duration, Update counts it down in whole
 * seconds and re-runs Init when it ends.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class CosmeticGlassItem : MonoBehaviour
{
    public enum eState
    {
        Locked,
        Unlocked,
        Equipped
    }

    [SerializeField] private TextMeshProUGUI m_TextPrice = null;
    [SerializeField] private Image m_Glass = null;
    [SerializeField] private GameObject m_PanelUnlocked = null;
    [SerializeField] private GameObject m_PanelLocked = null;
    [SerializeField] private GameObject m_PanelEquipped = null;
    [SerializeField] private GameObject m_ImageEquipped = null;

    [SerializeField] private GameObject m_PanelTimer = null;
    [SerializeField] private TextMeshProUGUI m_PanelTimerText = null;

    /// <summary>
    /// Whole seconds since the DateTime epoch, taken when Init starts a countdown; Update measures
    /// elapsed time from it.
    /// </summary>
    private long m_LastUpdatedDuration = 0;
    /// <summary>
    /// Limited unlock length in seconds from the database; zero or less starts no timer.
    /// </summary>
    private float m_Duration = 0;

    private UnityEngine.Events.UnityEvent m_OnClick = new UnityEngine.Events.UnityEvent();
    private UnityEngine.Events.UnityEvent m_OnBuyFail = new UnityEngine.Events.UnityEvent();
    private UnityEngine.Events.UnityEvent m_OnDurationEnded = new UnityEngine.Events.UnityEvent();
    private string m_Id = null;

    public UnityEngine.Events.UnityEvent onClick
    {
        get
        {
            return m_OnClick;
        }
    }

    public UnityEngine.Events.UnityEvent onBuyFail
    {
        get
        {
            return m_OnBuyFail;
        }
    }

    public UnityEngine.Events.UnityEvent onDurationEnded
    {
        get
        {
            return m_OnDurationEnded;
        }
    }

    public string id
    {
        get
        {
            return m_Id;
        }
    }

    public void Init( string id )
    {
        m_Id = id;

        var data = MonoSingleton<CosmeticDatabase>.Instance.GetGlass( id );

        m_TextPrice.text = data.price.ToString();

        m_Glass.sprite = data.LoadGlassSprite();
        // Resizes the image to the loaded sprite's own pixel size, so each glass keeps its
        // proportions.
        m_Glass.SetNativeSize();

        eState state = eState.Locked;

        if ( MonoSingleton<CosmeticDatabase>.Instance.HasGlass( data.name ) )
        {
            // An owned glass is Equipped only when the database entry for PlayerData.usedGlass is
            // this same entry; otherwise it is Unlocked.
            state = MonoSingleton<CosmeticDatabase>.Instance.GetGlass( PlayerData.Instance.usedGlass ) != data ? eState.Unlocked : eState.Equipped;
        }

        ChangeState( state );

        m_Duration = MonoSingleton<CosmeticDatabase>.Instance.GetGlassUnlockLimitedDuration( id );
        if ( m_Duration > 0 )
        {
            m_LastUpdatedDuration = System.DateTime.UtcNow.Ticks / System.TimeSpan.TicksPerSecond;
            m_PanelTimer.gameObject.SetActive( true );
        }
    }

    public void ChangeState( eState state )
    {
        m_PanelUnlocked.SetActive( state == eState.Unlocked );
        m_PanelLocked.SetActive( state == eState.Locked );
        m_PanelEquipped.SetActive( state == eState.Equipped );
        // Follows the equipped panel's own active flag, so the marker shows exactly when the state
        // is Equipped.
        m_ImageEquipped.SetActive( m_PanelEquipped.gameObject.activeSelf );
    }

    public void OnClick()
    {
        var glass = MonoSingleton<CosmeticDatabase>.Instance.GetGlass( id );

        if ( MonoSingleton<CosmeticDatabase>.Instance.HasGlass( glass.name ) )
        {
            PlayerData.Instance.usedGlass = glass.name;
            PlayerData.Instance.Save();
            m_OnClick.Invoke();
        }
        else if ( PlayerData.Instance.coins >= glass.GetPrice() )
        {
            // Coins are deducted and the glass unlocked only if the player confirms; the decline
            // callback does nothing.
            Popup.OpenAlertDialog( "Buy New Skin", "Are you sure want to buy this?", "Yes", "No", () =>
            {
                PlayerData.Instance.usedGlass = glass.name;
                PlayerData.Instance.coins -= glass.GetPrice();
                MonoSingleton<CosmeticDatabase>.Instance.UnlockGlass( glass.name );
                PlayerData.Instance.Save();
                m_OnClick.Invoke();
            }, () => { } );
        }
        else
        {
            // With too few coins, onBuyFail fires before onClick, so a listener that changes
            // screens runs first.
            m_OnBuyFail.Invoke();
            m_OnClick.Invoke();
        }
    }

    void Update()
    {
        if ( !m_PanelTimer.gameObject.activeSelf )
        {
            return;
        }

        // Remaining seconds are the duration minus whole seconds elapsed, rounded to a long; for
        // example, a 3600 duration checked 90 seconds after Init gives 3510.
        long remaining = System.Convert.ToInt64( m_Duration - ( System.DateTime.UtcNow.Ticks / System.TimeSpan.TicksPerSecond - m_LastUpdatedDuration ) );

        if ( remaining > 0 )
        {
            m_PanelTimerText.text = TimeExtension.SecondsToTimer( remaining );
        }
        else
        {
            m_PanelTimer.gameObject.SetActive( false );
            m_OnDurationEnded.Invoke();
            // Hiding the panel first stops further ticks; Init then rereads the duration and shows
            // the timer again only if it is still positive.
            Init( m_Id );
        }
    }
}
