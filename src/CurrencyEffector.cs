/*
 * Plays the reward animation for coins or hints. A burst of icon copies flies from a screen
 * position to a currency panel, while a "+count" label pops up and fades at the same spot. While
 * icons are in flight, the target PanelCurrency holds a pending amount that shrinks as each icon
 * lands, so its shown total climbs in steps. The instance sets itself as the MonoSingleton
 * instance in Awake and clears it in OnDestroy.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CurrencyEffector : MonoSingleton<CurrencyEffector>
{
    [SerializeField] private Image m_Coin = null;
    [SerializeField] private Image m_Hint = null;
    [SerializeField] private CanvasGroup m_PanelCoins = null;
    [SerializeField] private CanvasGroup m_PanelHints = null;

    private float m_ScaleFactor;

    private void Awake()
    {
        s_instance = this;
    }

    private void OnDestroy()
    {
        s_instance = null;
    }

    private void Start()
    {
        // Sets the scale factor before any spawn that happens ahead of the first Update.
        Update();
    }

    private void Update()
    {
        // Screen width relative to 1242, used to size the scatter radius; on a 621-pixel-wide
        // screen it is 0.5, so the 180 scatter becomes 90.
        m_ScaleFactor = (float)Screen.width / 1242;
    }

    public void SpawnCoins( int count, Vector2 position, PanelCurrency target )
    {
        SpawnCoins( count, position, target, Color.black );
    }

    public void SpawnCoins( int count, Vector2 position, PanelCurrency target, Color color )
    {
        SpawnCurrency( m_Coin, m_PanelCoins, count, position, target, color );
    }

    public void SpawnHints( int count, Vector2 position, PanelCurrency target )
    {
        SpawnHints( count, position, target, Color.black );
    }

    public void SpawnHints( int count, Vector2 position, PanelCurrency target, Color color )
    {
        SpawnCurrency( m_Hint, m_PanelHints, count, position, target, color );
    }

    private void SpawnCurrency( Image image, CanvasGroup panel, int count, Vector2 position, PanelCurrency target, Color color )
    {
        Spawn( image, count, position, target );
        // The label runs even when Spawn returns early for a zero count or a missing target.
        SpawnPanel( panel, count, position, color );
    }

    private void Spawn( Image icon, int count, Vector2 position, PanelCurrency target )
    {
        if ( count == 0 || target == null )
        {
            return;
        }

        int spawnCount = GetSpawnCount( count );

        int valueToBeAdded = count;

        float lerp = 0;
        int added = 0;

        // The panel subtracts this pending amount from its current value, so it keeps showing the
        // pre-reward total until icons land.
        target.valueToBeAdded = count;

        for ( int i = 0; i < spawnCount; i++ )
        {
            var newIcon = Instantiate( icon, transform );
            newIcon.gameObject.SetActive( true );
            newIcon.transform.position = position;

            var sequence = DOTween.Sequence();
            // Each icon first scatters to a random point within 180 scaled units, then flies to
            // the panel's image; durations grow with i, so icons arrive one after another.
            sequence.Append( newIcon.transform.DOMove( position + Random.insideUnitCircle * 180 * m_ScaleFactor, 0.3f + i * 0.05f ).SetEase( Ease.OutQuad ) );
            sequence.Append( newIcon.transform.DOMove( target.image.transform.position, 0.3f + i * 0.03f ).SetEase( Ease.InQuad ) ).OnComplete( () =>
            {
                added++;
                Destroy( newIcon.gameObject );

                // A destroyed panel compares equal to null in Unity, so updates stop if it went
                // away mid-flight.
                if ( target != null )
                {
                    lerp += 1.0f / spawnCount;
                    // The pending amount shrinks linearly per landed icon: 250 with 9 icons
                    // becomes round(250 × 8/9) = 222 after the first.
                    target.valueToBeAdded = Mathf.RoundToInt( Mathf.Lerp( valueToBeAdded, 0, lerp ) );
                    if ( added >= spawnCount )
                    {
                        // Forces zero after the last icon, since summing 1/spawnCount in floats
                        // may stop just short of 1.
                        target.valueToBeAdded = 0;
                    }
                }
            } );

            sequence.Play();
        }
    }

    /// <summary>
    /// Caps how many icons fly: 250 gives 9 and 12000 gives 25, while amounts up to 10 fly one icon
    /// per unit.
    /// </summary>
    private int GetSpawnCount( int amount )
    {
        if ( amount > 11000 )
        {
            return 25;
        }
        else if ( amount > 5000 )
        {
            return 20;
        }
        else if ( amount > 900 )
        {
            return 15;
        }
        else if ( amount > 100 )
        {
            return 9;
        }
        else if ( amount > 10 )
        {
            return 5;
        }
        else
        {
            return amount;
        }
    }

    private void SpawnPanel( CanvasGroup panel, int count, Vector2 position, Color color )
    {
        var newPanel = Instantiate( panel, transform );
        newPanel.gameObject.SetActive( true );
        newPanel.transform.position = position;
        newPanel.transform.localScale = Vector3.zero;
        newPanel.GetComponentInChildren<TextMeshProUGUI>().text = "+" + count;
        newPanel.GetComponentInChildren<TextMeshProUGUI>().color = color;
        newPanel.transform.DOScale( 1, 0.2f ).SetEase( Ease.OutBack );
        // The label holds for one second, fades over half a second, then destroys itself.
        newPanel.DOFade( 0, 0.5f ).SetDelay( 1.0f ).OnComplete( () =>
        {
            Destroy( newPanel.gameObject );
        } );
    }
}
