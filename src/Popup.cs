/*
 * Drives one shared dialog. Both OpenAlertDialog overloads go through Open, which sets the texts,
 * stores the callbacks and hides all three buttons before showing the dialog; each overload then
 * reveals its own buttons. Ok and Yes report to OnButtonOk and No reports to OnButtonNo. Close
 * hides the dialog and forgets both callbacks before calling the chosen one.
 */
using System;
using TMPro;
using UnityEngine;

/// <summary>
/// The alert dialog shown over every screen; each of its buttons closes it and runs its callback.
/// </summary>
public class Popup : MonoSingleton<Popup>
{
    [SerializeField] private GameObject m_Dialog;
    [SerializeField] private TextMeshProUGUI m_TitleText;
    [SerializeField] private TextMeshProUGUI m_MessageText;
    [SerializeField] private GameObject m_ButtonOk;
    [SerializeField] private TextMeshProUGUI m_OkText;
    [SerializeField] private GameObject m_ButtonYes;
    [SerializeField] private TextMeshProUGUI m_YesText;
    [SerializeField] private GameObject m_ButtonNo;
    [SerializeField] private TextMeshProUGUI m_NoText;

    private Action m_OnOk;
    private Action m_OnNo;

    public static void OpenAlertDialog(string title, string message, string ok, Action onOk)
    {
        // Open must run first because it hides every button; the lines after it show only Ok. The
        // No callback is null here.
        Instance.Open(title, message, onOk, null);
        Instance.m_OkText.text = ok;
        Instance.m_ButtonOk.SetActive(true);
    }

    public static void OpenAlertDialog(string title, string message, string yes, string no, Action onYes, Action onNo)
    {
        Instance.Open(title, message, onYes, onNo);
        Instance.m_YesText.text = yes;
        Instance.m_NoText.text = no;
        Instance.m_ButtonYes.SetActive(true);
        Instance.m_ButtonNo.SetActive(true);
    }

    private void Open(string title, string message, Action onOk, Action onNo)
    {
        m_TitleText.text = title;
        m_MessageText.text = message;
        m_OnOk = onOk;
        m_OnNo = onNo;
        m_ButtonOk.SetActive(false);
        m_ButtonYes.SetActive(false);
        m_ButtonNo.SetActive(false);
        m_Dialog.SetActive(true);
    }

    /// <summary>
    /// The Ok and the Yes buttons both answer here.
    /// </summary>
    public void OnButtonOk()
    {
        Close(m_OnOk);
    }

    public void OnButtonNo()
    {
        Close(m_OnNo);
    }

    private void Close(Action callback)
    {
        m_Dialog.SetActive(false);
        m_OnOk = null;
        // Both callbacks are cleared before the chosen one runs, so a callback that opens a new
        // dialog keeps that dialog's callbacks.
        m_OnNo = null;

        if (callback != null)
        {
            callback();
        }
    }
}
