/*
 * Settings state that toggles the saved music and sound-effect mute flags and mirrors them in
 * button labels and colors. It hides the restore button on each Enter and opens the rate,
 * developer-page and social links. Back always returns to "Menu".
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Setting : GState
{
    #region Constant

    private const string MUSIC_SETTING_TEXT_ON = "MUSIC ON";
    private const string MUSIC_SETTING_TEXT_OFF = "MUSIC OFF";
    private const string SFX_SETTING_TEXT_ON = "SFX ON";
    private const string SFX_SETTING_TEXT_OFF = "SFX OFF";

    #endregion
    
    #region Private Serialized
    
    [SerializeField] private TMPro.TextMeshProUGUI m_MusicText;
    [SerializeField] private TMPro.TextMeshProUGUI m_SFXText;
    [SerializeField] private GameObject m_ButtonRestore;
    
    #endregion

    #region Unity Lifecycle

    public override void Enter(string stateName)
    {
        base.Enter(stateName);
        UpdateUI();
        m_ButtonRestore.SetActive(false);
    }

    #endregion
    
    #region Public

    public void OnButtonBack()
    {
        m_Manager.Load("Menu");
    }
    
    public void OnButtonMusic()
    {
        ToggleMusic();
    }
    
    public void OnButtonSFX()
    {
        ToggleSFX();
    }

    public void OnButtonRateUs()
    {
        App.RateUs(this);
    }

    public void OnButtonMore()
    {
        App.VisitDeveloperPage(this);
    }

    public void OnButtonLikeUs()
    {
        // The link target comes from Config and is opened through Application.OpenURL.
        Application.OpenURL(Config.Link.Facebook);
    }

    public void OnButtonFollowUs()
    {
        Application.OpenURL(Config.Link.Instagram);
    }
    
    #endregion
    
    #region Private

    private void ToggleMusic()
    {
        // Each toggle flips the stored flag, saves right away and redraws, so the labels match
        // PlayerData.
        PlayerData.Instance.isMuteMusic = !PlayerData.Instance.isMuteMusic;
        PlayerData.Instance.Save();
        UpdateUI();
    }
    
    private void ToggleSFX()
    {
        PlayerData.Instance.isMuteSFX = !PlayerData.Instance.isMuteSFX;
        PlayerData.Instance.Save();
        UpdateUI();
    }

    private void UpdateUI()
    {
        m_SFXText.text = PlayerData.Instance.isMuteSFX ? SFX_SETTING_TEXT_OFF : SFX_SETTING_TEXT_ON;
        // The label's parent Image turns gray when muted and white when on, which requires each
        // label's parent to have an Image component.
        m_SFXText.transform.parent.GetComponent<Image>().color = PlayerData.Instance.isMuteSFX ? Color.gray : Color.white;
        m_MusicText.text = PlayerData.Instance.isMuteMusic ? MUSIC_SETTING_TEXT_OFF : MUSIC_SETTING_TEXT_ON;
        m_MusicText.transform.parent.GetComponent<Image>().color = PlayerData.Instance.isMuteMusic ? Color.gray : Color.white;
    }

    #endregion
}
