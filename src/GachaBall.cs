/*
 * Runs a capsule-machine reward popup. Initialize drops the box in and pops up the Get button.
 * GetGachaCoroutine shakes the box and balls, rolls a reward ball out, draws a random coin or hint
 * amount and grants it. It then offers either a double-up or a roll-again button, followed by
 * Skip. The drawn amounts stay in m_Hints and m_Coins so DoubleLastReward can grant the same
 * reward a second time, and m_IsDoubleUp decides which offer button appears after a draw.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GachaBall : GState
{
    #region Private Serialized
    
    [SerializeField] private Button m_ButtonGet;
    [SerializeField] private Button m_ButtonRollAgain;
    [SerializeField] private Button m_ButtonDoubleUp;
    [SerializeField] private Button m_ButtonSkip;
    [SerializeField] private RectTransform m_GachaBox;
    [SerializeField] private RectTransform[] m_GachaBalls;
    [SerializeField] private RectTransform m_GachaBallStartPos;
    [SerializeField] private RectTransform m_GachaBallEndPos;
    [SerializeField] private RectTransform m_RewardedGachaBall;
    [SerializeField] private Image m_RewardedGachaBallImage;
    [SerializeField] private Sprite[] m_GachaBallSprites;
    [SerializeField] private RectTransform m_BallParent;
    [SerializeField] private GameObject m_Shield;
    
    #endregion
    
    #region Private

    private int m_Hints;
    private int m_Coins;
    /// <summary>
    /// Set true by Initialize and false once the reward has been doubled; while true, the double-up
    /// button is offered after a draw, otherwise roll-again.
    /// </summary>
    private bool m_IsDoubleUp;

    #endregion
    
    #region Unity Lifecycle

    public override void OnShowAsPopup(object data)
    {
        Initialize();
    }

    #endregion
    
    #region Public

    public void OnButtonGet()
    {
        GetGacha();
    }

    public void OnButtonSkip()
    {
        Skip();
    }

    public void OnButtonRollAgain()
    {
        App.ShowVideo(this, () =>
        {
            // Restart Menu
            Initialize();
        });
    }

    public void OnButtonDoubleUp()
    {
        App.ShowVideo(this, () =>
        {
            DoubleLastReward();
        });
    }

    #endregion

    #region Private

    /// <summary>
    /// Intro tween built by Initialize; GetGachaCoroutine completes it first so the box sits at its
    /// resting position before shaking.
    /// </summary>
    private Sequence m_Sequence;
    /// <summary>
    /// Kept so a new draw can stop the previous coroutine instead of two draws running at once.
    /// </summary>
    private Coroutine m_GachaCoroutine;
    
    private void Initialize()
    {
        // Captured before the box is moved up, so the intro tween can bounce it back to this spot.
        Vector2 originalBoxPos = m_GachaBox.anchoredPosition;
        m_IsDoubleUp = true;

        for (int i = 0; i < m_GachaBalls.Length; i++)
        {
            // The balls are parented to the box during the intro so they travel with it as it
            // drops.
            m_GachaBalls[i].SetParent(m_GachaBox.transform);
        }

        m_GachaBox.transform.localScale = Vector3.zero;
        // Starts the box half its own height above its resting position; for example, a
        // 400-unit-tall box starts 200 units higher.
        m_GachaBox.anchoredPosition = new Vector2(m_GachaBox.anchoredPosition.x, m_GachaBox.anchoredPosition.y + m_GachaBox.rect.size.y / 2f);
        m_ButtonGet.transform.localScale = Vector3.zero;
        m_ButtonRollAgain.gameObject.SetActive(false);
        m_ButtonRollAgain.transform.localScale = Vector3.zero;
        m_ButtonDoubleUp.gameObject.SetActive(false);
        m_ButtonDoubleUp.transform.localScale = Vector3.zero;
        m_ButtonSkip.gameObject.SetActive(false);
        m_ButtonSkip.transform.localScale = Vector3.zero;

        m_Sequence = DOTween.Sequence();
        // A zero-duration scale restores the box to full size at the start of the sequence,
        // undoing the zero scale set above.
        m_Sequence.Insert(0f, m_GachaBox.transform.DOScale(1f, 0f));
        m_Sequence.Insert(0f, m_GachaBox.DOAnchorPos(originalBoxPos, 0.5f).SetEase(Ease.OutBounce, 1f));
        m_Sequence.Insert(0.25f, m_ButtonGet.transform.DOScale(1f, 0.33f).SetEase(Ease.OutBack));
    }

    private void GetGacha()
    {
        if (m_GachaCoroutine != null)
        {
            StopCoroutine(m_GachaCoroutine);
        }

        m_GachaCoroutine = StartCoroutine(GetGachaCoroutine());
    }
    
    private IEnumerator GetGachaCoroutine()
    {
        // The shield stays active from the start of the draw until the reward has been granted.
        m_Shield.SetActive(true);

        if (m_Sequence != null)
        {
            m_Sequence.Complete();
        }

        for (int i = 0; i < m_GachaBalls.Length; i++)
        {
            // Moving the balls out from under the box keeps the box's shake rotation from rotating
            // them; Initialize parents them back.
            m_GachaBalls[i].SetParent(m_BallParent);
        }

        m_ButtonGet.transform.DOKill();
        m_ButtonGet.transform.DOScale(0f, 0.33f).SetEase(Ease.InBack);
        m_ButtonRollAgain.transform.DOKill();
        m_ButtonRollAgain.transform.DOScale(0f, 0.33f).SetEase(Ease.InBack);
        m_ButtonSkip.transform.DOKill();
        m_ButtonSkip.transform.DOScale(0f, 0.33f).SetEase(Ease.InBack);

        Sequence boxSequence = DOTween.Sequence();
        // Four left-right pairs follow, each step 5–10 degrees over 0.05–0.075 s, then a 0.05 s
        // return to upright. The box shake lasts about 0.45–0.65 s and runs alongside the ball
        // sequence.
        int totalShake = 4;

        for (int i = 0; i < totalShake; i++)
        {
            float degree = Random.Range(5f, 10f);
            float time = Random.Range(0.05f, 0.075f);
            
            boxSequence.Append(m_GachaBox.DORotate(new Vector3(0f, 0f, degree), time));
            boxSequence.Append(m_GachaBox.DORotate(new Vector3(0f, 0f, -degree), time));
        }

        boxSequence.Append(m_GachaBox.DORotate(Vector3.zero, 0.05f));

        // Punch strength is scaled from the first ball's height, so the array must not be empty; a
        // height of 80 gives punches between 10 and 20 units.
        float maxPunchPower = m_GachaBalls[0].rect.size.y / 4f;
        float minPunchPower = maxPunchPower / 2f;
        float delayDuration = 0.15f;
        Vector2[] originalPos = new Vector2[m_GachaBalls.Length];
        
        for (int i = 0; i < m_GachaBalls.Length; i++)
        {
            originalPos[i] = m_GachaBalls[i].anchoredPosition;
        }
        
        Sequence ballSequence = DOTween.Sequence();
        totalShake = 5;
        
        // Six rounds run 0.15 s apart. Rounds 0–4 punch each ball with a random offset and tilt,
        // and the sixth round at 0.75 s slides each ball back to its recorded y over 0.1 s, so the
        // sequence ends near 0.85 s.
        for (int i = 0; i < totalShake + 1; i++)
        {
            for (int j = 0; j < m_GachaBalls.Length; j++)
            {
                RectTransform ball = m_GachaBalls[j];
                float left = Random.Range(-1f, 1f);
                float yMultiply = Random.Range(0f, 1f);
                float punchPowerX = Random.Range(minPunchPower, maxPunchPower);
                float punchPowerY = Random.Range(minPunchPower, maxPunchPower);
                
                if (i < totalShake)
                {
                    // The horizontal offset is halved and the vertical one multiplied by four, so
                    // the balls jump mostly upward; the tilt in degrees is twice the horizontal
                    // punch power times the signed left value.
                    ballSequence.Insert(i * delayDuration, ball.DOPunchAnchorPos(new Vector2(left * punchPowerX / 2f, yMultiply * punchPowerY * 4f), 0.2f, 10, 1f));
                    ballSequence.Insert(i * delayDuration, ball.DORotate(new Vector3(0f, 0f, left * punchPowerX * 2f), 0.2f));
                }
                else
                {
                    ballSequence.Insert(i * delayDuration, ball.DOAnchorPosY(originalPos[j].y, 0.1f).SetEase(Ease.Linear));
                }
            }
        }

        bool isComplete = false;
        
        // The coroutine waits only on the ball sequence, which outlasts the box shake.
        ballSequence.OnComplete(() =>
        {
            isComplete = true;
        });

        while (!isComplete)
        {
            yield return null;
        }

        // Reset so the same flag can signal the end of the reward-ball tween below.
        isComplete = false;
        
        yield return new WaitForSeconds(0.25f);

        m_RewardedGachaBall.anchoredPosition = m_GachaBallStartPos.anchoredPosition;
        m_RewardedGachaBallImage.gameObject.SetActive(true);
        
        // The sprite is picked uniformly and independently of the amount later drawn by
        // GetRewardValue.
        int selectedIndex = Random.Range(0, m_GachaBallSprites.Length);
        m_RewardedGachaBallImage.sprite = m_GachaBallSprites[selectedIndex];

        m_RewardedGachaBall.DOAnchorPos(m_GachaBallEndPos.anchoredPosition, 0.75f).SetEase(Ease.OutBounce, 0f).
            OnComplete(() =>
        {
            isComplete = true;
        });
        
        while (!isComplete)
        {
            yield return null;
        }
        
        yield return new WaitForSeconds(0.5f);

        m_RewardedGachaBallImage.gameObject.SetActive(false);

        // Stored in fields rather than locals so DoubleLastReward can grant the same amounts
        // again.
        GetRewardValue(out m_Hints, out m_Coins);
        
        ReceiveReward();

        m_Shield.SetActive(false);
        yield return new WaitForSeconds(1.5f);

        // On the first draw after Initialize the flag is true, so double-up is offered; after
        // doubling it is false and roll-again is shown instead.
        if (!m_IsDoubleUp)
        {
            m_ButtonRollAgain.gameObject.SetActive(true);
            m_ButtonRollAgain.transform.DOScale(1f, 0.2f).SetEase(Ease.OutBack);   
        }
        else
        {
            m_ButtonDoubleUp.gameObject.SetActive(true);
            m_ButtonDoubleUp.transform.DOScale(1f, 0.2f).SetEase(Ease.OutBack);   
        }
        
        // Skip appears one second after whichever offer button was shown.
        yield return new WaitForSeconds(1f);
        
        m_ButtonSkip.gameObject.SetActive(true);
        m_ButtonSkip.transform.DOScale(1f, 0.2f).SetEase(Ease.OutBack);   
    }

    private void Skip()
    {
        m_Manager.ClosePopup();
    }
    
    private void DoubleLastReward()
    {
        // Clearing the flag keeps double-up from being offered again until Initialize sets it
        // back. ReceiveReward then re-grants the m_Hints and m_Coins left from the last draw.
        m_IsDoubleUp = false;
        m_ButtonDoubleUp.gameObject.SetActive(false);
        m_ButtonRollAgain.gameObject.SetActive(true);
        m_ButtonRollAgain.transform.DOScale(1f, 0.2f).SetEase(Ease.OutBack);
        ReceiveReward();
    }

    private void GetRewardValue(out int hints, out int coins)
    {
        // Random.Range with ints excludes the upper bound, so drawValue is 0–6 and each of the
        // seven outcomes has a 1-in-7 chance: five coin amounts and two hint amounts. For example,
        // 3 yields 150 coins and no hints.
        int drawValue = Random.Range(0, 7);

        hints = 0;
        coins = 0;

        switch (drawValue)
        {
            // Coin
            case 0:
                coins = 25;
                break;
            case 1:
                coins = 50;
                break;
            case 2:
                coins = 100;
                break;
            case 3:
                coins = 150;
                break;
            case 4:
                coins = 250;
                break;
            // Hint
            case 5:
                hints = 1;
                break;
            case 6:
                hints = 3;
                break;
        }
    }

    private void ReceiveReward()
    {
        // Each currency is added and its effect spawned only when positive, and a single Save
        // covers both.
        if (m_Hints > 0)
        {
            PlayerData.Instance.hints += m_Hints;
            MonoSingleton<CurrencyEffector>.Instance.SpawnHints(m_Hints, m_RewardedGachaBallImage.transform.position, PanelHints.Instance, Color.white);
        }

        if (m_Coins > 0)
        {
            PlayerData.Instance.coins += m_Coins;
            MonoSingleton<CurrencyEffector>.Instance.SpawnCoins(m_Coins, m_RewardedGachaBallImage.transform.position, PanelCoins.Instance, Color.white);

        }
        
        PlayerData.Instance.Save();
    }

    #endregion
}
