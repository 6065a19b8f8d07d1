/*
 * Runs a seven-prize reward wheel shown as a popup. The prize is chosen from random angles before
 * the wheel starts turning. It is granted when the tween ends, and then a double-up or spin-again
 * button appears, followed by skip. Double-up and spin-again both go through App.ShowVideo.
 * Double-up grants the same reward a second time and switches the offer to spin-again. Spin-again
 * resets the wheel and offers double-up again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Gacha : GState
{
    [SerializeField] public RectTransform m_Wheel;
    [SerializeField] public Button m_ButtonSpin;
    [SerializeField] public Button m_ButtonSpinAgain;
    [SerializeField] public Button m_ButtonDoubleUp;
    [SerializeField] public Button m_ButtonSkip;
    [SerializeField] private GameObject m_Shield;


    private float m_StartRotation;
    private bool m_IsDoubleUp;
    private int m_Coins;
    private int m_Hints;

    public override void OnShowAsPopup(object data)
    {
        Initialize();
    }

    public void OnButtonSpin()
    {
        Spin();
    }

    public void OnButtonSkip()
    {
        m_Manager.ClosePopup();
    }


    public void OnButtonDoubleUp()
    {
        App.ShowVideo(this, () => DoubleLastReward());
    }

    public void OnButtonSpinAgain()
    {
        App.ShowVideo(this, () => Initialize());
    }

    private void Initialize()
    {
        // True means the double-up offer has not yet been used for this spin.
        m_IsDoubleUp = true;
        m_ButtonSkip.DOKill();
        // Random.Range with int bounds gives whole degrees from 0 to 359.
        m_StartRotation = Random.Range(0, 360);
        m_Wheel.rotation = Quaternion.Euler(0, 0, -m_StartRotation);

        m_ButtonSpin.transform.localScale = Vector3.one;

        m_ButtonSpinAgain.gameObject.SetActive(false);
        m_ButtonSpinAgain.transform.localScale = Vector3.zero;

        m_ButtonDoubleUp.gameObject.SetActive(false);
        m_ButtonDoubleUp.transform.localScale = Vector3.zero;

        m_ButtonSkip.gameObject.SetActive(false);
        m_ButtonSkip.transform.localScale = Vector3.zero;

    }

    private void Spin()
    {
        StartCoroutine(SpinCoroutine());
    }

    private void DoubleLastReward()
    {
        m_IsDoubleUp = false;
        m_ButtonDoubleUp.gameObject.SetActive(false);
        m_ButtonSpinAgain.gameObject.SetActive(true);
        m_ButtonSpinAgain.transform.DOScale(1f, 0.2f).SetEase(Ease.OutBack);
        ReceiveReward();
    }

    private IEnumerator SpinCoroutine()
    {
        m_Shield.SetActive(true);
        yield return new WaitForSeconds(0.3f);

        m_ButtonSpin.transform.DOComplete();
        m_ButtonSpin.transform.DOScale(0f, 0.2f);

        float tickTime = 0;
        var lastRotation = m_Wheel.transform.eulerAngles.z;

        int rotation = Random.Range(0, 360);

        // Integer bounds exclude the maximum, so the wheel turns 8 or 9 full times before the
        // extra angle.
        int amount = Random.Range(8, 10);
        int endValue = -((amount * 360) + rotation);

        float duration = Random.Range(5f, 7f);
        m_Wheel.DORotate(new Vector3(0, 0, endValue), duration, RotateMode.LocalAxisAdd).SetEase(Ease.InOutQuint).OnUpdate(() =>
        {
            var delta = Mathf.Abs(m_Wheel.transform.rotation.eulerAngles.z - lastRotation);
            lastRotation = m_Wheel.transform.rotation.eulerAngles.z;
            tickTime += delta;
            // The accumulated angle resets every 50 degrees of travel.
            if (tickTime >= 50f)
            {
                tickTime = 0;
            }
        });

        int totalPrizes = 7;
        float degreePerPrize = 360f / totalPrizes;
        // Full turns do not matter, only the start angle plus the extra one. The wheel has seven
        // slices of about 51.43 degrees, counted down from the end. Start 100 plus 300 gives 40,
        // slice 0, prize 6 (25 coins). Start 200 plus 100 gives 300, slice 5, prize 1 (150 coins).
        int prizeIndex = totalPrizes - (Mathf.FloorToInt(((m_StartRotation + rotation) % 360) / degreePerPrize) + 1);

        m_Hints = 0;
        m_Coins = 0;
        // Both amounts are stored so DoubleLastReward can grant the same values again.
        GetRewardValue(prizeIndex, out m_Hints, out m_Coins);
        while (DOTween.IsTweening(m_Wheel, false)) yield return null;

        ReceiveReward();

        m_Shield.SetActive(false);

        yield return new WaitForSeconds(1.5f);
        // After double-up has been used, only spin-again is offered.
        if (!m_IsDoubleUp)
        {
            m_ButtonSpinAgain.gameObject.SetActive(true);
            m_ButtonSpinAgain.transform.DOScale(1f, 0.2f).SetEase(Ease.OutBack);
        }
        else
        {
            m_ButtonDoubleUp.gameObject.SetActive(true);
            m_ButtonDoubleUp.transform.DOScale(1f, 0.2f).SetEase(Ease.OutBack);
        }

        yield return new WaitForSeconds(1f);
        m_ButtonSkip.gameObject.SetActive(true);
        m_ButtonSkip.transform.DOScale(1f, 0.2f).SetEase(Ease.OutBack);
    }

    private void GetRewardValue(int index, out int hints, out int coins)
    {
        // Each prize gives hints or coins, never both. An index outside 0 to 6 gives nothing.
        hints = coins = 0;

        switch (index)
        {
            case 0:
                hints = 1;
                break;
            case 1:
                coins = 150;
                break;
            case 2:
                coins = 50;
                break;
            case 3:
                hints = 3;
                break;
            case 4:
                coins = 250;
                break;
            case 5:
                coins = 100;
                break;
            case 6:
                coins = 25;
                break;
        }
    }

    private void ReceiveReward()
    {
        if (m_Hints > 0)
        {
            PlayerData.Instance.hints += m_Hints;
            CurrencyEffector.Instance.SpawnHints(m_Hints, m_Wheel.transform.position, PanelHints.Instance, Color.white);
        }

        if (m_Coins > 0)
        {
            PlayerData.Instance.coins += m_Coins;
            CurrencyEffector.Instance.SpawnCoins(m_Coins, m_Wheel.transform.position, PanelCoins.Instance, Color.white);
        }

        // Saves after every grant, including the second grant from double-up.
        PlayerData.Instance.Save();
    }
}
