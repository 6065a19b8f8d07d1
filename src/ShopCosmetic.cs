/*
 * Runs the cosmetic shop screen as a GState. Entering builds one item per database water, glass
 * and pencil entry; exiting removes them through RemoveChildren and unloads unused assets. Every
 * item's onClick and onDurationEnded re-initialise all items, so equipping or buying one updates
 * the others' markers, and onBuyFail switches to the coin shop. The name passed to the first Enter
 * is kept as the back target until OnButtonBack uses it.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopCosmetic : GState
{
    [Header("Water")]
    [SerializeField] private GameObject m_WaterPrefab = null;
    [SerializeField] private Transform m_PanelWater = null;
    [Header("Glass")]
    [SerializeField] private GameObject m_GlassPrefab = null;
    [SerializeField] private Transform m_PanelGlass = null;
    [Header("Pencil")]
    [SerializeField] private GameObject m_PencilPrefab = null;
    [SerializeField] private Transform m_PanelPencil = null;

    private string m_LastState = null;

    private List<CosmeticWaterItem> m_WaterItems = new List<CosmeticWaterItem>();
    private List<CosmeticGlassItem> m_GlassItems = new List<CosmeticGlassItem>();
    private List<CosmeticPencilItem> m_PencilItems = new List<CosmeticPencilItem>();

    public override void Enter( string stateName )
    {
        base.Enter( stateName );

        // Only an entry with no stored name records it, so coming back from the coin shop keeps
        // the earlier back target.
        if ( string.IsNullOrEmpty( m_LastState ) )
        {
            m_LastState = stateName;
        }

        PopulateData();
    }

    public override void Exit( string stateName )
    {
        base.Exit( stateName );

        ClearData();

        // Frees loaded assets that are no longer referenced once the items are cleared.
        Resources.UnloadUnusedAssets();
    }

    private void PopulateData()
    {
        var database = MonoSingleton<CosmeticDatabase>.Instance;

        for ( int i = 0; i < database.Waters.Length; i++ )
        {
            var data = database.Waters[i];
            // The prefab must carry a CosmeticWaterItem on its root, since GetComponent reads only
            // that object.
            var item = Instantiate( m_WaterPrefab, m_PanelWater ).GetComponent<CosmeticWaterItem>();
            item.Init( data.name );
            item.gameObject.SetActive( true );
            // Listeners are added to each fresh item, so none carry over between visits.
            item.onClick.AddListener( ResetStates );
            item.onBuyFail.AddListener( GotoShopCoin );
            item.onDurationEnded.AddListener( ResetStates );
            m_WaterItems.Add( item );
        }

        for ( int i = 0; i < database.Glasses.Length; i++ )
        {
            var data = database.Glasses[i];
            var item = Instantiate( m_GlassPrefab, m_PanelGlass ).GetComponent<CosmeticGlassItem>();
            item.Init( data.name );
            item.gameObject.SetActive( true );
            item.onClick.AddListener( ResetStates );
            item.onBuyFail.AddListener( GotoShopCoin );
            item.onDurationEnded.AddListener( ResetStates );
            m_GlassItems.Add( item );
        }

        for ( int i = 0; i < database.Pencils.Length; i++ )
        {
            var data = database.Pencils[i];
            var item = Instantiate( m_PencilPrefab, m_PanelPencil ).GetComponent<CosmeticPencilItem>();
            item.Init( data.name );
            item.gameObject.SetActive( true );
            item.onClick.AddListener( ResetStates );
            item.onBuyFail.AddListener( GotoShopCoin );
            item.onDurationEnded.AddListener( ResetStates );
            m_PencilItems.Add( item );
        }
    }

    private void ClearData()
    {
        m_PanelWater.RemoveChildren();
        m_PanelGlass.RemoveChildren();
        m_PanelPencil.RemoveChildren();

        // Emptying the lists keeps ResetStates from touching removed items.
        m_WaterItems.Clear();
        m_GlassItems.Clear();
        m_PencilItems.Clear();
    }

    /// <summary>
    /// Re-runs Init on every item with its own id, which recomputes each state from PlayerData;
    /// this is needed because equipping one entry moves the previous one from Equipped to Unlocked.
    /// </summary>
    private void ResetStates()
    {
        for ( int i = 0; i < m_WaterItems.Count; i++ )
        {
            m_WaterItems[i].Init( m_WaterItems[i].id );
        }

        for ( int i = 0; i < m_GlassItems.Count; i++ )
        {
            m_GlassItems[i].Init( m_GlassItems[i].id );
        }

        for ( int i = 0; i < m_PencilItems.Count; i++ )
        {
            m_PencilItems[i].Init( m_PencilItems[i].id );
        }
    }

    private void GotoShopCoin()
    {
        m_Manager.Load( "Shop Coin" );
    }

    public void OnButtonBack()
    {
        // The stored name is cleared before loading, so the next Enter records a fresh back
        // target.
        string tempLastState = m_LastState;
        m_LastState = string.Empty;

        m_Manager.Load( tempLastState );
    }

    public void OnPanelCoins()
    {
        GotoShopCoin();
    }
}
