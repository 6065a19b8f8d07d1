/*
 * Main menu state that refreshes the glass theme on Enter and hides the remove-ads button once ads
 * are removed. Its buttons route to other states, and Start plays the "Main" game at
 * LevelController's current level.
 */
using UnityEngine;

public class Menu : GState
{
    #region Private Serialized
    
    [SerializeField] private GameObject m_ButtonAds;
    [SerializeField] private Game m_GameState;
    [SerializeField] private Glass m_Glass;
    
    #endregion

    public override void Enter(string stateName)
    {
        base.Enter(stateName);
        
        m_Glass.UpdateTheme();
        UpdateRemoveAd();
    }
    
    #region Public

    public void OnButtonStart()
    {
        m_GameState.gameName = "Main";
        m_GameState.level = MonoSingleton<LevelController>.Instance.CurrentLevel;
        m_Manager.Load("Game");
    }

    public void OnButtonLevel()
    {
        m_Manager.Load("Chapter Choose");
    }

    public void OnButtonChallenge()
    {
        m_Manager.Load("Challenge Choose");
    }
    
    public void OnButtonShopCosmetic()
    {
        m_Manager.Load("Shop Cosmetic");
    }
    
    public void OnButtonShopCoin()
    {
        m_Manager.Load("Shop Coin");
    }

    public void OnButtonSetting()
    {
        m_Manager.Load("Setting");
    }

    public void OnBuyRemoveAd()
    {
        // The flag is saved before the button is refreshed, so the purchase persists across
        // sessions.
        PlayerData.Instance.isRemoveAd = true;
        PlayerData.Instance.Save();
        UpdateRemoveAd();
    }
    
    #endregion

    public void UpdateRemoveAd()
    {
        m_ButtonAds.SetActive(!PlayerData.Instance.isRemoveAd);
    }
}
