/*
 * Controls one candy entry in the cosmetic shop, backed by the database's water records and
 * PlayerData.usedWater. Init loads the sprite and price and selects one of three panels from
 * ownership and the equipped name. OnClick equips the entry, offers a purchase or reports a failed
 * one, and raises onClick after each finished action. When the database gives a limited unlock
 * duration, Update shows the remaining seconds and re-initialises the item once they run out.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class CosmeticWaterItem : MonoBehaviour
{
    public enum eState
    {
        Locked,
        Unlocked,
        Equipped
    }

    [SerializeField] private TextMeshProUGUI m_TextPrice = null;
    [SerializeField] private GameObject m_PanelUnlocked = null;
    [SerializeField] private GameObject m_PanelLocked = null;
    [SerializeField] private GameObject m_PanelEquipped = null;

    [SerializeField] private GameObject m_PanelTimer = null;
    [SerializeField] private TextMeshProUGUI m_PanelTimerText = null;

    [SerializeField] private Image m_CandyImg = null;

    /// <summary>
    /// Reference time for the countdown, in whole seconds since the DateTime epoch.
    /// </summary>
    private long m_LastUpdatedDuration = 0;
    private float m_Duration = 0;

    private UnityEngine.Events.UnityEvent m_OnClick = new UnityEngine.Events.UnityEvent();
    private UnityEngine.Events.UnityEvent m_OnBuyFail = new UnityEngine.Events.UnityEvent();
    private UnityEngine.Events.UnityEvent m_OnDurationEnded = new UnityEngine.Events.UnityEvent();
    private string m_Id;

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

        var data = MonoSingleton<CosmeticDatabase>.Instance.GetWater( id );

        m_TextPrice.text = data.price.ToString();

        m_CandyImg.sprite = data.LoadSprite();

        eState state = eState.Locked;

        if ( MonoSingleton<CosmeticDatabase>.Instance.HasWater( data.name ) )
        {
            // Equipped when the entry for PlayerData.usedWater is this entry; an owned but
            // different entry is Unlocked.
            state = MonoSingleton<CosmeticDatabase>.Instance.GetWater( PlayerData.Instance.usedWater ) != data ? eState.Unlocked : eState.Equipped;
        }

        ChangeState( state );

        m_Duration = MonoSingleton<CosmeticDatabase>.Instance.GetWaterUnlockLimitedDuration( id );
        if ( m_Duration > 0 )
        {
            m_LastUpdatedDuration = System.DateTime.UtcNow.Ticks / System.TimeSpan.TicksPerSecond;
            m_PanelTimer.gameObject.SetActive( true );
        }
    }

    /// <summary>
    /// Exactly one of the three panels is left active for any eState value.
    /// </summary>
    public void ChangeState( eState state )
    {
        m_PanelUnlocked.SetActive( state == eState.Unlocked );
        m_PanelLocked.SetActive( state == eState.Locked );
        m_PanelEquipped.SetActive( state == eState.Equipped );
    }

    public void OnClick()
    {
        var water = MonoSingleton<CosmeticDatabase>.Instance.GetWater( id );

        // If the entry is already owned, selecting it records it as used and saves, with no coins
        // involved.
        if ( MonoSingleton<CosmeticDatabase>.Instance.HasWater( water.name ) )
        {
            PlayerData.Instance.usedWater = water.name;
            PlayerData.Instance.Save();
            m_OnClick.Invoke();
        }
        else if ( PlayerData.Instance.coins >= water.GetPrice() )
        {
            // The purchase is confirmed through a dialog; coins are deducted, the entry is
            // unlocked and equipped, and data is saved only in the Yes callback.
            Popup.OpenAlertDialog( "Buy New Candy", "Are you sure want to buy this?", "Yes", "No", () =>
            {
                PlayerData.Instance.usedWater = water.name;
                PlayerData.Instance.coins -= water.GetPrice();
                MonoSingleton<CosmeticDatabase>.Instance.UnlockWater( water.name );
                PlayerData.Instance.Save();
                m_OnClick.Invoke();
            }, null );
        }
        else
        {
            // When the player cannot afford the entry, onBuyFail is raised, then the same onClick
            // that follows an equip or a purchase.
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

        // For example, a 120-second duration checked 30 seconds after Init yields 90; Convert
        // rounds the float difference rather than truncating it.
        long remaining = System.Convert.ToInt64( m_Duration - ( System.DateTime.UtcNow.Ticks / System.TimeSpan.TicksPerSecond - m_LastUpdatedDuration ) );

        if ( remaining > 0 )
        {
            m_PanelTimerText.text = TimeExtension.SecondsToTimer( remaining );
        }
        else
        {
            m_PanelTimer.gameObject.SetActive( false );
            m_OnDurationEnded.Invoke();
            // Re-runs the whole Init, which reloads the sprite and state and starts a new
            // countdown only for a positive duration.
            Init( m_Id );
        }
    }
}
