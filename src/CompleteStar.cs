/*
 * Shows a reward popup whose three stars, title and two buttons pop in one after another, then
 * reports the player's choice through a callback passed in when the popup opens. The caller wraps
 * an Action<bool> in CompleteStarCallBack and hands it to OnShowAsPopup. The watch button invokes
 * it with true once the video callback fires, and the skip button invokes it with false; both then
 * close the popup.
 */
using System;
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Wrapper that lets an Action&lt;bool&gt; travel through the popup's untyped data argument.
/// </summary>
public class CompleteStarCallBack
{
    public Action<bool> callback;

    public CompleteStarCallBack(Action<bool> callback)
    {
        this.callback = callback;
    }
}

public class CompleteStar : GState
{
    [SerializeField] private RectTransform m_Star1;

    [SerializeField] private RectTransform m_Star2;

    [SerializeField] private RectTransform m_Star3;

    [SerializeField] private TextMeshProUGUI m_TitleText;

    [SerializeField] private Button m_ButtonWatchVideo;

    [SerializeField] private Button m_ButtonSkip;

    private Action<bool> callback;

    public override void OnShowAsPopup(object data)
    {
        m_Star1.transform.localScale = Vector3.zero;
        m_Star2.transform.localScale = Vector3.zero;
        m_Star3.transform.localScale = Vector3.zero;
        m_TitleText.transform.localScale = Vector3.zero;
        m_ButtonWatchVideo.transform.localScale = Vector3.zero;
        m_ButtonSkip.transform.localScale = Vector3.zero;

        // data must be a CompleteStarCallBack: any other value makes the as-cast null, and this
        // member access then throws.
        callback = (data as CompleteStarCallBack).callback;
        StartCoroutine(IEAnimationOn());
    }

    public void OnButtonWatch()
    {
        App.ShowVideo(this, delegate
        {
            if (callback != null) callback.Invoke(true);
            m_Manager.ClosePopup();
        });
    }

    public void OnButtonSkip()
    {
        if (callback != null) callback.Invoke(false);
        m_Manager.ClosePopup();
    }

    /// <summary>
    /// Start times are 0, 0.05, 0.1, 0.2, 0.3 and 0.4 s, and each element grows to full size over
    /// 0.33 s with an OutBack overshoot.
    /// </summary>
    private IEnumerator IEAnimationOn()
    {
        m_Star1.transform.DOScale(1, 0.33f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(0.05f);
        m_Star2.transform.DOScale(1, 0.33f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(0.05f);
        m_Star3.transform.DOScale(1, 0.33f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(0.1f);
        m_TitleText.transform.DOScale(1, 0.33f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(0.1f);
        m_ButtonWatchVideo.transform.DOScale(1, 0.33f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(0.1f);
        m_ButtonSkip.transform.DOScale(1, 0.33f).SetEase(Ease.OutBack);
    }
}
