/*
 * Shows the DontDrop reward after a level and pays it out before moving on. Enter sets the texts,
 * hides every animated element and starts IEAnimationOn, which pops them in one by one. When no
 * hint was shown, only the Next button is offered. Every path ends in IENextAnimation, which
 * credits and saves the coins, plays the coin effect and calls Next after 1.5 s.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class Result : GState
{
    private const string REWARD_TEXT_FORMAT = "{0}";
    private const string BONUS_REWARD_TEXT_FORMAT = "+{0} COINS";

    [SerializeField] private GameObject m_Shield;

    [SerializeField] private GameObject buttonWatchVideo;

    [SerializeField] private GameObject buttonSkip;

    [SerializeField] private GameObject buttonNextLevel;

    [SerializeField] private TextMeshProUGUI rewardText;

    [SerializeField] private TextMeshProUGUI bonusRewardText;

    [SerializeField] private GameObject panelReward;

    [SerializeField] private Transform m_EffectPosition;

    [SerializeField] private Transform[] resultAnimatedTransforms;


    private int m_Reward;
    private int m_BonusReward;

    public override void Enter(string stateName)
    {
        base.Enter(stateName);
        m_Reward = Config.Mode.DontDrop.Reward;
        rewardText.text = string.Format(REWARD_TEXT_FORMAT, m_Reward);

        m_BonusReward = Config.Mode.DontDrop.RewardVideo;
        bonusRewardText.text = string.Format(BONUS_REWARD_TEXT_FORMAT, m_BonusReward);
        buttonNextLevel.gameObject.SetActive(false);

        // The video and skip path remains only when a hint was shown; otherwise Next is the only
        // choice.
        if (!MonoSingleton<GameController>.Instance.isHintShown)
        {
            bonusRewardText.gameObject.SetActive(false);
            buttonWatchVideo.gameObject.SetActive(false);
            buttonSkip.gameObject.SetActive(false);
            buttonNextLevel.gameObject.SetActive(true);
        }

        for (var i = 0; i < resultAnimatedTransforms.Length; i++)
            resultAnimatedTransforms[i].transform.localScale = Vector3.zero;

        StartCoroutine(IEAnimationOn());
    }

    public void onButtonHome()
    {
        MonoSingleton<GameController>.Instance.Home();
    }

    public void OnButtonRetry()
    {
        MonoSingleton<GameController>.Instance.Retry();
    }

    public void OnButtonNext()
    {
        NextLevel();
    }

    public void OnButtonWatchVideo()
    {
        App.ShowVideo(this, delegate
        {
            // The bonus is added before paying out, so a reward of 10 with a video bonus of 20
            // credits 30.
            m_Reward += m_BonusReward;
            rewardText.text = string.Format(REWARD_TEXT_FORMAT, m_Reward);
            NextLevel();
        });
    }

    private void NextLevel()
    {
        StartCoroutine(IENextAnimation());
    }

    private IEnumerator IEAnimationOn()
    {
        // m_Shield stays active for the length of each animation.
        m_Shield.SetActive(true);

        for (var i = 0; i < resultAnimatedTransforms.Length; i++)
        {
            resultAnimatedTransforms[i].transform.DOScale(1, 0.3f).SetEase(Ease.OutBack);
            yield return new WaitForSeconds(0.1f);
        }

        // When the video is offered, the skip button pops in 1.5 s after the last animated element
        // has started.
        if (buttonWatchVideo.gameObject.activeSelf)
        {
            yield return new WaitForSeconds(1.5f);
            buttonSkip.gameObject.SetActive(true);
            buttonSkip.transform.localScale = Vector3.zero;
            buttonSkip.transform.DOScale(1, 0.2f).SetEase(Ease.OutBack);
        }

        m_Shield.SetActive(false);
    }

    private IEnumerator IENextAnimation()
    {
        m_Shield.SetActive(true);

        // Coins are credited and saved before the 1.5 s wait, so the reward is stored before Next
        // runs.
        PlayerData.Instance.coins += m_Reward;
        PlayerData.Instance.Save();
        MonoSingleton<CurrencyEffector>.Instance.SpawnCoins(m_Reward, m_EffectPosition.position, PanelCoins.Instance);
        yield return new WaitForSeconds(1.5f);
        m_Shield.SetActive(false);
        MonoSingleton<GameController>.Instance.Next();
    }
}
