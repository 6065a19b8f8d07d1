/*
 * Coin shop state offering a rewarded video, a one-time bundle and coin packs. Each grant adds to
 * PlayerData and spawns a coin or hint effect from the pointer position toward the currency
 * panels. Back returns to whatever state name was last passed to Enter, and Tick hides the bundle
 * once it has been bought.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Purchasing;

public class ShopCoin : GState
{
    #region Constant

    private const string WATCH_VIDEO_TEXT_FORMAT = "+{0} COINS";
    
    private const string BONUS_COIN_TEXT_FORMAT = "{0}%";
    
    #endregion
    
    #region Private Serialized
    
    [SerializeField] private TextMeshProUGUI m_WatchVideoRewardText;
    [SerializeField] private GameObject m_ButtonWatchVideo;
    [SerializeField] private GameObject m_Bundle;
    [SerializeField] private ScrollRect m_ScrollRect;
    
    #endregion
    
    #region Private

    private string m_LastState;
    /// <summary>
    /// Reused builder; Start clears its length before formatting.
    /// </summary>
    private StringBuilder m_sb = new StringBuilder();
    
    #endregion

    #region Unity Lifecycle

    private void Start()
    {
        m_sb.Length = 0;
        m_WatchVideoRewardText.text = m_sb.AppendFormat(WATCH_VIDEO_TEXT_FORMAT, Config.Shop.RewardedVideo).ToString();
        // Moves the watch-video button to the sibling index set in Config, reordering it among its
        // siblings.
        m_ButtonWatchVideo.transform.SetSiblingIndex(Config.Shop.ButtonWatchOrder);
    }

    public override void Enter(string stateName)
    {
        base.Enter(stateName);
        m_LastState = stateName;
        // Each Enter scrolls the list back to the top.
        m_ScrollRect.verticalNormalizedPosition = 1f;
    }

    public override void Tick()
    {
        base.Tick();
        
        // Checked every Tick, so the bundle hides on the first Tick after isBoughtBundle becomes
        // true, whatever set it.
        if (m_Bundle.activeSelf && PlayerData.Instance.isBoughtBundle)
        {
            m_Bundle.SetActive(false);
        }
    }

    public void OnButtonBack()
    {
        m_Manager.Load(m_LastState);
    }
    
    public void OnButtonWatchVideo()
    {
        App.ShowVideo(this, () =>
        {
            // The amount is Config.Shop.RewardedVideo, the same value shown in the button text set
            // in Start.
            int coin = Config.Shop.RewardedVideo;
            PlayerData.Instance.coins += coin;
            PlayerData.Instance.Save();
            MonoSingleton<CurrencyEffector>.Instance.SpawnCoins(coin, Input.mousePosition, PanelCoins.Instance);
        });
    }

    public void OnBuyBundle()
    {
        // The flag makes the bundle grant one-time; the bundle also removes ads, and one Save
        // covers all the changes.
        if (!PlayerData.Instance.isBoughtBundle)
        {
            int coin = Config.IAP.Bundle.Coins;
            PlayerData.Instance.coins += coin;
            MonoSingleton<CurrencyEffector>.Instance.SpawnCoins(coin, Input.mousePosition, PanelCoins.Instance);

            int hints = Config.IAP.Bundle.Hints;
            PlayerData.Instance.hints += hints;
            MonoSingleton<CurrencyEffector>.Instance.SpawnHints(hints, Input.mousePosition, PanelHints.Instance);

            PlayerData.Instance.isRemoveAd = true;
            PlayerData.Instance.isBoughtBundle = true;
            PlayerData.Instance.Save();
        }
    }

    public void OnBuyCoinPack(eProductType type)
    {
        int coin = GetCoinValue(type);
        PlayerData.Instance.coins += coin;
        MonoSingleton<CurrencyEffector>.Instance.SpawnCoins(coin, Input.mousePosition, PanelCoins.Instance);
    }

    /// <summary>
    /// Throws ArgumentOutOfRangeException for any type other than Coin1 to Coin4, so OnBuyCoinPack
    /// adds no coins in that case.
    /// </summary>
    private int GetCoinValue(eProductType type)
    {
        switch (type)
        {
            case eProductType.Coin1:
                return Config.IAP.Coin1.Coins;
            case eProductType.Coin2:
                return Config.IAP.Coin2.Coins;
            case eProductType.Coin3:
                return Config.IAP.Coin3.Coins;
            case eProductType.Coin4:
                return Config.IAP.Coin4.Coins;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }
    
    #endregion
}
